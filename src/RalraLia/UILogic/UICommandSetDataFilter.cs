/*
 * Builds the target's FilterDataName by formatting values read from its data into FormatString.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace RalraLia.UILogic
{
    public class UICommandSetDataFilter : UICommand
    {
        public List<string> ListDataKey;
        public string FormatString;

        override public void Execute(UINode target, List<UICommand> debugStack = null)
        {
            Dictionary<string, object> data = target.GetData();
            if (data != null)
            {
                if (ListDataKey != null && ListDataKey.Count > 0)
                {
                    string[] listData = new string[ListDataKey.Count];
                    for (int i = 0; i < ListDataKey.Count; ++i)
                    {
                        object value = GetDataByKeys(data, ListDataKey[i].Split(new char[] { '.' }));
                        // A missing value becomes an empty string, so the format always gets one
                        // argument per key.
                        listData[i] = (value != null) ? value.ToString() : string.Empty;
                    }
                    // The string array is passed as the params array. Keys holding "item" and 7
                    // with "{0}_{1}" give "item_7".
                    target.FilterDataName = string.Format(FormatString, listData);
                }
                else
                {
                    Debug.LogError(string.Format("[ERROR] UICommandSetDataFilter does not have data: {0}", gameObject.name));
                }
            }
        }
    }
}
