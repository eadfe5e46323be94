using System.Collections.Generic;
using Base;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Base of every enemy and obstacle: pieces with health, damage, the kill reward and pooling.
    /// A stage places the enemy, sets parentStage and calls ResetEnemy before it plays.
    /// </summary>
    public abstract class EnemyBase : LevelMonoBehaviour
    {
        public EnemyType type;
        public List<EnemyPiece> pieces = new List<EnemyPiece>();
        public Color color1, color2;
        [HideInInspector] public EnemyData enemyData;
        [HideInInspector] public StageBase parentStage;


        /// <summary>
        /// Takes fresh data for its type and gives every piece full health and its healthy sprite.
        /// Which pieces are active is left as the pool set it.
        /// </summary>
        public virtual void ResetEnemy()
        {
            CancelInvoke();
            enemyData = config.GetEnemyData(type);
            int health = Mathf.Max(1, enemyData.health);

            foreach (EnemyPiece piece in pieces)
            {
                piece.parentEnemy = this;
                piece.health = health;
                SpriteRenderer spriteRenderer = piece.GetComponent<SpriteRenderer>();

                if (spriteRenderer != null && piece.healthySprite != null)
                {
                    spriteRenderer.sprite = piece.healthySprite;
                }
            }
        }

        /// <summary>
        /// The contact piece loses the damage and goes off at 0 health. Returns true when it was
        /// hit; an inactive or dead piece is not.
        /// </summary>
        public virtual bool TakeDamage(int damage, EnemyPiece contact, GameObject source)
        {
            if (contact == null || !contact.gameObject.activeSelf || contact.health <= 0)
            {
                return false;
            }

            contact.health -= damage;

            if (contact.health <= 0)
            {
                contact.gameObject.SetActive(false);
            }

            if (!IsStillAlive())
            {
                Kill();
            }
            else
            {
                particlesLogic.ShowParticles(particlesLogic.hit, contact.GetPosXY(), color1, color2);
                SoundManager.instance.PlaySound(audioLogic.enemyHit);
            }

            return true;
        }

        protected virtual bool IsStillAlive()
        {
            foreach (EnemyPiece piece in pieces)
            {
                if (piece.gameObject.activeSelf && piece.health > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pays this enemy's share of the sub-level's coins, scaled by GetDifficultyFactor. A kill
        /// is shown only when no piece is left, so an obstacle that passes out of the screen is
        /// removed quietly, and counted only on the main stage, where shots destroy enemies. Then
        /// it leaves the stage's lists and goes back to its pool.
        /// </summary>
        public virtual void Kill()
        {
            CancelInvoke();

            if (parentStage.stageData.totalCoins > 0)
            {
                float coins = config.upgradeConfig.coins_perSubLevel * (float)enemyData.coins / parentStage.stageData.totalCoins * GetDifficultyFactor();

                // Also skips a NaN factor.
                if (coins > 0)
                {
                    matchData.GainCoins(coins);
                }
            }

            if (!IsStillAlive())
            {
                if (parentStage is MainStage)
                {
                    matchData.match_enemiesKilled++;
                }

                particlesLogic.ShowParticles(particlesLogic.destroy, GetPosXY(), color1, color2);
                SoundManager.instance.PlaySound(audioLogic.enemyDestroy);
            }

            parentStage.RemoveEnemy(this);
            parentStage.RemoveProp(this);
            PoolEnemy();
        }

        public virtual float GetDifficultyFactor()
        {
            return 1;
        }

        public abstract void PoolEnemy();

        /// <summary>
        /// Props appear: each active piece plays its in transition.
        /// </summary>
        public void TransitionPiecesIn()
        {
            foreach (EnemyPiece piece in pieces)
            {
                if (piece.gameObject.activeSelf)
                {
                    piece.gameObject.SetActive(false);
                    piece.gameObject.TransitionIn();
                }
            }
        }

        /// <summary>
        /// Props go: the pieces play their out transition and the enemy is pooled a second later.
        /// The invoke still fires if the stage is switched off meanwhile.
        /// </summary>
        public void TransitionPiecesOut()
        {
            foreach (EnemyPiece piece in pieces)
            {
                piece.gameObject.TransitionOut();
            }

            CancelInvoke();
            Invoke("PoolEnemy", 1f);
        }
    }
}
