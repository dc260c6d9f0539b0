using System;
using System.Collections.Generic;
using System.IO;
using AlriDex.Common;
using Belnedex.Brarerex.AcLoad.Common;
using Belnedex.Brarerex.AcLoad.Presentation.Content;
using Belnedex.Brarerex.AcLoad.Revit.UserMapping.Model;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using Xunit;

namespace Belnedex.Brarerex.AcLoad.Revit.Tests
{
    /// <summary>
    /// ユーザー構造体の編集 (UserMapping.exe): アドインに付属するユーザー構造体のファイル
    /// </summary>
    public class UserStructureEditorTests
    {
        [Fact]
        public void TheEditorLoadsTheShippedUserStructureFile()
        {
            // UserMapping.exe の App と同じく、ユーザーデータのフォルダ (ここでは付属ファイルのフォルダ) のファイルを読む
            // (画像のパック URI は、WPF の起動時に WindowsBase が登録する)
            System.IO.Packaging.PackUriHelper.UriSchemePack.ToString();
            Constant.AppUserDataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
            Constant.UserMasterFileName = UserMappingConst.UserMasterFileName;
            var bm = new BindManager("");

            // MainWindow.init のデータの手順 (画面は WPF のため、データだけを読み込む)
            bm.LoadMasterData();
            bm.LoadUserData();
            bm.LoadDocumentData("");
            bm.DocData.Structures = bm.UserData.Structures.CopyInstance<List<StructureInfo>>(true);
            bm.DocData.StructureMaterials = bm.UserData.StructureMaterials.CopyInstance<List<StructureMaterial>>(true);
            bm.SetPageData();

            Assert.Empty(bm.PageData.GlassStructure.AllNameListItemSources);
        }
    }
}
