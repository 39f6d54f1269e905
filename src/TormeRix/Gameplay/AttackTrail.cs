/*
 * Plays one trail animation picked by an index set from outside, then destroys its own GameObject
 * when that animation completes.
 */
using Spine.Unity;
using UnityEngine;

namespace TormeRix.Gameplay
{
	public class AttackTrail : MonoBehaviour
	{
        [SpineAnimation("", "")]
        public string[] mTrailAniName;
        /// <summary>
        /// -1 means no index was given, and Start then plays nothing; AttackCounter has to be set
        /// before Start runs, as CharacterGraphic does right after Instantiate.
        /// </summary>
        int mAttackCounter = -1;
        public int AttackCounter { set { mAttackCounter = value; } }

		// Use this for initialization
		private void Start ()
		{
			SkeletonAnimation InSkeletonAnimation = GetComponent<SkeletonAnimation>();
			if(InSkeletonAnimation == null || mAttackCounter == -1)
				return;
            // The crit path passes mAttackAniName.Length, so the trail array needs one entry past
            // the normal attacks to play it.
            if (mAttackCounter >= mTrailAniName.Length)
                return;
			InSkeletonAnimation.state.SetAnimation (0, mTrailAniName[mAttackCounter], false);
			InSkeletonAnimation.state.Complete+= delegate (Spine.TrackEntry trail_entry) {
				Destroy(this.gameObject);
			};

		}
	}
}
