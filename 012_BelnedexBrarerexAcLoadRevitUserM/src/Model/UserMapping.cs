using System.Collections.Generic;
using Belnedex.CommonEntity.Building;

namespace Belnedex.Brarerex.AcLoad.Revit.UserMapping.Model
{
    /// <summary>
    /// Revit のファミリタイプとユーザー構造体の紐付け (AlmMappingData.json の内容)
    /// </summary>
    public class UserMapping
    {
        /// <summary>
        /// 紐付けの一覧
        /// </summary>
        public List<StructureUserMapping> StructureMappings { get; set; } = new List<StructureUserMapping>();
    }

    /// <summary>
    /// ファミリタイプ 1 つとユーザー構造体の紐付け
    /// </summary>
    public class StructureUserMapping
    {
        /// <summary>
        /// Revit のファミリタイプ名
        /// </summary>
        public string RevitFamilyName { get; set; }

        /// <summary>
        /// 構造体区分 (未設定は NONE)
        /// </summary>
        public ComponentTypes RevitFamilyType { get; set; } = ComponentTypes.NONE;

        /// <summary>
        /// 紐付けるユーザー構造体の名前
        /// </summary>
        public string UserMappingName { get; set; }
    }
}
