// Stand-in for spine-unity attributes and SkeletonUtility/SkeletonUtilityBone: headless stand-in written for this project, not Esoteric Software's code.
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>Marks a string field as naming an animation of the skeleton (inspector hint).</summary>
    public class SpineAnimation : SpineAttributeBase
    {
        public SpineAnimation(string startsWith = "", string dataField = "")
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
        }
    }

    /// <summary>Marks a string field as naming an event of the skeleton (inspector hint).</summary>
    public class SpineEvent : SpineAttributeBase
    {
        public SpineEvent(string startsWith = "", string dataField = "")
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
        }
    }

    /// <summary>A bone follower under a SkeletonUtility.</summary>
    public class SkeletonUtilityBone : MonoBehaviour
    {
    }

    /// <summary>The skeleton's bone utility; constraints register with it (no class implements one).</summary>
    public class SkeletonUtility : MonoBehaviour
    {
        public void RegisterConstraint(SkeletonUtilityConstraint constraint)
        {
        }

        public void UnregisterConstraint(SkeletonUtilityConstraint constraint)
        {
        }
    }
}
