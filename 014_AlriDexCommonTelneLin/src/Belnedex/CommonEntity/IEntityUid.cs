using System;

namespace Belnedex.CommonEntity
{
    /// <summary>
    /// ユニーク識別子を持つエンティティ
    /// </summary>
    public interface IEntityUid
    {
        /// <summary>
        /// ユニーク識別子
        /// </summary>
        Guid Uid { get; }
    }
}
