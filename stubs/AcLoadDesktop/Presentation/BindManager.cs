// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Presentation.Content) の BindManager (物件・マスタ・設定データの読み書きと画面用データ) の代わり。
// データは JSON ファイルとして読み書きする。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using AlriDex.Common;
using Belnedex.Brarerex.AcLoad.Common;
using Belnedex.Brarerex.AcLoad.Model;
using Belnedex.Brarerex.AcLoad6.Model;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using Belnedex.CommonEntity;

namespace Belnedex.Brarerex.AcLoad.Presentation.Content
{
    /// <summary>データ管理</summary>
    public partial class BindManager
    {
        private static readonly Dictionary<string, BindManager> instances = new Dictionary<string, BindManager>();

        /// <summary>アプリケーションで使うインスタンスの ID</summary>
        public static string InstanceID { get; set; } = "";

        /// <summary>設定ファイル名 (AppUserDataPath 内)</summary>
        public static string SettingsFileName { get; set; } = "Settings.json";

        public BindManager(string instanceId)
        {
            instances[instanceId ?? ""] = this;
            Settings = LoadJson<Settings>(Path.Combine(Constant.AppUserDataPath, SettingsFileName)) ?? new Settings();
        }

        /// <summary>ID のインスタンスを返します (無ければ作る)。</summary>
        public static BindManager Get(string instanceId)
        {
            BindManager bm;
            return instances.TryGetValue(instanceId ?? "", out bm) ? bm : new BindManager(instanceId);
        }

        #region データ

        /// <summary>物件データ</summary>
        public AlmDocument DocData { get; set; } = new AlmDocument();

        /// <summary>マスタデータ</summary>
        public AlmMaster MasterData { get; set; } = new AlmMaster();

        /// <summary>ユーザーマスタ</summary>
        public AlmUserMaster UserData { get; set; } = new AlmUserMaster();

        /// <summary>画面用データ</summary>
        public PageData PageData { get; private set; } = new PageData(new AlmDocument());

        /// <summary>設定</summary>
        public Settings Settings { get; set; }

        #endregion

        #region 読み書き

        /// <summary>物件ファイルを読み込みます (null は新規物件)。</summary>
        public bool TryLoad(string filePath)
        {
            try
            {
                LoadDocumentData(filePath);
                SetPageData();
                return true;
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);
                return false;
            }
        }

        /// <summary>物件ファイルを保存します。</summary>
        public bool TrySave(string filePath)
        {
            try
            {
                File.WriteAllText(filePath, EntityBase.SerializeJson(DocData), Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);
                return false;
            }
        }

        /// <summary>物件ファイルを読み込みます (空のときは新規物件)。</summary>
        public void LoadDocumentData(string filePath)
        {
            DocData = string.IsNullOrEmpty(filePath)
                ? new AlmDocument()
                : EntityBase.DeserializeJsonFile<AlmDocument>(filePath);
        }

        /// <summary>マスタデータを読み込みます (無ければ空)。</summary>
        public void LoadMasterData()
        {
            MasterData = LoadJson<AlmMaster>(Path.Combine(Constant.AppPath, Constant.MasterFileName)) ?? new AlmMaster();
        }

        /// <summary>ユーザーマスタを読み込みます (無ければ空)。</summary>
        public void LoadUserData()
        {
            UserData = LoadJson<AlmUserMaster>(Path.Combine(Constant.AppUserDataPath, Constant.UserMasterFileName)) ?? new AlmUserMaster();
        }

        /// <summary>ユーザーマスタを保存します。</summary>
        public void SaveUserData()
        {
            SaveJson(Path.Combine(Constant.AppUserDataPath, Constant.UserMasterFileName), UserData);
        }

        /// <summary>設定を保存します。</summary>
        public void SaveSettings()
        {
            SaveJson(Path.Combine(Constant.AppUserDataPath, SettingsFileName), Settings);
        }

        /// <summary>物件データから画面用データを作ります。</summary>
        public void SetPageData()
        {
            PageData = new PageData(DocData);
        }

        /// <summary>画面用データを物件データに反映します。</summary>
        public void SetDocData(ProsessMode mode)
        {
            var structures = new List<StructureInfo>();
            var materials = new List<StructureMaterial>();
            var all = PageData.GlassStructure.Glass.NameListItemSource.Cast<GlassStructure.SymbolNameDc>()
                .Concat(PageData.GlassStructure.AllNameListItemSources);
            foreach (var dc in all)
            {
                structures.Add(dc.CopyInstance<StructureInfo>(true));
                materials.AddRange(dc.WallMaterialItemsSource.Select(m =>
                {
                    var material = m.CopyInstance<StructureMaterial>(true);
                    material.WallID = dc.ID;
                    return material;
                }));
            }
            DocData.Structures = structures;
            DocData.StructureMaterials = materials;
        }

        /// <summary>物件データをファイルの形式に整えた写しを返します。</summary>
        public AlmDocument Format(AlmDocument doc)
        {
            var copy = EntityBase.DeserializeJsonString<AlmDocument>(EntityBase.SerializeJson(doc));
            if (copy?.Information != null)
            {
                copy.Information.DataID = AlmDocument.DataID;
                copy.Information.FormatVersion = AlmDocument.FormatVersion;
            }
            return copy;
        }

        private static T LoadJson<T>(string filePath) where T : class
        {
            return File.Exists(filePath) ? EntityBase.DeserializeJsonFile<T>(filePath) : null;
        }

        private static void SaveJson(string filePath, object data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllText(filePath, EntityBase.SerializeJson(data), Encoding.UTF8);
        }

        #endregion
    }
}
