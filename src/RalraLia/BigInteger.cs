using System;
using System.Globalization;
using UnityEngine;
using Newtonsoft.Json;
using Num = System.Numerics.BigInteger;

namespace RalraLia
{
    /// <summary>
    /// Whole number of any size for gold, damage and HP. A reference type: operators return new
    /// objects and never change their operands. Saved as its decimal string, so JsonUtility and
    /// the config tables read "123", 123 or {"mValue":"123"}.
    /// Division and every conversion from a fraction truncate toward zero; multiplying or dividing
    /// by a float works on the float's exact value and truncates only the result.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(BigIntegerJsonConverter))]
    public class BigInteger
    {
        [SerializeField]
        private string mValue = "0";

        [NonSerialized]
        private string mParsedFrom;
        [NonSerialized]
        private Num mNum;

        public BigInteger() { }

        public BigInteger(long value) { Set(value); }

        public BigInteger(BigInteger other) { Set(other == null ? Num.Zero : other.Value); }

        public BigInteger(Num value) { Set(value); }

        /// <summary>
        /// The number itself; parsed again only when the serialized string was replaced.
        /// </summary>
        public Num Value
        {
            get
            {
                if (!ReferenceEquals(mParsedFrom, mValue))
                {
                    mNum = ParseNum(mValue);
                    mParsedFrom = mValue;
                }
                return mNum;
            }
        }

        void Set(Num value)
        {
            mNum = value;
            mValue = value.ToString(CultureInfo.InvariantCulture);
            mParsedFrom = mValue;
        }

        /// <summary>
        /// Integer text, or a decimal / exponent form such as "12.9" or "1.5e6" whose fraction is
        /// dropped. Null or blank reads as 0.
        /// </summary>
        public static Num ParseNum(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return Num.Zero;
            text = text.Trim();
            Num n;
            if (Num.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
                return n;
            decimal m;
            if (decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out m))
                return new Num(decimal.Truncate(m));
            double d;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && !double.IsNaN(d) && !double.IsInfinity(d))
                return new Num(Math.Truncate(d));
            throw new FormatException("BigInteger: not a number: \"" + text + "\"");
        }

        public static BigInteger Parse(string text)
        {
            return new BigInteger(ParseNum(text));
        }

        // Conversions ==================
        public static implicit operator BigInteger(int value) { return new BigInteger(value); }
        public static implicit operator BigInteger(long value) { return new BigInteger(value); }
        public static implicit operator BigInteger(float value) { return new BigInteger(Truncate(value)); }
        public static implicit operator BigInteger(string value) { return Parse(value); }

        static Num Truncate(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                throw new OverflowException("BigInteger: cannot hold " + value);
            return new Num(Math.Truncate(value));
        }

        public float ToFloat()
        {
            return (float)Value;
        }

        public static BigInteger Abs(BigInteger value)
        {
            return new BigInteger(Num.Abs(value.Value));
        }

        // Arithmetic ===================
        // The long and float overloads of * and / are what int, long and float operands pick
        // (int alone would otherwise prefer float); + and - take them through the conversions.
        public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(a.Value + b.Value); }
        public static BigInteger operator -(BigInteger a, BigInteger b) { return new BigInteger(a.Value - b.Value); }
        public static BigInteger operator *(BigInteger a, BigInteger b) { return new BigInteger(a.Value * b.Value); }
        public static BigInteger operator *(BigInteger a, long b) { return new BigInteger(a.Value * b); }
        public static BigInteger operator *(BigInteger a, float b) { return new BigInteger(Scale(a.Value, b, false)); }
        public static BigInteger operator /(BigInteger a, BigInteger b) { return new BigInteger(Num.Divide(a.Value, b.Value)); }
        public static BigInteger operator /(BigInteger a, long b) { return new BigInteger(Num.Divide(a.Value, b)); }
        public static BigInteger operator /(BigInteger a, float b) { return new BigInteger(Scale(a.Value, b, true)); }

        /// <summary>
        /// a * f or a / f with f taken as its exact value, truncated once at the end: 100 * 1.5f is
        /// 150 and 7 / 0.5f is 14.
        /// </summary>
        static Num Scale(Num a, double f, bool divide)
        {
            Num num, den;
            SplitDouble(f, out num, out den);
            return divide ? Num.Divide(a * den, num) : Num.Divide(a * num, den);
        }

        /// <summary>
        /// The exact value of a finite double as num / den, den a power of two.
        /// </summary>
        internal static void SplitDouble(double f, out Num num, out Num den)
        {
            if (double.IsNaN(f) || double.IsInfinity(f))
                throw new OverflowException("BigInteger: not a finite number: " + f);
            long bits = BitConverter.DoubleToInt64Bits(f);
            int exp = (int)((bits >> 52) & 0x7FF);
            long mantissa = bits & 0xFFFFFFFFFFFFFL;
            if (exp == 0) exp = 1; else mantissa |= 1L << 52;
            exp -= 1075;
            num = bits < 0 ? -mantissa : mantissa;
            den = Num.One;
            if (exp >= 0) num <<= exp; else den <<= -exp;
        }

        // Comparison ===================
        public static bool operator <(BigInteger a, BigInteger b) { return a.Value < b.Value; }
        public static bool operator >(BigInteger a, BigInteger b) { return a.Value > b.Value; }
        public static bool operator <=(BigInteger a, BigInteger b) { return a.Value <= b.Value; }
        public static bool operator >=(BigInteger a, BigInteger b) { return a.Value >= b.Value; }

        /// <summary>
        /// Compares values; null equals only null, so "x != null" still tests for a missing value.
        /// </summary>
        public static bool operator ==(BigInteger a, BigInteger b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
            return a.Value == b.Value;
        }

        public static bool operator !=(BigInteger a, BigInteger b) { return !(a == b); }

        public override bool Equals(object obj)
        {
            BigInteger other = obj as BigInteger;
            return !ReferenceEquals(other, null) && Value == other.Value;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        // Text =========================
        public override string ToString()
        {
            return Value.ToString(CultureInfo.InvariantCulture);
        }

        static readonly string[] Suffixes = { "", "K", "M", "B", "T" };

        /// <summary>
        /// Short text for the HUD: below 1000 the plain number; above it three significant digits,
        /// cut (not rounded), with K, M, B, T and then aa, ab ... zz for each further thousand:
        /// 1234 is "1.23K", 15000 is "15K", 123456789 is "123M", 10^15 is "1aa".
        /// </summary>
        public string ToDisplayString()
        {
            Num v = Num.Abs(Value);
            string sign = Value.Sign < 0 ? "-" : string.Empty;
            if (v < 1000)
                return sign + v.ToString(CultureInfo.InvariantCulture);
            string digits = v.ToString(CultureInfo.InvariantCulture);
            int group = (digits.Length - 1) / 3;
            int whole = digits.Length - group * 3;
            string text = digits.Substring(0, whole);
            string frac = digits.Substring(whole, Math.Max(0, 3 - whole)).TrimEnd('0');
            if (frac.Length > 0)
                text += "." + frac;
            return sign + text + Suffix(group);
        }

        static string Suffix(int group)
        {
            if (group < Suffixes.Length)
                return Suffixes[group];
            int n = group - Suffixes.Length;
            if (n >= 26 * 26)
                return "e" + (group * 3);
            return new string(new char[] { (char)('a' + n / 26), (char)('a' + n % 26) });
        }
    }

    /// <summary>
    /// Writes a BigInteger as its decimal string; reads a string, a JSON number (fraction dropped)
    /// or an object with an "mValue" member.
    /// </summary>
    public class BigIntegerJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(BigInteger);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null) writer.WriteNull();
            else writer.WriteValue(value.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.Null:
                    return null;
                case JsonToken.StartObject:
                    Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                    Newtonsoft.Json.Linq.JToken inner = obj["mValue"];
                    return BigInteger.Parse(inner == null ? null : inner.ToString());
                case JsonToken.Float:
                    return new BigInteger(BigInteger.ParseNum(Convert.ToString(reader.Value, CultureInfo.InvariantCulture)));
                default:
                    return BigInteger.Parse(Convert.ToString(reader.Value, CultureInfo.InvariantCulture));
            }
        }
    }
}
