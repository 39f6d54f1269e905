/*
 * Represents an arithmetic expression as a tree of IValue nodes: number leaves, sum, product,
 * power, negate and reciprocal operations, argument lists and named custom functions. Reading
 * Value walks the tree and recomputes the result on every access, so changing a Number's Value
 * later changes every expression that holds it. ToString wraps each operation in parentheses. A
 * difference a - b can be built as a sum with a negate, and a quotient as a product with a
 * reciprocal.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.EventSystems;

namespace TELVOZO.ExpressionParser
{
    public class Number : IValue
    {
        private double m_Value;

        public Number(double aValue)
        {
            m_Value = aValue;
        }

        #region IValue implementation
        public double Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }
        #endregion
        public override string ToString()
        {
            // Concatenating with empty strings gives the double's default, culture-dependent text.
            return string.Empty + m_Value + string.Empty;
        }
    }


    public class OperationSum : IValue
    {
        private IValue[] m_Values;

        public OperationSum(params IValue[] aValues)
        {
            List<IValue> values = new List<IValue>(aValues.Length);
            foreach (var v in aValues)
            {
                // Nested sums are flattened. Each OperationSum already flattened its own operands,
                // so one level is enough: Sum(1, Sum(2, 3)) stores 1, 2, 3 and prints ( 1 + 2 + 3
                // ).
                var ov = v as OperationSum;
                if (ov == null)
                    values.Add(v);
                else
                    values.AddRange(ov.m_Values);
            }

            m_Values = values.ToArray();
        }

        #region IValue implementation
        public double Value
        {
            // An empty sum evaluates to 0.
            get { return m_Values.Select(v => v.Value).Sum(); }
        }
        #endregion
        public override string ToString()
        {
            return "( " + string.Join(" + ", m_Values.Select(v => v.ToString()).ToArray()) + " )";
        }
    }


    public class OperationProduct : IValue
    {
        private IValue[] m_Values;

        public OperationProduct(params IValue[] aValues)
        {
            // Unlike OperationSum, nested products are kept as given and not flattened.
            m_Values = aValues;
        }

        #region IValue implementation
        public double Value
        {
            // Aggregate has no seed, so it throws on an empty operand list; for 2, 3 and 4 it
            // gives (2 * 3) * 4 = 24.
            get { return m_Values.Select(v => v.Value).Aggregate((v1, v2) => v1 * v2); }
        }
        #endregion
        public override string ToString()
        {
            return "( " + string.Join(" * ", m_Values.Select(v => v.ToString()).ToArray()) + " )";
        }
    }


    public class OperationPower : IValue
    {
        private IValue m_Value;
        private IValue m_Power;

        public OperationPower(IValue aValue, IValue aPower)
        {
            m_Value = aValue;
            m_Power = aPower;
        }

        #region IValue implementation
        public double Value
        {
            // Math.Pow rules apply, so Pow(-8, 1/3) is NaN and Pow(0, -1) is positive infinity.
            get { return System.Math.Pow(m_Value.Value, m_Power.Value); }
        }
        #endregion
        public override string ToString()
        {
            // Operands print through their own ToString, so 2 to the power 3 prints ( 2^3 ).
            return "( " + m_Value + "^" + m_Power + " )";
        }
    }


    public class OperationNegate : IValue
    {
        private IValue m_Value;

        public OperationNegate(IValue aValue)
        {
            m_Value = aValue;
        }

        #region IValue implementation
        public double Value
        {
            get { return -(m_Value.Value); }
        }
        #endregion
        public override string ToString()
        {
            return "( -" + m_Value + " )";
        }

    }

    public class OperationReciprocal : IValue
    {
        private IValue m_Value;

        public OperationReciprocal(IValue aValue)
        {
            m_Value = aValue;
        }

        #region IValue implementation
        public double Value
        {
            // Double division does not throw, so a zero operand yields positive or negative
            // infinity.
            get { return 1d / (m_Value.Value); }
        }
        #endregion
        public override string ToString()
        {
            return "( 1/" + m_Value + " )";
        }
    }

    /// <summary>
    /// Holds a comma-separated argument list; Parameters returns the operands as they were stored.
    /// </summary>
    public class MultiParameterList : IValue
    {
        private IValue[] m_Values;
        public MultiParameterList(params IValue[] aValues)
        {
            m_Values = aValues;
        }
        public IValue[] Parameters
        {
            get
            {
                return m_Values;
            }
        }
        #region IValue implementation
        public double Value
        {
            get
            {
                // Select is lazy, so only the first parameter is evaluated; an empty list gives 0.
                return m_Values.Select(v => v.Value).FirstOrDefault();
            }
        }
        #endregion
        public override string ToString()
        {
            return string.Join(", ", m_Values.Select(v => v.ToString()).ToArray());
        }
    }

    public class CustomFunction : IValue
    {
        private IValue[] m_Params;
        /// <summary>
        /// Receives the evaluated parameter values in order, or null when the function has no
        /// parameter array.
        /// </summary>
        private Func<double[], double> m_Delegate;
        private string m_Name;
        public CustomFunction(string aName, Func<double[], double> aDelegate, params IValue[] aValues)
        {
            m_Delegate = aDelegate;
            m_Params = aValues;
            m_Name = aName;
        }
        #region IValue implementation
        public double Value
        {
            get
            {
                if (m_Params == null)
                    return m_Delegate(null);
                else
                    return m_Delegate(m_Params.Select(p => p.Value).ToArray());
            }
        }
        #endregion
        public override string ToString()
        {
            if (m_Params == null)
                return m_Name;
            else
                return m_Name + "( " + string.Join(", ", m_Params.Select(v => v.ToString()).ToArray()) + " )";
        }
    }
}
