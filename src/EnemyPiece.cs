using Base;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A hittable part of an enemy. Its collider (tag "Enemy") sits on it or on a child; its
    /// SpriteRenderer, if any, on it.
    /// </summary>
    public class EnemyPiece : BaseMonoBehaviour
    {
        [HideInInspector] public EnemyBase parentEnemy;
        [HideInInspector] public int health;
        public Sprite healthySprite;
    }
}
