using System.Drawing;
using System.IO;

namespace Belnedex.Seacd.Revit.Addon.Core.Properties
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
        /// 「SeACDを開く」ボタンの画像
        /// </summary>
        internal static Bitmap Seacd
        {
            get { return new Bitmap(GetStream("Seacd.png")); }
        }

        /// <summary>
        /// 「保存データを削除」ボタンの画像
        /// </summary>
        internal static Bitmap Delete
        {
            get { return new Bitmap(GetStream("Delete.png")); }
        }

        /// <summary>
        /// 「ツール」ボタンの画像
        /// </summary>
        internal static Bitmap Tool
        {
            get { return new Bitmap(GetStream("Tool.png")); }
        }

        /// <summary>
        /// 「機能を有効にする」ボタンの画像 (ライセンス未取得)
        /// </summary>
        internal static Bitmap LicenseGet
        {
            get { return new Bitmap(GetStream("LicenseGet.png")); }
        }

        /// <summary>
        /// 「機能を無効にする」ボタンの画像 (ライセンス取得済み)
        /// </summary>
        internal static Bitmap LicenseRelease
        {
            get { return new Bitmap(GetStream("LicenseRelease.png")); }
        }

        /// <summary>
        /// 「オンラインサポート」ボタンの画像
        /// </summary>
        internal static Bitmap Home_Help
        {
            get { return new Bitmap(GetStream("Home_Help.png")); }
        }
    }
}
