/*
 * Running it only logs an error naming the target; child commands are not run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
    public class UICommandRefreshNode : UICommand
    {
        override public void Execute(UINode target, List<UICommand> debugStack = null)
        {
            Debug.LogError("UICommandRefreshNode should be delete for " + target.name);
        }
    }
}
