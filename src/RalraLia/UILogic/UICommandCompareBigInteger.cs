/*
 * Compares two BigInteger values from the target's data and runs the child named "True" or
 * "False". A missing value counts as zero; any other stored object must be a BigInteger.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
    public class UICommandCompareBigInteger : UICommand
    {
        public enum eBigIntegerCompare
        {
            ECO_NONE = 0,
            ECO_EQUAL = 1,
            ECO_GREATER = 2,
            ECO_GREATER_OR_EQUAL = 3,
            ECO_LESS = 4,
            ECO_LESS_OR_EQUAL = 5,
        }

        public eBigIntegerCompare CompareType;
        public string Variable1Key;
        public string Variable2Key;

        override public void Execute(UINode target, List<UICommand> debugStack = null)
        {
            Dictionary<string, object> data = target.GetData();

            object obj1 = GetDataByKeys(data, Variable1Key.Split(new char[] { '.' }));
            BigInteger value1 = (obj1 == null) ? new BigInteger(0) : (BigInteger)obj1;

            object obj2 = GetDataByKeys(data, Variable2Key.Split(new char[] { '.' }));
            BigInteger value2 = (obj2 == null) ? new BigInteger(0) : (BigInteger)obj2;

            // The enum values act as bit flags: 3 is GREATER plus EQUAL, and 5 is LESS plus EQUAL.
            // NONE starts true and nothing changes it, so it takes the True branch.
            bool result = CompareType != eBigIntegerCompare.ECO_EQUAL;
            if ((CompareType & eBigIntegerCompare.ECO_GREATER) == eBigIntegerCompare.ECO_GREATER)
            {
                result = value1 > value2;
            }
            else if ((CompareType & eBigIntegerCompare.ECO_LESS) == eBigIntegerCompare.ECO_LESS)
            {
                result = value1 < value2;
            }
            // Equality is a fallback. GREATER_OR_EQUAL with 5 and 5 fails the greater test, then
            // passes here.
            if (!result && (CompareType & eBigIntegerCompare.ECO_EQUAL) == eBigIntegerCompare.ECO_EQUAL)
            {
                result = value1 == value2;
            }

            Transform subElement = transform.Find((result) ? "True" : "False");
            if (subElement != null && subElement.GetComponent<UICommand>() != null)
            {
                subElement.GetComponent<UICommand>().Execute(target);
            }
        }
    }
}
