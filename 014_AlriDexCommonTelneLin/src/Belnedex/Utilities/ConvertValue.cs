using System;

namespace Belnedex.Utilities
{
    /// <summary>
    /// 値の変換を行うクラス
    /// </summary>
    public static class ConvertValue
    {
        #region 丸め

        /// <summary>
        /// 指定された小数点以下の桁数に四捨五入します
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="digits">小数桁数</param>
        /// <returns>四捨五入した値</returns>
        public static decimal Round(decimal value, int digits)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 指定された小数点以下の桁数に切り上げます（0から遠い方へ）
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="digits">小数桁数</param>
        /// <returns>切り上げた値</returns>
        public static decimal RoundUp(decimal value, int digits)
        {
            var scale = Pow10(digits);
            var scaled = value * scale;
            return (value < 0 ? Math.Floor(scaled) : Math.Ceiling(scaled)) / scale;
        }

        /// <summary>
        /// 指定された小数点以下の桁数に切り捨てます（0に近い方へ）
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="digits">小数桁数</param>
        /// <returns>切り捨てた値</returns>
        public static decimal RoundDown(decimal value, int digits)
        {
            var scale = Pow10(digits);
            return Math.Truncate(value * scale) / scale;
        }

        /// <summary>
        /// 10のdigits乗を返します
        /// </summary>
        private static decimal Pow10(int digits)
        {
            decimal scale = 1m;
            for (int i = 0; i < digits; i++)
            {
                scale *= 10m;
            }
            return scale;
        }

        #endregion
    }
}
