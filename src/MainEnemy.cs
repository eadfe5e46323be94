using Base;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Enemy of the main stage: runs its path, stops at the end for the stop time, then runs it
    /// again, and shoots at the ship each shot interval. Enemies that do not loop forever leave
    /// after a number of runs; props stay until their pattern removes them.
    /// </summary>
    public class MainEnemy : EnemyBase
    {
        public GameObject barrel;
        [HideInInspector] public MainStage mainStage;
        /// <summary>
        /// The template it was made from: the key of its pool.
        /// </summary>
        [HideInInspector] public GameObject prefab;
        /// <summary>
        /// Set by the speed fields while the enemy is inside one.
        /// </summary>
        [HideInInspector] public float speedModifier = 1;

        protected bool moving;
        /// <summary>
        /// Seconds run along the path, out of movingTotalTime (path length / speed).
        /// </summary>
        protected float movingTime;
        protected float movingTotalTime;

        EnemyPath path;
        bool infiniteLoop;
        float stopTime;
        float shotTime;
        int loops;


        /// <summary>
        /// Called before ResetEnemy, which measures the path and puts the enemy at its start.
        /// </summary>
        public void SetPath(EnemyPath path, bool infiniteLoop)
        {
            this.path = path;
            this.infiniteLoop = infiniteLoop;
        }

        public override void ResetEnemy()
        {
            base.ResetEnemy();
            speedModifier = 1;
            moving = true;
            movingTime = 0;
            stopTime = 0;
            shotTime = 0;
            loops = 0;
            movingTotalTime = 0;

            if (path != null && path.points.Count > 0)
            {
                for (int i = 1; i < path.points.Count; i++)
                {
                    movingTotalTime += Vector2.Distance(path.points[i - 1], path.points[i]);
                }
                movingTotalTime = enemyData.speed > 0 ? movingTotalTime / enemyData.speed : 0;
                SetPosXY(path.points[0], false);
            }
        }

        protected virtual void FixedUpdate()
        {
            if (!paused && IsStillAlive())
            {
                Move();

                // Move may have sent the enemy away.
                if (gameObject.activeSelf && enemyData.shotInterval > 0)
                {
                    shotTime += Time.fixedDeltaTime * speedFactor * speedModifier;

                    if (shotTime >= enemyData.shotInterval)
                    {
                        shotTime = 0;
                        Shoot();
                    }
                }
            }
        }

        /// <summary>
        /// A run ends at the last point; after the stop the enemy runs again from the first one.
        /// A non-prop that does not loop forever leaves after enemyLoops_medium runs, or
        /// enemyLoops_large in PATIENT style. Without a path it only stops.
        /// </summary>
        protected virtual void Move()
        {
            float delta = Time.fixedDeltaTime * speedFactor * speedModifier;

            if (moving)
            {
                movingTime = Mathf.Min(movingTime + delta, movingTotalTime);

                if (path != null && path.points.Count > 0)
                {
                    SetPosXY(GetPathPosition(movingTime * enemyData.speed), false);
                }

                if (movingTime >= movingTotalTime)
                {
                    moving = false;
                    stopTime = 0;
                }
            }
            else
            {
                stopTime += delta;

                if (stopTime >= enemyData.stopTime)
                {
                    loops++;
                    int maxLoops = matchData.match_style == StyleType.PATIENT ? config.mainConfig.enemyLoops_large : config.mainConfig.enemyLoops_medium;

                    if (!infiniteLoop && !enemyData.isProp && loops >= maxLoops)
                    {
                        // Leaves without a kill: no coins, no count.
                        parentStage.RemoveEnemy(this);
                        PoolEnemy();
                        return;
                    }

                    movingTime = 0;
                    moving = true;
                }
            }
        }

        /// <summary>
        /// The point at the given distance along the path.
        /// </summary>
        Vector2 GetPathPosition(float distance)
        {
            for (int i = 1; i < path.points.Count; i++)
            {
                float segment = Vector2.Distance(path.points[i - 1], path.points[i]);

                if (distance <= segment)
                {
                    return Vector2.Lerp(path.points[i - 1], path.points[i], segment > 0 ? distance / segment : 1);
                }
                distance -= segment;
            }
            return path.points[path.points.Count - 1];
        }

        /// <summary>
        /// One aimed shot from the barrel at the ship.
        /// </summary>
        protected virtual void Shoot()
        {
            Vector2 dir = (mainStage.ship.GetPosXY() - barrel.GetPosXY()).normalized;
            bulletsLogic.Shoot(barrel.GetPosXY(), dir, gameObject, enemyData.bulletType, true);
        }

        /// <summary>
        /// With the enemies-explode rune a destroyed enemy (not a prop) sends small friendly
        /// bullets out in a ring, owned by the ship so they pass its shield.
        /// </summary>
        public override void Kill()
        {
            if (matchData.rune_enemiesExplode && !enemyData.isProp)
            {
                int count = config.runeConfig.enemiesExplode_bulletCount;

                for (int i = 0; i < count; i++)
                {
                    float angle = i * Mathf.PI * 2 / count;
                    bulletsLogic.Shoot(GetPosXY(), new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)), mainStage.mainShip.gameObject, MainBulletType.FRIENDLY_BULLET_SMALL, false);
                }
            }

            base.Kill();
        }

        public override void PoolEnemy()
        {
            enemiesLogic.PoolMainEnemy(this);
        }
    }
}
