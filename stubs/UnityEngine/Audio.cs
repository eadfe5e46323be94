// Stand-in for the Unity engine: sound (AudioClip, AudioSource). Nothing is heard:
// an audible Play prints one line naming the clip.
using System;

namespace UnityEngine
{
    /// <summary>A sound asset: a name and a length in seconds.</summary>
    public class AudioClip : Object
    {
        public float length { get; private set; } = 1f;

        /// <summary>Host only: a silent clip with the given name and length.</summary>
        public static AudioClip Create(string name, float length = 1f) => new AudioClip { name = name, length = length };
    }

    /// <summary>
    /// Plays its clip. Play on an active, enabled source starts it; when it is audible (volume above
    /// 0) it prints "[audio] play &lt;clip&gt;". It is playing until Stop, or, when not looping, until
    /// the clip's length has passed in real time.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        float vol = 1f;
        bool playing;
        float playStart;

        public float volume
        {
            get => vol;
            set => vol = Mathf.Clamp01(value);
        }

        public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime - playStart < clip.length);

        public void Play()
        {
            if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
            playing = true;
            playStart = Time.unscaledTime;
            if (vol > 0f) Console.Out.WriteLine("[audio] play " + clip.name);
        }

        public void Stop() { playing = false; }
    }
}
