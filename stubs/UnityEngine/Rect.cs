// Stand-in for the Unity engine: UnityEngine.Rect, a 2D rectangle.
using System;

namespace UnityEngine
{
    /// <summary>A rectangle; only its width is kept.</summary>
    [Serializable]
    public struct Rect
    {
        public float width;
    }
}
