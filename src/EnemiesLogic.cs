using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class EnemiesLogic : LevelMonoBehaviour
    {
        public static EnemiesLogic instance = null;

        private Stack<CircleEnemy> circleEnemies = null;
        private Stack<DodgeEnemy> dodgeEnemies = null;
        private Stack<MirrorEnemy> mirrorEnemies = null;
        private Dictionary<GameObject, Stack<MainEnemy>> mainEnemies = null;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Must run before any getter or pool call, because the stacks start null. Calling it again
        /// drops every pooled enemy.
        /// </summary>
        public void Init()
        {
            this.circleEnemies = new Stack<CircleEnemy>();
            this.dodgeEnemies = new Stack<DodgeEnemy>();
            this.mirrorEnemies = new Stack<MirrorEnemy>();
            this.mainEnemies = new Dictionary<GameObject, Stack<MainEnemy>>();
        }

        public MainEnemy GetMainEnemy(MainEnemy t, Transform parent)
        {
            MainEnemy e = null;
            // Main enemies are pooled per template object, so an instance is only reused for the
            // template it was made from.
            if (this.mainEnemies.ContainsKey(t.gameObject) && this.mainEnemies[t.gameObject].Count > 0)
            {
                e = this.mainEnemies[t.gameObject].Pop();
            }
            else
            {
                // Only new instances are parented; a popped one keeps the parent it was first
                // given and ignores the parent argument.
                e = GameObject.Instantiate(t.gameObject).GetComponent<MainEnemy>();
                e.transform.SetParent(parent);
            }
            // Unlike the other getters, this loops over the instance's pieces, so the template
            // needs at least as many pieces as the instance.
            for (int i = 0; i < e.pieces.Count; i++)
            {
                // Wall, rubber, rock and star types always get every piece back. Other types copy
                // each piece's active state from the template, since pieces switched off during
                // play would otherwise stay off after reuse.
                if (e.type == EnemyType.MAIN_WALL ||e.type == EnemyType.MAIN_RUBBER||e.type == EnemyType.MAIN_ROCK || e.type == EnemyType.MAIN_STAR)
                {
                    e.pieces[i].gameObject.SetActive(true);
                }
                else
                {
                    e.pieces[i].gameObject.SetActive(t.pieces[i].gameObject.activeSelf);
                }
            }
            // Records the pool key that PoolMainEnemy pushes back under, which ties a returned
            // enemy to its template.
            e.prefab = t.gameObject;
            e.gameObject.SetActive(true);
            return e;
        }

        public void PoolMainEnemy(MainEnemy e)
        {
            // Deactivating before pushing means every pooled enemy is inactive until a getter
            // turns it back on.
            e.gameObject.SetActive(false);
            if (!this.mainEnemies.ContainsKey(e.prefab))
            {
                this.mainEnemies.Add(e.prefab, new Stack<MainEnemy>());
            }
            this.mainEnemies[e.prefab].Push(e);
        }

        public CircleEnemy GetCircleEnemy(CircleEnemy t, Transform parent)
        {
            CircleEnemy e = null;
            if (this.circleEnemies.Count > 0)
            {
                e = this.circleEnemies.Pop();
            }
            else
            {
                e = GameObject.Instantiate(t.gameObject).GetComponent<CircleEnemy>();
                e.transform.SetParent(parent);
            }
            // Loops over the template's pieces, so a pooled instance must have at least as many
            // pieces as the template passed in. One shared stack serves every circle template, so
            // pooled instances are reshaped to whichever template is asked for.
            for (int i = 0; i < t.pieces.Count; i++)
            {
                e.pieces[i].gameObject.SetActive(t.pieces[i].gameObject.activeSelf);
                e.pieces[i].healthySprite = t.pieces[i].healthySprite;
            }
            e.divisions = t.divisions;
            e.gameObject.SetActive(true);
            return e;
        }

        public void PoolCircleEnemy(CircleEnemy e)
        {
            e.gameObject.SetActive(false);
            this.circleEnemies.Push(e);
        }

        public DodgeEnemy GetDodgeEnemy(DodgeEnemy t, Transform parent)
        {
            DodgeEnemy e = null;
            if (this.dodgeEnemies.Count > 0)
            {
                e = this.dodgeEnemies.Pop();
            }
            else
            {
                e = GameObject.Instantiate(t.gameObject).GetComponent<DodgeEnemy>();
                e.transform.SetParent(parent);
            }
            for (int i = 0; i < t.pieces.Count; i++)
            {
                e.pieces[i].gameObject.SetActive(t.pieces[i].gameObject.activeSelf);
            }
            e.gameObject.SetActive(true);
            return e;
        }

        public void PoolDodgeEnemy(DodgeEnemy e)
        {
            e.gameObject.SetActive(false);
            this.dodgeEnemies.Push(e);
        }


        public MirrorEnemy GetMirrorEnemy(MirrorEnemy t, Transform parent)
        {
            MirrorEnemy e = null;
            if (this.mirrorEnemies.Count > 0)
            {
                e = this.mirrorEnemies.Pop();
            }
            else
            {
                e = GameObject.Instantiate(t.gameObject).GetComponent<MirrorEnemy>();
                e.transform.SetParent(parent);
            }
            for (int i = 0; i < t.pieces.Count; i++)
            {
                e.pieces[i].gameObject.SetActive(t.pieces[i].gameObject.activeSelf);
            }
            e.gameObject.SetActive(true);
            return e;
        }

        public void PoolMirrorEnemy(MirrorEnemy e)
        {
            e.gameObject.SetActive(false);
            this.mirrorEnemies.Push(e);
        }
    }
}
