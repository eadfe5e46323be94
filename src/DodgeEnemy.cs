using UnityEngine;

namespace Game
{
    /// <summary>
    /// Falling obstacle on the dodge stage. It is killed once it passes below the screen's outer
    /// bottom edge minus the margin.
    /// </summary>
    public class DodgeEnemy : EnemyBase
    {
        protected virtual void FixedUpdate()
        {
            if (!paused)
            {
                if (GetPosY() < uiLogic.configUI.screenOutsideMinY - uiLogic.configUI.screenMargin)
                {
                    Kill();
                }
                else
                {
                    SetPosY(-Time.fixedDeltaTime * speedFactor * enemyData.speed, true);
                }
            }
        }

        public override void PoolEnemy()
        {
            enemiesLogic.PoolDodgeEnemy(this);
        }
    }
}
