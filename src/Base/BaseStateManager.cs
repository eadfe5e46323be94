using UnityEngine;

namespace Base
{
    /// <summary>
    /// Holds whether the game is paused. Pausing stops scaled time; real-time waits and
    /// transitions go on.
    /// </summary>
    public class BaseStateManager<T> : BaseSingleton<T> where T : BaseStateManager<T>
    {
        public bool paused { get; private set; }

        public void Pause(bool pause)
        {
            paused = pause;
            Time.timeScale = pause ? 0f : 1f;
        }
    }
}
