/*
 * Static helpers: random selection without repeats, list shuffling, splitting a string on '|', and
 * formatting yesterday's date as an English ordinal string.
 */
using Qarth;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SydaTia.Game
{
    public class UtilTools : TSingleton<UtilTools>
    {
        /// <summary>
        /// Each slot re-rolls until it gets a value not already in the earlier slots; the i--
        /// repeats the same slot. The range must therefore hold at least Number distinct values, or
        /// the loop never ends.
        /// </summary>
        public static int[] GetRandomArray(int Number, int minNum, int maxNum)
        {
            int i;
            int[] array = new int[Number];

            for (i = 0; i < Number; i++)
            {
                int rand = RandomHelper.Range(minNum, maxNum);
                int j, result = 0;

                for (j = 0; j < i; j++)
                {
                    if (array[j] == rand)
                    {
                        result++; //如果rnd与之前的数组数字有重复，则result加1     
                    }
                }

                if (result == 0)
                {
                    array[i] = rand;  //如果rnd不在数组中则将该值给数组    
                }
                else
                {
                    i--;         //如果rand在数组存在则将i递减1    
                }
            }
            return array;
        }

        /// <summary>
        /// Picks sum items without replacement from a copy, so the caller's list is left unchanged.
        /// It returns null when lst has fewer than sum items; for example, [1,2,3,4] with sum 2
        /// yields two items from different positions.
        /// </summary>
        public static List<int> GetRandomArray(List<int> lst, int sum)
        {
            List<int> tempLst = new List<int>();
            lst.ForEach((i) => {
                tempLst.Add(i);
            });
            if (tempLst.Count < sum) {
                Log.e("tempLst.Count = " + tempLst.Count + "  sum = " + sum); ;
                return null;
            }
            List<int> result = new List<int>();
            for (int i = 0; i < sum; i++) {
                int rd = RandomHelper.Range(0, tempLst.Count);
                result.Add(tempLst[rd]);
                tempLst.RemoveAt(rd);               
            }
            return result;
        }

        /// <summary>
        /// Shuffles by pulling a random element out of a copy, once per original element, so the
        /// result has the same items in a new order.
        /// </summary>
        public static List<int> GetDisturbArray(List<int> lst) {
            List<int> tempLst = new List<int>();
            List<int> newLst = new List<int>();
            lst.ForEach((i) => {
                tempLst.Add(i);
            });

            for (int i = tempLst.Count - 1; i >= 0; i--)
            {
                int rd = RandomHelper.Range(0, tempLst.Count);
                newLst.Add(tempLst[rd]);
                tempLst.RemoveAt(rd);
            }
            return newLst;

        }

        public static string[] GetArrStringSplit(string str)
        {
            char[] spliChar = { '|' };
            // Empty segments are kept, so "a||b" gives three entries.
            string[] arrStr = str.Split(spliChar);
            return arrStr;
        }


        /// <summary>
        /// Produces text like "March 21st" using the current culture's month name. Days 10–19
        /// always get "th" through Day / 10 == 1; other days use their last digit, so 12 gives
        /// "12th", 22 gives "22nd" and 3 gives "3rd".
        /// </summary>
        public static string GetYesterdayMonthStrDay()
        {
            DateTime today = DateTime.Now.AddDays(-1);
            string MonthStr = today.ToString("MMMM");
            string suffix = today.Day / 10 == 1 ? "th" : today.Day % 10 == 1 ? "st" : today.Day % 10 == 2 ? "nd" : today.Day % 10 == 3 ? "rd" : "th";
            return $"{MonthStr} {today.Day}{suffix}";
        }
    }
}
