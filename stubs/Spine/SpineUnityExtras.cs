// Stand-in for spine-unity attributes and SkeletonUtility/SkeletonUtilityBone: headless stand-in written for this project, not Esoteric Software's code.
using System.Collections.Generic;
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

    /// <summary>Keeps the registered constraints and runs their DoUpdate every frame.</summary>
    public class SkeletonUtility : MonoBehaviour
    {
        [System.NonSerialized] List<SkeletonUtilityConstraint> constraints = new List<SkeletonUtilityConstraint>();

        public void RegisterConstraint(SkeletonUtilityConstraint constraint)
        {
            if (!constraints.Contains(constraint))
            {
                constraints.Add(constraint);
            }
        }

        public void UnregisterConstraint(SkeletonUtilityConstraint constraint)
        {
            constraints.Remove(constraint);
        }

        void LateUpdate()
        {
            foreach (var c in constraints.ToArray())
            {
                c.DoUpdate();
            }
        }
    }
}
