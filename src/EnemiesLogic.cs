/*
 * Keeps pools of inactive enemy objects so they can be reused instead of instantiated again. Each
 * Get method pops a pooled enemy when one is available, or otherwise instantiates the template
 * under the given parent; it then copies piece visibility from the template and activates the
 * enemy. Each Pool method deactivates an enemy and pushes it back onto its stack. Main enemies are
 * pooled per source prefab, while circle, dodge and mirror enemies each share one stack whatever
 * their template. Init must run before any Get or Pool call, because every stack starts null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class EnemiesLogic : LevelMonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so the last instance to wake is the one other code reaches.
        /// </summary>
        public static EnemiesLogic instance = null;

        private Stack<CircleEnemy> circleEnemies = null;
        private Stack<DodgeEnemy> dodgeEnemies = null;
        private Stack<MirrorEnemy> mirrorEnemies = null;
        /// <summary>
        /// Keyed by the template's GameObject, which each enemy stores as prefab, so a main enemy
        /// is only handed back out for the template it was made from.
        /// </summary>
        private Dictionary<GameObject, Stack<MainEnemy>> mainEnemies = null;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Calling this again drops every pooled reference, but the pooled objects stay in the
        /// scene, inactive.
        /// </summary>
        public void Init()
        {
            this.circleEnemies = new Stack<CircleEnemy>();
            this.dodgeEnemies = new Stack<DodgeEnemy>();
            this.mirrorEnemies = new Stack<MirrorEnemy>();
            this.mainEnemies = new Dictionary<GameObject, Stack<MainEnemy>>();
        }

        public MainEnemy GetMainEnemy(MainEnemy template, Transform parent)
        {
            MainEnemy enemy = null;
            if (this.mainEnemies.ContainsKey(template.gameObject) && this.mainEnemies[template.gameObject].Count > 0)
            {
                enemy = this.mainEnemies[template.gameObject].Pop();
            }
            else
            {
                // Only new instances get the parent; a popped enemy keeps whatever parent it
                // already had.
                enemy = GameObject.Instantiate(template.gameObject).GetComponent<MainEnemy>();
                enemy.transform.SetParent(parent);
            }
            for (int i = 0; i < enemy.pieces.Count; i++)
            {
                // Wall, rubber, rock and star enemies get every piece switched back on, while
                // other types copy each piece's active state from the template by index.
                if (enemy.type == EnemyType.MAIN_WALL ||enemy.type == EnemyType.MAIN_RUBBER||enemy.type == EnemyType.MAIN_ROCK || enemy.type == EnemyType.MAIN_STAR)
                {
                    enemy.pieces[i].gameObject.SetActive(true);
                }
                else
                {
                    enemy.pieces[i].gameObject.SetActive(template.pieces[i].gameObject.activeSelf);
                }
            }
            // PoolMainEnemy uses this to pick the stack to return the enemy to.
            enemy.prefab = template.gameObject;
            enemy.gameObject.SetActive(true);
            return enemy;
        }

        public void PoolMainEnemy(MainEnemy enemy)
        {
            enemy.gameObject.SetActive(false);
            if (!this.mainEnemies.ContainsKey(enemy.prefab))
            {
                // The first enemy pooled for a prefab creates that prefab's stack.
                this.mainEnemies.Add(enemy.prefab, new Stack<MainEnemy>());
            }
            this.mainEnemies[enemy.prefab].Push(enemy);
        }

        public CircleEnemy GetCircleEnemy(CircleEnemy template, Transform parent)
        {
            CircleEnemy enemy = null;
            // A pooled enemy may come from a different template, so the loop below overwrites its
            // piece visibility, sprites and divisions with this template's values.
            if (this.circleEnemies.Count > 0)
            {
                enemy = this.circleEnemies.Pop();
            }
            else
            {
                enemy = GameObject.Instantiate(template.gameObject).GetComponent<CircleEnemy>();
                enemy.transform.SetParent(parent);
            }
            // Indexes enemy.pieces by the template's piece count, so the reused enemy needs at
            // least that many pieces.
            for (int i = 0; i < template.pieces.Count; i++)
            {
                enemy.pieces[i].gameObject.SetActive(template.pieces[i].gameObject.activeSelf);
                enemy.pieces[i].healthySprite = template.pieces[i].healthySprite;
            }
            enemy.divisions = template.divisions;
            enemy.gameObject.SetActive(true);
            return enemy;
        }

        public void PoolCircleEnemy(CircleEnemy enemy)
        {
            enemy.gameObject.SetActive(false);
            this.circleEnemies.Push(enemy);
        }

        public DodgeEnemy GetDodgeEnemy(DodgeEnemy template, Transform parent)
        {
            DodgeEnemy enemy = null;
            if (this.dodgeEnemies.Count > 0)
            {
                enemy = this.dodgeEnemies.Pop();
            }
            else
            {
                enemy = GameObject.Instantiate(template.gameObject).GetComponent<DodgeEnemy>();
                enemy.transform.SetParent(parent);
            }
            // Only piece visibility is copied here, so any other per-template state a reused dodge
            // enemy carries is left unchanged.
            for (int i = 0; i < template.pieces.Count; i++)
            {
                enemy.pieces[i].gameObject.SetActive(template.pieces[i].gameObject.activeSelf);
            }
            enemy.gameObject.SetActive(true);
            return enemy;
        }

        public void PoolDodgeEnemy(DodgeEnemy enemy)
        {
            enemy.gameObject.SetActive(false);
            this.dodgeEnemies.Push(enemy);
        }


        public MirrorEnemy GetMirrorEnemy(MirrorEnemy template, Transform parent)
        {
            MirrorEnemy enemy = null;
            if (this.mirrorEnemies.Count > 0)
            {
                enemy = this.mirrorEnemies.Pop();
            }
            else
            {
                enemy = GameObject.Instantiate(template.gameObject).GetComponent<MirrorEnemy>();
                enemy.transform.SetParent(parent);
            }
            // As with dodge enemies, only piece visibility is taken from the template.
            for (int i = 0; i < template.pieces.Count; i++)
            {
                enemy.pieces[i].gameObject.SetActive(template.pieces[i].gameObject.activeSelf);
            }
            enemy.gameObject.SetActive(true);
            return enemy;
        }

        public void PoolMirrorEnemy(MirrorEnemy enemy)
        {
            enemy.gameObject.SetActive(false);
            this.mirrorEnemies.Push(enemy);
        }
    }
}
