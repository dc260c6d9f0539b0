using System.Runtime.Serialization;

namespace Belnedex.CommonEntity
{
    /// <summary>
    /// 壁構造体のエンティティ
    /// </summary>
    [DataContract]
    public class WallEntity : EntityUidBase
    {
        /// <summary>
        /// 名称
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }
}
