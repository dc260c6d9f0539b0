// 代替 (stand-in): SEACD デスクトップ本体のマスターデータ (機器メーカー・カタログ・人体・室内条件・照明・その他内部発熱) と、アプリケーション設定。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Belnedex.CommonEntity;

namespace Belnedex.Seacd.Model
{
    /// <summary>
    /// マスターデータ
    /// </summary>
    [DataContract]
    public class MasterData
    {
        /// <summary>読み込んだマスターデータ</summary>
        public static MasterData Current { get; set; }

        /// <summary>機器メーカー</summary>
        [DataMember] public MasterContainer<ApplianceMaker> ApplianceMakerContainer { get; set; } = new MasterContainer<ApplianceMaker>();

        /// <summary>人体のマスター</summary>
        [DataMember] public MasterContainer<RoomHumanMaster> RoomHumanMasterContainer { get; set; } = new MasterContainer<RoomHumanMaster>();

        /// <summary>室内条件のマスター (新しいプロジェクトが写しを持つ)</summary>
        [DataMember] public MasterContainer<IndoorConditionMaster> IndoorConditionMasterContainer { get; set; } = new MasterContainer<IndoorConditionMaster>();

        /// <summary>照明のマスター (新しいプロジェクトが写しを持つ)</summary>
        [DataMember] public MasterContainer<RoomLightingMaster> RoomLightingMasterContainer { get; set; } = new MasterContainer<RoomLightingMaster>();

        /// <summary>その他内部発熱のマスター (新しいプロジェクトが写しを持つ)</summary>
        [DataMember] public MasterContainer<RoomOtherInnerHeatMaster> RoomOtherInnerHeatMasterContainer { get; set; } = new MasterContainer<RoomOtherInnerHeatMaster>();
    }

    /// <summary>
    /// 機器メーカー
    /// </summary>
    [DataContract]
    public class ApplianceMaker : ProjectEntity
    {
        /// <summary>メーカー名</summary>
        [DataMember] public string Title { get; set; }

        /// <summary>カタログ</summary>
        [DataMember] public List<ApplianceCatalog> Catalogs { get; set; } = new List<ApplianceCatalog>();

        /// <summary>
        /// カタログの内容を取得する (無ければ null)
        /// </summary>
        /// <param name="catalogUid">カタログの Uid</param>
        public ApplianceCatalogEntity GetEntity(Guid catalogUid)
        {
            return Catalogs.FirstOrDefault(item => item.Uid == catalogUid)?.Entity;
        }
    }

    /// <summary>
    /// 機器カタログ
    /// </summary>
    [DataContract]
    public class ApplianceCatalog
    {
        /// <summary>Uid</summary>
        [DataMember] public Guid Uid { get; set; }
        /// <summary>メーカーの Uid</summary>
        [DataMember] public Guid MakerUid { get; set; }
        /// <summary>換気・空調の区分</summary>
        [DataMember] public ModelConstants.VAcTypes VAcType { get; set; }
        /// <summary>機器種類キー</summary>
        [DataMember] public string EqTypeKey { get; set; }
        /// <summary>発行日</summary>
        [DataMember] public string IssuedDate { get; set; }
        /// <summary>カタログファイルのパス</summary>
        [DataMember] public string FilePath { get; set; }

        /// <summary>読み込んだカタログの内容</summary>
        private ApplianceCatalogEntity entity;

        /// <summary>メーカー (マスターデータから)</summary>
        public ApplianceMaker Maker { get { return MasterData.Current?.ApplianceMakerContainer.Items.TryItem(MakerUid); } }

        /// <summary>カタログの内容 (ファイルから読み込む。無ければ null)</summary>
        public ApplianceCatalogEntity Entity
        {
            get
            {
                if (entity == null && !string.IsNullOrEmpty(FilePath) && File.Exists(FilePath))
                {
                    entity = EntityBase.DeserializeJsonFile<ApplianceCatalogEntity>(FilePath);
                }
                return entity;
            }
        }
    }

    /// <summary>
    /// 機器カタログの内容
    /// </summary>
    [DataContract]
    public class ApplianceCatalogEntity
    {
        /// <summary>機種グループ</summary>
        [DataMember] public List<ApplianceGroup> ApplianceGroups { get; set; } = new List<ApplianceGroup>();
        /// <summary>機器仕様</summary>
        [DataMember] public List<ApplianceSpec> ApplianceSpecs { get; set; } = new List<ApplianceSpec>();
        /// <summary>空調機器の組み合わせ</summary>
        [DataMember] public List<AcSetCombination> AcSetCombinations { get; set; } = new List<AcSetCombination>();
    }

    /// <summary>
    /// 空調機器の組み合わせ
    /// </summary>
    [DataContract]
    public class AcSetCombination
    {
        /// <summary>仕様のキー</summary>
        [DataMember] public string SpecKey { get; set; }
    }

    /// <summary>
    /// アプリケーション設定 (名前と値)
    /// </summary>
    [DataContract]
    public class AppConfig
    {
        /// <summary>読み込んだ設定</summary>
        public static AppConfig Current { get; set; }

        /// <summary>設定ファイルのパス</summary>
        public string FilePath { get; set; }

        /// <summary>値</summary>
        [DataMember] public Dictionary<string, string> Values { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// 値を取得する (無ければ null)
        /// </summary>
        public string GetValue(string name)
        {
            string value;
            return Values.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// 値を設定する
        /// </summary>
        public void SetValue(string name, string value)
        {
            Values[name] = value;
        }

        /// <summary>
        /// 設定ファイルに保存する
        /// </summary>
        public void SaveFile()
        {
            File.WriteAllText(FilePath, EntityBase.SerializeJson(this), System.Text.Encoding.UTF8);
        }
    }
}
