/*
 * Formats a BigInteger as a compact string with two decimals and a scale name, for example 1234567
 * as 1.23M. BigToShortString checks the static thresholds from largest to smallest and takes the
 * first one the number exceeds. It picks a short or full suffix from ShortType and passes the unit
 * to GetString, which builds the whole part, two fractional digits, the separator and the suffix.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class BigIntToShortHelper
    {
        /// <summary>
        /// ShortLine gives abbreviations such as K or Non; LongLine gives full names such as
        /// Thousand or Nonillion.
        /// </summary>
        public enum ShortType : int
        {
            ShortLine = 0,
            LongLine,
        }

        /// <summary>
        /// Powers of one thousand from 10^30 down to 10^3, used as divisors in GetString; each is a
        /// multiple of 100, so index / 100 divides exactly.
        /// </summary>
        private static BigInteger m_Nonillion = new BigInteger("1000000000000000000000000000000");
        private static BigInteger m_Octillion = new BigInteger("1000000000000000000000000000");
        private static BigInteger m_Septillion = new BigInteger("1000000000000000000000000");
        private static BigInteger m_Sextillion = new BigInteger("1000000000000000000000");
        private static BigInteger m_Quintillion = new BigInteger("1000000000000000000");
        private static BigInteger m_Quadrillion = new BigInteger("1000000000000000");
        private static BigInteger m_Trillion = new BigInteger("1000000000000");
        private static BigInteger m_Billion = new BigInteger("1000000000");
        private static BigInteger m_Million = new BigInteger("1000000");
        private static BigInteger m_Thousand = new BigInteger("1000");

        public static string BigToShortString(BigInteger num, ShortType showtype = ShortType.ShortLine, string seq = "")
        {
            // Comparisons are strict, so a value equal to a threshold drops to the next smaller
            // unit: exactly 1000 prints as plain 1000, and 1000000 prints as 1000.00K.
            if(num > m_Nonillion)
            {
                if(showtype == ShortType.ShortLine)
                    return GetString(num, m_Nonillion, "Non", seq);
                return GetString(num, m_Nonillion, "Nonillion", seq);
            }
            else if(num > m_Octillion)
            {
                if (showtype == ShortType.ShortLine)
                    return GetString(num, m_Octillion, "Oct", seq);
                return GetString(num, m_Octillion, "Octillion", seq);
            }
            else if (num > m_Septillion)
            {
                if (showtype == ShortType.ShortLine)
                    return GetString(num, m_Septillion, "Sep", seq);
                return GetString(num, m_Septillion, "Septillion", seq);
            }
            else if (num > m_Sextillion)
            {
                if (showtype == ShortType.ShortLine)
                    return GetString(num, m_Sextillion, "Sex", seq);
                return GetString(num, m_Sextillion, "Sextillion", seq);
            }
            else if (num > m_Quintillion) 
            {
                if (showtype == ShortType.ShortLine)
                    return GetString(num, m_Quintillion, "Quin", seq);
                return GetString(num, m_Quintillion, "Quintillion", seq);
            }
            else if (num > m_Quadrillion)
            {
                if (showtype == ShortType.ShortLine)
                    return GetString(num, m_Quadrillion, "Qua", seq);
                return GetString(num, m_Quadrillion, "Quadrillion", seq);
            }
            else if (num > m_Trillion)
            {
                // For T, B, M and K the short form passes an empty separator instead of seq, so
                // seq reaches only the larger short units and every long form.
                if (showtype == ShortType.ShortLine)
                    return GetString(num, m_Trillion, "T", "");
                return GetString(num, m_Trillion, "Trillion", seq);
            }
            else if (num > m_Billion)
            {
                if (showtype == ShortType.ShortLine)
                    return GetString(num, m_Billion, "B", "");
                return GetString(num, m_Billion, "Billion", seq);
            }
            else if (num > m_Million)
            {
                if (showtype == ShortType.ShortLine)
                    return GetString(num, m_Million, "M", "");
                return GetString(num, m_Million, "Million", seq);
            }
            else if (num > m_Thousand)
            {
                if (showtype == ShortType.ShortLine)
                    return GetString(num, m_Thousand, "K", "");
                return GetString(num, m_Thousand, "Thousand", seq);
            }
            // Values of 1000 or less, including zero and negatives, come back unformatted.
            return num.ToString();
        }

        /// <summary>
        /// For num 1234567 and index 1000000, the whole part is 1 and the remainder 234567 divided
        /// by 10000 is 23, giving 1.23 then seg and sympol. The fraction is always below 100, and
        /// D2 pads it, so 5 becomes 05.
        /// </summary>
        static string GetString(BigInteger num, BigInteger index, string sympol, string seg = "\n")
        {
            return string.Format("{0}.{1:D2}{2}{3}", num / index,
                int.Parse((num % index / (index / 100)).ToString()), seg, sympol);
        }
    }
}
