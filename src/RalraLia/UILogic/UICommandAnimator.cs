/*
 * Fires an Animator trigger on the target, which needs an Animator component. An empty TriggerName
 * does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
    public class UICommandAnimator : UICommand
    {
        public string TriggerName;

        override public void Execute(UINode target, List<UICommand> debugStack = null)
        {
            if (TriggerName.Length > 0)
            {
                target.GetComponent<Animator>().SetTrigger(TriggerName);
            }
        }
    }
}
