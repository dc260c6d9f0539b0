/*
 * A serializable selection record for an appliance: maker key, VAc type, equipment type key,
 * issued date and group key. GetKey joins four of these with the shared separator, leaving out
 * VAcType, and ToString returns the same text. Construction and deserialization both go through an
 * empty Initialize.
 */
using Belnedex.Seacd.Revit.Document.Model;
using static Belnedex.Seacd.Model.ModelConstants;
using System;
using System.Runtime.Serialization;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// 機器選定キット
    /// </summary>
    [Serializable]
    [DataContract]
    public class SelectionInfoKit
    {

        #region コンストラクタ

        /// <summary>
        /// 機器選定情報キットを初期化する。
        /// </summary>
        public SelectionInfoKit()
        {
            // Initialize is also called from OnDeserializing, so setup placed there also covers
            // objects created by a data contract serializer, which does not run constructors.
            Initialize(new StreamingContext());
        }

        /// <summary>
        /// シリアライズ対象フィールドを経由して機器選定情報キットを初期化する。
        /// </summary>
        public SelectionInfoKit(string makerKey, VAcTypes vAcType, string eqTypeKey, string issuedDate, string groupKey)
        {
            Initialize(new StreamingContext());

            MakerKey = makerKey;

            VAcType = vAcType;

            EqTypeKey = eqTypeKey;

            IssuedDate = issuedDate;

            GroupKey = groupKey;
        }

        #endregion

        #region シリアライズ補助メソッド


        private void Initialize(StreamingContext context)
        {
        }

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            Initialize(context);
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
        }
        #endregion

        /// <summary>
        /// 型番
        /// </summary>
        /// <remarks>Make(メーカー名) + Spec(型番名)</remarks>
        [DataMember]
        public string MakerKey { get; set; }

        /// <summary>
        /// VAcタイプ
        /// </summary>
        [DataMember]
        public VAcTypes VAcType { get; set; }

        /// <summary>
        /// 機器選定情報キーを文字列型で取得する
        /// </summary>
        [DataMember]
        public string EqTypeKey { get; set; }

        /// <summary>
        /// 発行日キー
        /// </summary>
        [DataMember]
        public string IssuedDate { get; set; }

        /// <summary>
        /// グループキー
        /// </summary>
        [DataMember]
        public string GroupKey { get; set; }

        public string GetKey()
        {
            // The order is maker, equipment type, issued date, group. Nulls become empty strings,
            // so MakerKey "M" with the rest null gives "M" followed by three separators.
            return string.Join(SefrConstants.Separator, new[]
            {
                MakerKey, EqTypeKey, IssuedDate, GroupKey
            });
        }

        public override string ToString()
        {
            return GetKey();
        }
    }
}
