// Stand-in for Unity's video player (UnityEngine.Video): a clip with a length and a player whose
// time advances each frame (EngineHost calls Tick) until the clip's end. No decoding, no picture,
// no sound, no looping.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        /// <summary>Clips are assets; the host makes one with its length in seconds.</summary>
        public VideoClip(double length)
        {
            this.length = length;
        }

        public double length { get; }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public VideoClip clip;
        public bool playOnAwake = true;

        public bool isPlaying { get; private set; }
        public double time { get; private set; }

        /// <summary>Fired when a playing clip reaches its end; the player has stopped by then.</summary>
        public event EventHandler loopPointReached;

        /// <summary>Plays the clip from the current time (0 after Stop); nothing without a clip.</summary>
        public void Play()
        {
            if (clip != null) isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        private void OnEnable()
        {
            if (playOnAwake) Play();
        }

        private void OnDisable() => Stop();

        internal void Tick(float deltaTime)
        {
            if (!isPlaying || clip == null) return;
            time += deltaTime;
            // The same 1e-6 s tolerance as the core's timers: float frame times sum a little short.
            if (time + 1e-6 < clip.length) return;
            Stop();
            loopPointReached?.Invoke(this);
        }
    }
}
