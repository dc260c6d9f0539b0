using System;
using System.Reflection;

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
            MethodInfo clone = typeof(ObjectExtensions)
                .GetMethod(nameof(CloneAs), BindingFlags.NonPublic | BindingFlags.Static)
                .MakeGenericMethod(source.GetType());
            return (T)clone.Invoke(null, new object[] { source });
        }

        private static TClone CloneAs<TClone>(TClone source)
        {
            return EntityBase.DeserializeJsonString<TClone>(EntityBase.SerializeJson(source));
        }
    }
}
