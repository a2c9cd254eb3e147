// Stand-in for Unity's immediate-mode GUI: OnGUI is called each frame; labels are kept for that frame (stand-in only) and nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Font : Object { }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public Font font { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        static readonly List<(Rect position, string text)> s_labels = new List<(Rect, string)>();

        /// <summary>Stand-in only: the labels drawn in the current frame's OnGUI.</summary>
        public static IReadOnlyList<(Rect position, string text)> labels { get { return s_labels; } }

        public static void Label(Rect position, string text, GUIStyle style) { s_labels.Add((position, text)); }

        internal static void BeginFrame() { s_labels.Clear(); }
    }
}
