/*
 * Returns random values on a grid of min plus whole multiples of step, with the multiple drawn
 * from RandomHelper.Range; each call also advances the shared static seed, which starts from the
 * current tick count.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class CustomRandomHelper
    {
        // 通过当前的时间t设置随机数种子seed
        public static int seed;
        static CustomRandomHelper()
        {
            seed = 31;
            seed = (int)System.DateTime.Now.Ticks;
        }

        /// <summary>
        /// 随机出[min,max]之间的值，步长step
        /// </summary>
        public static float Range(float min, float max, float step)
        {
            seed = 214013 * seed + 2531011;
            int n = (int)((max - min) / step);
            int d = RandomHelper.Range(0, n + 1);
            return min + step * d;
        }

        public static int Range(int min, int max, int step = 1)
        {
            seed = 214013 * seed + 2531011;
            // n is truncated, so with 0, 10 and step 3 n is 3 and the grid is 0, 3, 6, 9.
            int n = (max - min) / step;
            int res = RandomHelper.Range(0, n + 1);
            return min + step * res;
        }
    }
}
