// Stand-in for the engine's audio (AudioClip, AudioSource, UnityEngine.Audio mixers): written from this project's
// callers. No sound: sources keep their playing state and play time (unscaled, times pitch), one-shots are kept.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public AudioMixerGroup outputAudioMixerGroup;
        public float volume = 1f, pitch = 1f, spatialBlend;
        public bool loop, playOnAwake = true, mute;
        public float time;
        bool playing, paused;
        readonly List<(AudioClip clip, float left)> shots = new List<(AudioClip, float)>();
        public readonly List<AudioClip> playedOneShots = new List<AudioClip>();
        public bool isPlaying => playing && !paused || shots.Count > 0 && !paused;

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() => Stop();
        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            time = 0; paused = false; playing = clip != null;
        }
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            if (c == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            if (!isActiveAndEnabled) return;
            playedOneShots.Add(c); shots.Add((c, c.length));
        }
        public void Stop() { playing = false; paused = false; time = 0; shots.Clear(); }
        public void Pause() => paused = true;
        public void UnPause() => paused = false;

        void Update()
        {
            if (paused) return;
            float dt = Time.unscaledDeltaTime * Mathf.Abs(pitch);
            for (int i = shots.Count - 1; i >= 0; i--) { var s = shots[i]; s.left -= dt; if (s.left <= 0) shots.RemoveAt(i); else shots[i] = s; }
            if (!playing) return;
            time += dt;
            if (time >= clip.length) { if (loop && clip.length > 0) time %= clip.length; else { playing = false; time = 0; } }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> exposed = new Dictionary<string, float>();
        readonly Dictionary<string, float> defaults = new Dictionary<string, float>();
        public void Expose(string name, float value) { exposed[name] = value; defaults[name] = value; }
        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name)) return false;
            exposed[name] = value; return true;
        }
        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);
        public bool ClearFloat(string name)
        {
            if (!defaults.TryGetValue(name, out var d)) return false;
            exposed[name] = d; return true;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; private set; }
        public AudioMixerGroup(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }
    }
}
