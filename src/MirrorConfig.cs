/*
 * Holds inspector-editable tuning for the mirror stage: pattern pacing, scrolling and expansion
 * speeds, a maximum distance and obstacle speed.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class MirrorConfig
    {
        [Header("Patterns")]
        public int minPatternCount;
        public int maxPatternCount;
        public bool waitForEnemiesToStarPattern;
        public float waitTimeAfterEachPattern;

        public float backgroundSpeed;
        public float expandSpeed;
        public float maxDistance;

        [Header("Obstacle")]        
        public float enemy_obstacle_speed;
    }
}
