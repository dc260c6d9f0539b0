/*
 * Data contracts carry a sort order, a Guid and a block of Revit-related IDs through
 * DataContractSerializer. Both contract classes implement IExtensibleDataObject, so members found
 * in incoming data but not declared here are kept in ExtensionData and written back out when the
 * object is serialized again. RevitRelationData groups element IDs in nested RvtIdContainer
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace AlriDex.Common.Data
{
    /// <summary>
    /// 共通データ
    /// </summary>
    [DataContract]
    public class CommonData : IExtensibleDataObject
    {
        /// <summary>
        /// 並び順
        /// </summary>
        [DataMember] public Int32? SortOrder { get; set; }

        [DataMember] public Guid? Guid { get; set; }

        /// <summary>
        /// Although private, this property is marked as a data member, so the serializer still
        /// reads and writes it.
        /// </summary>
        [DataMember] private RevitRelationData RvtData { get; set; }


        #region IExtensibleDataObject メンバ

        public ExtensionDataObject ExtensionData { get; set; }

        #endregion
    }

    /// <summary>
    /// Revit操作用共通データ
    /// </summary>
    [DataContract]
    public class RevitRelationData : IExtensibleDataObject
    {
        /// <summary>
        /// Revit操作対象が書く場合、代表の要素ID
        /// </summary>
        [DataMember] public RvtIdContainer Rvt_PrimaryId { get; set; }

        /// <summary>
        /// Revit操作対象情報
        /// </summary>
        [DataMember] public List<RvtIdContainer> Rvt_Ids { get; set; }

        /// <summary>
        /// 並び順
        /// </summary>
        [DataMember] public Int32? Rvt_Index { get; set; }

        /// <summary>
        /// REvit連結処理における並び順
        /// </summary>
        [DataMember] public Int32? Rvt_Order { get; set; }

        /// <summary>
        /// Because this is typed as object, any value assigned must have a type the serializer can
        /// resolve, such as a primitive or a declared known type; otherwise serialization fails.
        /// </summary>
        [DataMember] public object Rvt_Obj { get; set; }


        #region IExtensibleDataObject メンバ

        public ExtensionDataObject ExtensionData { get; set; }

        #endregion

        /// <summary>
        /// IDを保持するコンテナクラス
        /// </summary>
        public class RvtIdContainer
        {
            public string ElementUid { get; set; }

            /// <summary>
            /// Document識別子
            /// </summary>
            public string DocUid { get; set; }
        }
    }
}
