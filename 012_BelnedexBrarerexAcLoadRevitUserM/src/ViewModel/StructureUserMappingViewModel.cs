using System.Collections.Generic;
using System.IO;
using Belnedex.Brarerex.AcLoad.Revit.UserMapping.Model;
using Belnedex.CommonEntity.Building;

namespace Belnedex.Brarerex.AcLoad.Revit.UserMapping.ViewModel
{
    /// <summary>
    /// 構造体ユーザーマッピング画面のデータ
    /// </summary>
    public class StructureUserMappingViewModel
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="userDataDirectory">ユーザーデータのフォルダ</param>
        /// <param name="userStructureEditFilePath">ユーザー構造体編集プログラムのパス</param>
        public StructureUserMappingViewModel(string userDataDirectory, string userStructureEditFilePath)
        {
            UserDatafilePath = Path.Combine(userDataDirectory, UserMappingConst.UserMasterFileName);
            UserStructureEditFilePath = userStructureEditFilePath;
        }

        /// <summary>ユーザー構造体のファイル</summary>
        public string UserDatafilePath { get; }

        /// <summary>ユーザー構造体編集プログラムのパス</summary>
        public string UserStructureEditFilePath { get; }

        /// <summary>紐付けの一覧 (画面の行)</summary>
        public List<StructureUserMapping> StructureMappings { get; set; } = new List<StructureUserMapping>();

        /// <summary>ファミリタイプ名の候補</summary>
        public List<FamilyNameItem> FamilyNames { get; set; } = new List<FamilyNameItem>();

        /// <summary>構造体区分の選択肢</summary>
        public List<ComponentTypes> ComponentTypesList { get; } = new List<ComponentTypes>
        {
            ComponentTypes.NONE,
            ComponentTypes.OuterStructure,
            ComponentTypes.RoofStructure,
            ComponentTypes.PilotiStructure,
            ComponentTypes.InnerStructure,
            ComponentTypes.CeilingOrFloorStructure,
            ComponentTypes.GroundWallStructure,
            ComponentTypes.GroundFloorStructure,
            ComponentTypes.Glass,
        };
    }

    /// <summary>
    /// ファミリタイプ名の候補
    /// </summary>
    public class FamilyNameItem
    {
        /// <summary>ファミリタイプ名</summary>
        public string FamilyName { get; set; }

        /// <summary>構造体区分</summary>
        public ComponentTypes CType { get; set; }
    }
}
