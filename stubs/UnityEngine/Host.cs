// Stand-in for UnityEngine (the player loop, object lifecycle and Time): headless replacement written for this project, not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives the engine stand-in: one call to Frame runs one frame. The example and tests feed input through it.
    /// </summary>
    public static class Host
    {
        internal enum Msg { Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationFocus, OnApplicationPause, OnApplicationQuit }

        internal static readonly List<GameObject> sObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> sStartQueue = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> sDestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, MethodInfo[]> sMessages = new Dictionary<Type, MethodInfo[]>();
        internal static bool sInEndOfFrame;
        internal static readonly HashSet<string> sGuiClicks = new HashSet<string>(), sGuiClicksNext = new HashSet<string>();
        internal static List<string> sGuiDrawing = new List<string>();
        static List<string> sGuiDrawn = new List<string>();

        /// <summary>Folder holding the Resources tree (default: Resources next to the running assembly).</summary>
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Application.persistentDataPath when set; otherwise TORMERIX_SAVE_DIR, else a temp folder.</summary>
        public static string PersistentDataPath;

        /// <summary>Where Debug output goes.</summary>
        public static TextWriter LogWriter = Console.Out;

        public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Set by Application.Quit once OnApplicationQuit went to every live MonoBehaviour.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Texts drawn by GUI.Label / GUI.Button in the last frame's OnGUI.</summary>
        public static IReadOnlyList<string> DrawnGuiLabels => sGuiDrawn;

        /// <summary>A touch beginning at the screen point (and mouse button 0 pressed there) for the next frame.</summary>
        public static void Touch(Vector2 screenPos, bool overUI = false) => Input.QueueTouch(screenPos, overUI);

        /// <summary>The key is released on the next frame.</summary>
        public static void KeyUp(KeyCode key) => Input.QueueKey(key, false);

        /// <summary>GUI.Button / GUILayout.Button with this text returns true on the next frame.</summary>
        public static void ClickGui(string label) => sGuiClicksNext.Add(label);

        /// <summary>
        /// One frame: time advances (deltaTime = dt * timeScale), queued input becomes current, Start for new
        /// scripts, Update, coroutines, tweens, LateUpdate, OnGUI, end-of-frame coroutines, due destroys; then the
        /// frame's input is cleared.
        /// </summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            sGuiClicks.Clear();
            sGuiClicks.UnionWith(sGuiClicksNext);
            sGuiClicksNext.Clear();

            RunStarts();
            Broadcast(Msg.Update, true);
            StepCoroutines(false);
            try
            {
                DG.Tweening.DOTween.ManualUpdate(Time.deltaTime, dt);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Broadcast(Msg.LateUpdate, true);
            sGuiDrawing = new List<string>();
            // Each script gets exactly one OnGUI call per frame here, with no Event.current. Unity
            // can call OnGUI several times per frame, once for each GUI event such as layout and
            // repaint.
            Broadcast(Msg.OnGUI, false);
            sGuiDrawn = sGuiDrawing;
            sInEndOfFrame = true;
            StepCoroutines(true);
            sInEndOfFrame = false;
            ProcessDestroys();
            Input.EndFrame();
            sGuiClicks.Clear();
        }

        public static void SendFocus(bool focus) => SendToActive(Msg.OnApplicationFocus, focus);
        public static void SendPause(bool pause) => SendToActive(Msg.OnApplicationPause, pause);

        static void SendToActive(Msg m, bool arg)
        {
            foreach (var b in sBehaviours.ToArray())
                if (!b.mDestroyed && b.mAwoken && b.gameObject.IsLive && b.gameObject.activeInHierarchy) Send(b, m, arg);
        }

        internal static void Quit()
        {
            foreach (var b in sBehaviours.ToArray())
                if (!b.mDestroyed && b.mAwoken) Send(b, Msg.OnApplicationQuit);
            QuitRequested = true;
        }

        /// <summary>Destroys every scene object and clears time, input, caches and the quit flag (for tests).</summary>
        public static void Reset()
        {
            foreach (var go in sObjects.ToArray())
                if (!go.mDestroyed && go.mTransform.mParent == null) DestroyNow(go);
            sObjects.Clear();
            sBehaviours.Clear();
            sCoroutines.Clear();
            sStartQueue.Clear();
            sDestroyQueue.Clear();
            sGuiClicks.Clear();
            sGuiClicksNext.Clear();
            sGuiDrawn = new List<string>();
            Time.ResetClock();
            Input.ResetAll();
            Resources.ClearCache();
            DG.Tweening.DOTween.KillAll();
            QuitRequested = false;
        }

        // ---- lifecycle ----

        static MethodInfo[] Messages(Type type)
        {
            if (sMessages.TryGetValue(type, out var found)) return found;
            var names = Enum.GetNames(typeof(Msg));
            found = new MethodInfo[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                int argc = i == (int)Msg.OnApplicationFocus || i == (int)Msg.OnApplicationPause ? 1 : 0;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && found[i] == null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (m.Name == names[i] && m.GetParameters().Length == argc && (argc == 0 || m.GetParameters()[0].ParameterType == typeof(bool)))
                        {
                            found[i] = m;
                            break;
                        }
            }
            return sMessages[type] = found;
        }

        internal static void Send(MonoBehaviour b, Msg m, bool arg = false)
        {
            var mi = Messages(b.GetType())[(int)m];
            if (mi == null) return;
            try
            {
                var r = mi.Invoke(b, m == Msg.OnApplicationFocus || m == Msg.OnApplicationPause ? new object[] { arg } : null);
                if (m == Msg.Start && r is System.Collections.IEnumerator e) b.StartCoroutine(e);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        static void Broadcast(Msg m, bool needStarted)
        {
            foreach (var b in sBehaviours.ToArray())
                if (b.mIsOn && !b.mDestroyed && (b.mStarted || !needStarted)) Send(b, m);
        }

        static void RunStarts()
        {
            bool progress = true;
            while (progress)
            {
                progress = false;
                foreach (var b in sStartQueue.ToArray())
                {
                    if (b.mDestroyed) { sStartQueue.Remove(b); continue; }
                    if (!b.mIsOn) continue;
                    sStartQueue.Remove(b);
                    b.mStarted = true;
                    progress = true;
                    Send(b, Msg.Start);
                }
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var c in sCoroutines.ToArray())
            {
                if (c.mDone) continue;
                if (c.mOwner.mDestroyed || !c.mOwner.gameObject.activeInHierarchy) { c.mDone = true; continue; }
                if (c.Ready(endOfFrame)) c.Step();
            }
            sCoroutines.RemoveAll(c => c.mDone);
        }

        internal static void ComponentAdded(Component c)
        {
            var go = c.mGameObject;
            if (!go.IsLive || !go.activeInHierarchy) return;
            if (c is MonoBehaviour mb) Awake(mb);
            Refresh(c);
        }

        static void Awake(MonoBehaviour mb)
        {
            mb.mAwoken = true;
            sStartQueue.Add(mb);
            Send(mb, Msg.Awake);
        }

        /// <summary>Switches the component on or off to match its object's state (OnEnable / OnDisable).</summary>
        internal static void Refresh(Component c)
        {
            var go = c.mGameObject;
            bool want = !c.mDestroyed && go.IsLive && !go.mDying && go.activeInHierarchy && c.WantsOn && (!(c is MonoBehaviour mb) || mb.mAwoken);
            if (want == c.mIsOn) return;
            c.mIsOn = want;
            c.OnSwitch(want);
        }

        /// <summary>After an activation change: Awake/OnEnable below active objects, OnDisable and coroutine stop below inactive ones.</summary>
        internal static void SyncTree(GameObject go)
        {
            if (!go.IsLive) return;
            foreach (var c in go.mComponents.ToArray())
            {
                if (go.mDestroyed) return;
                if (go.activeInHierarchy)
                {
                    if (c is MonoBehaviour mb && !mb.mAwoken && !mb.mDestroyed) Awake(mb);
                }
                else if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                Refresh(c);
            }
            foreach (var ch in go.mTransform.mChildren.ToArray()) SyncTree(ch.mGameObject);
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            sDestroyQueue.Add(new KeyValuePair<Object, float>(obj, t > 0f ? Time.time + t : float.NegativeInfinity));
        }

        static void ProcessDestroys()
        {
            for (int i = 0; i < sDestroyQueue.Count; i++)
            {
                if (sDestroyQueue[i].Value > Time.time) continue;
                var o = sDestroyQueue[i].Key;
                sDestroyQueue.RemoveAt(i--);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject go) DestroyTree(go);
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c) DestroyComponent(c);
            else o.mDestroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            var go = c.mGameObject;
            if (c.mIsOn) { c.mIsOn = false; c.OnSwitch(false); }
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.mAwoken && go.IsLive) Send(mb, Msg.OnDestroy);
                sBehaviours.Remove(mb);
            }
            c.mDestroyed = true;
            go.mComponents.Remove(c);
        }

        static void DestroyTree(GameObject root)
        {
            if (root.mDying) return;
            var all = new List<GameObject>();
            Collect(root, all);
            foreach (var g in all) g.mDying = true;
            foreach (var g in all)
                foreach (var c in g.mComponents.ToArray())
                {
                    if (c.mIsOn) { c.mIsOn = false; c.OnSwitch(false); }
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            foreach (var g in all)
                foreach (var c in g.mComponents.ToArray())
                    if (c is MonoBehaviour mb && mb.mAwoken && !g.mAsset && !g.mSuspended) Send(mb, Msg.OnDestroy);
            foreach (var g in all)
            {
                foreach (var c in g.mComponents)
                {
                    c.mDestroyed = true;
                    if (c is MonoBehaviour mb) sBehaviours.Remove(mb);
                }
                g.mDestroyed = true;
                sObjects.Remove(g);
            }
            root.mTransform.mParent?.mChildren.Remove(root.mTransform);
        }

        static void Collect(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (var ch in g.mTransform.mChildren) Collect(ch.mGameObject, all);
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            // Here deltaTime is always dt times timeScale, with no upper limit. Unity instead
            // clamps deltaTime to Time.maximumDeltaTime, so a long frame such as dt = 2 gives
            // deltaTime 2 here but at most the cap in Unity.
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            // This stub adds the same dt each frame, so realtimeSinceStartup follows the frames
            // fed to Frame, like unscaledTime. Unity reads this value from the real clock, so it
            // keeps advancing even when no frame runs.
            realtimeSinceStartup += dt;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = realtimeSinceStartup = timeSinceLevelLoad = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
