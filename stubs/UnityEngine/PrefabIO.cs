// Stand-in for UnityEngine (prefab reading, Instantiate copying, serialized-field rules): headless replacement written for this project, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Prefab JSON: { "name", "active", "tag", "layer", "rect", "position", "rotation" (euler), "scale", "size",
    /// "pivot", "anchorMin", "anchorMax", "components": [ { "type", "enabled", "fields": {...} } ], "children": [...] }.
    /// Field values follow the field's type (see SetMember / Convert).
    /// </summary>
    internal static class PrefabIO
    {
        const BindingFlags Members = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();

        // ---- serialized-field rules (shared with JsonUtility) ----

        static bool IsEngineBase(Type t) => t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);

        /// <summary>Instance fields declared by the type and its bases, stopping at the engine's own base classes (their bookkeeping).</summary>
        internal static FieldInfo[] InstanceFields(Type type)
        {
            if (sFields.TryGetValue(type, out var found)) return found;
            var l = new List<FieldInfo>();
            for (var t = type; !IsEngineBase(t); t = t.BaseType) l.AddRange(t.GetFields(Members));
            return sFields[type] = l.ToArray();
        }

        internal static bool IsSerializedField(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        static bool IsOwn(Type t) => t.Assembly == typeof(Object).Assembly || !(t.Namespace ?? "").StartsWith("System");

        static bool IsSerializableClass(Type t) => t.IsDefined(typeof(SerializableAttribute), false);

        internal static bool IsSerializableType(Type t, bool allowObjects)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return allowObjects;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), allowObjects);
            // The recursion lets nested collections such as a list of lists pass as serializable,
            // unlike Unity, whose serializer does not handle a collection placed directly inside
            // another.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], allowObjects);
            // Dictionaries count as serializable here, whereas Unity's serializer skips dictionary
            // fields and leaves them out of saved and cloned data.
            if (typeof(IDictionary).IsAssignableFrom(t)) return true;
            return IsOwn(t) && IsSerializableClass(t);
        }

        /// <summary>
        /// Unity never leaves a serialized field null: strings become "", arrays and lists empty, [Serializable]
        /// classes a new instance (recursively). Applied to every component AddComponent creates.
        /// </summary>
        internal static void FillSerializedDefaults(object obj, int depth)
        {
            if (depth > 7) return;
            foreach (var f in InstanceFields(obj.GetType()))
            {
                if (!IsSerializedField(f) || f.GetValue(obj) != null || !IsSerializableType(f.FieldType, false)) continue;
                var t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if ((t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || IsOwn(t) && IsSerializableClass(t)) && t.IsClass && !t.IsAbstract
                    && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    v = Activator.CreateInstance(t, true);
                    if (IsOwn(t) && !(v is IEnumerable)) FillSerializedDefaults(v, depth + 1);
                }
                if (v != null) f.SetValue(obj, v);
            }
        }

        // ---- reading ----

        sealed class Ctx
        {
            public string Path;
            public GameObject Root;
            public readonly List<KeyValuePair<Component, JObject>> Pending = new List<KeyValuePair<Component, JObject>>();
        }

        /// <summary>Builds the asset tree, registers it (so references back to this prefab resolve), then sets the fields.</summary>
        internal static GameObject ReadPrefab(string path, string json, Action<GameObject> register)
        {
            var ctx = new Ctx { Path = path };
            ctx.Root = Build((JObject)JToken.Parse(json), null, ctx);
            register(ctx.Root);
            foreach (var p in ctx.Pending)
                foreach (var prop in p.Value.Properties())
                    SetMember(p.Key, prop.Name, prop.Value, ctx);
            return ctx.Root;
        }

        static GameObject Build(JObject j, Transform parent, Ctx ctx)
        {
            bool rect = (bool?)j["rect"] ?? false;
            var go = new GameObject((string)j["name"] ?? "GameObject", GameObject.Kind.Asset, rect);
            go.mActiveSelf = (bool?)j["active"] ?? true;
            go.tag = (string)j["tag"] ?? "Untagged";
            go.layer = (int?)j["layer"] ?? 0;
            var t = go.mTransform;
            if (parent != null)
            {
                t.mParent = parent;
                parent.mChildren.Add(t);
            }
            if (j["position"] != null) t.mLocalPosition = (Vector3)Convert(j["position"], typeof(Vector3), ctx);
            if (j["rotation"] != null) t.mLocalRotation = (Quaternion)Convert(j["rotation"], typeof(Quaternion), ctx);
            if (j["scale"] != null) t.mLocalScale = (Vector3)Convert(j["scale"], typeof(Vector3), ctx);
            if (t is RectTransform r)
            {
                if (j["size"] != null) r.sizeDelta = (Vector2)Convert(j["size"], typeof(Vector2), ctx);
                if (j["pivot"] != null) r.pivot = (Vector2)Convert(j["pivot"], typeof(Vector2), ctx);
                if (j["anchorMin"] != null) r.anchorMin = (Vector2)Convert(j["anchorMin"], typeof(Vector2), ctx);
                if (j["anchorMax"] != null) r.anchorMax = (Vector2)Convert(j["anchorMax"], typeof(Vector2), ctx);
            }
            if (j["components"] is JArray comps)
                foreach (JObject c in comps)
                {
                    var type = FindType((string)c["type"]);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogError("Prefab " + ctx.Path + ": unknown component type '" + c["type"] + "'");
                        continue;
                    }
                    var comp = go.AddComponent(type);
                    if (c["enabled"] != null && comp is Behaviour b) b.mEnabled = (bool)c["enabled"];
                    if (c["fields"] is JObject f) ctx.Pending.Add(new KeyValuePair<Component, JObject>(comp, f));
                }
            if (j["children"] is JArray children)
                foreach (JObject ch in children) Build(ch, t, ctx);
            return go;
        }

        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var t = typeof(Object).Assembly.GetType(name);
            if (t != null) return t;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                if ((t = a.GetType(name)) != null) return t;
            return null;
        }

        /// <summary>Sets a field (any access, searched up the class chain), or else a settable property, from JSON.</summary>
        static void SetMember(object target, string name, JToken value, Ctx ctx)
        {
            var type = target.GetType();
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Members);
                if (f != null && !f.IsStatic)
                {
                    f.SetValue(target, Convert(value, f.FieldType, ctx, target));
                    return;
                }
            }
            for (var t = type; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, Members);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, ctx, target));
                    return;
                }
            }
            Debug.LogError("Prefab " + ctx.Path + ": " + type.FullName + " has no field or property '" + name + "'");
        }

        static float F(JToken a, int i, float fallback = 0f) => a is JArray arr && arr.Count > i ? (float)arr[i] : fallback;

        static object Convert(JToken v, Type type, Ctx ctx, object owner = null)
        {
            if (v == null || v.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return v.Type == JTokenType.String ? (string)v : v.ToString(Newtonsoft.Json.Formatting.None);
            if (type.IsEnum) return v.Type == JTokenType.String ? Enum.Parse(type, (string)v, true) : Enum.ToObject(type, (long)v);
            if (type.IsPrimitive || type == typeof(decimal)) return v.ToObject(type);
            if (v is JArray a)
            {
                if (type == typeof(Vector2)) return new Vector2(F(a, 0), F(a, 1));
                if (type == typeof(Vector3)) return new Vector3(F(a, 0), F(a, 1), F(a, 2));
                if (type == typeof(Vector4)) return new Vector4(F(a, 0), F(a, 1), F(a, 2), F(a, 3));
                if (type == typeof(Color)) return new Color(F(a, 0), F(a, 1), F(a, 2), F(a, 3, 1f));
                if (type == typeof(Color32)) return (Color32)new Color(F(a, 0), F(a, 1), F(a, 2), F(a, 3, 1f));
                if (type == typeof(Rect)) return new Rect(F(a, 0), F(a, 1), F(a, 2), F(a, 3));
                if (type == typeof(Quaternion)) return a.Count == 4 ? new Quaternion(F(a, 0), F(a, 1), F(a, 2), F(a, 3)) : Quaternion.Euler(F(a, 0), F(a, 1), F(a, 2));
                if (typeof(UnityEventBase).IsAssignableFrom(type)) return ReadEvent(a, type, ctx);
                if (type.IsArray)
                {
                    var et = type.GetElementType();
                    var arr = Array.CreateInstance(et, a.Count);
                    for (int i = 0; i < a.Count; i++) arr.SetValue(Convert(a[i], et, ctx), i);
                    return arr;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var et = type.GetGenericArguments()[0];
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (var e in a) list.Add(Convert(e, et, ctx));
                    return list;
                }
            }
            if (typeof(Object).IsAssignableFrom(type)) return ObjectRef(v, type, ctx);
            if (v is JObject o)
            {
                if (typeof(IDictionary).IsAssignableFrom(type))
                {
                    var dict = (IDictionary)Activator.CreateInstance(type, true);
                    var args = DictionaryArgs(type);
                    foreach (var p in o.Properties()) dict[Convert(new JValue(p.Name), args[0], ctx)] = Convert(p.Value, args[1], ctx);
                    return dict;
                }
                var inst = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
                if (!type.IsValueType) FillSerializedDefaults(inst, 1);
                foreach (var p in o.Properties()) SetMember(inst, p.Name, p.Value, ctx);
                return inst;
            }
            return v.ToObject(type);
        }

        static Type[] DictionaryArgs(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return t.GetGenericArguments();
            return new[] { typeof(string), typeof(object) };
        }

        /// <summary>A plain string or {"asset"} loads from Resources; {"prefab"} is another prefab; {"ref"} a path inside this prefab.</summary>
        static Object ObjectRef(JToken v, Type type, Ctx ctx)
        {
            if (v.Type == JTokenType.String) return Resources.Load((string)v, type);
            if (!(v is JObject o)) throw new InvalidDataException("Prefab " + ctx.Path + ": bad object reference " + v);
            if (o["asset"] != null) return Resources.Load((string)o["asset"], type);
            GameObject go;
            if (o["prefab"] != null)
            {
                go = Resources.Load<GameObject>((string)o["prefab"]);
                if (go == null) Debug.LogError("Prefab " + ctx.Path + ": missing prefab " + o["prefab"]);
            }
            else go = Find(ctx, (string)o["ref"]);
            return Pick(go, type, (string)o["component"], ctx);
        }

        static GameObject Find(Ctx ctx, string path)
        {
            var t = string.IsNullOrEmpty(path) ? ctx.Root.mTransform : ctx.Root.mTransform.Find(path);
            if (t == null) Debug.LogError("Prefab " + ctx.Path + ": no object at '" + path + "'");
            return t?.mGameObject;
        }

        static Object Pick(GameObject go, Type type, string component, Ctx ctx)
        {
            if (go == null) return null;
            Object found;
            if (component != null) found = go.GetComponent(FindType(component) ?? typeof(void));
            else if (type.IsAssignableFrom(typeof(GameObject))) found = go;
            else found = go.GetComponent(type);
            if (found == null) Debug.LogError("Prefab " + ctx.Path + ": '" + go.name + "' has no " + (component ?? type.Name));
            return found;
        }

        static object ReadEvent(JArray a, Type type, Ctx ctx)
        {
            var ev = (UnityEventBase)Activator.CreateInstance(type, true);
            foreach (JObject l in a)
            {
                var go = Find(ctx, (string)l["target"] ?? "");
                Object target = l["component"] != null ? Pick(go, typeof(Component), (string)l["component"], ctx) : go;
                var arg = l["arg"] as JValue;
                ev.AddPersistentListener(target, (string)l["method"], arg?.Value);
            }
            return ev;
        }

        // ---- Instantiate ----

        internal static T Instantiate<T>(T original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot) where T : Object
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original is Material m ? new Material(m) : original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, kv.Value, map);
                    if (c is Behaviour b) ((Behaviour)kv.Value).mEnabled = b.mEnabled;
                }
            Transform ct = clone.mTransform, st = srcGo.mTransform;
            if (Object.IsNull(parent)) parent = null;
            if (parent != null)
            {
                ct.mParent = parent;
                parent.mChildren.Add(ct);
                if (worldStays)
                {
                    ct.rotation = st.rotation;
                    ct.position = st.position;
                }
            }
            else
            {
                ct.mLocalPosition = st.position;
                ct.mLocalRotation = st.rotation;
            }
            if (pos.HasValue)
            {
                ct.rotation = rot.Value;
                ct.position = pos.Value;
            }
            foreach (var kv in map)
                if (kv.Value is GameObject g) g.mSuspended = false;
            Host.SyncTree(clone);
            return (T)(original is GameObject ? clone : map[original]);
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var st = src.mTransform;
            var g = new GameObject(src.name, GameObject.Kind.Suspended, st is RectTransform) { tag = src.tag, layer = src.layer };
            g.mActiveSelf = src.mActiveSelf;
            var t = g.mTransform;
            map[src] = g;
            map[st] = t;
            t.mLocalPosition = st.mLocalPosition;
            t.mLocalRotation = st.mLocalRotation;
            t.mLocalScale = st.mLocalScale;
            if (st is RectTransform sr && t is RectTransform r)
            {
                r.sizeDelta = sr.sizeDelta;
                r.pivot = sr.pivot;
                r.anchorMin = sr.anchorMin;
                r.anchorMax = sr.anchorMax;
            }
            foreach (var c in src.mComponents)
                if (!(c is Transform)) map[c] = g.AttachNew(c.GetType());
            foreach (var ch in st.mChildren)
            {
                var cg = CloneTree(ch.mGameObject, map);
                cg.mTransform.mParent = t;
                t.mChildren.Add(cg.mTransform);
            }
            return g;
        }

        /// <summary>
        /// Copies every instance field except engine bookkeeping, [NonSerialized] and delegate fields. Objects inside
        /// the copied tree are re-pointed; other engine objects stay shared; arrays, lists, dictionaries and
        /// [Serializable] plain objects are copied by value. Other references keep the copy's own initial value.
        /// </summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            // Unity's Instantiate copies only serialized fields, so private fields without
            // SerializeField, and readonly fields, keep their initializer values there. This copy
            // skips only NonSerialized and delegate fields, so those fields carry the source's
            // values over to the clone.
            foreach (var f in InstanceFields(src.GetType()))
            {
                if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                if (TryCopy(f.GetValue(src), map, out var v)) f.SetValue(dst, v);
            }
        }

        static object CopyElement(object e, Dictionary<object, object> map) => TryCopy(e, map, out var v) ? v : e;

        static bool TryCopy(object v, Dictionary<object, object> map, out object result)
        {
            result = v;
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return true;
            if (v is Object uo)
            {
                if (map.TryGetValue(uo, out var m)) result = m;
                return true;
            }
            var t = v.GetType();
            if (t.IsValueType) return true;
            // Looking up the map keeps shared references shared: two fields that point at one
            // plain object end up pointing at one copy. Unity's serializer stores such objects
            // inline unless SerializeReference is used, so the clone there gets separate copies.
            if (map.TryGetValue(v, out var done))
            {
                result = done;
                return true;
            }
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = result = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyElement(a.GetValue(i), map), i);
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = result = nl;
                foreach (var e in (IList)v) nl.Add(CopyElement(e, map));
                return true;
            }
            if (v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = result = nd;
                foreach (DictionaryEntry e in d) nd[CopyElement(e.Key, map)] = CopyElement(e.Value, map);
                return true;
            }
            if (IsOwn(t) && IsSerializableClass(t) && !typeof(Delegate).IsAssignableFrom(t))
            {
                var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                map[v] = result = n;
                CopyFields(v, n, map);
                return true;
            }
            return false;
        }
    }
}
