// Stand-in for the engine's runtime services: Time, Input, Screen, Application, SystemInfo, Cursor, PlayerPrefs,
// Resources, Debug, Gizmos, yield instructions, AnimationCurve. State is set by the host; written from this project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float dt, udt;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => Engine.inFixedStep ? fixedDeltaTime : dt;
        public static float unscaledDeltaTime => udt;
        internal static void BeginFrame(float realDt)
        {
            // No maximumDeltaTime cap is applied. A long real frame therefore gives an equally
            // long deltaTime, where Unity would clamp it.
            udt = realDt; dt = realDt * timeScale;
            unscaledTime += udt; time += dt; frameCount++;
        }
        internal static void ResetStatics() { dt = udt = time = unscaledTime = 0; frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public Touch(int fingerId, Vector2 position, TouchPhase phase, Vector2 deltaPosition = default) : this()
        { this.fingerId = fingerId; this.position = position; this.phase = phase; this.deltaPosition = deltaPosition; tapCount = 1; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Plus = 43, Minus = 45,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7
    }

    // Input state is set by the host with the Set* members; "down" and "up" hold for the frame in which the state changed.
    public static class Input
    {
        static readonly HashSet<object> held = new HashSet<object>(), prev = new HashSet<object>(), next = new HashSet<object>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];
        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; private set; }
        static Vector2 nextScroll;
        public static int touchCount => touchList.Length;
        public static Touch[] touches => (Touch[])touchList.Clone();
        public static Touch GetTouch(int i) => touchList[i];
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        /// <summary>
        /// This returns the same value as GetAxis. In Unity, GetAxis applies smoothing to keyboard
        /// and joystick input and GetAxisRaw does not, so the two can differ there.
        /// </summary>
        public static float GetAxisRaw(string name) => GetAxis(name);
        static bool Held(object k) => held.Contains(k);
        static bool Down(object k) => held.Contains(k) && !prev.Contains(k);
        static bool Up(object k) => !held.Contains(k) && prev.Contains(k);
        public static bool GetKeyDown(KeyCode k) => Down(k);
        public static bool GetButton(string b) => Held("b:" + b);
        public static bool GetButtonDown(string b) => Down("b:" + b);
        public static bool GetButtonUp(string b) => Up("b:" + b);
        public static bool GetMouseButton(int b) => Held(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => Down(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => Up(KeyCode.Mouse0 + b);

        // host side
        public static void SetMousePosition(Vector3 p) => mousePosition = p;
        public static void SetMouseButton(int button, bool pressed) => Set(KeyCode.Mouse0 + button, pressed);
        public static void SetKey(KeyCode key, bool pressed) => Set(key, pressed);
        public static void SetButton(string button, bool pressed) => Set("b:" + button, pressed);
        public static void SetAxis(string axis, float value) => axes[axis] = value;
        public static void SetScroll(Vector2 delta) => nextScroll = delta;
        public static void SetTouches(params Touch[] t) => touchList = t ?? new Touch[0];
        static void Set(object k, bool on) { if (on) next.Add(k); else next.Remove(k); }
        internal static void BeginFrame() { held.Clear(); held.UnionWith(next); mouseScrollDelta = nextScroll; nextScroll = Vector2.zero; }
        internal static void EndFrame() { prev.Clear(); prev.UnionWith(held); }
        internal static void ResetStatics() { held.Clear(); prev.Clear(); next.Clear(); axes.Clear(); touchList = new Touch[0]; mousePosition = Vector3.zero; mouseScrollDelta = nextScroll = Vector2.zero; }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static float dpi { get; set; } = 96f;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        internal static void ResetStatics() { width = 1920; height = 1080; dpi = 96f; fullScreen = true; orientation = ScreenOrientation.LandscapeLeft; }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32 }
    public static class Application
    {
        public static RuntimePlatform platform { get; private set; } = RuntimePlatform.WindowsPlayer;
        public static bool isMobilePlatform { get; private set; }
        public static bool isPlaying => true;
        public static string identifier { get; set; } = "com.company.game";
        public static string version { get; set; } = "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static string lastOpenedURL { get; private set; }
        /// <summary>
        /// This only records the URL for the host to read. Unity opens it in the browser or the
        /// matching app.
        /// </summary>
        public static void OpenURL(string url) => lastOpenedURL = url;
        public static void SetPlatform(RuntimePlatform p, bool mobile) { platform = p; isMobilePlatform = mobile; }
        internal static void ResetStatics() { platform = RuntimePlatform.WindowsPlayer; isMobilePlatform = false; identifier = "com.company.game"; lastOpenedURL = null; targetFrameRate = -1; }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = "PC";
        internal static void ResetStatics() => deviceModel = "PC";
    }

    public enum CursorMode { Auto, ForceSoftware }
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static Texture2D texture { get; private set; }
        public static Vector2 hotspot { get; private set; }
        public static void SetCursor(Texture2D t, Vector2 hot, CursorMode mode) { texture = t; hotspot = hot; }
        internal static void ResetStatics() { visible = true; texture = null; hotspot = Vector2.zero; }
    }

    // Kept in memory, written to FilePath on Save and read from it when the path is set.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;
        static int resets;
        public static string FilePath
        {
            get => path;
            set
            {
                path = value; values.Clear();
                if (!File.Exists(path)) return;
                foreach (var line in File.ReadAllLines(path))
                {
                    var p = line.Split('\t'); if (p.Length != 3) continue;
                    var k = Uri.UnescapeDataString(p[1]); var v = Uri.UnescapeDataString(p[2]);
                    values[k] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
                }
            }
        }
        public static int GetInt(string key, int def = 0) => values.TryGetValue(key, out var v) && v is int i ? i : def;
        public static float GetFloat(string key, float def = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : def;
        public static string GetString(string key, string def = "") => values.TryGetValue(key, out var v) && v is string s ? s : def;
        public static void SetInt(string key, int v) => values[key] = v;
        public static void SetFloat(string key, float v) => values[key] = v;
        public static void SetString(string key, string v) => values[key] = v;
        public static void Save()
        {
            if (path == null) return;
            File.WriteAllLines(path, values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
                Uri.EscapeDataString(kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString())));
        }
        internal static void ResetStatics() => FilePath = Path.Combine(Path.GetTempPath(), $"playerprefs-{Environment.ProcessId}-{++resets}.txt");
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) => assets[path] = asset;
        /// <summary>
        /// Only assets given to Register can be found. Unity instead loads from the project's
        /// Resources folders. A registered asset that has since been destroyed gives null.
        /// </summary>
        public static Object Load(string path) => assets.TryGetValue(path, out var a) && a ? a : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        public static Object Load(string path, Type t) => t.IsInstanceOfType(Load(path)) ? Load(path) : null;
        internal static void ResetStatics() => assets.Clear();
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
    public static class Debug
    {
        public static readonly List<(LogType type, string message)> Logs = new List<(LogType, string)>();
        public static bool Echo { get; set; }
        static void Add(LogType t, object m) { Logs.Add((t, m?.ToString() ?? "Null")); if (Echo || t == LogType.Exception) Console.Error.WriteLine($"[{t}] {m}"); }
        public static void Log(object m) => Add(LogType.Log, m);
        public static void Log(object m, Object context) => Add(LogType.Log, m);
        public static void LogWarning(object m) => Add(LogType.Warning, m);
        public static void LogWarning(object m, Object context) => Add(LogType.Warning, m);
        public static void LogError(object m) => Add(LogType.Error, m);
        public static void LogError(object m, Object context) => Add(LogType.Error, m);
        public static void LogException(Exception e) => Add(LogType.Exception, e);
        /// <summary>
        /// These draw nothing and ignore the colour and duration. In Unity they draw lines in the
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b, Color c = default, float duration = 0f) { }
        public static void DrawRay(Vector3 o, Vector3 d, Color c = default, float duration = 0f) { }
        internal static void ResetStatics() => Logs.Clear();
    }

    // Editor drawing: no window draws here, so calls only set the colour.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawSphere(Vector3 c, float r) { }
        public static void DrawIcon(Vector3 c, string name, bool allowScaling = true) { }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float s) { seconds = s; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction { readonly Func<bool> p; public WaitUntil(Func<bool> p) { this.p = p; } public override bool keepWaiting => !p(); }
    public class AsyncOperation : YieldInstruction { }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public int length => keys.Length;
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { float s = (v1 - v0) / (t1 - t0); return new AnimationCurve(new Keyframe(t0, v0, 0, s), new Keyframe(t1, v1, s, 0)); }
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i]; float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
                    return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * b.inTangent * dt;
                }
            return keys[keys.Length - 1].value;
        }
    }
}
