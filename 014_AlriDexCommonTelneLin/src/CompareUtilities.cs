/*
 * Provides comparison helpers for sorting that place zero and null-or-empty strings after real
 * values.
 */
using System;
namespace AlriDex.Common
{
    /// <summary>
    /// 比較関連メソッド群
    /// </summary>
    public static class CompareUtilities
    {
        /// <summary>
        /// 正の整数比較（0を最大とする）
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int IntCompareZeroToMax(int x, int y)
        {
            // Zero is mapped to int.MaxValue so that it sorts after every positive value:
            // comparing 0 with 5 compares MaxValue with 5 and returns 1.
            int xc = (x == 0 ? int.MaxValue : x);
            int yc = (y == 0 ? int.MaxValue : y);
            return xc.CompareTo(yc);
        }
        /// <summary>
        /// null or empty比較
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool IsNullOrEmptyCompare(string x, string y, ref int result)
        {
            // When both strings are non-empty, the result stays 2 and the method returns false, so
            // the caller must compare them itself; otherwise the result is 0, or -1/1, which puts
            // the empty string after the non-empty one.
            result = 2;
            if (string.IsNullOrEmpty(x) && string.IsNullOrEmpty(y))
            {
                result = 0;
            }
            else if (!string.IsNullOrEmpty(x) && string.IsNullOrEmpty(y))
            {
                result = -1;
            }
            else if (string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y))
            {
                result = 1;
            }
            return result < 2;
        }
    }
}
