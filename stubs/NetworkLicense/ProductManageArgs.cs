// 代替 (stand-in): ライセンス認証サーバーのクライアントライブラリ Belnedex.NetworkLicense の要求引数。
// 呼び出し側が使うメンバーのみ。
using System;

namespace Belnedex.NetworkLicense
{
    /// <summary>
    /// ライセンス認証サーバーへの要求引数
    /// </summary>
    public class ProductManageArgs
    {
        /// <summary>
        /// プロキシオプション
        /// </summary>
        public class ProxyOptionAgrs
        {
            public bool ProxyUse { get; set; }
            public bool ProxyFromSystemProperty { get; set; }
            public string ProxyAddress { get; set; } = "";
            public string ProxyUserID { get; set; } = "";
            public string ProxyUserPassWord { get; set; } = "";
        }

        public ProductManageArgs(string serverDir, string productKey, int appNumber, Version appVersion,
                                 string companyName, string userName, string installCode, string activateCode)
        {
            this.ServerDir = serverDir;
            this.ProductKey = productKey;
            this.AppNumber = appNumber;
            this.AppVersion = appVersion;
            this.CompanyName = companyName;
            this.UserName = userName;
            this.InstallCode = installCode;
            this.ActivateCode = activateCode;
        }

        public string ServerDir { get; private set; }
        public string ProductKey { get; private set; }
        public int AppNumber { get; private set; }
        public Version AppVersion { get; private set; }
        public string CompanyName { get; private set; }
        public string UserName { get; private set; }
        /// <summary>インストールコード (登録時にサーバーが発行する)</summary>
        public string InstallCode { get; set; }
        /// <summary>アクティベートコード (アクティベート時にサーバーが発行する)</summary>
        public string ActivateCode { get; set; }
        public ProxyOptionAgrs ProxyOption { get; set; } = new ProxyOptionAgrs();
    }
}
