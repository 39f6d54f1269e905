/*
 * Looks up a delegate in the target's data and calls it with arguments built from the target,
 * literal strings and looked-up values. A missing delegate does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
    public class UICommandRunCallBackDelegate : UICommand
    {
        public string DelegateKey;
        public string[] ParametersString;
        public string[] ParamatersKey;

        override public void Execute(UINode target, List<UICommand> debugStack = null)
        {
            // Trigger the delegate

            Dictionary<string, object> data = target.GetData();

            object delegateObj = GetDataByKeys(data, DelegateKey.Split(new char[] { '.' }));

            if (delegateObj != null)
            {
                // Get paramaters
                void_UICallbackDelegate uiCallback = delegateObj as void_UICallbackDelegate;
                // The target GameObject comes first, then the literals, then key values: two
                // literals and one key give [gameObject, s0, s1, value]. An unresolved key gives
                // null.
                object[] paramaters = new object[ParametersString.Length + ParamatersKey.Length + 1];
                paramaters[0] = target.gameObject;

                int index = 1;
                for (int strIndex = 0; strIndex < ParametersString.Length; ++strIndex, ++index)
                {
                    paramaters[index] = ParametersString[strIndex];
                }

                for (int keyIndex = 0; keyIndex < ParamatersKey.Length; ++keyIndex, ++index)
                {
                    paramaters[index] = GetDataByKeys(data, ParamatersKey[keyIndex].Split(new char[] { '.' }));
                }

                uiCallback(paramaters);
            }
        }
    }
}
