// 代替 (stand-in): 更新情報サーバーのクライアント Belnedex.UpdateCheck の UpdateCheck。
// 更新情報サーバーは用意できないため通信は行わず、確認は常に「サーバーに接続できない」(更新情報なし) で終わる。
using System;
using System.Windows.Forms;

namespace Belnedex.UpdateCheck
{
    /// <summary>
    /// 最新版の確認
    /// </summary>
    public class UpdateCheck
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="productShortName">製品の短縮名</param>
        /// <param name="updateInfoFileUrl">更新情報ファイルのURL</param>
        /// <param name="currentVersion">現在のバージョン</param>
        public UpdateCheck(string productShortName, string updateInfoFileUrl, Version currentVersion)
            : this(productShortName, updateInfoFileUrl, currentVersion, null)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="productShortName">製品の短縮名</param>
        /// <param name="updateInfoFileUrl">更新情報ファイルのURL</param>
        /// <param name="currentVersion">現在のバージョン</param>
        /// <param name="regKey">設定を保存するレジストリキー</param>
        public UpdateCheck(string productShortName, string updateInfoFileUrl, Version currentVersion, string regKey)
        {
            _productShortName = productShortName;
            _updateInfoFileUrl = updateInfoFileUrl;
            _currentVersion = currentVersion;
            _regKey = regKey;
        }

        /// <summary>製品の短縮名</summary>
        private readonly string _productShortName;
        /// <summary>更新情報ファイルのURL (接続先。この代替では通信しない)</summary>
        private readonly string _updateInfoFileUrl;
        /// <summary>現在のバージョン</summary>
        private readonly Version _currentVersion;
        /// <summary>設定を保存するレジストリキー</summary>
        private readonly string _regKey;

        /// <summary>
        /// 起動時に最新版を確認するか否か
        /// </summary>
        public bool StartingUpdateChecked { get; set; }

        /// <summary>
        /// 取得した更新情報 (取得できていなければ null)
        /// </summary>
        public UpdateInfo UpdateInfo { get; private set; }

        /// <summary>
        /// 最新版の確認を行う
        /// </summary>
        /// <param name="isStarting">起動時の確認か否か</param>
        /// <returns>更新情報を取得できたか否か (サーバーに接続できないので常に false)</returns>
        public bool CheckStart(bool isStarting)
        {
            UpdateInfo = null;
            return false;
        }

        /// <summary>
        /// 更新情報ダイアログを表示する
        /// </summary>
        public void ShowUpdateInfoDialog()
        {
            MessageBox.Show(UpdateInfo == null ? "更新情報を取得できませんでした。" : UpdateInfo.ToString(), _productShortName);
        }
    }

    /// <summary>
    /// 更新情報
    /// </summary>
    public partial class UpdateInfo
    {
    }
}
