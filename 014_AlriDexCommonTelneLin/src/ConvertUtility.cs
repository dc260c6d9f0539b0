/*
 * Converts loosely typed values into bool, int, double, decimal and enum values without throwing.
 * Most paths first turn the input into text with ConvertToString, where null becomes an empty
 * string. The nullable variants return null on failure, and the plain variants replace that null
 * with false or zero.
 */
using System;
using System.Globalization;

namespace AlriDex.Common
{
    /// <summary>
    /// 変換に関するメソッド群
    /// </summary>
    public static class ConvertUtility
    {
        #region ToIntに関するメソッド群
        /// <summary>
        /// 変換に失敗したらfalseを返す
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool ToBool(object value)
        {
            // ToNullableBool never returns false, so anything it does not recognize as true,
            // including "false" and "0", ends up false here.
            return ToNullableBool(value) ?? false;
        }
        /// <summary>
        /// 変換に失敗したら0を返す
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int ToInt(object value)
        {
            return ToNullableInt(value) ?? 0;
        }
        /// <summary>
        /// 変換に失敗したら0を返す
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double ToDouble(object value)
        {
            try
            {
                // Unlike ToInt and ToDecimal, this parses strings with the current culture through
                // Convert, and any exception, for example on "abc", gives 0.0.
                return Convert.ToDouble(value);
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// 変換に失敗したら0を返す
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static decimal ToDecimal(object value)
        {
            return ToNullableDecimal(value) ?? 0;
        }
        /// <summary>
        /// trueとみなせない場合はnullを返す
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool? ToNullableBool(object value)
        {
            string strValue = ConvertToString(value);
            if (!string.IsNullOrWhiteSpace(strValue))
            {
                // Only "1", "true" and "t", in any letter case, count as true; whitespace-only
                // input was already turned away above.
                if (strValue == "1" || strValue.ToLower() == "true" || strValue.ToLower() == "t")
                {
                    return true;
                }
            }
            return null;
        }
        /// <summary>
        /// 変換に失敗したらnullを返す
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int? ToNullableInt(object value)
        {
            int result;
            // NumberStyles.Number with the invariant culture accepts surrounding whitespace, a
            // sign and comma group separators, so "1,234" gives 1234, while "12.5" fails because
            // an int cannot hold the fraction.
            if (int.TryParse(ConvertToString(value), NumberStyles.Number, NumberFormatInfo.InvariantInfo, out result))
            {
                return result;
            }
            return null;
        }
        /// <summary>
        /// 変換に失敗したらnullを返す
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static decimal? ToNullableDecimal(object value)
        {
            decimal result;
            if (decimal.TryParse(ConvertToString(value), NumberStyles.Number, NumberFormatInfo.InvariantInfo, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// null処理入り
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ConvertToString(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value.ToString();
        }

        /// <summary>
        /// エナム変換
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TEnum ToEnum<TEnum>(string value) where TEnum : struct
        {
            TEnum result;
            // This overload is case-sensitive, and a failed parse leaves result at default(TEnum),
            // the zero value, so an unknown name cannot be told apart from that member.
            Enum.TryParse(value, out result);
            return result;
        }
        /// <summary>
        /// エナム変換
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TEnum ToEnum<TEnum>(int value) where TEnum : struct
        {
            // Enum.ToObject does not check that the number is a defined member, so an out-of-range
            // int comes back as an undefined enum value.
            return (TEnum)Enum.ToObject(typeof(TEnum), value);
        }
        #endregion
    }
}
