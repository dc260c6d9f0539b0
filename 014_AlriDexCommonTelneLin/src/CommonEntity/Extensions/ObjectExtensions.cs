using System;

namespace Belnedex.CommonEntity.Extensions
{
    /// <summary>
    /// オブジェクトの拡張メソッド
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// JSONを経由してオブジェクトの複製（ディープコピー）を作成します
        /// </summary>
        /// <typeparam name="T">型</typeparam>
        /// <param name="source">複製元</param>
        /// <returns>複製したオブジェクト</returns>
        public static T DeepClone<T>(this T source)
        {
            if (source == null)
            {
                return default(T);
            }
            return EntityBase.DeserializeJsonString<T>(EntityBase.SerializeJson(source));
        }
    }
}
