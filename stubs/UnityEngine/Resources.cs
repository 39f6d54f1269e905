// Stand-in for UnityEngine (Resources): headless replacement written for this project, not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Loads from Host.ResourcesRoot: prefabs from &lt;path&gt;.prefab (JSON, see PrefabIO), text from &lt;path&gt;.json or
    /// .txt. The art is missing, so a Sprite, Texture, AudioClip, Material or Font path always gives a blank
    /// placeholder named after the file. Assets are cached per path and are not live scene objects.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> sPrefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, TextAsset> sTexts = new Dictionary<string, TextAsset>();
        static readonly Dictionary<string, Object> sPlaceholders = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            // When no prefab or text file exists at the path, this stub still returns a blank
            // Texture2D placeholder; Unity returns null when nothing is found there.
            if (type == typeof(Object)) return (Object)LoadPrefab(path) ?? (Object)LoadText(path) ?? Placeholder(path, typeof(Texture2D)); // art is missing
            if (type == typeof(GameObject)) return LoadPrefab(path);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = LoadPrefab(path);
                return go == null ? null : go.GetComponent(type);
            }
            if (type == typeof(TextAsset)) return LoadText(path);
            // Sprite, AudioClip, Material, Font and Texture paths get a cached blank placeholder
            // here even with no file behind them, where Unity would give null.
            return Placeholder(path, type);
        }

        internal static void ClearCache()
        {
            sPrefabs.Clear();
            sTexts.Clear();
            sPlaceholders.Clear();
        }

        static string FilePath(string path, string ext) => Path.Combine(Host.ResourcesRoot, path + ext);

        static GameObject LoadPrefab(string path)
        {
            if (sPrefabs.TryGetValue(path, out var go)) return go;
            string file = FilePath(path, ".prefab");
            if (!File.Exists(file)) return null;
            return PrefabIO.ReadPrefab(path, File.ReadAllText(file), g => sPrefabs[path] = g);
        }

        static TextAsset LoadText(string path)
        {
            if (sTexts.TryGetValue(path, out var t)) return t;
            foreach (var ext in new[] { ".json", ".txt" })
            {
                string file = FilePath(path, ext);
                if (File.Exists(file)) return sTexts[path] = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        static Object Placeholder(string path, Type type)
        {
            if (type == typeof(Texture)) type = typeof(Texture2D);
            string key = type.Name + ":" + path;
            if (sPlaceholders.TryGetValue(key, out var o)) return o;
            string name = Path.GetFileName(path);
            if (type == typeof(Texture2D)) o = new Texture2D();
            else if (type == typeof(Sprite)) o = Sprite.Create((Texture2D)Placeholder(path, typeof(Texture2D)), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            else if (type == typeof(AudioClip)) o = new AudioClip();
            else if (type == typeof(Material)) o = new Material(Shader.Find("Sprites/Default"));
            else if (type == typeof(Font)) o = new Font();
            else return null;
            o.name = name;
            return sPlaceholders[key] = o;
        }
    }
}
