/*
 * Starts a cooldown on a target that must be a UINodeCooldownButton, reading the total and
 * remaining times from dotted data keys. Both values must exist and their text must parse as
 * float, or the call throws.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
    public class UICommandActiveCooldownButton : UICommand
    {
        public string CooldownTimeKey;
        public string RemainCooldownTimeKey;

        override public void Execute(UINode target, List<UICommand> debugStack = null)
        {
            (target as UINodeCooldownButton).OnActiveCooldown(float.Parse(GetDataByKeys(target.GetData(), CooldownTimeKey.Split(new char[] { '.' })).ToString()), float.Parse(GetDataByKeys(target.GetData(), RemainCooldownTimeKey.Split(new char[] { '.' })).ToString()));
        }
    }
}
