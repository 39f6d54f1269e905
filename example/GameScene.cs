// The host's part of the game: what the Unity scene and player would do. Builds the scene's root objects with
// their inspector fields wired, runs frames and turns typed commands into touches, keys and button presses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RalraLia;
using RalraLia.UILogic;
using TormeRix.Gameplay;
using TormeRix.Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the scene's root objects and turns text command lines into simulated input or printed
    /// state. Build has to run first, because it sets Canvas and sPresser, which tap and call use.
    /// Command splits a line into words and switches on the first one. Most input commands then
    /// advance one frame through Host.Frame, so their effect is in place before the next line.
    /// Queries read UIDataGlobal.GlobalData through Lookup and print the result through Format. Run
    /// steps frames of FrameTime until the given time passes or Host reports a quit.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// One frame at 30 frames per second; Run and the input commands step by this amount.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        /// <summary>
        /// Set by Build to the UIManager's transform; tap subtracts its position to get a UI
        /// object's offset within the canvas.
        /// </summary>
        public static RectTransform Canvas;
        /// <summary>
        /// A RectTransform under the canvas that "call" passes as the first callback argument.
        /// </summary>
        static GameObject sPresser;

        /// <summary>Adds a component to an inactive object so its fields are set before Awake, as a scene load does.</summary>
        static T Place<T>(string name, Action<T> wire = null, Transform parent = null, bool rect = false) where T : Component
        {
            GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.SetActive(false);
            // Passing false keeps the child's local position, rotation and scale, so they do not
            // shift to keep its world pose.
            if (parent != null)
                go.transform.SetParent(parent, false);
            T c = go.AddComponent<T>();
            if (wire != null)
                wire(c);
            // Awake and OnEnable run on this activation, after wire has set the fields.
            go.SetActive(true);
            return c;
        }

        public static void Build()
        {
            GameObject cam = new GameObject("Main Camera");
            // The tag is what lets Camera.main find this camera, which tap needs for
            // WorldToScreenPoint.
            cam.tag = "MainCamera";
            Camera camera = cam.AddComponent<Camera>();
            camera.orthographic = true;
            cam.transform.position = new Vector3(0, 0, -10);
            cam.AddComponent<CameraScale>();

            // The EventSystem is placed before the Canvas so that GameObject.Find("EventSystem")
            // in the Canvas wiring finds it.
            Place<EventSystem>("EventSystem");
            Canvas = (RectTransform)Place<UIManager>("Canvas", ui =>
            {
                ((RectTransform)ui.transform).sizeDelta = new Vector2(1080, 1920);
                // With the default centre pivot, a 1080 by 1920 rect centred at (540, 960) spans
                // world 0..1080 by 0..1920.
                ui.transform.position = new Vector3(540, 960, 0);
                ui.MenuGroup = new GameObject("MenuGroup", typeof(RectTransform)).transform;
                ui.PopupGroup = new GameObject("PopupGroup", typeof(RectTransform)).transform;
                ui.TutorialGroup = new GameObject("TutorialGroup", typeof(RectTransform)).transform;
                ui.MenuGroup.SetParent(ui.transform, false);
                ui.PopupGroup.SetParent(ui.transform, false);
                ui.TutorialGroup.SetParent(ui.transform, false);
                ui.mUIEventSystem = GameObject.Find("EventSystem");
            }, null, true).transform;

            Place<SoundManager>("SoundManager", s => s.Music = new[] { Resources.Load<AudioClip>("Sound/Music/Gameplay"), Resources.Load<AudioClip>("Sound/Music/Boss") });
            Place<CutSceneManager>("CutSceneManager", c =>
            {
                GameObject fade = new GameObject("FadeBG");
                fade.transform.SetParent(c.transform, false);
                c.FadeBG = fade.AddComponent<SpriteRenderer>();
                c.FadeBG.sprite = Resources.Load<Sprite>("Image/Fade");
                // The fade sprite starts fully transparent and inactive.
                c.FadeBG.color = new Color(0, 0, 0, 0);
                fade.SetActive(false);
            });
            // BackgoundManager is added only after Place returns, so when it wakes the
            // MeshRenderer already has its material.
            Place<MeshRenderer>("Background", r => r.material = new Material(Shader.Find("Custom/SliceBackground"))).gameObject.AddComponent<BackgoundManager>();
            Place<TutorialManager>("TutorialManager", t =>
            {
                t.ConfigPath = "Config/Config_Tutorial";
                t.mFadePrefab = Resources.Load<GameObject>("Prefabs/UI/Tutorial/TutorialFade");
            });
            Place<ConfigServer>("ConfigServer");
            Place<TormeRix.Manager.TrackingManager>("TrackingManager");
            Place<TormeRix.OfflineGold>("OfflineGold");
            Place<OnlineManager>("OnlineManager");
            Place<GameStateManager>("GameStateManager");
            sPresser = new GameObject("Presser", typeof(RectTransform));
            sPresser.transform.SetParent(Canvas, false);
        }

        public static void Run(float seconds)
        {
            // The 0.0001 margin absorbs float drift: "run 1" adds 1/30 thirty times, and t may
            // land just below 1. Without the margin that would run a 31st frame.
            for (float t = 0; t < seconds - 0.0001f && !Host.QuitRequested; t += FrameTime)
                Host.Frame(FrameTime);
        }

        static object Arg(string s)
        {
            int i;
            float f;
            // Integers are tried first, so "3" stays an int 3, "2.5" becomes 2.5f and "abc" stays
            // a string.
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                return i;
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                return f;
            return s;
        }

        static object Lookup(string key)
        {
            // Walks a dotted key one dictionary at a time: "a.b" gets "a" from GlobalData, then
            // "b" from that value. A step that is not a Dictionary<string, object>, or a missing
            // key, gives null.
            object node = UIDataGlobal.GlobalData;
            foreach (string part in key.Split('.'))
            {
                var dict = node as Dictionary<string, object>;
                if (dict == null || !dict.TryGetValue(part, out node))
                    return null;
            }
            return node;
        }

        public static string Format(object v)
        {
            if (v == null)
                return "null";
            var dict = v as Dictionary<string, object>;
            if (dict != null)
                return "{" + string.Join(", ", dict.Where(p => p.Key != UINode.GlobalDataKey).Select(p => p.Key + ": " + Format(p.Value))) + "}";
            if (v is Delegate)
                return "<callback>";
            if (v is float)
                return ((float)v).ToString(CultureInfo.InvariantCulture);
            if (v is UnityEngine.Object)
                return "<" + ((UnityEngine.Object)v).name + ">";
            return v.ToString();
        }

        static IEnumerable<GameObject> Live()
        {
            // Commands that pick an object take the first match in this order, so a repeated name
            // resolves to whichever comes first.
            return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject);
        }

        static string Label(Button b)
        {
            Text t = b.GetComponentInChildren<Text>();
            return t != null ? t.text : null;
        }

        /// <summary>Prints what the active UI under t shows: texts, sprites and whether buttons are on.</summary>
        static void PrintUI(Transform t, string path, Action<string> print)
        {
            // An inactive object hides its whole subtree, so its children are not visited either.
            if (!t.gameObject.activeInHierarchy)
                return;
            string s = "";
            Text text = t.GetComponent<Text>();
            Image image = t.GetComponent<Image>();
            Button button = t.GetComponent<Button>();
            if (text != null)
                s += " \"" + text.text + "\"";
            if (image != null && image.sprite != null)
                s += " <" + image.sprite.name + ">";
            if (button != null)
                s += button.interactable ? " [on]" : " [off]";
            // Objects that show nothing print no line, but their children are still walked.
            if (s != "")
                print("  " + path + ":" + s);
            foreach (Transform child in t)
                PrintUI(child, path + "/" + child.name, print);
        }

        /// <summary>Runs one command line; returns false at quit.</summary>
        public static bool Command(string line, Action<string> print)
        {
            string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Empty lines and lines whose first word starts with "#" do nothing and keep the loop
            // going.
            if (w.Length == 0 || w[0].StartsWith("#"))
                return true;
            // rest is everything after the command word with inner spaces kept, so names and
            // labels may contain spaces.
            string rest = line.Trim().Substring(w[0].Length).Trim();
            switch (w[0])
            {
                case "run":
                    Run((float)Convert.ToDouble(Arg(w[1]), CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    Vector2 pos;
                    bool overUI = false;
                    float x, y;
                    // Two numeric words are taken as a screen position and are never treated as
                    // over the UI.
                    if (w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                        pos = new Vector2(x, y);
                    else
                    {
                        GameObject target = Live().FirstOrDefault(g => g.name == rest && g.activeInHierarchy);
                        if (target == null)
                        {
                            print("no active object " + rest);
                            return true;
                        }
                        // A RectTransform marks a UI object. UIManager turns its canvas offset
                        // into a world position, and the camera then maps that to the screen.
                        overUI = target.transform is RectTransform;
                        Vector3 world = overUI ? UIManager.instance.UICanvasToWorldPos(target.transform.position - Canvas.position) : target.transform.position;
                        pos = Camera.main.WorldToScreenPoint(world);
                    }
                    Host.Touch(pos, overUI);
                    // One frame is run so the touch is handled before the next command.
                    Host.Frame(FrameTime);
                    break;
                case "back":
                    Host.KeyUp(KeyCode.Escape);
                    Host.Frame(FrameTime);
                    break;
                case "event":
                    // Extra words go through Arg, so "event name 5" passes the int 5; without
                    // extra words args is null.
                    UIDataManager.instance.OnUpdateRequest(w[1], w.Length > 2 ? w.Skip(2).Select(Arg).ToArray() : null);
                    break;
                case "call":
                    var cb = Lookup(w[1]) as void_UICallbackDelegate;
                    if (cb == null)
                        print("no callback at " + w[1]);
                    else
                        cb(new object[] { sPresser }.Concat(w.Skip(2).Select(Arg)).ToArray());
                    break;
                case "click":
                    // no UI input while the EventSystem is off (the tutorial turns it off), as in Unity
                    Button button = EventSystem.current == null ? null : Live().Select(g => g.GetComponent<Button>())
                        .FirstOrDefault(b => b != null && b.isActiveAndEnabled && b.interactable && (b.name == rest || Label(b) == rest));
                    if (button != null)
                    {
                        try
                        {
                            button.onClick.Invoke();
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e); // as the EventSystem does with a failing click
                        }
                    }
                    else
                        Host.ClickGui(rest);
                    Host.Frame(FrameTime);
                    break;
                case "type":
                    // Writes into the first active object whose name starts with "Input" and that
                    // has a Text component.
                    Text input = Live().Where(g => g.activeInHierarchy && g.name.StartsWith("Input")).Select(g => g.GetComponent<Text>()).FirstOrDefault(t => t != null);
                    if (input != null)
                        input.text = rest;
                    break;
                case "show":
                    print(w[1] + " = " + Format(Lookup(w[1])));
                    break;
                case "send":
                    GameObject receiver = GameObject.Find(w[1]);
                    if (receiver == null)
                    {
                        print("no active object " + w[1]);
                        return true;
                    }
                    foreach (MonoBehaviour c in receiver.GetComponents<MonoBehaviour>())
                    {
                        // Every component with a public method of that name is invoked. Words from
                        // the fourth on are converted to each parameter's type in the invariant
                        // culture.
                        var m = c.GetType().GetMethod(w[2]);
                        if (m != null)
                            m.Invoke(c, m.GetParameters().Select((p, i) => Convert.ChangeType(w[3 + i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
                    }
                    Host.Frame(FrameTime);
                    break;
                case "ui":
                    // Also matches the "(Clone)" name that Instantiate gives copies of a prefab.
                    GameObject root = Live().FirstOrDefault(g => (g.name == rest || g.name == rest + "(Clone)") && g.activeInHierarchy);
                    if (root == null)
                        print("no active object " + rest);
                    else
                        PrintUI(root.transform, rest, print);
                    break;
                case "gui":
                    foreach (string label in Host.DrawnGuiLabels)
                        print("gui " + label);
                    break;
                case "objects":
                    // Counts only the Host objects that are live and have exactly this name.
                    print("objects " + rest + " = " + Host.sObjects.Count(g => g.IsLive && g.name == rest));
                    break;
                case "menu":
                    // Resolves the type from the word, qualified with a fixed namespace and the
                    // TormeRix assembly, and adds it to a new object of the same name.
                    new GameObject(w[1]).AddComponent(Type.GetType("Facebook.Unity.Example." + w[1] + ", TormeRix"));
                    Host.Frame(FrameTime);
                    break;
                case "focus":
                    Host.SendFocus(w[1] == "true");
                    break;
                case "pause":
                    Host.SendPause(w[1] == "true");
                    break;
                case "kill":
                    Environment.Exit(0);
                    break;
                case "audio":
                    foreach (AudioSource s in UnityEngine.Object.FindObjectsOfType<AudioSource>())
                        print("audio " + s.name + " = " + (s.clip == null ? "-" : s.clip.name) + (s.isPlaying ? " playing" : " stopped") + ", " + s.History.Count + " calls");
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    print("unknown command " + w[0]);
                    break;
            }
            // Program's reading loop stops on false, so any command after which Host reports a
            // quit ends the script.
            return !Host.QuitRequested;
        }
    }
}
