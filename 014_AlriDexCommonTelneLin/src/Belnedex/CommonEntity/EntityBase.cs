using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Belnedex.CommonEntity
{
    /// <summary>
    /// エンティティの基底クラス
    /// Revit要素との対応とJSONのシリアライズを受け持ちます
    /// </summary>
    [DataContract]
    public class EntityBase
    {
        #region プロパティ

        /// <summary>
        /// 対応するRevit要素のID
        /// </summary>
        [DataMember]
        public int? RevitID { get; set; }

        /// <summary>
        /// 対応するRevit要素のユニークID
        /// </summary>
        [DataMember]
        public string RevitUID { get; set; }

        #endregion

        #region JSON

        /// <summary>
        /// 指定されたオブジェクトをJSON文字列にシリアライズします
        /// </summary>
        /// <param name="target">シリアライズするオブジェクト</param>
        /// <param name="knownTypes">既知の型</param>
        /// <returns>JSON文字列（対象がnullの場合はnull）</returns>
        public static string SerializeJson(object target, IEnumerable<Type> knownTypes = null)
        {
            if (target == null)
            {
                return null;
            }

            var serializer = new DataContractJsonSerializer(target.GetType(), knownTypes);
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, target);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// JSON文字列を指定された型にデシリアライズします
        /// </summary>
        /// <typeparam name="T">型</typeparam>
        /// <param name="json">JSON文字列</param>
        /// <param name="knownTypes">既知の型</param>
        /// <returns>デシリアライズしたオブジェクト（文字列が空の場合は既定値）</returns>
        public static T DeserializeJsonString<T>(string json, IEnumerable<Type> knownTypes = null)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }

            var serializer = new DataContractJsonSerializer(typeof(T), knownTypes);
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return (T)serializer.ReadObject(stream);
            }
        }

        /// <summary>
        /// JSONファイルを読み込み、指定された型にデシリアライズします
        /// </summary>
        /// <typeparam name="T">型</typeparam>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>デシリアライズしたオブジェクト</returns>
        public static T DeserializeJsonFile<T>(string filePath)
        {
            return DeserializeJsonString<T>(File.ReadAllText(filePath, Encoding.UTF8));
        }

        /// <summary>
        /// このエンティティをJSONファイルに保存します
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        public void SaveFile(string filePath)
        {
            File.WriteAllText(filePath, SerializeJson(this), Encoding.UTF8);
        }

        #endregion
    }
}
