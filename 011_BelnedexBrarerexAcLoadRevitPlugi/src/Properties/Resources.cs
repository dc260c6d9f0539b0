using System.Drawing;
using System.Reflection;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Properties
{
    /// <summary>
    /// プラグインに埋め込んだ画像リソース
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// 3D表示ボタンの画像
        /// </summary>
        internal static Bitmap ThreeDView => load("ThreeDView.png");

        /// <summary>
        /// 埋め込みリソース(Properties/Images)から画像を読み込む。
        /// </summary>
        /// <param name="fileName">画像ファイル名</param>
        /// <returns>画像</returns>
        private static Bitmap load(string fileName)
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(Resources).Namespace + ".Images." + fileName))
            {
                using (var image = new Bitmap(stream))
                {
                    return new Bitmap(image);
                }
            }
        }
    }
}
