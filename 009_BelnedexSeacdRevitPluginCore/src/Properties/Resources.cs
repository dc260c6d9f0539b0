using System.Drawing;
using System.IO;

namespace Belnedex.Seacd.Revit.Plugin.Core.Properties
{
    /// <summary>
    /// アセンブリに埋め込まれた画像リソースを取得するクラス
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// 埋め込みリソースのストリームを取得する
        /// </summary>
        /// <param name="fileName">Images フォルダ内のファイル名</param>
        /// <returns>ストリーム</returns>
        private static Stream GetStream(string fileName)
        {
            return typeof(Resources).Assembly.GetManifestResourceStream(typeof(Resources).Namespace + ".Images." + fileName);
        }

        /// <summary>
        /// 「Revitへデータ連携する」ボタンの画像
        /// </summary>
        internal static Bitmap Revitへ反映
        {
            get { return new Bitmap(GetStream("ToRevit.png")); }
        }

        /// <summary>
        /// 「選択中のRevit空間を系統に追加する」ボタンの画像
        /// </summary>
        internal static Bitmap 系統に室を追加
        {
            get { return new Bitmap(GetStream("AddRoomToSystem.png")); }
        }

        /// <summary>
        /// 「室のRevit要素を表示する」ボタンの画像
        /// </summary>
        internal static Bitmap 室のRevitで確認
        {
            get { return new Bitmap(GetStream("ShowRoomInRevit.png")); }
        }

        /// <summary>
        /// 「機器表を出力する」ボタンの画像
        /// </summary>
        internal static Bitmap 機器表を出力
        {
            get { return new Bitmap(GetStream("ExportApplianceTable.png")); }
        }
    }
}
