using System;

namespace Belnedex.CommonEntity
{
    /// <summary>
    /// JSONシリアライズの拡張メソッド
    /// </summary>
    public static class EntityJsonExtensions
    {
        /// <summary>
        /// オブジェクトをJSON文字列にシリアライズします
        /// </summary>
        /// <param name="target">シリアライズするオブジェクト</param>
        /// <returns>JSON文字列</returns>
        public static string SerializeJson(this object target)
        {
            return EntityBase.SerializeJson(target);
        }

        /// <summary>
        /// JSON文字列を指定された型にデシリアライズします
        /// </summary>
        /// <typeparam name="T">型</typeparam>
        /// <param name="json">JSON文字列</param>
        /// <returns>デシリアライズしたオブジェクト</returns>
        public static T DeserializeJsonString<T>(this string json)
        {
            return EntityBase.DeserializeJsonString<T>(json);
        }
    }
}
