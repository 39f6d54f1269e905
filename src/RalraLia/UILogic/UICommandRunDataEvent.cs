/*
 * Asks UIDataManager to refresh the named data event, passing values read from the target's data.
 * An empty EventName does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
    public class UICommandRunDataEvent : UICommand
    {
        public string EventName;
        public string[] InputDataKeys;

        override public void Execute(UINode target, List<UICommand> debugStack = null)
        {
            if (EventName != string.Empty)
            {
                object[] args = null;
                if (InputDataKeys != null && InputDataKeys.Length > 0)
                {
                    // Index 0 stays null and values start at 1, so two keys give [null, v0, v1].
                    // With no keys, args is null.
                    args = new object[InputDataKeys.Length + 1];
                    Dictionary<string, object> data = target.GetData();

                    for (int i = 0; i < InputDataKeys.Length; ++i)
                    {
                        args[i + 1] = GetDataByKeys(data, InputDataKeys[i].Split(new char[] { '.' }));
                    }
                }

                UIDataManager.instance.OnUpdateRequest(EventName, args);
            }
        }
    }
}
