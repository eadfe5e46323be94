using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// World positions a main enemy runs through in order (x from 0 to the screen width). The
    /// enemy starts at the first point.
    /// </summary>
    [Serializable]
    public class EnemyPath
    {
        public List<Vector2> points = new List<Vector2>();
    }
}
