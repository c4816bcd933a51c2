// Stand-in for the engine's rendering, animation and particle components (UnityEngine.Renderer, Mesh, Material, Sprite, Light, Animator, ParticleSystem...): written from this project's callers; state only, no pixels.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        /// <summary>
        /// Any name returns a shader, made on the first call and reused after that. Unity's
        /// Shader.Find returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name };
            return s;
        }
        internal static void ResetStatics() { found.Clear(); }
    }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public partial class Material : Object
    {
        public Shader shader;
        Dictionary<string, object> props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; props["_Color"] = Color.white; }
        public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }

        T Get<T>(string n, T def) { return props.TryGetValue(n, out var v) && v is T t ? t : def; }
        /// <summary>
        /// This answers true only for properties already stored: _Color from the constructor, or
        /// anything set or copied since. Unity answers from the shader's declared properties
        /// instead.
        /// </summary>
        public bool HasProperty(string n) { return props.ContainsKey(n); }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public void SetFloat(string n, float v) { props[n] = v; }
        public float GetFloat(string n) { return Get(n, 0f); }
        public void SetColor(string n, Color v) { props[n] = v; }
        public Color GetColor(string n) { return Get(n, new Color(0, 0, 0, 0)); }
        public void SetTextureOffset(string n, Vector2 v) { props[n + "_ST.offset"] = v; }
        public Vector2 GetTextureOffset(string n) { return Get(n + "_ST.offset", Vector2.zero); }
    }

    public partial class Mesh : Object
    {
        static readonly Vector3[] none3 = new Vector3[0];
        Vector3[] verts = none3, norms = none3;
        Vector2[] uvs = new Vector2[0];
        Color[] cols = new Color[0];
        int[] tris = new int[0];
        Bounds box;

        public Mesh() { }
        internal Mesh(Mesh m) { name = m.name + " Instance"; verts = m.verts; norms = m.norms; uvs = m.uvs; cols = m.cols; tris = m.tris; box = m.box; }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
        public int vertexCount { get { return verts.Length; } }
        public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); } }
        public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
        public Vector2[] uv { get { return Copy(uvs); } set { uvs = Copy(value); } }
        public Color[] colors { get { return Copy(cols); } set { cols = Copy(value); } }
        public Color32[] colors32
        {
            get { return Array.ConvertAll(cols, c => (Color32)c); }
            set { cols = value == null ? new Color[0] : Array.ConvertAll(value, c => (Color)c); }
        }
        public int[] triangles
        {
            get { return Copy(tris); }
            set
            {
                var t = Copy(value);
                if (t.Length % 3 != 0 || Array.Exists(t, i => i < 0 || i >= verts.Length))
                {
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                    return;
                }
                tris = t;
                RecalculateBounds();
            }
        }
        public Bounds bounds { get { return box; } set { box = value; } }

        public void MarkDynamic() { }

        public void Clear() { verts = none3; norms = none3; uvs = new Vector2[0]; cols = new Color[0]; tris = new int[0]; box = new Bounds(Vector3.zero, Vector3.zero); }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { box = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 min = verts[0], max = verts[0];
            foreach (var v in verts)
            {
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            box = new Bounds((min + max) * 0.5f, max - min);
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 f = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]);
                n[tris[i]] += f; n[tris[i + 1]] += f; n[tris[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }
    }

    public partial class MeshFilter : Component
    {
        Mesh shared;
        int ownerId;
        bool owned { get { return ownerId == GetInstanceID(); } set { ownerId = value ? GetInstanceID() : 0; } }
        public Mesh sharedMesh { get { return shared; } set { shared = value; owned = false; } }
        public Mesh mesh
        {
            get
            {
                if (shared == null) { shared = new Mesh(); owned = true; }
                else if (!owned) { shared = new Mesh(shared); owned = true; }
                return shared;
            }
            set { shared = value; owned = true; }
        }
    }

    public partial class Sprite : Object
    {
        public Vector2[] vertices { get; private set; }
        public Vector2[] uv { get; private set; }
        public ushort[] triangles { get; private set; }

        /// <summary>
        /// This always builds a four-vertex quad over the full rect. Unity's Sprite.Create defaults
        /// to a tight mesh that follows the texture's outline.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            var s = new Sprite { name = texture != null ? texture.name : "" };
            var pv = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            var corners = new[] { new Vector2(0, 0), new Vector2(0, rect.height), new Vector2(rect.width, rect.height), new Vector2(rect.width, 0) };
            s.vertices = Array.ConvertAll(corners, c => (c - pv) / pixelsPerUnit);
            float tw = texture != null && texture.width > 0 ? texture.width : rect.width, th = texture != null && texture.height > 0 ? texture.height : rect.height;
            s.uv = Array.ConvertAll(corners, c => new Vector2((rect.x + c.x) / tw, (rect.y + c.y) / th));
            s.triangles = new ushort[] { 0, 1, 2, 2, 3, 0 };
            return s;
        }
    }

    public partial class Renderer : Component
    {
        Material shared;
        int ownerId;
        bool owned { get { return ownerId == GetInstanceID(); } set { ownerId = value ? GetInstanceID() : 0; } }
        string layerName = "Default";
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get { return layerName; } set { layerName = value ?? "Default"; } }
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get { return shared; } set { shared = value; owned = false; } }
        public Material material
        {
            get
            {
                if (!owned && shared != null) { shared = new Material(shared) { name = shared.name + " (Instance)" }; owned = true; }
                return shared;
            }
            set { shared = value; owned = true; }
        }
    }

    public partial class MeshRenderer : Renderer { }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public partial class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public float startWidth { get; set; } = 1;
        public float endWidth { get; set; } = 1;
        public int positionCount
        {
            get { return points.Length; }
            set { var p = new Vector3[Mathf.Max(0, value)]; Array.Copy(points, p, Mathf.Min(points.Length, p.Length)); points = p; }
        }
        public Vector3 GetPosition(int index) { return points[index]; }
        public void SetPositions(Vector3[] positions) { Array.Copy(positions, points, Mathf.Min(points.Length, positions.Length)); }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public partial class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public int fontSize;
        public TextAnchor anchor = TextAnchor.UpperLeft;
        public Color color = Color.white;
    }

    public partial class Light : Behaviour
    {
        public float intensity = 1;
    }

    public partial class Animator : Behaviour
    {
        Dictionary<int, object> values = new Dictionary<int, object>();
        int state;

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return (int)h;
            }
        }

        void Put(int id, object v) { values = new Dictionary<int, object>(values) { [id] = v }; }
        /// <summary>
        /// An id that was never set gives false or 0 here, with no warning. Unity logs that the
        /// parameter does not exist.
        /// </summary>
        T Read<T>(int id) { return values.TryGetValue(id, out var v) && v is T t ? t : default(T); }
        public void SetBool(string name, bool value) { Put(StringToHash(name), value); }
        public void SetBool(int id, bool value) { Put(id, value); }
        public bool GetBool(string name) { return Read<bool>(StringToHash(name)); }
        public void SetFloat(string name, float value) { Put(StringToHash(name), value); }
        public float GetFloat(string name) { return Read<float>(StringToHash(name)); }

        /// <summary>
        /// This switches state at once and ignores the duration, where Unity blends between states
        /// over that time.
        /// </summary>
        public void CrossFade(int stateHash, float duration) { state = stateHash; }
    }

    public partial class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }

        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }
        public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) { p.isPlaying = true; p.isPaused = false; } }
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (var p in Systems(withChildren))
            {
                p.time = (restart ? 0 : p.time) + t;
                p.isPlaying = false;
                p.isPaused = true;
            }
        }

        void Awake() { if (playOnAwake) Play(false); }
        void LateUpdate() { if (isPlaying) time += Time.deltaTime; }
    }
}
