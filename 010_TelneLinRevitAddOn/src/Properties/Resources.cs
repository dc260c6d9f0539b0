using System.Drawing;
using System.Reflection;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Properties
{
    /// <summary>
    /// アドインに埋め込んだリボンボタンの画像リソース
    /// </summary>
    internal static class Resources
    {
        /// <summary>BRAREREX を開くボタン</summary>
        internal static Bitmap Alm => load("Alm.png");

        /// <summary>開く(更新無し)ボタン</summary>
        internal static Bitmap Open => load("Open.png");

        /// <summary>保存データ削除ボタン</summary>
        internal static Bitmap Delete => load("Delete.png");

        /// <summary>ツールボタン</summary>
        internal static Bitmap Tool => load("Tool.png");

        /// <summary>オンラインサポートボタン</summary>
        internal static Bitmap home_help => load("home_help.png");

        /// <summary>ライセンス取得済み(機能無効化)ボタン</summary>
        internal static Bitmap LicenseGet => load("LicenseGet.png");

        /// <summary>ライセンス未取得(機能有効化)ボタン</summary>
        internal static Bitmap LicenseRelease => load("LicenseRelease.png");

        /// <summary>
        /// 埋め込みリソース(Properties/Images)から画像を読み込む。
        /// </summary>
        /// <param name="fileName">画像ファイル名</param>
        /// <returns>画像</returns>
        private static Bitmap load(string fileName)
        {
            var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(Resources).Namespace + ".Images." + fileName);
            {
                return new Bitmap(stream);
            }
        }
    }
}
