using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class CircleConfig
    {
        /// <summary>
        /// Circle stage settings, using the same pattern fields as MainConfig. radius is the ship's
        /// distance from the centre and turnSpeed is in degrees a second.
        /// </summary>
        [Header("Patterns")]
        public int minPatternCount;
        public int maxPatternCount;
        public bool waitForEnemiesToStarPattern;
        public float waitTimeAfterEachPattern;

        public float backgroundSpeed;
        public float radius;
        public float turnSpeed;

        [Header("Obstacle")]
        public float enemy_bullet_speed;
    }
}
