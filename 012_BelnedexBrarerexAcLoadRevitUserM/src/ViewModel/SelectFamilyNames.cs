using System.Collections.Generic;
using System.Linq;
using AlriDex.SurfaceModel;

namespace Belnedex.Brarerex.AcLoad.Revit.UserMapping.ViewModel
{
    /// <summary>
    /// 保存データの構造体からファミリタイプ名の候補を取り出す
    /// </summary>
    public static class SelectFamilyNames
    {
        /// <summary>
        /// 構造体の名前と区分の組を重複なく返します。
        /// </summary>
        /// <param name="structureDetailItems">保存データの構造体</param>
        public static List<FamilyNameItem> Exec(IEnumerable<StructureDetailItem> structureDetailItems)
        {
            return (structureDetailItems ?? Enumerable.Empty<StructureDetailItem>())
                .Where(item => !string.IsNullOrEmpty(item.Name))
                .GroupBy(item => new { item.Name, item.ComponentType })
                .Select(g => new FamilyNameItem { FamilyName = g.Key.Name, CType = g.Key.ComponentType })
                .ToList();
        }
    }
}
