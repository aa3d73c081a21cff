// Stand-in for Unity's audio (UnityEngine AudioClip and AudioSource, UnityEngine.Audio.AudioMixer):
// clips with a length, sources whose time advances each frame (EngineHost calls Tick), one-shots
// recorded in EngineHost.OneShots, and a mixer that keeps the values set on it. No decoding, no
// sound output, no mixing, no 3D audio.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        int samples;
        int frequency;

        /// <summary>Length in seconds: lengthSamples / frequency.</summary>
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public bool isPlaying { get; private set; }

        double position;

        /// <summary>Seconds into the clip; wraps to the start when looping.</summary>
        public float time => (float)position;

        /// <summary>Plays the clip from its start; nothing without a clip or while disabled or inactive.</summary>
        public void Play()
        {
            if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
            position = 0;
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
            position = 0;
        }

        /// <summary>Recorded in EngineHost.OneShots; nothing without a clip or while disabled or inactive.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
            EngineHost.OneShots.Add(clip);
        }

        internal void Tick(float deltaTime)
        {
            if (!isPlaying || clip == null) return;
            position += deltaTime;
            // The same 1e-6 s tolerance as the core's timers: float frame times sum a little short.
            if (position + 1e-6 < clip.length) return;
            if (loop && clip.length > 0f) position = System.Math.Max(0, position - clip.length) % clip.length;
            else Stop();
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the exposed parameters' values; nothing is mixed.</summary>
    public class AudioMixer : ScriptableObject
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
