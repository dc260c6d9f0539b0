/*
 * Holds the details of a host application that go into a support request, and turns them into a
 * tab-separated text report or a proxy object. The caller sets the properties directly.
 * SetException attaches a snapshot of an exception. ToReport reads the descriptive fields and
 * prints "-" for any that are empty. ToUserWebProxy builds a WebProxy only when a proxy is used
 * and is set by hand rather than taken from system settings. Services.Start serializes the whole
 * object to JSON through IOTools.ObjToJson, so every public read/write property travels to the
 * helper process.
 */
using System;
using System.Net;

namespace SupportInfo
{
    /// <summary>
    /// アプリケーション情報
    /// </summary>
    public class AppInformation
    {
        public IntPtr WindowHandle { get; set; }

        /// <summary>
        /// アプリケーション名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// エディション名
        /// </summary>
        public string EditionName { get; set; }

        /// <summary>
        /// バージョン
        /// </summary>
        public Version Version { get; set; }

        /// <summary>
        /// 起動モード
        /// </summary>
        public string StartupMode { get; set; }

        /// <summary>
        /// プロダクトキー
        /// </summary>
        public string ProductKey { get; set; }

        /// <summary>
        /// アプリケーション配置場所
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// ユーザー名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 会社名・所属名
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// インストールコード
        /// </summary>
        public string InstallCode { get; set; }

        /// <summary>
        /// プロキシ利用の有無
        /// </summary>
        public bool IsProxyUse { get; set; }

        /// <summary>
        /// プロキシ情報は端末設定から取得
        /// </summary>
        public bool IsProxyFromSystemProperty { get; set; }

        /// <summary>
        /// プロキシアドレス
        /// </summary>
        public string ProxyAddress { get; set; }

        /// <summary>
        /// プロキシユーザーID
        /// </summary>
        public string ProxyUserID { get; set; }

        /// <summary>
        /// プロキシユーザーパスワード
        /// </summary>
        public string ProxyUserPassWord { get; set; }

        /// <summary>
        /// Revitバージョン
        /// </summary>
        public Version RevitVersion { get; set; }

        /// <summary>
        /// ログファイル保存場所
        /// </summary>
        public string LogFilePath { get; set; }

        /// <summary>
        /// ログファイルを開く際のエンコード
        /// </summary>
        public string LogTextEncodingName { get; set; }        

        /// <summary>
        /// 例外情報
        /// </summary>
        public ExceptionInfo ExceptionInfo { get; set; } = new ExceptionInfo();

        /// <summary>
        /// 例外情報の設定
        /// </summary>
        /// <param name="ex"></param>
        public void SetException(Exception ex)
        {
            // Assigns a new instance instead of setting Exception on the current one, so any
            // reference to the previous ExceptionInfo keeps its old values; a null ex yields an
            // instance with all fields null, because the Exception setter calls Clear.
            ExceptionInfo = new ExceptionInfo() { Exception = ex };
        }

        /// <summary>
        /// アプリ情報をレポート文字列に出力
        /// </summary>
        /// <returns></returns>
        public string ToReport()
        {
            // Each line is label, tab, value and newline; null or empty strings and null versions
            // print as "-", while the proxy address, credentials, log settings and exception data
            // are left out of this report.
            var report = "";
            report += "アプリケーション名:\t" + Name + "\n";
            report += "エディション名:\t" + (string.IsNullOrEmpty(EditionName) ? "-" : EditionName) + "\n";
            report += "バージョン:\t" + (Version == null ? "-" : Version.ToString()) + "\n";
            report += "起動モード:\t" + (string.IsNullOrEmpty(StartupMode) ? "-" : StartupMode) + "\n";
            report += "プロダクトキー:\t" + (string.IsNullOrEmpty(ProductKey) ? "-" : ProductKey) + "\n";
            report += "配置場所:\t" + (string.IsNullOrEmpty(Location) ? "-" : Location) + "\n";
            report += "ユーザー名:\t" + (string.IsNullOrEmpty(UserName) ? "-" : UserName) + "\n";
            report += "所属名:\t" + (string.IsNullOrEmpty(CompanyName) ? "-" : CompanyName) + "\n";
            report += "インストールコード:\t" + (string.IsNullOrEmpty(InstallCode) ? "-" : InstallCode) + "\n";
            report += "プロキシ経由設定:\t" + IsProxyUse.ToString() + "\n";
            // Inverts IsProxyFromSystemProperty to show whether the proxy was set by hand, and
            // prints "-" when no proxy is used; for example, IsProxyUse true with
            // IsProxyFromSystemProperty false prints True.
            report += "プロキシ情報手動設定:\t" + (IsProxyUse ? (!IsProxyFromSystemProperty).ToString() : "-") + "\n";
            report += "Revitバージョン:\t" + (RevitVersion == null ? "-" : RevitVersion.ToString()) + "\n";
            return report;
        }

        /// <summary>
        /// プロキシユーザー情報の取得
        /// </summary>
        /// <returns></returns>
        public IWebProxy ToUserWebProxy()
        {
            // Null is returned both when no proxy is used and when the system proxy applies, so
            // the result alone does not tell these two cases apart.
            IWebProxy userProxy = null;
            if (IsProxyUse && !IsProxyFromSystemProperty)
            {
                // WebProxy(string) treats ProxyAddress as a URI string, so an address that cannot
                // be parsed throws here.
                userProxy = new WebProxy(ProxyAddress);
                // Credentials are attached only when both the ID and the password are non-empty;
                // if only one is set, the proxy is returned without credentials.
                if (!string.IsNullOrEmpty(ProxyUserID) && !string.IsNullOrEmpty(ProxyUserPassWord))
                {
                    userProxy.Credentials = new NetworkCredential(ProxyUserID, ProxyUserPassWord);
                }
            }
            return userProxy;
        }

    }
}
