using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class DodgeConfig
    {
        /// <summary>
        /// Dodge stage settings, using the same pattern fields as MainConfig.
        /// </summary>
        [Header("Patterns")]
        public int minPatternCount;
        public int maxPatternCount;
        public bool waitForEnemiesToStarPattern;
        public float waitTimeAfterEachPattern;

        public float backgroundSpeed;
        public float moveSpeed;

        [Header("Obstacle")]
        public float enemy_obstacle_speed;
    }
}
