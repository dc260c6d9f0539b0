// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Presentation) の SettingInfo / Settings (利用者ごとの設定) の代わり。
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belnedex.Brarerex.AcLoad.Presentation
{
    /// <summary>設定ファイルの内容</summary>
    [DataContract]
    public partial class Settings
    {
        [DataMember]
        public SettingInfo SettingInfo { get; set; } = new SettingInfo();
    }

    /// <summary>利用者ごとの設定 (グリッドの色・起動時の更新確認・ファイル履歴)</summary>
    [DataContract]
    public partial class SettingInfo
    {
        [DataMember]
        public bool IsStartingUpdateCheck { get; set; } = true;

        [DataMember]
        public List<string> FileHistrys { get; set; } = new List<string>();

        [DataMember]
        public string GridHeaderBackground { get; set; } = "#FFE4ECF7";

        [DataMember]
        public string GridHeaderForeground { get; set; } = "#FF000000";

        [DataMember]
        public string GridHeaderLineColor { get; set; } = "#FFA0A0A0";

        [DataMember]
        public string GridLineColor { get; set; } = "#FFD0D0D0";

        [DataMember]
        public string GridActiveBackground { get; set; } = "#FFB8D8F8";

        [DataMember]
        public string GridReadOnlyBackground { get; set; } = "#FFD6F2F5";

        [DataMember]
        public string ErrorCellForeground { get; set; } = "#FFFF0000";
    }
}
