using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
    /// <summary>
    /// Writable data kept by one UI subtree (e.g. the ItemPage current page). Starts empty;
    /// GetData returns the same live dictionary every time.
    /// </summary>
    public class UIDataPrivate : UIData
    {
        [NonSerialized]
        private Dictionary<string, object> mData;

        public override Dictionary<string, object> GetData()
        {
            if (mData == null)
            {
                mData = base.GetData();
            }
            return mData;
        }

        /// <summary>
        /// With refresh, the nearest UINode on this object or above re-runs OnUpdateData, which
        /// also updates its child nodes.
        /// </summary>
        public void SetData(string dottedKey, object value, bool refresh)
        {
            UIDataGlobal.SetData(GetData(), dottedKey, value);
            if (!refresh)
            {
                return;
            }

            for (Transform t = transform; t != null; t = t.parent)
            {
                UINode node = t.GetComponent<UINode>();
                if (node != null)
                {
                    node.OnUpdateData();
                    return;
                }
            }
        }
    }
}
