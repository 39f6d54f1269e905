// Stand-in for UnityEngine (Input: touches, mouse, keys fed by the host): headless replacement written for this project, not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Mouse0 = 323, Mouse1, Mouse2
    }

    /// <summary>
    /// What the host queued between frames becomes this frame's input (Host.Frame), then is cleared.
    /// The mouse button released the frame after a press; mousePosition keeps the last press point.
    /// </summary>
    public static class Input
    {
        static Touch[] sTouches = new Touch[0];
        static readonly List<Touch> sNextTouches = new List<Touch>();
        static readonly HashSet<KeyCode> sDown = new HashSet<KeyCode>(), sUp = new HashSet<KeyCode>(), sHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> sNextDown = new HashSet<KeyCode>(), sNextUp = new HashSet<KeyCode>();
        static bool sNextOverUI, sMouseWasDown;
        static Vector3 sNextMouse;

        /// <summary>True during a frame whose press the host said went to UI (read by EventSystem.IsPointerOverGameObject).</summary>
        internal static bool PointerOverUI;

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches => (Touch[])sTouches.Clone();
        public static int touchCount => sTouches.Length;
        public static bool touchSupported => true;
        public static bool anyKeyDown => sDown.Count > 0;
        public static Touch GetTouch(int index) => sTouches[index];

        public static bool GetMouseButtonDown(int button) => sDown.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => sUp.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButton(int button) => sHeld.Contains(KeyCode.Mouse0 + button);
        public static bool GetKeyDown(KeyCode key) => sDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => sUp.Contains(key);
        public static bool GetKey(KeyCode key) => sHeld.Contains(key);

        internal static void QueueTouch(Vector2 pos, bool overUI)
        {
            sNextTouches.Add(new Touch { fingerId = sNextTouches.Count, position = pos, phase = TouchPhase.Began, tapCount = 1 });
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
            sHeld.UnionWith(sDown);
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
            sHeld.Clear();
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
