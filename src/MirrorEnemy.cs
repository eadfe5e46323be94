using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Falling obstacle on the mirror stage. It is killed once it passes below the screen's outer
    /// bottom edge minus the margin.
    /// </summary>
    public class MirrorEnemy : EnemyBase
    {
        [HideInInspector] public MirrorStage mirrorStage;
        List<float> piecesSpeed = new List<float>();


        public override void ResetEnemy()
        {
            base.ResetEnemy();
            piecesSpeed.Clear();
        }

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
                    UpdatePiecesPosition();
                }
            }
        }

        /// <summary>
        /// Fraction of pieces still active. With no pieces this is 0/0, which gives NaN.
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

            return ((float)activeCount / (float)pieces.Count);
        }

        /// <summary>
        /// piecesSpeed is indexed in step with pieces. ResetEnemy empties it, so SetPiecesOffset
        /// must run before the next FixedUpdate.
        /// </summary>
        private void UpdatePiecesPosition()
        {
            for (int i = 0; i < pieces.Count; i++)
            {
                EnemyPiece p = pieces[i];

                if (p.gameObject.activeSelf)
                {
                    float pieceSpeed = piecesSpeed[i];
                    p.transform.localPosition = new Vector3(p.transform.localPosition.x, p.transform.localPosition.y - pieceSpeed * Time.fixedDeltaTime * speedFactor, p.transform.localPosition.z);
                }
            }
        }

        /// <summary>
        /// Each piece starts at a random rounded local y offset that grows with v, and moves down
        /// at offset / time-to-ship. The enemy and its pieces both move at speedFactor's rate, so
        /// the time is taken at speedFactor 1: ship 10 units below, speed 5, gives 2 seconds, so
        /// an offset of 3 falls at 1.5 per second and reaches 0 at the ship's height.
        /// </summary>
        public void SetPiecesOffset(int v)
        {
            float totalTimeToBottom = (GetPosY() - parentStage.ship.GetPosY()) / enemyData.speed;

            foreach (EnemyPiece pc in pieces)
            {
                float value = Random.value * 2;
                value = Mathf.Round(value + (Random.value * 3 * v / 50));
                pc.transform.localPosition = new Vector3(pc.transform.localPosition.x, value, pc.transform.localPosition.z);
                piecesSpeed.Add(value / totalTimeToBottom);
            }
        }

        public override void PoolEnemy()
        {
            enemiesLogic.PoolMirrorEnemy(this);
        }
    }
}
