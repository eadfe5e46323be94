using UnityEngine;

namespace Base
{
    /// <summary>
    /// One sound or music of the game, played through its AudioSource by the sound manager. When
    /// audioSource is left empty, the AudioSource on the same object is used.
    /// </summary>
    public class BaseAudioElement : MonoBehaviour
    {
        public AudioSource audioSource;

        /// <summary>
        /// The source's own volume, taken the first time the master volume is applied.
        /// </summary>
        float volume = -1f;

        internal AudioSource source
        {
            get
            {
                if (audioSource == null)
                {
                    audioSource = GetComponent<AudioSource>();
                }
                return audioSource;
            }
        }

        internal void ApplyMaster(float master)
        {
            AudioSource s = source;
            if (s != null)
            {
                if (volume < 0f)
                {
                    volume = s.volume;
                }
                s.volume = volume * master;
            }
        }
    }
}
