/*
 * Running this command does nothing; its empty override also skips the child commands.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
    public class UICommandCalculateValue : UICommand
    {
        override public void Execute(UINode target, List<UICommand> debugStack = null)
        {
        }
    }
}
