// Stand-in for the engine's scene management (UnityEngine.SceneManagement) and events (UnityEngine.Events):
// scenes are registered by the host with a builder; written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active = new Scene { name = "", buildIndex = -1 };
        // Host side: adds a scene to the build list (its index is the order of registration).
        public static void RegisterScene(string name, Action builder) => scenes.Add((name, builder));
        // Host side: marks the scene the host built by hand as the active one.
        public static void SetActiveScene(string name) => active = new Scene { name = name, buildIndex = scenes.FindIndex(s => s.name == name) };
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string name) => LoadScene(scenes.FindIndex(s => s.name == name));
        public static void LoadScene(int index)
        {
            // An unknown name arrives here as index -1, so the error names -1 rather than the
            // scene. Unity's error for a name-based load names the scene.
            if (index < 0 || index >= scenes.Count) { Debug.LogError($"Scene {index} couldn't be loaded because it has not been added to the build settings"); return; }
            Engine.endOfFrameAction += () =>
            {
                foreach (var g in Engine.Objects.Where(g => g.tr.parent == null && !g.persistent).ToList()) Engine.DestroyNow(g);
                active = new Scene { name = scenes[index].name, buildIndex = index };
                scenes[index].build?.Invoke();
            };
        }
        internal static void ResetStatics() { scenes.Clear(); active = new Scene { name = "", buildIndex = -1 }; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 a);
    public delegate void UnityAction<T0, T1>(T0 a, T1 b);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();
        protected void Add(Delegate d) => (listeners ??= new List<Delegate>()).Add(d);
        protected void Remove(Delegate d) => listeners?.Remove(d);
        protected void Raise(params object[] args) { if (listeners != null) foreach (var l in listeners.ToList()) l.DynamicInvoke(args); }
    }
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction a) => Add(a);
        public void RemoveListener(UnityAction a) => Remove(a);
        public void Invoke() => Raise();
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> a) => Add(a);
        public void RemoveListener(UnityAction<T0> a) => Remove(a);
        public void Invoke(T0 a) => Raise(a);
    }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> a) => Add(a);
        public void RemoveListener(UnityAction<T0, T1> a) => Remove(a);
        public void Invoke(T0 a, T1 b) => Raise(a, b);
    }
}
