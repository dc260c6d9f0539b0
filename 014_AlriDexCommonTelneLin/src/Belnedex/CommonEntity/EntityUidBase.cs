using System;
using System.Runtime.Serialization;

namespace Belnedex.CommonEntity
{
    /// <summary>
    /// ユニーク識別子を持つエンティティの基底クラス
    /// </summary>
    [DataContract]
    public class EntityUidBase : EntityBase, IEntityUid
    {
        /// <summary>
        /// ユニーク識別子
        /// </summary>
        [DataMember]
        public Guid Uid { get; set; } = Guid.NewGuid();
    }
}
