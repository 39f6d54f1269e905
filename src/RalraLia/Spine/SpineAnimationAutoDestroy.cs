/*
 * Destroys its own GameObject when the assigned Spine skeleton animation raises its Complete
 * event. With no animation assigned, it stays alive.
 */
using UnityEngine;
using Spine.Unity;

namespace RalraLia.Spine
{
	public class SpineAnimationAutoDestroy : MonoBehaviour
	{
        public SkeletonAnimation mSkeletonAnimation;

        // Use this for initialization
        void Start()
        {
            if (mSkeletonAnimation != null)
            {
                mSkeletonAnimation.state.Complete += (entry) =>
                {
                    Destroy(this.gameObject);
                };
            }
        }
    }
}
