// Stand-in for DOTween's shortcut extensions (Transform/SpriteRenderer/Component DO* methods): headless stand-in written for this project, not Demigiant's code.
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;

namespace DG.Tweening
{
    /// <summary>Tweens on components; the component is the tween's target (killed with it, found by DOKill).</summary>
    public static class ShortcutExtensions
    {
        static Tweener V3(Component c, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration)
        {
            return Tweener.Make(c, get, set, end, duration, (a, b, f, tw) => a + (b - a) * f);
        }

        static Tweener F(Component c, DOGetter<float> get, DOSetter<float> set, float end, float duration)
        {
            return Tweener.Make(c, get, set, end, duration, (a, b, f, tw) => a + (b - a) * f);
        }

        /// <summary>
        /// The snapping argument of DOMove, DOMoveX, DOMoveY, DOLocalMove and DOJump is ignored in
        /// this stub, unlike DOTween, where true rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.position.x, x => { var p = target.position; p.x = x; target.position = p; }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.position.y, y => { var p = target.position; p.y = y; target.position = p; }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return F(target, () => target.localScale.y, y => { var s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration);
        }

        /// <summary>Moves to endValue in a straight line (linear) while hopping numJumps parabolic arcs of height jumpPower.</summary>
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            // DOTween returns a Sequence for DOJump, while this stub returns a single Tweener with
            // a linear ease.
            int jumps = numJumps < 1 ? 1 : numJumps;
            var from = Vector3.zero;
            return Tweener.Custom(target, duration, () => from = target.position, f =>
            {
                float g = f * jumps - Mathf.Floor(f * jumps);
                float h = f >= 1 ? 0 : jumpPower * 4 * g * (1 - g);
                target.position = from + (endValue - from) * f + Vector3.up * h;
            }).SetEase(Ease.Linear);
        }

        /// <summary>Moves through the waypoints from the current position at constant speed (default ease); pathMode (orientation) is not applied.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            var p = new Path(pathType, path, pathType == PathType.Linear ? 1 : resolution);
            return Tweener.Custom(target, duration, () => p.StartFrom(target.position), f => target.position = p.GetPoint(f));
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return F(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
