// Stand-in for Unity's immediate-mode UnityEngine.GUI and GUIStyle (engine not available here).
// Draws nothing; a host presses a button with GUI.PressButton(label).
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize { get; set; }
        public bool wordWrap { get; set; }
    }

    public static class GUI
    {
        static readonly Dictionary<string, int> s_pressed = new Dictionary<string, int>();

        // The next GUI.Button with this label returns true (once per call).
        public static void PressButton(string label)
        {
            s_pressed.TryGetValue(label, out int n);
            s_pressed[label] = n + 1;
        }

        static bool TakePress(string label)
        {
            if (label == null || !s_pressed.TryGetValue(label, out int n)) return false;
            if (n <= 1) s_pressed.Remove(label);
            else s_pressed[label] = n - 1;
            return true;
        }

        // The last labels drawn, for a host that wants to show them.
        public static readonly List<string> drawnLabels = new List<string>();

        public static Color color { get; set; } = Color.white;

        public static void Label(Rect r, string text)
        {
            drawnLabels.Add(text);
            if (drawnLabels.Count > 100) drawnLabels.RemoveAt(0);
        }

        public static void Label(Rect r, string text, GUIStyle style) { Label(r, text); }
        public static bool Button(Rect r, string text) { Label(r, "[" + text + "]"); return TakePress(text); }
        public static bool Button(Rect r, string text, GUIStyle style) => Button(r, text);
        public static string TextField(Rect r, string text) { Label(r, text); return text; }
        public static string TextField(Rect r, string text, GUIStyle style) => TextField(r, text);
    }
}
