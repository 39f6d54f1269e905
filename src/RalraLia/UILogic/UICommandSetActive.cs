/*
 * Shows or hides the target's GameObject according to Active; child commands are not run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
    public class UICommandSetActive : UICommand
    {
        public bool Active = true;

        override public void Execute(UINode target, List<UICommand> debugStack = null)
        {
            target.gameObject.SetActive(Active);
        }
    }
}
