using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Belnedex.LicenseSetting
{
    /// <summary>
    /// 設定ファイル (LicenseSetting.config) の内容を保持するクラス
    /// </summary>
    public class ConfigEntry
    {
        /// <summary>
        /// ライセンスの種類
        /// (名前がレジストリの LicenseType に書き込まれ、各プラグインの LicenseManager が読み戻す)
        /// </summary>
        public enum LicenseTypes
        {
            None = 0,
            Online = 1,
            USB = 2,
            LicenseID = 3,
        }

        /// <summary>
        /// 設定ファイル名 (実行ファイルと同じフォルダに置く)
        /// </summary>
        public const string ConfigFileName = "LicenseSetting.config";

        /// <summary>
        /// 設定ファイルのライセンス設定タグ名
        /// </summary>
        private const string SettingTagName = "LicenseSetting";

        /// <summary>
        /// 製品情報のリスト
        /// </summary>
        private List<ProductInfo> _productInfos = new List<ProductInfo>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigEntry()
            : this(Path.Combine(Application.StartupPath, ConfigFileName))
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="filePath">設定ファイルのフルパス</param>
        public ConfigEntry(string filePath)
        {
            this.FilePath = filePath;
            this.ProductName = "";
            this.LicenseServerDir = "";
        }

        /// <summary>
        /// 設定ファイルのフルパス
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// 製品名
        /// </summary>
        public string ProductName { get; private set; }

        /// <summary>
        /// インストールされるライセンスの種類
        /// </summary>
        public LicenseTypes LicenseType { get; private set; }

        /// <summary>
        /// ライセンス認証サーバーのアドレス
        /// </summary>
        public string LicenseServerDir { get; private set; }

        /// <summary>
        /// 製品情報のリスト
        /// </summary>
        public IList<ProductInfo> ProductInfos
        {
            get { return this._productInfos; }
        }

        /// <summary>
        /// 設定ファイルを読み込む
        /// </summary>
        /// <returns>true:読み込み成功</returns>
        public bool Load()
        {
            if (!File.Exists(this.FilePath)) {
                return false;
            }
            using (Utilitys.ConfigFile configFile = new Utilitys.ConfigFile(this.FilePath)) {
                LicenseTypes licenseType;
                string tagName = configFile.GetAttr(SettingTagName, "Product", "TagName", "");

                if (!Enum.TryParse(configFile.GetAttr(SettingTagName, "Product", "LicenseType", ""), out licenseType)
                    || licenseType == LicenseTypes.None || !configFile.ContainKey(tagName)) {
                    return false;
                }
                this.ProductName = configFile.GetAttr(SettingTagName, "Product", "Name", "");
                this.LicenseType = licenseType;
                this.LicenseServerDir = configFile.GetAttr(SettingTagName, "LicenseServer", "Dir", "");

                this._productInfos.Clear();
                this._productInfos.Add(new ProductInfo(configFile, tagName, licenseType));
            }
            return true;
        }

    } //class ConfigEntry
}
