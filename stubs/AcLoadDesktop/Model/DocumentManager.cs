// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Model) の DocumentManager (物件・マスタ・ユーザーマスタの読み書き) の代わり。
// データは JSON ファイルとして読み書きする。
using System;
using System.IO;
using System.Text;
using AlriDex.Common;
using Belnedex.Brarerex.AcLoad.Common;
using Belnedex.Brarerex.AcLoad6.Model;
using Belnedex.CommonEntity;

namespace Belnedex.Brarerex.AcLoad.Model
{
    /// <summary>物件データの管理</summary>
    public partial class DocumentManager
    {
        public DocumentManager(string instanceId)
        {
            InstanceID = instanceId;
        }

        public string InstanceID { get; }

        public AlmDocument DocData { get; set; } = new AlmDocument();
        public AlmMaster MasterData { get; set; } = new AlmMaster();
        public AlmUserMaster UserData { get; set; } = new AlmUserMaster();

        /// <summary>マスタデータを読み込みます (AppPath の MasterFileName。無ければ空)。</summary>
        public void LoadMasterData()
        {
            var filePath = Path.Combine(Constant.AppPath, Constant.MasterFileName);
            MasterData = File.Exists(filePath) ? EntityBase.DeserializeJsonFile<AlmMaster>(filePath) : new AlmMaster();
        }

        /// <summary>ユーザーマスタを読み込みます (AppUserDataPath の UserMasterFileName。無ければ空)。</summary>
        public void LoadUserData()
        {
            var filePath = Path.Combine(Constant.AppUserDataPath, Constant.UserMasterFileName);
            UserData = File.Exists(filePath) ? EntityBase.DeserializeJsonFile<AlmUserMaster>(filePath) : new AlmUserMaster();
        }

        /// <summary>
        /// JSON 文字列を物件データにします (空のときは新規物件)。
        /// </summary>
        /// <param name="json">物件データの JSON</param>
        /// <param name="isCheckDataID">データの種類を確かめるか (違えば読み込まない)</param>
        public bool JsonToDocumentData(string json, bool isCheckDataID)
        {
            var doc = string.IsNullOrEmpty(json) ? NewDocument() : EntityBase.DeserializeJsonString<AlmDocument>(json);
            if (doc == null || (isCheckDataID && doc.Information?.DataID != AlmDocument.DataID)) return false;
            DocData = doc;
            return true;
        }

        /// <summary>物件データをファイルに保存します。</summary>
        public bool SaveDocumentData(string filePath)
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

        private static AlmDocument NewDocument()
        {
            var doc = new AlmDocument();
            doc.Information.DataID = AlmDocument.DataID;
            doc.Information.FormatVersion = AlmDocument.FormatVersion;
            return doc;
        }
    }
}
