// 代替 (stand-in): Belnedex.Brarerex.AcLoad6.Model.Entity.Zone の親系統 (ParentID)。AcLoad の Revit プラグイン (011) の ToRoom が使う。
using System.Runtime.Serialization;

namespace Belnedex.Brarerex.AcLoad6.Model.Entity
{
    public partial class Zone
    {
        /// <summary>親系統のID (最上位の系統は null)</summary>
        [DataMember] public int? ParentID { get; set; }
    }
}
