using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RalraLia.UILogic
{
    public class UICommandSetButtonInteractable : UICommand
    {
        public string ParamaterKey;
        public bool ReverseParamaterValue;
        public bool ForceValue;

        override public void Execute(UINode target, List<UICommand> debugStack = null)
        {
            // Without a key ForceValue is used; with a key the value is a bool or the "true"/"false"
            // string the providers publish.
            if (string.IsNullOrEmpty(ParamaterKey))
            {
                target.GetComponent<Button>().interactable = ForceValue;
            }
            else
            {
                bool paramaterValue = System.Convert.ToBoolean(GetDataByKeys(target.GetData(), ParamaterKey.Split(new char[] { '.' })));
                if (ReverseParamaterValue)
                {
                    paramaterValue = !paramaterValue;
                }

                target.GetComponent<Button>().interactable = paramaterValue;
            }
        }
    }
}
