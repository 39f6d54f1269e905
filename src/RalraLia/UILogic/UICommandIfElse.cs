/*
 * Execute ignores the compare fields and only logs an error, naming the target, that points to
 * UICommandCompare. No child commands run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
    public class UICommandIfElse : UICommand
    {
        public enum eCompareOperator
        {
            ECO_EQUAL = 0,
            ECO_NOT_EQUAL = 1,
            ECO_LESS = 2,
            ECO_LESS_OR_EQUAL = 3
        }
        public string CompareKey;
        public eCompareOperator CompareOperator;
        public string CompareValue;
        public string CompareValueKey;

        override public void Execute(UINode target, List<UICommand> debugStack = null)
        {
            Debug.LogError("Use CommandCompare for " + target.name);
        }
    }
}
