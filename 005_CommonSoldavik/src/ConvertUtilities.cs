using System;

namespace AlriDex.Common
{
    /// <summary>
    /// 共通メソッド：値の変換（拡張メソッド）
    /// </summary>
    public static class ConvertUtilities
    {
        /// <summary>
        /// 文字列に変換（nullは空文字）
        /// </summary>
        public static string ConvertToString(this object value)
        {
            return ConvertUtility.ConvertToString(value);
        }

        /// <summary>
        /// boolに変換（失敗したらfalse）
        /// </summary>
        public static bool ToBool(this object value)
        {
            return ConvertUtility.ToBool(value);
        }

        /// <summary>
        /// intに変換（失敗したら0）
        /// </summary>
        public static int ToInt(this object value)
        {
            return ConvertUtility.ToInt(value);
        }

        /// <summary>
        /// doubleに変換（失敗したら0）
        /// </summary>
        public static double ToDouble(this object value)
        {
            return ConvertUtility.ToDouble(value);
        }

        /// <summary>
        /// decimalに変換（失敗したら0）
        /// </summary>
        public static decimal ToDecimal(this object value)
        {
            return ConvertUtility.ToDecimal(value);
        }

        /// <summary>
        /// Guidに変換（失敗したらGuid.Empty）
        /// </summary>
        public static Guid ToGuid(this object value)
        {
            if (value is Guid guid)
            {
                return guid;
            }
            Guid result;
            Guid.TryParse(ConvertToString(value), out result);
            return result;
        }

        /// <summary>
        /// エナム変換（名前または数値の文字列から。失敗したら既定値）
        /// </summary>
        public static TEnum ToEnum<TEnum>(this object value) where TEnum : struct
        {
            return ConvertUtility.ToEnum<TEnum>(ConvertToString(value));
        }
    }
}
