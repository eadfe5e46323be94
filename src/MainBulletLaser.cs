/*
 * Turns a shot into an instant beam. The first SetVelocity after a reset box-casts 20 units along
 * the direction and runs CheckCollision on each hit until one consumes the beam, then draws a line
 * to that cut-off point. PoolBullet does nothing here, so hits inside CheckCollision leave the
 * beam visible. FixedUpdate pools it after 0.1 scaled seconds.
 */
using UnityEngine;

namespace Game
{
    public class MainBulletLaser : MainBullet
    {
        public LineRenderer lineRenderer;
        /// <summary>
        /// Makes SetVelocity take effect once per use; any later call, including from
        /// SetSpeedModifier, does nothing.
        /// </summary>
        bool spent;
        float time = 0.1f;


        public override void ResetBullet()
        {
            base.ResetBullet();
            time = 0.1f;
            spent = false;
        }

        public override void SetVelocity(float spd, Vector2 dir)
        {
            if (!spent)
            {
                spent = true;
                speed = spd;
                direction = dir.normalized;

                float distance = 20f;
                Vector2 basePos = new Vector2(GetPosX(), GetPosY());
                RaycastHit2D[] hits2D = Physics2D.BoxCastAll(basePos, Vector2.one * 0.15f, 0, direction.normalized, distance);

                for (int i = 0; i < hits2D.Length; i++)
                {
                    RaycastHit2D hit = hits2D[i];

                    if (!madeDamage)
                    {
                        if (CheckCollision(hit.collider, hit.point))
                        {
                            // Diagonal beams stop at the cast distance. Axis-aligned beams stop at
                            // the hit object's centre. For example, direction (0,1) from y -4 to
                            // an object at y 3 gives length 7.
                            float distHit = 0;

                            if (dir.x != 0 && dir.y != 0)
                            {
                                distHit = hit.distance;
                            }
                            else if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
                            {
                                distHit = Mathf.Abs(basePos.x - hit.collider.gameObject.GetPosX());
                            }
                            else
                            {
                                distHit = Mathf.Abs(basePos.y - hit.collider.gameObject.GetPosY());
                            }

                            // Keeps the shortest cut, so the beam ends at the nearest consuming
                            // hit.
                            distance = Mathf.Min(distance, distHit);
                        }
                    }
                }

                Vector3 endPos = new Vector3(basePos.x + direction.x * distance, basePos.y + direction.y * distance, transform.position.z);

                lineRenderer.SetPosition(0, basePos);
                lineRenderer.SetPosition(1, endPos);
            }
        }

        protected override void FixedUpdate()
        {
            if (!paused)
            {
                time -= Time.fixedDeltaTime * speedFactor;

                if (time <= 0)
                {
                    bulletsLogic.PoolBullet(this);
                }
            }
        }

        public override void PoolBullet()
        {
            
        }
    }
}
