using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// Plays BaseAudioElements: sounds, and one looped music at a time. The master volume mutes or
    /// unmutes all of them, at once or with a short fade on unscaled time.
    /// </summary>
    public class BaseSoundManager<T> : BaseSingleton<T> where T : BaseSoundManager<T>
    {
        const float fadeTime = 0.5f;

        /// <summary>
        /// Every element played so far, so the master volume and StopAllSounds reach them.
        /// </summary>
        readonly List<BaseAudioElement> played = new List<BaseAudioElement>();
        BaseAudioElement music;
        float master = 1f;

        public void PlaySound(BaseAudioElement sound)
        {
            AudioSource s = Use(sound);
            if (s != null)
            {
                s.Play();
            }
        }

        public void StopSound(BaseAudioElement sound)
        {
            if (sound != null && sound.source != null)
            {
                sound.source.Stop();
            }
        }

        /// <summary>
        /// Stops the music playing before; the same music already playing goes on.
        /// </summary>
        public void PlayMusic(BaseAudioElement song)
        {
            if (music != null && music != song)
            {
                StopSound(music);
            }
            music = song;
            AudioSource s = Use(song);
            if (s != null)
            {
                s.loop = true;
                if (!s.isPlaying)
                {
                    s.Play();
                }
            }
        }

        /// <summary>
        /// Stops every sound and the music.
        /// </summary>
        public void StopAllSounds()
        {
            foreach (BaseAudioElement e in played)
            {
                StopSound(e);
            }
        }

        public void MuteMaster(bool mute, bool instant)
        {
            StopAllCoroutines();
            float to = mute ? 0f : 1f;
            if (instant || !gameObject.activeInHierarchy)
            {
                SetMaster(to);
            }
            else
            {
                StartCoroutine(Fade(to));
            }
        }

        IEnumerator Fade(float to)
        {
            while (master != to)
            {
                float step = Time.unscaledDeltaTime / fadeTime;
                SetMaster(to > master ? System.Math.Min(to, master + step) : System.Math.Max(to, master - step));
                yield return null;
            }
        }

        void SetMaster(float value)
        {
            master = value;
            played.RemoveAll(e => e == null);
            foreach (BaseAudioElement e in played)
            {
                e.ApplyMaster(master);
            }
        }

        AudioSource Use(BaseAudioElement e)
        {
            if (e == null || e.source == null)
            {
                return null;
            }
            if (!played.Contains(e))
            {
                played.Add(e);
            }
            e.ApplyMaster(master);
            return e.source;
        }
    }
}
