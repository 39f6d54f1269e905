/*
 * Compares two values read from the target's data and runs only the child named "True" or "False",
 * with the same target. Values are compared as numbers when both parse as float, otherwise as
 * strings. The equality result and the ordering result are combined with OR.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
    public class UICommandCompare : UICommand
    {
        public enum eObjectCompare
        {
            ECO_NONE = 0,
            ECO_EQUAL = 1,
            ECO_NOT_EQUAL = 2,
        }

        public enum eValueCompare
        {
            ECO_NONE = 0,
            ECO_LESS = 1,
            ECO_GREATER = 2
        }

        public eObjectCompare ObjectCompareType;
        public eValueCompare ValueCompareType;
        public string Variable1Key;
        public string Variable2Value;
        public string Variable2Key;
        /// <summary>
        /// Numbers are scaled by this and rounded to ints before comparing. With 1000, the values
        /// 0.5 and 0.5004 both become 500 and count as equal.
        /// </summary>
        public float RoundModifier = 1000.0f;

        override public void Execute(UINode target, List<UICommand> debugStack = null)
        {
            Dictionary<string, object> data = target.GetData();

            bool result = false;

            bool canCheckValue = true;
            object value1 = null;
            if (Variable1Key.Length > 0)
            {
                value1 = GetDataByKeys(data, Variable1Key.Split(new char[] { '.' }));
                if (value1 == null) value1 = "Null null";

            }

            object value2 = null;
            if (Variable2Key.Length > 0)
            {
                value2 = GetDataByKeys(data, Variable2Key.Split(new char[] { '.' }));
            }
            else if (Variable2Value.Length > 0)
            {
                value2 = Variable2Value;
            }
            // A missing value becomes a fixed text that does not parse as float. Any missing side
            // therefore forces string comparison, and two missing sides compare equal.
            if (value1 == null) value1 = "Null null";
            if (value2 == null) value2 = "Null null";

            int value1IntVal = 0;
            int value2IntVal = 0;
            try
            {
                value1IntVal = Mathf.RoundToInt(float.Parse(value1.ToString()) * RoundModifier);
            }
            catch (System.Exception)
            {
                canCheckValue = false;
            }
            try
            {
                value2IntVal = Mathf.RoundToInt(float.Parse(value2.ToString()) * RoundModifier);
            }
            catch (System.Exception)
            {
                canCheckValue = false;
            }


            if (ObjectCompareType != eObjectCompare.ECO_NONE)
            {
                // Result is true when the equality test matches the operator: EQUAL wants equal
                // values, NOT_EQUAL wants different ones.
                result = ((ObjectCompareType == eObjectCompare.ECO_EQUAL) == ((canCheckValue) ? (value1IntVal == value2IntVal) : (value1.ToString() == value2.ToString())));
            }

            // Ordering is tried only if equality did not already pass, so EQUAL with GREATER acts
            // as greater-or-equal. It is false whenever either side is not numeric.
            if (!result && ValueCompareType != eValueCompare.ECO_NONE)
            {
                result = (canCheckValue) ? ((ValueCompareType == eValueCompare.ECO_GREATER && value1IntVal > value2IntVal) || (ValueCompareType == eValueCompare.ECO_LESS && value1IntVal < value2IntVal)) : false;
            }

            Transform subElement = transform.Find((result) ? "True" : "False");
            if (subElement != null && subElement.GetComponent<UICommand>() != null)
            {
                subElement.GetComponent<UICommand>().Execute(target);
            }
        }
    }
}
