using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
    /// <summary>
    /// Data a node merges under UINode.PrivateDataKey (listed in UINode.DataArray). Each call
    /// builds a fresh, empty dictionary.
    /// </summary>
    public class UIData : MonoBehaviour
    {
        public virtual Dictionary<string, object> GetData()
        {
            return new Dictionary<string, object>();
        }
    }
}
