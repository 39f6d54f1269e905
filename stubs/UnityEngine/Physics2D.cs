// Stand-in for UnityEngine (2D colliders and raycasts): headless replacement written for this project, not Unity's code.
using System;

namespace UnityEngine
{
    /// <summary>An axis-aligned area around the transform (offset and size scaled by lossyScale).</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        public virtual Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;

        public static bool operator ==(RaycastHit2D a, RaycastHit2D b) => a.collider == b.collider && a.point == b.point;
        public static bool operator !=(RaycastHit2D a, RaycastHit2D b) => !(a == b);
        public override bool Equals(object o) => o is RaycastHit2D h && this == h;
        public override int GetHashCode() => collider == null ? 0 : collider.GetHashCode();
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        /// <summary>
        /// Nearest enabled collider on an active object hit by the ray, tested against its bounds in x/y.
        /// A zero direction (e.g. a camera's forward axis) tests the origin point only. Among equal distances
        /// the collider nearest the camera (smallest z), then the newest, wins.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity)
        {
            var best = new RaycastHit2D();
            float bestT = float.PositiveInfinity, bestZ = float.PositiveInfinity;
            var dir = direction.normalized;
            foreach (var go in Host.sObjects.ToArray())
            {
                if (!go.IsLive || !go.activeInHierarchy) continue;
                foreach (var c in go.GetComponents<Collider2D>())
                {
                    if (!c.mIsOn) continue;
                    var b = c.bounds;
                    if (!Slab(origin.x, dir.x, b.min.x, b.max.x, out float t0x, out float t1x)
                        || !Slab(origin.y, dir.y, b.min.y, b.max.y, out float t0y, out float t1y)) continue;
                    float t0 = Math.Max(Math.Max(t0x, t0y), 0f), t1 = Math.Min(t1x, t1y);
                    if (t0 > t1 || t0 > distance) continue;
                    float z = c.transform.position.z;
                    if (t0 < bestT || (t0 == bestT && z <= bestZ))
                    {
                        bestT = t0;
                        bestZ = z;
                        best = new RaycastHit2D { collider = c, point = origin + dir * t0 };
                    }
                }
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, out float t0, out float t1)
        {
            if (Math.Abs(d) < 1e-9f)
            {
                t0 = float.NegativeInfinity;
                t1 = float.PositiveInfinity;
                return o >= min && o <= max;
            }
            float a = (min - o) / d, b = (max - o) / d;
            t0 = Math.Min(a, b);
            t1 = Math.Max(a, b);
            return true;
        }
    }

    /// <summary>Falls under gravity (Physics2D.gravity × gravityScale) from its velocity; no collisions.</summary>
    public class Rigidbody2D : MonoBehaviour
    {
        public float gravityScale = 1f;
        public Vector2 velocity;

        void Update()
        {
            velocity += Physics2D.gravity * gravityScale * Time.deltaTime;
            transform.position += new Vector3(velocity.x, velocity.y, 0) * Time.deltaTime;
        }
    }
}
