using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// A wave of enemies. Short names keep the pattern data small.
    /// </summary>
    [Serializable]
    public class EnemyPattern
    {
        /// <summary>The enemies of the wave.</summary>
        public List<WaveEnemyData> e = new List<WaveEnemyData>();
        /// <summary>What the pattern is for.</summary>
        public EnemyPatternFilter f;
        /// <summary>Value handed to SpawnEnemy (the mirror stage's piece offsets).</summary>
        public int v;
        /// <summary>Difficulty, within the list's min and max.</summary>
        public int d;
        /// <summary>Group, category and template ids; the least used ones are picked first.</summary>
        public int g;
        public int c;
        public int t;
    }
}
