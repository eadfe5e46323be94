// Stand-in for the Unity engine: UnityEngine.Color, an RGBA colour of floats in 0..1.
using System;

namespace UnityEngine
{
    /// <summary>An RGBA colour; components run 0..1.</summary>
    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
    }
}
