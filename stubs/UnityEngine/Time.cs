// Stand-in for the Unity engine: Time, the simulated clock that EngineLoop advances
// (frames of 1/60 s, fixed steps of fixedDeltaTime in scaled time).
namespace UnityEngine
{
    /// <summary>
    /// Scaled and unscaled time of the simulation. Inside FixedUpdate, deltaTime is the fixed step
    /// and time the fixed-step time, as in Unity.
    /// </summary>
    public static class Time
    {
        static float scale = 1f;

        public static float fixedDeltaTime = 0.02f;

        public static float deltaTime
        {
            get { return EngineLoop.inFixedStep ? fixedDeltaTime : EngineLoop.deltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return EngineLoop.unscaledDeltaTime; }
        }

        public static float time
        {
            get { return (float)EngineLoop.now; }
        }

        public static float unscaledTime
        {
            get { return (float)EngineLoop.unscaledTime; }
        }

        /// <summary>
        /// How fast scaled time runs: 0 stops fixed steps and scaled waits, not frames.
        /// </summary>
        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0 ? 0 : value; }
        }
    }
}
