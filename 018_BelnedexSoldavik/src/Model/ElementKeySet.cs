using System;
using System.Runtime.Serialization;

namespace AlriDex.Revit.Model
{
    /// <summary>
    /// Revitのエレメントを特定するキー (UniqueId と ID) の組です。
    /// </summary>
    [DataContract]
    [Serializable]
    public class ElementKeySet
    {
        /// <summary>
        /// 空のキーを初期化します。
        /// </summary>
        public ElementKeySet()
        {
        }

        /// <summary>
        /// 指定したキーで初期化します。
        /// </summary>
        /// <param name="uniqueId">エレメントのUniqueId</param>
        /// <param name="id">エレメントのID</param>
        public ElementKeySet(string uniqueId, int id)
        {
            UniqueId = uniqueId;
            Id = id;
        }

        /// <summary>
        /// エレメントのUniqueIdを返します。
        /// </summary>
        [DataMember]
        public string UniqueId { get; set; }

        /// <summary>
        /// エレメントのIDを返します。
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// 指定したエレメントがこのキーのエレメントかを確認します。
        /// </summary>
        /// <param name="element">確認するエレメント</param>
        /// <returns>同じエレメントの場合はtrue それ以外はfalse</returns>
        public bool Equals(Autodesk.Revit.DB.Element element)
        {
            if (element == null)
            {
                return false;
            }

            return element.UniqueId == UniqueId && element.Id.IntegerValue == Id;
        }
    }
}
