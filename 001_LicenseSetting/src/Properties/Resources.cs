using System;
using System.Drawing;
using System.IO;

namespace Belnedex.LicenseSetting.Properties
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
        /// セットアップのアイコン
        /// </summary>
        internal static Icon Setup_Install
        {
            get { return new Icon(GetStream("Setup_Install.ico")); }
        }

        /// <summary>
        /// プロダクトキーの画像
        /// </summary>
        internal static Bitmap Keys_32x32
        {
            get { return new Bitmap(GetStream("Keys_32x32.png")); }
        }

        /// <summary>
        /// USBキーの画像
        /// </summary>
        internal static Bitmap USBKey_32x32
        {
            get { return new Bitmap(GetStream("USBKey_32x32.png")); }
        }
    }
}
