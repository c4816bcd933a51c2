// Stand-in for the engine's scene management (UnityEngine.SceneManagement) and events (UnityEngine.Events):
// scenes are registered by the host with a builder; written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => IsValid();
        public bool IsValid() => name != null;
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active = new Scene { name = "", buildIndex = -1 };
        public static int sceneCountInBuildSettings => scenes.Count;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>Host side: adds a scene to the build list (its index is the order of registration).</summary>
        public static void RegisterScene(string name, Action builder) => scenes.Add((name, builder));
        /// <summary>Host side: marks the scene the host built by hand as the active one.</summary>
        public static void SetActiveScene(string name) => active = new Scene { name = name, buildIndex = scenes.FindIndex(s => s.name == name) };
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => Queue(scenes.FindIndex(s => s.name == name), mode, null);
        public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single) => Queue(index, mode, null);
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single) { var op = new AsyncOperation(); Queue(scenes.FindIndex(s => s.name == name), mode, op); return op; }
        public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode = LoadSceneMode.Single) { var op = new AsyncOperation(); Queue(index, mode, op); return op; }
        static void Queue(int index, LoadSceneMode mode, AsyncOperation op)
        {
            if (index < 0 || index >= scenes.Count) { Debug.LogError($"Scene {index} couldn't be loaded because it has not been added to the build settings"); return; }
            void Load()
            {
                if (op != null && !op.allowSceneActivation) { Engine.endOfFrameAction += Load; return; }
                if (mode == LoadSceneMode.Single)
                    foreach (var g in Engine.Objects.Where(g => g.tr.parent == null && !g.persistent).ToList()) Engine.DestroyNow(g);
                active = new Scene { name = scenes[index].name, buildIndex = index };
                scenes[index].build?.Invoke();
                op?.Complete();
                sceneLoaded?.Invoke(active, mode);
            }
            Engine.endOfFrameAction += Load;
        }
        internal static void ResetStatics() { scenes.Clear(); active = new Scene { name = "", buildIndex = -1 }; sceneLoaded = null; }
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
        public void RemoveAllListeners() => listeners?.Clear();
        public int GetListenerCount() => listeners?.Count ?? 0;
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
