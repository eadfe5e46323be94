using Base;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Ring obstacle on the circle stage. It sits at the circle's centre and its pieces spread out
    /// from there, piece i at i × 360 / divisions degrees, while the ring widens at the enemy's
    /// speed. It is killed once the ring has passed every corner of the screen's outer area.
    /// </summary>
    public class CircleEnemy : EnemyBase
    {
        public int divisions;

        float radius;
        float angle;


        public override void ResetEnemy()
        {
            base.ResetEnemy();
            radius = 0;
            angle = 0;
            UpdatePiecesPosition();
        }

        protected virtual void FixedUpdate()
        {
            if (!paused)
            {
                if (radius > GetOutsideDistance())
                {
                    Kill();
                }
                else
                {
                    radius += Time.fixedDeltaTime * speedFactor * enemyData.speed;
                    UpdatePiecesPosition();
                }
            }
        }

        /// <summary>
        /// Turns the ring by v degrees, so one template can leave its gaps at any side.
        /// </summary>
        public void SetAngle(float v)
        {
            angle = v;
            UpdatePiecesPosition();
        }

        /// <summary>
        /// Each piece faces out from the centre, so a piece drawn pointing up at angle 90 keeps
        /// its look all round the ring.
        /// </summary>
        private void UpdatePiecesPosition()
        {
            for (int i = 0; i < pieces.Count; i++)
            {
                float a = angle + i * 360f / Mathf.Max(divisions, 1);
                float rad = a * Mathf.Deg2Rad;
                pieces[i].transform.localPosition = new Vector3(Mathf.Cos(rad) * radius, Mathf.Sin(rad) * radius, 0);
                pieces[i].gameObject.SetRotZ(a - 90, false);
            }
        }

        /// <summary>
        /// Distance from the centre to the farthest corner of the outer area, plus the margin.
        /// </summary>
        private float GetOutsideDistance()
        {
            float dx = Mathf.Max(GetPosX() - uiLogic.configUI.screenOutsideMinX, uiLogic.configUI.screenOutsideMaxX - GetPosX());
            float dy = Mathf.Max(GetPosY() - uiLogic.configUI.screenOutsideMinY, uiLogic.configUI.screenOutsideMaxY - GetPosY());
            return Mathf.Sqrt(dx * dx + dy * dy) + uiLogic.configUI.screenMargin;
        }

        public override void PoolEnemy()
        {
            enemiesLogic.PoolCircleEnemy(this);
        }
    }
}
