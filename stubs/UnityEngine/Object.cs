// Stand-in for UnityEngine (object model: Object, GameObject, Component, Behaviour): headless replacement written for this project, not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null (==, != and bool), as in Unity.
    /// </summary>
    public class Object
    {
        static int sNextId;
        internal int mInstanceId = ++sNextId;
        internal bool mDestroyed;
        string mName;

        public virtual string name { get { return mName; } set { mName = value; } }

        /// <summary>A field-by-field copy with its own identity (Instantiate of a plain asset).</summary>
        internal Object CloneShallow()
        {
            var o = (Object)MemberwiseClone();
            o.mInstanceId = ++sNextId;
            return o;
        }

        internal static bool IsNull(Object o) => (object)o == null || o.mDestroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && mDestroyed;
        public override int GetHashCode() => mInstanceId;
        public override string ToString() => (mDestroyed ? "null" : name) + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => PrefabIO.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => PrefabIO.Instantiate(original, parent, false, null, null);

        /// <summary>Destroys at the end of the current frame, or once t more seconds of scaled time have passed.</summary>
        public static void Destroy(Object obj, float t = 0f) => Host.QueueDestroy(obj, t);
        public static void DestroyObject(Object obj, float t = 0f) => Host.QueueDestroy(obj, t);
        /// <summary>
        /// The allowDestroyingAssets argument is ignored here and the object goes straight to
        /// Host.DestroyNow. Unity refuses to destroy an asset unless that argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => Host.DestroyNow(obj);

        /// <summary>Live objects of type T on active game objects (components, or the game objects themselves).</summary>
        public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Host.sObjects.ToArray())
            {
                if (!go.IsLive || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.mComponents)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            var all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
    }

    public class GameObject : Object
    {
        internal enum Kind { Scene, Asset, Suspended }

        internal readonly List<Component> mComponents = new List<Component>();
        internal Transform mTransform;
        internal bool mActiveSelf = true;
        internal bool mAsset;      // prefab asset: never gets messages, never found
        internal bool mSuspended;  // being built by Instantiate: messages come once it is complete
        internal bool mDying;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Kind.Scene, false) { }

        public GameObject(string name, params Type[] components) : this(name, Kind.Scene, false)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, Kind kind, bool rect)
        {
            this.name = name;
            mAsset = kind == Kind.Asset;
            mSuspended = kind == Kind.Suspended;
            mTransform = rect ? new RectTransform() : new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            if (!mAsset) Host.sObjects.Add(this);
        }

        internal bool IsLive => !mAsset && !mSuspended && !mDestroyed;

        public Transform transform => mTransform;
        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy => mActiveSelf && (mTransform.mParent == null || mTransform.mParent.mGameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            mActiveSelf = value;
            Host.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Only the first type named by each RequireComponent is added here. Unity also adds
            // the second and third types the attribute can name.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && req.m_Type0 != type && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            // Asking for a Transform gives back the existing one here, switched to a RectTransform
            // if that type was asked for. For a Transform, Unity logs an error and returns null.
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform)) EnsureRectTransform();
                return mTransform;
            }
            var c = AttachNew(type);
            PrefabIO.FillSerializedDefaults(c, 0);
            Host.ComponentAdded(c);
            return c;
        }

        internal Component AttachNew(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            if (c is MonoBehaviour mb && !mAsset) Host.sBehaviours.Add(mb);
            return c;
        }

        /// <summary>Replaces a plain Transform with a RectTransform holding the same place in the hierarchy.</summary>
        internal RectTransform EnsureRectTransform()
        {
            if (mTransform is RectTransform r) return r;
            var old = mTransform;
            r = new RectTransform
            {
                mGameObject = this, mLocalPosition = old.mLocalPosition, mLocalRotation = old.mLocalRotation,
                mLocalScale = old.mLocalScale, mParent = old.mParent
            };
            r.mChildren.AddRange(old.mChildren);
            foreach (var ch in r.mChildren) ch.mParent = r;
            if (old.mParent != null) old.mParent.mChildren[old.mParent.mChildren.IndexOf(old)] = r;
            mComponents[mComponents.IndexOf(old)] = r;
            mTransform = r;
            old.mDestroyed = true;
            return r;
        }

        public T GetComponent<T>()
        {
            foreach (var c in mComponents)
                if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in mComponents)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in mComponents)
                if (c is T t) l.Add(t);
            return l.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            var t = GetComponent<T>();
            if (t != null) return t;
            foreach (var ch in mTransform.mChildren.ToArray())
            {
                t = ch.mGameObject.GetComponentInChildren<T>(includeInactive);
                if (t != null) return t;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            CollectInChildren(l, includeInactive);
            return l.ToArray();
        }

        void CollectInChildren<T>(List<T> l, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            l.AddRange(GetComponents<T>());
            foreach (var ch in mTransform.mChildren.ToArray()) ch.mGameObject.CollectInChildren(l, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            // Every ancestor is searched whether it is active or not. Unity's GetComponentInParent
            // without arguments skips inactive game objects.
            for (var t = mTransform; t != null; t = t.mParent)
            {
                var c = t.mGameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>An active scene object by name, or by path "root/child/..." (a leading '/' is allowed).</summary>
        public static GameObject Find(string name)
        {
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (var go in Host.sObjects.ToArray())
            {
                if (!go.IsLive || !go.activeInHierarchy) continue;
                if (slash < 0)
                {
                    if (go.name == name) return go;
                    continue;
                }
                if (go.mTransform.mParent != null || go.name != first) continue;
                var t = go.mTransform.Find(path.Substring(slash + 1));
                if (t != null && t.mGameObject.activeInHierarchy) return t.mGameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;
        internal bool mIsOn;   // enabled and active in a live hierarchy (OnEnable sent, OnDisable not yet)

        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject?.mTransform;
        public override string name { get { return mGameObject?.name; } set { mGameObject.name = value; } }

        public T GetComponent<T>() => mGameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => mGameObject.GetComponentInParent<T>();

        /// <summary>Whether the component wants to be on when its object is active (Behaviour: enabled).</summary>
        internal virtual bool WantsOn => true;

        /// <summary>Called when the component turns on (enabled and active in a live hierarchy) or off.</summary>
        internal virtual void OnSwitch(bool on) { }
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;

        /// <summary>
        /// Read-only here. Unity's Behaviour.enabled can also be set, which turns the component on
        /// or off.
        /// </summary>
        public bool enabled => mEnabled;

        public bool isActiveAndEnabled => mIsOn;
        internal override bool WantsOn => mEnabled;
    }
}
