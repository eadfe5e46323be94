using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The patterns of one stage: normal ones (LEVEL_NORMAL) and special ones (tutorials, runes),
    /// the enemy prefabs and paths they point at, and the difficulty range of the normal ones.
    /// </summary>
    [CreateAssetMenu(fileName = "Patterns", menuName = "Config/Patterns", order = 3)]
    public class EnemyPatternList : ScriptableObject
    {
        public List<EnemyPattern> patterns = new List<EnemyPattern>();
        public List<EnemyPattern> specialPatterns = new List<EnemyPattern>();
        public List<EnemyBase> enemies = new List<EnemyBase>();
        public List<EnemyPath> paths = new List<EnemyPath>();
        public int minDifficulty;
        public int maxDifficulty;
    }
}
