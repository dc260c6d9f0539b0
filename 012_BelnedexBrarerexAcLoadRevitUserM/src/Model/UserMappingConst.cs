using System;

namespace Belnedex.Brarerex.AcLoad.Revit.UserMapping.Model
{
    /// <summary>
    /// ユーザー構造体編集の定数
    /// </summary>
    public static class UserMappingConst
    {
        /// <summary>ユーザデータのサブフォルダ名</summary>
        public static readonly string AppUserDataSubFolder = @"Belnedex System Planning\BRAREREX R3 for Revit\2.0";

        /// <summary>ユーザー構造体 (SFRとの連携変数) のファイル名</summary>
        public static readonly string UserMasterFileName = "SfrVariableData.json";

        /// <summary>構造体の絵の文字 (室内側)</summary>
        public static readonly string イメージ文字_内 = "室" + Environment.NewLine + "内";

        /// <summary>構造体の絵の文字 (屋外側)</summary>
        public static readonly string イメージ文字_外 = "屋" + Environment.NewLine + "外";

        /// <summary>構造体の絵の文字 (土壌側)</summary>
        public static readonly string イメージ文字_土壌 = "土" + Environment.NewLine + "壌";
    }
}
