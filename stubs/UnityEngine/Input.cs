// Stand-in for UnityEngine (Input: touches, mouse, keys fed by the host): headless replacement written for this project, not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        Escape = 27,
        Mouse0 = 323
    }

    /// <summary>
    /// What the host queued between frames becomes this frame's input (Host.Frame), then is cleared.
    /// The mouse button released the frame after a press; mousePosition keeps the last press point.
    /// </summary>
    public static class Input
    {
        static Touch[] sTouches = new Touch[0];
        static readonly List<Touch> sNextTouches = new List<Touch>();
        static readonly HashSet<KeyCode> sDown = new HashSet<KeyCode>(), sUp = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> sNextDown = new HashSet<KeyCode>(), sNextUp = new HashSet<KeyCode>();
        static bool sNextOverUI, sMouseWasDown;
        static Vector3 sNextMouse;

        /// <summary>True during a frame whose press the host said went to UI (read by EventSystem.IsPointerOverGameObject).</summary>
        internal static bool PointerOverUI;

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches => (Touch[])sTouches.Clone();

        public static bool GetMouseButtonDown(int button) => sDown.Contains(KeyCode.Mouse0 + button);
        public static bool GetKeyUp(KeyCode key) => sUp.Contains(key);

        internal static void QueueTouch(Vector2 pos, bool overUI)
        {
            sNextTouches.Add(new Touch { position = pos, phase = TouchPhase.Began });
            sNextDown.Add(KeyCode.Mouse0);
            sNextOverUI |= overUI;
            sNextMouse = pos;
        }

        internal static void QueueKey(KeyCode key, bool down)
        {
            (down ? sNextDown : sNextUp).Add(key);
        }

        internal static void BeginFrame()
        {
            sTouches = sNextTouches.ToArray();
            sDown.UnionWith(sNextDown);
            sUp.UnionWith(sNextUp);
            if (sMouseWasDown && !sDown.Contains(KeyCode.Mouse0)) sUp.Add(KeyCode.Mouse0);
            sMouseWasDown = sDown.Contains(KeyCode.Mouse0);
            if (sNextTouches.Count > 0) mousePosition = sNextMouse;
            PointerOverUI = sNextOverUI;
            sNextTouches.Clear();
            sNextDown.Clear();
            sNextUp.Clear();
            sNextOverUI = false;
        }

        internal static void EndFrame()
        {
            sTouches = new Touch[0];
            sDown.Clear();
            sUp.Clear();
            PointerOverUI = false;
        }

        internal static void ResetAll()
        {
            EndFrame();
            sNextTouches.Clear();
            sNextDown.Clear();
            sNextUp.Clear();
            sNextOverUI = sMouseWasDown = false;
            mousePosition = sNextMouse = Vector3.zero;
        }
    }
}
