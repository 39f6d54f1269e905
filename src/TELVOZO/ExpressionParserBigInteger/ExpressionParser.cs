/*
 * Turns a formula string into a tree of closures once, then evaluates that tree each time
 * Expression.Value is read. EvaluateExpression hands the text to a Parser, which descends sum,
 * product, unary/power and primary levels and returns one Func<Rational> per node. Constants and
 * functions are captured by name and resolved through the owning ExpressionParser on every
 * evaluation, so delegates added or replaced after parsing are used. All intermediate arithmetic
 * stays in Rational, in lowest terms. Syntax errors throw from EvaluateExpression; unknown names,
 * division by zero and power errors throw only when Value is read.
 */
using System;
using System.Collections.Generic;
using RalraLia;
using Num = System.Numerics.BigInteger;

namespace TELVOZO.ExpressionParserBigInteger
{
    /// <summary>
    /// Formula evaluator for the game's BigInteger stats, e.g. "Base_DMG*1.07^Current_Level".
    /// Syntax: numbers (1, 1.07), named constants, functions name(a, b, ...), brackets, unary
    /// minus, + - * / and ^ (right-associative, binding tighter than unary minus: -2^2 is -4).
    /// Evaluation is exact on fractions (BigInteger numerator and denominator), so 1.07^3 and 7/2
    /// stay fractional until the end; only the final Value is truncated toward zero. A power with
    /// a fractional exponent is computed in floating point. Function arguments are truncated to
    /// whole numbers before the call, since functions take BigInteger[].
    /// Constants and functions are looked up by name, and their delegates called, each time a
    /// Value is read; adding a name again replaces it.
    /// </summary>
    public class ExpressionParser
    {
        /// <summary>
        /// Values are stored as delegates and looked up by name at evaluation, so an already parsed
        /// expression picks up a replaced constant on its next read.
        /// </summary>
        private Dictionary<string, Func<BigInteger>> mConsts = new Dictionary<string, Func<BigInteger>>();
        private Dictionary<string, Func<BigInteger[], BigInteger>> mFuncs = new Dictionary<string, Func<BigInteger[], BigInteger>>();

        public void AddConst(string name, Func<BigInteger> value)
        {
            mConsts[name] = value;
        }

        public void AddFunc(string name, Func<BigInteger[], BigInteger> func)
        {
            mFuncs[name] = func;
        }

        /// <summary>
        /// Parses the formula; a syntax error throws FormatException here. The returned
        /// expression computes its Value when read.
        /// </summary>
        public Expression EvaluateExpression(string expression)
        {
            // ParseAll rejects leftover text, so "2 3" throws "unexpected '3' at 2" instead of
            // evaluating to 2.
            return new Expression(new Parser(this, expression).ParseAll());
        }

        internal Rational GetConst(string name)
        {
            Func<BigInteger> value;
            if (!mConsts.TryGetValue(name, out value))
                throw new KeyNotFoundException("ExpressionParser: unknown constant " + name);
            // A missing name fails here, on each read of Value, not while parsing.
            return Rational.Of(value());
        }

        internal Rational CallFunc(string name, List<Func<Rational>> args)
        {
            Func<BigInteger[], BigInteger> func;
            if (!mFuncs.TryGetValue(name, out func))
                throw new KeyNotFoundException("ExpressionParser: unknown function " + name);
            BigInteger[] values = new BigInteger[args.Count];
            // Each argument is evaluated and then truncated toward zero, so f(7/2, -3/2) receives
            // 3 and -1.
            for (int i = 0; i < values.Length; i++)
                values[i] = new BigInteger(args[i]().Truncate());
            return Rational.Of(func(values));
        }

        /// <summary>
        /// Recursive descent over the text, building one delegate per node.
        /// </summary>
        private class Parser
        {
            private ExpressionParser mOwner;
            private string mText;
            /// <summary>
            /// Index of the next unread character; Peek moves it past whitespace, so error
            /// positions point at the first significant character.
            /// </summary>
            private int mPos;

            public Parser(ExpressionParser owner, string text)
            {
                if (string.IsNullOrWhiteSpace(text))
                    throw new FormatException("ExpressionParser: empty expression");
                mOwner = owner;
                mText = text;
            }

            public Func<Rational> ParseAll()
            {
                Func<Rational> root = ParseSum();
                if (Peek() != '\0')
                    throw Error("unexpected '" + Peek() + "'");
                return root;
            }

            FormatException Error(string what)
            {
                return new FormatException("ExpressionParser: " + what + " at " + mPos + " in \"" + mText + "\"");
            }

            char Peek()
            {
                // Skipping whitespace here lets spaces appear between any tokens, but not inside
                // numbers or names, which read mText directly.
                while (mPos < mText.Length && char.IsWhiteSpace(mText[mPos]))
                    mPos++;
                return mPos < mText.Length ? mText[mPos] : '\0';
            }

            bool Accept(char c)
            {
                if (Peek() != c)
                    return false;
                mPos++;
                return true;
            }

            Func<Rational> ParseSum()
            {
                Func<Rational> left = ParseProduct();
                while (true)
                {
                    // The current subtree is copied into a before left is reassigned; a closure
                    // over left itself would call itself forever. This also makes "8-3-2" evaluate
                    // as (8-3)-2 = 3.
                    Func<Rational> a = left, b;
                    if (Accept('+')) { b = ParseProduct(); left = () => a() + b(); }
                    else if (Accept('-')) { b = ParseProduct(); left = () => a() - b(); }
                    else return left;
                }
            }

            Func<Rational> ParseProduct()
            {
                Func<Rational> left = ParseUnary();
                while (true)
                {
                    Func<Rational> a = left, b;
                    if (Accept('*')) { b = ParseUnary(); left = () => a() * b(); }
                    else if (Accept('/')) { b = ParseUnary(); left = () => a() / b(); }
                    else return left;
                }
            }

            Func<Rational> ParseUnary()
            {
                // Minus is handled before the power check, so "-2^2" parses as -(2^2) = -4.
                if (Accept('-'))
                {
                    Func<Rational> a = ParseUnary();
                    return () => -a();
                }
                Func<Rational> b = ParsePrimary();
                if (!Accept('^'))
                    return b;
                // Parsing the exponent with ParseUnary makes ^ right-associative and allows a
                // signed exponent: "2^3^2" is 2^9 = 512 and "2^-1" is 1/2.
                Func<Rational> power = ParseUnary();
                return () => Rational.Pow(b(), power());
            }

            Func<Rational> ParsePrimary()
            {
                char c = Peek();
                if (Accept('('))
                {
                    Func<Rational> inner = ParseSum();
                    if (!Accept(')'))
                        throw Error("missing ')'");
                    return inner;
                }
                if (char.IsDigit(c) || c == '.')
                {
                    Rational number = ParseNumber();
                    // The number is parsed once; the closure returns the same fraction on every
                    // read.
                    return () => number;
                }
                if (char.IsLetter(c) || c == '_')
                {
                    int start = mPos;
                    // The name stops at the first character that is not a letter, digit or
                    // underscore, so "Base DMG" yields the constant Base followed by text that
                    // ParseAll rejects.
                    while (mPos < mText.Length && (char.IsLetterOrDigit(mText[mPos]) || mText[mPos] == '_'))
                        mPos++;
                    string name = mText.Substring(start, mPos - start);
                    // Accept skips whitespace, so "f (x)" is still a function call.
                    if (!Accept('('))
                        return () => mOwner.GetConst(name);
                    List<Func<Rational>> args = new List<Func<Rational>>();
                    if (!Accept(')'))
                    {
                        // "f()" gives an empty argument list; "f(1,)" throws because ParseSum
                        // meets ')' where an operand is needed.
                        do args.Add(ParseSum()); while (Accept(','));
                        if (!Accept(')'))
                            throw Error("missing ')' after arguments of " + name);
                    }
                    return () => mOwner.CallFunc(name, args);
                }
                throw Error(c == '\0' ? "unexpected end" : "unexpected '" + c + "'");
            }

            /// <summary>
            /// Digits with an optional fraction, read exactly: "1.07" is 107/100.
            /// </summary>
            Rational ParseNumber()
            {
                Num digits = Num.Zero;
                int decimals = 0;
                // Only the first '.' is taken: in "1.2.3" the number ends at the second point and
                // ParseAll rejects it; "." alone has no digits and throws "bad number"; ".5" reads
                // as 1/2.
                bool point = false, any = false;
                for (; mPos < mText.Length; mPos++)
                {
                    char c = mText[mPos];
                    if (c == '.' && !point) { point = true; continue; }
                    if (!char.IsDigit(c)) break;
                    digits = digits * 10 + (c - '0');
                    any = true;
                    if (point) decimals++;
                }
                if (!any)
                    throw Error("bad number");
                // Digits over a power of ten, reduced by the constructor: "2.50" is 250/100,
                // stored as 5/2.
                return new Rational(digits, Num.Pow(10, decimals));
            }
        }
    }

    /// <summary>
    /// What EvaluateExpression returns. Value evaluates the formula on each read, truncated
    /// toward zero.
    /// </summary>
    public class Expression
    {
        private Func<Rational> mRoot;

        internal Expression(Func<Rational> root)
        {
            mRoot = root;
        }

        public BigInteger Value
        {
            // Truncate divides as BigInteger does, toward zero: -7/2 yields -3, not -4.
            get { return new BigInteger(mRoot().Truncate()); }
        }
    }

    /// <summary>
    /// Exact fraction N / D kept in lowest terms with D positive.
    /// </summary>
    internal struct Rational
    {
        /// <summary>
        /// Whole exponents up to this size are raised exactly; larger ones take the logarithm
        /// route.
        /// </summary>
        private const int MAX_EXACT_POWER = 100000;
        private static readonly double LN2 = Math.Log(2);

        public readonly Num N;
        public readonly Num D;

        public Rational(Num n, Num d)
        {
            // Every fraction passes through here, so "1/0" throws DivideByZeroException when Value
            // is read.
            if (d.IsZero)
                throw new DivideByZeroException("ExpressionParser: division by zero");
            if (d.Sign < 0) { n = -n; d = -d; }
            // The divisor is never negative after the sign swap; for a zero numerator it equals d,
            // so zero is stored as 0/1, and equal values share one N and D.
            Num g = Num.GreatestCommonDivisor(n, d);
            if (!g.IsOne) { n /= g; d /= g; }
            N = n;
            D = d;
        }

        public static Rational Of(BigInteger value)
        {
            // A null result from a constant or function delegate is rejected before its Value is
            // read.
            if (ReferenceEquals(value, null))
                throw new NullReferenceException("ExpressionParser: a constant or function gave null");
            return new Rational(value.Value, Num.One);
        }

        public Num Truncate()
        {
            return Num.Divide(N, D);
        }

        public static Rational operator +(Rational a, Rational b) { return new Rational(a.N * b.D + b.N * a.D, a.D * b.D); }
        public static Rational operator -(Rational a, Rational b) { return new Rational(a.N * b.D - b.N * a.D, a.D * b.D); }
        public static Rational operator *(Rational a, Rational b) { return new Rational(a.N * b.N, a.D * b.D); }
        /// <summary>
        /// Dividing by a zero fraction gives a zero denominator, so the constructor throws.
        /// </summary>
        public static Rational operator /(Rational a, Rational b) { return new Rational(a.N * b.D, a.D * b.N); }
        public static Rational operator -(Rational a) { return new Rational(-a.N, a.D); }

        /// <summary>
        /// Exact for whole exponents up to MAX_EXACT_POWER; otherwise through logarithms, good to
        /// about 15 significant digits, which also works past the double range.
        /// </summary>
        public static Rational Pow(Rational x, Rational y)
        {
            // Exact path, for example (107/100)^3 = 1225043/1000000; a negative exponent swaps
            // numerator and denominator, so (2/3)^-2 = 9/4, and 0 raised to a negative power
            // builds 1/0 and throws.
            if (y.D.IsOne && Num.Abs(y.N) <= MAX_EXACT_POWER)
            {
                int e = (int)y.N;
                return e >= 0 ? new Rational(Num.Pow(x.N, e), Num.Pow(x.D, e))
                              : new Rational(Num.Pow(x.D, -e), Num.Pow(x.N, -e));
            }
            // A zero base gives 0 for a positive exponent and throws division by zero otherwise.
            if (x.N.IsZero)
                return y.N.Sign > 0 ? new Rational(Num.Zero, Num.One) : new Rational(Num.One, Num.Zero);
            bool negate = false;
            if (x.N.Sign < 0)
            {
                if (!y.D.IsOne)
                    throw new ArithmeticException("ExpressionParser: negative base with a fractional power");
                // Reached only for whole exponents beyond MAX_EXACT_POWER; an odd exponent gives a
                // negative result.
                negate = !y.N.IsEven;
                x = -x;
            }
            // ln x is taken as Log(N) - Log(D) on the BigIntegers, so operands beyond double range
            // still give a finite logarithm; 4^(1/2) gives r = ln 2, and Exp returns about 2.
            double r = ((double)y.N / (double)y.D) * (Num.Log(x.N) - Num.Log(x.D));
            Rational result = Exp(r);
            return negate ? -result : result;
        }

        static Rational Exp(double r)
        {
            Num num, den;
            // Math.Exp stays finite up to about e^709, so this path does not overflow.
            if (r <= 700)
            {
                BigInteger.SplitDouble(Math.Exp(r), out num, out den);
                return new Rational(num, den);
            }
            // e^r = e^(r - k ln2) * 2^k, with the first factor near 2^60 so it keeps full precision.
            double k = Math.Floor(r / LN2) - 60;
            // The shift count must fit an int.
            if (k > int.MaxValue)
                throw new OverflowException("ExpressionParser: power too large");
            BigInteger.SplitDouble(Math.Exp(r - k * LN2), out num, out den);
            // Scaling by 2^k and dividing by den yields a whole number; for r = 1000, k = 1442 -
            // 60 = 1382 and the remaining factor is about e^42, close to 2^60.
            return new Rational((num << (int)k) / den, Num.One);
        }
    }
}
