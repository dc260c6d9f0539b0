/*
 * Rounding helpers for decimals and nullable decimals, mostly delegating to
 * Belnedex.Utilities.ConvertValue, plus a nullable addition where null counts as zero unless both
 * sides are null.
 */
using System;

namespace AlriDex.Common
{
    /// <summary>
    /// 数値系便利クラス
    /// </summary>
    public static class MathUtilities
    {
        #region 丸め

        /// <summary>
        /// 指定された小数点以下の桁数に丸めます
        /// </summary>
        /// <param name="digits">少数桁数</param>
        /// <returns>null可</returns>
        public static decimal? Round(decimal? d, int digits)
        {
            // Null is returned unchanged; only a value is passed on to ConvertValue.Round.
            if (d.HasValue)
                d = Belnedex.Utilities.ConvertValue.Round(d.Value, digits);
            return d;
        }

        /// <summary>
        /// 指定された少数桁数に丸めます
        /// </summary>
        /// <param name="digits">少数桁数</param>
        /// <param name="mode">丸めモード</param>
        /// <returns>null可</returns>
        public static decimal? Round(decimal? d, int digits, MidpointRounding mode)
        {
            // The rounding mode is explicit: 2.345 to 2 digits gives 2.35 with AwayFromZero and
            // 2.34 with ToEven.
            if (d.HasValue)
                d = Math.Round(d.Value, digits, mode);
            return d;
        }

        /// <summary>
        /// 指定された少数桁数に切り上げて丸めます
        /// </summary>
        public static decimal? RoundUp(decimal? d, int digits)
        {
            // Nullable form of RoundUp; null passes through untouched.
            if (d.HasValue)
                d = Belnedex.Utilities.ConvertValue.RoundUp(d.Value, digits);
            return d;
        }

        /// <summary>
        /// 指定された少数桁数に切り捨てて丸めます
        /// </summary>
        public static decimal? RoundDown(decimal? d, int digits)
        {
            // Nullable form of RoundDown; null passes through untouched.
            if (d.HasValue)
                d = Belnedex.Utilities.ConvertValue.RoundDown(d.Value, digits);
            return d;
        }

        /// <summary>
        /// 指定された固定少数桁数に丸めます
        /// </summary>
        /// <param name="digits">少数桁数</param>
        /// <returns>null不可</returns>
        public static decimal Round(decimal d, int digits)
        {
            // With a plain decimal argument, overload resolution picks this non-nullable form,
            // which always returns a value.
            return Belnedex.Utilities.ConvertValue.Round(d, digits);
        }

        /// <summary>
        /// 指定された固定少数桁数に切り上げて丸めます
        /// </summary>
        public static decimal RoundUp(decimal d, int digits)
        {
            return Belnedex.Utilities.ConvertValue.RoundUp(d, digits);
        }

        /// <summary>
        /// 指定された小数桁数に切り捨てて丸めます
        /// </summary>
        public static decimal RoundDown(decimal d, int digits)
        {
            return Belnedex.Utilities.ConvertValue.RoundDown(d, digits);
        }

        #endregion

        #region 値の加算

        /// <summary>
        /// Null考慮した加算
        /// </summary>
        public static decimal? AddValue(decimal? value1, decimal? value2)
        {
            //Null関連計算の考え方は以下…
            //例）100＋Null＝？
            //　　Null＋Null＝Null
            //　　null値は0になる
            //　　100＋Null＝100
            if (value1 != null || value2 != null)
            {
                // A null side counts as 0: null + 5 gives 5, and 0 + null gives 0, not null.
                return (value1 ?? 0) + (value2 ?? 0);
            }

            return null;
        }

        #endregion
    }

}
