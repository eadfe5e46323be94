namespace Game
{
    /// <summary>
    /// An enemy waiting in StageData.enemiesToAdd for its spawn time.
    /// </summary>
    public class EnemyToAdd
    {
        public EnemyBase enemyBase;
        public EnemyPath path;
        /// <summary>
        /// Name kept as spelled by its callers.
        /// </summary>
        public bool infinteLoop;
        public int value;
        /// <summary>
        /// Seconds of pattern time at which it spawns.
        /// </summary>
        public float time;
        public bool isPersistent;
    }
}
