// Stand-in for the engine's immediate-mode GUI (GUI, GUIStyle, GUISkin, GUIContent), Font and QualitySettings:
// written from this project's callers. Nothing is drawn: GUI keeps what the current frame drew.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Label and TextField draw nothing and only record kind, rect, text, style and GUI.color under
    /// the frame number, so drawnThisFrame shows only the current frame's calls.
    /// </summary>
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Font : Object
    {
        public Material material;
    }

    public class GUIContent
    {
        public string text;
        public GUIContent() : this("") { }
        public GUIContent(string text) { this.text = text ?? ""; }
    }

    public class GUIStyleState { public Color textColor = Color.black; }

    public class GUIStyle
    {
        public const int DefaultFontSize = 13;
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            normal = new GUIStyleState { textColor = other.normal.textColor };
            alignment = other.alignment; fontSize = other.fontSize;
        }
        /// <summary>
        /// Size is guessed as half the font size per character of the longest line by 1.2 times it
        /// per line (default 13: "ab" gives 13 by 15.6); Unity measures the font's glyphs.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            int size = fontSize > 0 ? fontSize : DefaultFontSize;
            var lines = (content?.text ?? "").Split('\n');
            return new Vector2(lines.Max(l => l.Length) * size * 0.5f, lines.Length * size * 1.2f);
        }
    }

    public class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle(), textArea = new GUIStyle();
        public GUISkin() { box.normal.textColor = textArea.normal.textColor = Color.white; }
    }

    public static class GUI
    {
        public struct Drawn { public string kind, text; public Rect rect; public GUIStyle style; public Color color; public int frame; }
        static readonly List<Drawn> drawn = new List<Drawn>();
        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static IReadOnlyList<Drawn> drawnThisFrame => drawn.Where(d => d.frame == Time.frameCount).ToList();
        internal static void ResetStatics() { drawn.Clear(); skin = new GUISkin(); color = Color.white; }
        static void Draw(string kind, Rect r, string text, GUIStyle style)
        {
            drawn.RemoveAll(d => d.frame != Time.frameCount);
            drawn.Add(new Drawn { kind = kind, rect = r, text = text, style = style, color = color, frame = Time.frameCount });
        }
        public static void Label(Rect position, string text, GUIStyle style) => Draw("Label", position, text, style);
        public static string TextField(Rect position, string text, GUIStyle style) { Draw("TextField", position, text, style); return text; }
    }

    public static class QualitySettings
    {
        static string[] levelNames = { "Low", "Regular", "High" };
        static int level = 2;
        /// <summary>
        /// This has a setter that clamps the current level; in Unity names is read-only.
        /// </summary>
        public static string[] names { get => (string[])levelNames.Clone(); set { levelNames = value; level = Mathf.Clamp(level, 0, value.Length - 1); } }
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Mathf.Clamp(index, 0, levelNames.Length - 1);
        internal static void ResetStatics() { levelNames = new[] { "Low", "Regular", "High" }; level = 2; }
    }
}
