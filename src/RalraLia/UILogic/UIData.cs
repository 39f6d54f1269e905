using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
    [Serializable]
    public class UIDataEntry
    {
        public string Key;      // dotted path, e.g. "Tab.Title"
        public string Value;
    }

    /// <summary>
    /// Constant data a node merges under UINode.PrivateDataKey (listed in UINode.DataArray).
    /// Each call builds a fresh dictionary from the serialized entries.
    /// </summary>
    public class UIData : MonoBehaviour
    {
        public UIDataEntry[] Entries;

        public virtual Dictionary<string, object> GetData()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            if (Entries != null)
            {
                foreach (UIDataEntry entry in Entries)
                {
                    if (entry != null && !string.IsNullOrEmpty(entry.Key))
                    {
                        UIDataGlobal.SetData(data, entry.Key, entry.Value);
                    }
                }
            }
            return data;
        }
    }
}
