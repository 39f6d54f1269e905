using UnityEngine;

namespace Spine.Unity {
	#if UNITY_EDITOR
	[UnityEditor.CanEditMultipleObjects]
	#endif
	[RequireComponent(typeof(SkeletonUtilityBone))]
	[ExecuteInEditMode]
	public abstract class SkeletonUtilityConstraint : MonoBehaviour {
		protected SkeletonUtilityBone utilBone;
		protected SkeletonUtility skeletonUtility;

		protected virtual void OnEnable () {
			this.utilBone = GetComponent<SkeletonUtilityBone>();
			this.skeletonUtility = this.transform.GetComponentInParent<SkeletonUtility>();
			this.skeletonUtility.RegisterConstraint(this);
		}

		protected virtual void OnDisable () {
			this.skeletonUtility.UnregisterConstraint(this);
		}

		public abstract void DoUpdate ();
	}
}
