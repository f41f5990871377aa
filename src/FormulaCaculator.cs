/*
 * Computes a level-scaled BigInteger from a curve type and a coefficient array, returning 0 for
 * null or too-short args and for any type other than 1, 2, 3, 4 or 7.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class FormulaCaculator
    {
        public static BigInteger CalcFormulaVal(int type, int lvl, BigInteger[] args)
        {
            if (args == null)
                return new BigInteger("0");
            BigInteger ret = new BigInteger("0");
            switch (type)
            {
                case 1: // 线性型曲线
                    {
                        if (args.Length < 2)
                            return ret;
                        ret = lvl * args[1] + args[0];
                    }
                    break;
                case 2: // 递增型曲线
                    {
                        if (args.Length < 3)
                            return ret;

                        // Sums i*args[2] + args[1] for i from lvl-1 down to 0; lvl 3 with args 10,
                        // 5, 2 adds 9, 7 and 5, then 10, giving 31. At lvl 0 or below, only
                        // args[0] is added.
                        for (int i = lvl - 1; i >= 0; i--)
                        {
                            ret += i * args[2] + args[1];
                        }

                        ret += args[0];
                    }
                    break;
                case 3: // 常规二型曲线
                    {
                        if (args.Length < 3)
                            return ret;

                        float _num = Mathf.Pow(lvl + 1, float.Parse(args[1].ToString()));
                        ret = (new BigInteger(_num.ToString()) + args[2]) * args[0];
                    }
                    break;
                case 4: // 指数型曲线
                    {
                        if (args.Length < 2)
                            return ret;

                        // Each term 4i^3+6i^2+4i+1 equals (i+1)^4 - i^4, so the loop totals
                        // args[1]*(lvl+1)^4; lvl 1 gives 1 + 15 = 16.
                        for(int i = lvl; i >= 0; i--)
                        {
                            float n = 4 * Mathf.Pow(i, 3) + 6 * Mathf.Pow(i, 2) + 4 * i + 1;
                            ret += args[1] * new BigInteger(n.ToString());
                        }
                        ret += args[0];
                    }
                    break;
                case 7: // 等差二型曲线
                    {
                        if (args.Length < 3)
                            return ret;
                        // For lvl 3 this is args[0] + 2*args[1] + args[2]; (lvl-1)(lvl-2) is
                        // always even, so the halving is exact.
                        ret = args[0] + args[1] * (lvl - 1) + args[2] * ((lvl - 1) * (lvl - 2)) / 2;
                    }
                    break;
            }
            return ret;
        }
    }
}
