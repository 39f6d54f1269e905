// Stand-in for UnityEngine (Transform, RectTransform): headless replacement written for this project, not Unity's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Self is declared here; Unity also defines Space.World as 0, which Rotate below would
    /// send through its world branch.
    /// </summary>
    public enum Space { Self = 1 }

    /// <summary>
    /// Local position, rotation and scale under a parent; world values are composed through the parents
    /// (scale taken per axis, so no shear). Enumerates its children.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 mLocalPosition;
        internal Quaternion mLocalRotation = Quaternion.identity;
        internal Vector3 mLocalScale = Vector3.one;
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
        public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }

        public Vector3 position
        {
            get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 lossyScale => mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale);
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Vector3.Scale(Inv(lossyScale), Quaternion.Inverse(rotation) * (p - position));

        static float Inv(float f) => f == 0f ? 0f : 1f / f;
        static Vector3 Inv(Vector3 v) => new Vector3(Inv(v.x), Inv(v.y), Inv(v.z));

        public Transform parent { get { return mParent; } set { SetParent(value, true); } }

        public int childCount => mChildren.Count;
        public Transform GetChild(int index) => mChildren[index];

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (IsNull(p)) p = null;
            if (p == mParent) return;
            if (p != null && p.IsChildOf(this))
            {
                Debug.LogError("Cannot make '" + name + "' a child of its own descendant '" + p.name + "'.");
                return;
            }
            bool wasActive = mGameObject.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            mParent?.mChildren.Remove(this);
            mParent = p;
            p?.mChildren.Add(this);
            if (worldPositionStays)
            {
                rotation = wr;
                position = wp;
                mLocalScale = p == null ? ws : Vector3.Scale(ws, Inv(p.lossyScale));
            }
            if (mGameObject.activeInHierarchy != wasActive) Host.SyncTree(mGameObject);
        }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.mParent)
                if (ReferenceEquals(t, p)) return true;
            return false;
        }

        /// <summary>A descendant by name or "a/b/c" path, active or not; null if missing.</summary>
        public Transform Find(string path)
        {
            var cur = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in cur.mChildren)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        public Transform FindChild(string path) => Find(path);

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its order in this stub, while Unity's SetSiblingIndex also
            // reorders root objects within the scene.
            if (mParent == null) return;
            var l = mParent.mChildren;
            l.Remove(this);
            l.Insert(index < 0 ? 0 : index > l.Count ? l.Count : index, this);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) mLocalRotation = mLocalRotation * q;
            else rotation = q * rotation;
        }

        public IEnumerator GetEnumerator() => mChildren.ToArray().GetEnumerator();
    }

    /// <summary>
    /// UI transform. anchoredPosition is the local x/y (anchors at the parent's pivot); rect follows sizeDelta, the
    /// pivot and, for stretched anchors, the parent's rect.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(mLocalPosition.x, mLocalPosition.y); }
            set { mLocalPosition = new Vector3(value.x, value.y, mLocalPosition.z); }
        }

        public Rect rect
        {
            get
            {
                var size = sizeDelta;
                if (mParent is RectTransform p) size += Vector2.Scale(p.rect.size, anchorMax - anchorMin);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
