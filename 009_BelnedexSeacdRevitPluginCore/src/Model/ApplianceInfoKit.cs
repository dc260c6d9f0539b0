/*
 * Identifies an appliance by a maker key and a spec key, both serialized as data members. GetKey
 * joins them into one separator-delimited string, and ToString returns the same text. Both
 * constructors and the deserialization hook go through an empty Initialize.
 */
using Belnedex.Seacd.Revit.Document.Model;
using System;
using System.Runtime.Serialization;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// 機器情報キット
    /// </summary>
    [Serializable]
    [DataContract]
    public class ApplianceInfoKit
    {
        /// <summary>
        /// 機器情報キットを初期化する。
        /// </summary>
        public ApplianceInfoKit()
        {
            // Both constructors and OnDeserializing call Initialize, so setup added there also
            // runs for objects built by a data contract serializer, which does not run
            // constructors.
            Initialize(new StreamingContext());
        }

        /// <summary>
        /// シリアライズ対象フィールドを経由して機器情報キットを初期化する
        /// </summary>
        public ApplianceInfoKit(string makerKey, string specKey)
        {
            Initialize(new StreamingContext());

            MakerKey = makerKey;
            SpecKey = specKey;
        }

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
        /// メーカーキー
        /// </summary>
        /// <remarks>事例マスタメーカーの『整理番号』</remarks>
        [DataMember]
        public string MakerKey { get; set; }

        /// <summary>
        /// 製付属番号キー
        /// </summary>
        /// <remarks>事例マスタ製番の『リビジョン付属番号』</remarks>
        [DataMember]
        public string SpecKey { get; set; }

        public string GetKey()
        {
            // string.Join treats a null part as empty, so MakerKey "A" with SpecKey null gives "A"
            // followed by the separator.
            return string.Join(SefrConstants.Separator, new[]
            {
                MakerKey, SpecKey
            });
        }

        public override string ToString()
        {
            return GetKey();
        }
    }
}
