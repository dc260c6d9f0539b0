using Autodesk.Revit.DB;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using System;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    // [2] SEFR エンティティ
    public static partial class SefrUtilities
    {
        #region [SEFR] エンティティ

        /// <summary>
        /// ファミリに格納されたファミリ情報を取得する
        /// </summary>
        public static FamilyEntity GetFamilyEntity(this Family family)
        {
            return FamilyEntity.GetFamilyEntity(family);
        }

        /// <summary>
        /// ファミリインスタンスに格納された機器情報UIDを取得する
        /// </summary>
        public static Guid? GetApplianceUid(this Element element)
        {
            return FamilyInstanceEntity.GetApplianceUid(element);
        }

        #endregion
    }
}
