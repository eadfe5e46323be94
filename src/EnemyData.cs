using System;

namespace Game
{
    /// <summary>
    /// Stats of one enemy type, kept in MainConfig and handed out as copies by
    /// ConfigLevel.GetEnemyData. Obstacles of the other stages only fill speed.
    /// </summary>
    [Serializable]
    public class EnemyData
    {
        /// <summary>
        /// Units per second: along the path for main enemies, downward or outward for obstacles.
        /// </summary>
        public float speed;
        /// <summary>
        /// Health of each piece. Below 1 counts as 1, so a piece always starts alive.
        /// </summary>
        public int health;
        /// <summary>
        /// Share of the sub-level's coins: a kill pays coins_perSubLevel * coins / totalCoins.
        /// </summary>
        public int coins;
        /// <summary>
        /// Seconds between shots; 0 or less never shoots.
        /// </summary>
        public float shotInterval;
        /// <summary>
        /// Seconds the enemy stands at the end of its path before running it again.
        /// </summary>
        public float stopTime;
        public MainBulletType bulletType;
        /// <summary>
        /// Props do not hold the stage open, can be hit by enemy bullets and go with their pattern.
        /// </summary>
        public bool isProp;
        /// <summary>
        /// Persistent props stay from one pattern to the next.
        /// </summary>
        public bool isPersistent;

        public EnemyData CopyData()
        {
            return (EnemyData)MemberwiseClone();
        }
    }
}
