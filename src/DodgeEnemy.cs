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

        /// <summary>
        /// Fraction of pieces still active, so every piece the ship ran into lowers the pay.
        /// </summary>
        public override float GetDifficultyFactor()
        {
            int activeCount = 0;

            foreach (EnemyPiece pc in pieces)
            {
                if (pc.gameObject.activeSelf)
                {
                    activeCount++;
                }
            }

            return pieces.Count > 0 ? (float)activeCount / (float)pieces.Count : 0;
        }

        public override void PoolEnemy()
        {
            enemiesLogic.PoolDodgeEnemy(this);
        }
    }
}
