// Stand-in for spine-unity components (Spine.Unity SkeletonAnimation, SkeletonGraphic, clip placeholders): headless stand-in written for this project, not Esoteric Software's code.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    /// <summary>Placeholder for one animation of the missing skeleton asset: its name, length and events.</summary>
    [Serializable]
    public class SpineClip
    {
        public string name;
        public float duration;
        public SpineClipEvent[] events;
    }

    [Serializable]
    public class SpineClipEvent
    {
        public string name;
        public float time;
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Skeleton skeleton, Color color)
        {
        }
    }

    /// <summary>The runtime objects of one skeleton component; rebuilt for a copy made by Instantiate.</summary>
    internal sealed class SkeletonPlayer
    {
        internal readonly Component owner;
        internal readonly AnimationState state;
        internal readonly Skeleton skeleton;
        bool started;

        internal SkeletonPlayer(Component owner, Func<SpineClip[]> clips)
        {
            this.owner = owner;
            var data = new SkeletonData(clips);
            skeleton = new Skeleton();
            state = new AnimationState(data);
        }

        internal static SkeletonPlayer Get(ref SkeletonPlayer player, Component owner, Func<SpineClip[]> clips)
        {
            if (player == null || !ReferenceEquals(player.owner, owner))
            {
                player = new SkeletonPlayer(owner, clips);
            }
            return player;
        }

        /// <summary>Plays the starting animation once, when one is named and nothing plays yet on track 0.</summary>
        internal void PlayStarting(string name, bool loop)
        {
            if (!started && !string.IsNullOrEmpty(name) && state.GetCurrent(0) == null)
            {
                started = true;
                state.SetAnimation(0, name, loop);
            }
        }
    }

    /// <summary>
    /// A Spine skeleton in the scene. The clip list stands in for the skeleton data; _animationName/loop is the
    /// starting animation (played on Awake, or on Start if set later); Update advances the state by
    /// Time.deltaTime × timeScale.
    /// </summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        public SpineClip[] clips;
        [SerializeField] [SpineAnimation] private string _animationName;
        public bool loop;
        public float timeScale = 1;
        /// <summary>Size of the skeleton's box (standing on its origin) used for BoundingBox.</summary>
        public Vector2 boundsSize = new Vector2(1, 2);
        [NonSerialized] SkeletonPlayer mPlayer;

        SkeletonPlayer Player
        {
            get
            {
                var p = SkeletonPlayer.Get(ref mPlayer, this, () => clips);
                p.PlayStarting(_animationName, loop);
                return p;
            }
        }

        public AnimationState state
        {
            get { return Player.state; }
        }

        public AnimationState AnimationState
        {
            get { return Player.state; }
        }

        public Skeleton Skeleton
        {
            get { return Player.skeleton; }
        }

        /// <summary>The clip on track 0 (null when none).</summary>
        public string AnimationName
        {
            get
            {
                var e = state.GetCurrent(0);
                return e == null ? null : e.Animation.Name;
            }
        }

        /// <summary>The skeleton's box in its parent's space: boundsSize × scale, standing on localPosition.</summary>
        public Bounds BoundingBox
        {
            get
            {
                var s = transform.localScale;
                var size = new Vector3(boundsSize.x * Mathf.Abs(s.x), boundsSize.y * Mathf.Abs(s.y), 0);
                return new Bounds(transform.localPosition + new Vector3(0, size.y / 2, 0), size);
            }
        }

        void Awake()
        {
            var p = Player;
        }

        void Start()
        {
            var p = Player;
        }

        void Update()
        {
            Player.state.Update(Time.deltaTime * timeScale);
        }
    }

    /// <summary>A Spine skeleton drawn on a UI canvas; plays like SkeletonAnimation (startingAnimation/startingLoop).</summary>
    public class SkeletonGraphic : MaskableGraphic
    {
        public SpineClip[] clips;
        [SpineAnimation] public string startingAnimation;
        public bool startingLoop;
        [NonSerialized] SkeletonPlayer mPlayer;

        SkeletonPlayer Player
        {
            get
            {
                var p = SkeletonPlayer.Get(ref mPlayer, this, () => clips);
                p.PlayStarting(startingAnimation, startingLoop);
                return p;
            }
        }

        void Awake()
        {
            var p = Player;
        }

        void Start()
        {
            var p = Player;
        }

        void Update()
        {
            Player.state.Update(Time.deltaTime);
        }
    }
}
