// Stand-in for UnityEngine (immediate-mode GUI): headless replacement written for this project, not Unity's code.
using System;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft }

    [Serializable]
    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    [Serializable]
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public int fontSize;
    }

    /// <summary>
    /// Nothing is drawn: each label or button text drawn during OnGUI is recorded (Host.DrawnGuiLabels), and a
    /// button returns true on the frame after the host clicked its text (Host.ClickGui).
    /// </summary>
    public static class GUI
    {
        public static void Label(Rect position, string text) => Host.sGuiDrawing.Add(text);
        public static void Label(Rect position, string text, GUIStyle style) => Host.sGuiDrawing.Add(text);
        public static bool Button(Rect position, string text) => Press(text);

        internal static bool Press(string text)
        {
            Host.sGuiDrawing.Add(text);
            return Host.sGuiClicks.Contains(text);
        }
    }
}
