using System;

namespace Game
{
    /// <summary>
    /// One line of a pattern. Short names keep the pattern data small.
    /// </summary>
    [Serializable]
    public class WaveEnemyData
    {
        /// <summary>Index into EnemyPatternList.enemies.</summary>
        public int e;
        /// <summary>How many copies spawn.</summary>
        public int c;
        /// <summary>Index into EnemyPatternList.paths, or -1 for none.</summary>
        public int p = -1;
        /// <summary>Seconds from the pattern's start to the first copy.</summary>
        public float w;
        /// <summary>Seconds between copies.</summary>
        public float b;
    }
}
