// Stand-in for the Unity engine: ParticleSystem, a particle effect; nothing is drawn.
namespace UnityEngine
{
    /// <summary>
    /// A particle effect. Play starts it; it is playing until Stop, or, when not looping, until
    /// its duration has passed in scaled time.
    /// </summary>
    public class ParticleSystem : Component
    {
        bool playing;
        float playStart;
        float mainDuration = 5f;
        bool mainLoop = true;
        MinMaxGradient mainStartColor;

        public MainModule main => new MainModule(this);

        public bool isPlaying => playing && (mainLoop || Time.time - playStart < mainDuration);

        public void Play()
        {
            playing = true;
            playStart = Time.time;
        }

        public void Stop() { playing = false; }

        /// <summary>The main settings; setting a member changes the system itself, as in Unity.</summary>
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration { get => system.mainDuration; set => system.mainDuration = value; }
            public bool loop { get => system.mainLoop; set => system.mainLoop = value; }
            public MinMaxGradient startColor { get => system.mainStartColor; set => system.mainStartColor = value; }
        }

        /// <summary>A random colour between min and max; nothing is drawn, so only max is kept.</summary>
        public struct MinMaxGradient
        {
            public Color colorMax;

            public MinMaxGradient(Color min, Color max) { colorMax = max; }
        }
    }
}
