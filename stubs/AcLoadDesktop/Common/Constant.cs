// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Common) の Constant (アプリケーション定数・パス・リソースキー) の代わり。
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Belnedex.Brarerex.AcLoad.Common
{
    /// <summary>アプリケーション定数</summary>
    public static partial class Constant
    {
        #region アプリケーション

        /// <summary>製品名 (Revit から開くときは差し替える)</summary>
        public static string AppName { get; set; } = "BRAREREX-AL6";
        public static readonly string AppTitle = "BRAREREX 負荷計算";
        public static readonly string AppExtension = ".issal6";
        public static readonly string DefaultFileName = "新規物件";
        public static readonly string ReadOnlyString = " [読み取り専用]";
        public static readonly int MaxFileHistryCount = 10;
        public static readonly string ManualFileName = @"Documents\manual.pdf";

        /// <summary>マスタデータのファイル名 (AppPath 内)</summary>
        public static string MasterFileName { get; set; } = "AlmMaster.json";

        /// <summary>ユーザーマスタのファイル名 (AppUserDataPath 内)</summary>
        public static string UserMasterFileName { get; set; } = "AlmUserMaster.json";

        /// <summary>プログラムのフォルダ</summary>
        public static string AppPath { get; set; } = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        /// <summary>ユーザーデータのフォルダ</summary>
        public static string AppUserDataPath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Belnedex System Planning", "BRAREREX-AL6");

        /// <summary>リソースの基底 URI</summary>
        public static Uri AppUri { get; set; } = new Uri("pack://application:,,,/Belnedex.Brarerex.AcLoad;component", UriKind.Absolute);

        /// <summary>Shift_JIS (入力桁数をバイト数で数える)</summary>
        public static readonly Encoding SjisEnc = Encoding.GetEncoding(932);

        #endregion

        #region B-LOOP (データ管理システム)

        public static readonly string BLoopFileMenuTempSaved = "一時保存";
        public static readonly string BLoopStructureMessage = "B-LOOPから起動した場合、構造体は変更できません。";

        /// <summary>B-LOOP 起動時に制御するコントロールの名前</summary>
        public static string BLoopControlName(BLoopControl control)
        {
            return control.ToString();
        }

        #endregion

        #region リソースキー

        public static readonly string C1FlexGridAppStyle = "C1FlexGridAppStyle";
        public static readonly string StackPanelHeaderAppStyle = "StackPanelHeaderAppStyle";
        public static readonly string TextBlockHeaderAppStyle = "TextBlockHeaderAppStyle";
        public static readonly string BorderHeaderAppStyle = "BorderHeaderAppStyle";
        public static readonly string ReadOnlyBackground = "ReadOnlyBackground";
        public static readonly string TextBlockErrorStyle = "TextBlockErrorStyle";

        #endregion
    }
}
