using System.Drawing;
using System.Windows.Controls.Ribbon;

namespace AlriDex.WPF
{
    /// <summary>
    /// WPFGraphicsUtility のリボンボタン用メソッドを拡張メソッドとして呼ぶためのクラス
    /// </summary>
    public static class WPFGraphicsExtensions
    {
        /// <summary>
        /// System.Windows.Forms.Bitmapから画像リソースに変換し、LargeImageSourceをセットする。
        /// </summary>
        /// <param name="button">画像リソースを設定するボタン</param>
        /// <param name="bitmap">ボタンの画像リソース</param>
        /// <returns>true：処理成功、false：失敗</returns>
        public static bool TrySetBitmapResourceToButton(this RibbonToggleButton button, Bitmap bitmap)
        {
            return WPFGraphicsUtility.TrySetBitmapResourceToButton(button, bitmap);
        }
    }
}
