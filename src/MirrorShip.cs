/*
 * Runs the two mirrored ship halves. part1 forwards each visual call (sprite update, destroy, hit,
 * and flash start and stop) to part2, so one call shows on both. A call made on part2 affects only
 * itself. Touching an enemy piece deals 1 damage to that enemy and costs coins.
 */
using UnityEngine;

namespace Game
{
    public class MirrorShip : ShipBase
    {
        public MirrorStage mirrorStage;


        protected void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.tag == "Enemy")
            {
                EnemyPiece enemyPiece = collision.GetComponentInParent<EnemyPiece>();

                if (enemyPiece != null)
                {           
                    enemyPiece.parentEnemy.TakeDamage(1, enemyPiece, gameObject);
                    // Passing a negative amount to GainCoins removes coins_lostCoinsOtherStages.
                    matchData.GainCoins(-config.upgradeConfig.coins_lostCoinsOtherStages);
                    ShowLoseCoinsEffect();
                }
            }
        }

        public override void UpdateSprite()
        {
            base.UpdateSprite();

            // Only part1 forwards, so part2's own call does not loop back and recursion ends after
            // one hop.
            if (this == mirrorStage.part1)
            {
                mirrorStage.part2.UpdateSprite();
            }
        }

        public override void ShowDestroyEffect()
        {
            base.ShowDestroyEffect();

            if (this == mirrorStage.part1)
            {
                mirrorStage.part2.ShowDestroyEffect();
            }
        }

        public override void ShowHitEffect()
        {
            base.ShowHitEffect();

            if (this == mirrorStage.part1)
            {
                mirrorStage.part2.ShowHitEffect();
            }
        }

        public override void StartFlashEffect()
        {
            base.StartFlashEffect();

            if (this == mirrorStage.part1)
            {
                mirrorStage.part2.StartFlashEffect();
            }
        }

        public override void StopFlashEffect()
        {
            base.StopFlashEffect();

            if (this == mirrorStage.part1)
            {
                mirrorStage.part2.StopFlashEffect();
            }
        }
    }
}
