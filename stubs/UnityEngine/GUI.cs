// Stand-in for UnityEngine (immediate-mode GUI): headless replacement written for this project, not Unity's code.
using System;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    [Serializable]
    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    [Serializable]
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public int fontSize;
        public FontStyle fontStyle;
        public bool wordWrap;
        public Font font;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            alignment = other.alignment;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            wordWrap = other.wordWrap;
            font = other.font;
        }
    }

    public sealed class GUILayoutOption { }

    /// <summary>
    /// Nothing is drawn: each label or button text drawn during OnGUI is recorded (Host.DrawnGuiLabels), and a
    /// button returns true on the frame after the host clicked its text (Host.ClickGui).
    /// </summary>
    public static class GUI
    {
        public static Color color = Color.white;
        public static bool enabled = true;

        public static void Label(Rect position, string text) => Host.sGuiDrawing.Add(text);
        public static void Label(Rect position, string text, GUIStyle style) => Host.sGuiDrawing.Add(text);
        public static bool Button(Rect position, string text) => Press(text);
        public static bool Button(Rect position, string text, GUIStyle style) => Press(text);

        internal static bool Press(string text)
        {
            Host.sGuiDrawing.Add(text);
            return enabled && Host.sGuiClicks.Contains(text);
        }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) => Host.sGuiDrawing.Add(text);
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Press(text);
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
    }
}
