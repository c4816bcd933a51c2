// Stand-in for the engine's video player (UnityEngine.Video): written from this project's callers. No pictures:
// a played clip runs in unscaled time, raises started at the end of its first frame and stops after its length.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; private set; }
        public VideoClip(string name, double length) { this.name = name; this.length = length; }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public VideoClip clip;
        public bool isLooping, playOnAwake = true;
        public event EventHandler started, loopPointReached;
        bool playing, begun;
        float startTime;
        public bool isPlaying => playing;
        public double time => playing && begun ? Time.unscaledTime - startTime : 0;

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() => Stop();
        public void Play()
        {
            if (!isActiveAndEnabled || clip == null || playing) return;
            playing = true; begun = false;
        }
        public void Stop() { playing = false; begun = false; }

        void LateUpdate()
        {
            if (!playing) return;
            if (!begun) { begun = true; startTime = Time.unscaledTime; started?.Invoke(this); return; }
            if (Time.unscaledTime > startTime + (float)clip.length)
            {
                loopPointReached?.Invoke(this);
                if (isLooping) startTime = Time.unscaledTime; else Stop();
            }
        }
    }
}
