// Stand-in for the Qarth framework (namespace Qarth): working replacement of its number types.
// EInt and EFloat are plain values (no memory obfuscation); BigInteger wraps System.Numerics.
using System.Globalization;
using N = System.Numerics.BigInteger;

namespace Qarth
{
    public struct EInt
    {
        int m_Value;
        public static implicit operator EInt(int v) { return new EInt { m_Value = v }; }
        public static implicit operator int(EInt v) { return v.m_Value; }
        public override string ToString() { return m_Value.ToString(); }
    }

    public struct EFloat
    {
        float m_Value;
        public static implicit operator EFloat(float v) { return new EFloat { m_Value = v }; }
        public static implicit operator float(EFloat v) { return v.m_Value; }
        public override string ToString() { return m_Value.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary>An integer of any size. A string with a fraction or exponent ("1.5E+07") is truncated.</summary>
    public struct BigInteger
    {
        readonly N m_Value;
        BigInteger(N v) { m_Value = v; }
        public BigInteger(long v) { m_Value = v; }
        public BigInteger(string s)
        {
            m_Value = N.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n
                : new N(double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        public static implicit operator BigInteger(long v) { return new BigInteger(v); }

        public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value + b.m_Value); }
        public static BigInteger operator -(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value - b.m_Value); }
        public static BigInteger operator -(BigInteger a) { return new BigInteger(-a.m_Value); }
        public static BigInteger operator *(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value * b.m_Value); }
        public static BigInteger operator /(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value / b.m_Value); }
        public static BigInteger operator %(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value % b.m_Value); }
        public static bool operator <(BigInteger a, BigInteger b) { return a.m_Value < b.m_Value; }
        public static bool operator >(BigInteger a, BigInteger b) { return a.m_Value > b.m_Value; }
        public static bool operator <=(BigInteger a, BigInteger b) { return a.m_Value <= b.m_Value; }
        public static bool operator >=(BigInteger a, BigInteger b) { return a.m_Value >= b.m_Value; }
        public static bool operator ==(BigInteger a, BigInteger b) { return a.m_Value == b.m_Value; }
        public static bool operator !=(BigInteger a, BigInteger b) { return a.m_Value != b.m_Value; }
        public override bool Equals(object o) { return o is BigInteger b && b.m_Value == m_Value; }
        public override int GetHashCode() { return m_Value.GetHashCode(); }
        public override string ToString() { return m_Value.ToString(CultureInfo.InvariantCulture); }
    }
}
