using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
    /// <summary>
    /// Sets the target's own Text from its data
    /// </summary>
    public class UICommandSetTextContent : UICommand
    {
        public List<string> TextKeys;
        public string FormatString; // One {n} per key, or the fixed text when there are no keys

        /// <summary>
        /// Dotted keys walk nested data; a missing value becomes an empty string.
        /// </summary>
        public override void Execute(UINode target, List<UICommand> debugStack = null)
        {
            Dictionary<string, object> data = target.GetData();
            if (TextKeys != null && TextKeys.Count > 0)
            {
                object[] textObjs = new object[TextKeys.Count];
                for (int i = 0; i < TextKeys.Count; ++i)
                {
                    object textValue = GetDataByKeys(data, TextKeys[i].Split(new char[] { '.' }));
                    textObjs[i] = textValue != null ? textValue.ToString() : String.Empty;
                }

                target.GetComponent<UnityEngine.UI.Text>().text = string.Format(FormatString, textObjs);
            }
            else if (!string.IsNullOrEmpty(FormatString))
            {
                target.GetComponent<UnityEngine.UI.Text>().text = FormatString;
            }
            else
            {
                Debug.LogError("[ERROR] UICommandSetTextContent does not have data: " + this.gameObject.name);
            }
        }
    }
} // [namespace]
