/*
 * Holds one product's installation settings: fixed values read once from the XML config, and a set
 * of registry value wrappers that all sit under the single registry key named by the LicenseReg
 * entry. Each wrapper reads its current registry value when it is built, so a new instance starts
 * from what is already stored. Callers change the wrappers' Value through the read-only
 * properties, can blank them with ClearValues, and persist them with WriteRegistrys.
 * WriteRegistrys first removes the LicenseReg entry, then writes only the values that fit the
 * license type given to the constructor.
 */
using System;
using System.Collections.Generic;

namespace Belnedex.LicenseSetting
{
    /// <summary>
    /// 製品情報を保存するクラス
    /// </summary>
    public class ProductInfo
    {
        /// <summary>
        /// インストールされるライセンスの種類
        /// </summary>
        private ConfigEntry.LicenseTypes _installLicenseType = ConfigEntry.LicenseTypes.None;

        /// <summary>
        /// 起動ラベル名
        /// </summary>
        private string _labelName = "";
        /// <summary>
        /// アプリケーション番号
        /// </summary>
        private int _appNumber = 0;
        /// <summary>
        /// アプリケーションバージョン
        /// </summary>
        private Version _appVersion;
        /// <summary>
        /// 製品キー先頭コンポーネント
        /// </summary>
        private string _productKeyFirstComp = "";
        /// <summary>
        /// 製品シリアル番号の先頭5文字
        /// </summary>
        private string _productSerialNumFirstComp = "";
        /// <summary>
        /// 機能制限版申込みURL
        /// </summary>
        private string _trialApplicationUrl = "";

        /// <summary>
        /// ライセンスキーレジストリクラスのインスタンス
        /// </summary>
        private StringRegistryIO _licenseReg = null;
        /// <summary>
        /// ユーザ名レジストリクラスのインスタンス
        /// </summary>
        private StringRegistryIO _userNameReg = null;
        /// <summary>
        /// 会社名レジストリクラスのインスタンス
        /// </summary>
        private StringRegistryIO _companyNameReg = null;
        /// <summary>
        /// 製品キーレジストリクラスのインスタンス
        /// </summary>
        private StringRegistryIO _productKeyReg = null;
        /// <summary>
        /// 製品シリアル番号レジストリクラスのインスタンス
        /// </summary>
        private StringRegistryIO _productSerialNumReg = null;
        /// <summary>
        /// インストールコードレジストリクラスのインスタンス
        /// </summary>
        private StringRegistryIO _installCodeReg = null;
        /// <summary>
        /// ライセンスの種類レジストリクラスクラスのインスタンス
        /// </summary>
        private StringRegistryIO _licenseTypeReg = null;
        /// <summary>
        /// ユーザ数レジストリクラスのインスタンス
        /// </summary>
        private IntRegistryIO _userNumberReg = null;
        /// <summary>
        /// プロキシ設定レジストリクラスのインスタンス
        /// </summary>
        private IntRegistryIO _proxyUseReg = null;
        /// <summary>
        /// プロキシが設定されていない場合、システムのプロキシ設定を行う
        /// </summary>
        private IntRegistryIO _proxyFromSystemPropertyReg = null;
        /// <summary>
        /// プロクシアドレスレジストリクラスのインスタンス
        /// </summary>
        private StringRegistryIO _proxyAddressReg = null;
        /// <summary>
        /// プロクシユーザIDレジストリクラスのインスタンス
        /// </summary>
        private StringRegistryIO _proxyUserIDReg = null;
        /// <summary>
        /// プロクシユーザパスワードレジストリクラスのインスタンス
        /// </summary>
        private StringRegistryIO _proxyUserPassWordReg = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="configFile">コンフィグファイルのインスタンス</param>
        /// <param name="configTagName">レジストリ取得で使用するコンフィグファイルタグ名</param>
        /// <param name="installLicenseType">インストールされるライセンスの種類</param>
        public ProductInfo(Utilitys.ConfigFile configFile, string configTagName, 
                           ConfigEntry.LicenseTypes installLicenseType) 
        {
            // Fixed for the object's lifetime; WriteRegistrys uses it to choose between the Online
            // group of values and the serial number.
            this._installLicenseType = installLicenseType;

            // Every AppInfo setting is an attribute of the AppInfo child of the configTagName
            // element under the config root; a missing element or attribute yields the given
            // default, here an empty string.
            this._labelName = configFile.GetAttr(configTagName, "AppInfo", "LabelName", "");

            //AppNumber
            string s = configFile.GetAttr(configTagName, "AppInfo", "AppNumber", "");
            // ToInt turns a missing, blank or non-numeric attribute into 0, so an absent setting
            // gives AppNumber 0 instead of an exception.
            this._appNumber = Utilitys.ConvertValue.ToInt(s);

            //AppVersion
            s = configFile.GetAttr(configTagName, "AppInfo", "AppVersion", "0.0");
            // The default "0.0" gives Version 0.0 when the attribute is missing, but present text
            // that Version can't parse, such as "1.x", makes the Version constructor throw, and
            // nothing here catches it.
            this._appVersion = new Version(s);

            //ProductKeyFirstComp
            this._productKeyFirstComp = configFile.GetAttr(configTagName, "AppInfo",
                                                           "ProductKeyFirstComp", "");

            //ProductSerialNumFirstComp
            this._productSerialNumFirstComp = configFile.GetAttr(configTagName, "AppInfo",
                                                                 "ProductSerialNumFirstComp", "");

            //TrialApplicationUrl
            this._trialApplicationUrl = configFile.GetAttr(configTagName, "TrialApplication", 
                                                           "Url", "");

            //LicenseReg
            this._licenseReg = new StringRegistryIO(configFile.GetAttr(configTagName, "LicenseReg", 
                                                                       "KeyName", ""),
                                                    configFile.GetAttr(configTagName, "LicenseReg", 
                                                                       "ValueName", ""),
                                                    configFile.GetAttr(configTagName, "LicenseReg", 
                                                                       "Value", null));
            //LicenseTypeReg
            this._licenseTypeReg = new StringRegistryIO(this._licenseReg.KeyName, "LicenseType");

            //UserNameReg
            this._userNameReg = new StringRegistryIO(this._licenseReg.KeyName, "UserName");

            //CompanyNameReg
            this._companyNameReg = new StringRegistryIO(this._licenseReg.KeyName, "CompanyName");

            //ProductKeyReg
            this._productKeyReg = new StringRegistryIO(this._licenseReg.KeyName, "ProductKey");

            //ProductSerialNumReg
            this._productSerialNumReg = new StringRegistryIO(this._licenseReg.KeyName, 
                                                             "ProductSerialNum");

            //InstallCodeReg
            this._installCodeReg = new StringRegistryIO(this._licenseReg.KeyName, "InstallCode");

            //UserNumberReg
            this._userNumberReg = new IntRegistryIO(this._licenseReg.KeyName, "UserNumber");

            //ProxyUseReg
            this._proxyUseReg = new IntRegistryIO(this._licenseReg.KeyName, "ProxyUse");

            //ProxyFromSystemPropertyReg
            this._proxyFromSystemPropertyReg 
                             = new IntRegistryIO(this._licenseReg.KeyName, "ProxyFromSystemProperty");

            //ProxyAddressReg
            this._proxyAddressReg = new StringRegistryIO(this._licenseReg.KeyName, "ProxyAddress");

            //ProxyUserIDReg
            this._proxyUserIDReg = new StringRegistryIO(this._licenseReg.KeyName, "ProxyUserID");

            //ProxyUserPassWordReg
            this._proxyUserPassWordReg = new StringRegistryIO(this._licenseReg.KeyName, 
                                                              "ProxyUserPassWord");
        }

        /// <summary>
        /// レジスタ値クリア
        /// </summary>
        public void ClearValues()
        {
            // Strings become null and integers 0. StringRegistryIO.Write skips a null Value, so
            // unless something sets these strings again, a following WriteRegistrys writes none of
            // them, while its Online branch still writes the three integers as 0.
            this._licenseTypeReg.Value = null;
            this._userNameReg.Value = null;
            this._companyNameReg.Value = null;
            this._productKeyReg.Value = null;
            this._productSerialNumReg.Value = null;
            this._installCodeReg.Value = null;
            // IntRegistryIO.Value is an int and can't be null, so 0 stands for cleared; Write
            // stores it as a DWORD 0 instead of skipping it.
            this._userNumberReg.Value = 0;
            this._proxyUseReg.Value = 0;
            this._proxyFromSystemPropertyReg.Value = 0;
            this._proxyAddressReg.Value = null;
            this._proxyUserIDReg.Value = null;
            this._proxyUserPassWordReg.Value = null;
        }

        /// <summary>
        /// レジストリ書き込み
        /// </summary>
        public void WriteRegistrys()
        {
            // Removal runs first so earlier values don't survive. When the LicenseReg ValueName
            // setting is empty, the whole key tree is deleted; otherwise the value of that name is
            // removed from it. Every wrapper below shares this key name, so an empty ValueName
            // also wipes values that the current license type no longer writes.
            this._licenseReg.Remove();

            // These four are written for every license type; a wrapper whose string Value is null
            // is skipped and returns false, and since the results are ignored, WriteRegistrys
            // gives the caller no success indication.
            this._licenseTypeReg.Write();
            this._userNameReg.Write();
            this._companyNameReg.Write();
            this._productKeyReg.Write();

            // Only Online installs persist the install code, user count and proxy settings; every
            // other type, including None, writes just the serial number instead.
            if (this._installLicenseType == ConfigEntry.LicenseTypes.Online) {
                this._installCodeReg.Write();
                this._userNumberReg.Write();
                this._proxyUseReg.Write();
                this._proxyFromSystemPropertyReg.Write();
                this._proxyAddressReg.Write();
                this._proxyUserIDReg.Write();
                this._proxyUserPassWordReg.Write();
            } else {
                // Example: with a type other than Online, a ProxyUse value already in the registry
                // stays as it was unless Remove deleted the whole key above.
                this._productSerialNumReg.Write();
            }
        }

        /// <summary>
        /// 起動ラベル名
        /// </summary>
        public string LabelName
        {
            // This and the next five values are copied from the config at construction and never
            // change afterwards.
            get { return this._labelName; }
        }

        /// <summary>
        /// アプリケーション番号
        /// </summary>
        public int AppNumber
        {
            // 0 when the AppNumber attribute was absent or not an integer.
            get { return this._appNumber; }
        }

        /// <summary>
        /// アプリケーションバージョン
        /// </summary>
        public Version AppVersion
        {
            // Never null: the constructor either parses a Version or throws.
            get { return this._appVersion; }
        }

        /// <summary>
        /// 製品キー先頭コンポーネント
        /// </summary>
        public string ProductKeyFirstComp
        {
            get { return this._productKeyFirstComp; }
        }

        /// <summary>
        /// 製品シリアル番号の先頭5文字
        /// </summary>
        public string ProductSerialNumFirstComp
        {
            get { return this._productSerialNumFirstComp; }
        }

        /// <summary>
        /// 機能制限版申込み用Webアプリケーション
        /// </summary>
        public string TrialApplicationUrl
        {
            // Read from the Url attribute of the TrialApplication element, not from AppInfo.
            get { return this._trialApplicationUrl; }
        }

        /// <summary>
        /// ライセンスの種類レジストリクラスのインスタンス
        /// </summary>
        public StringRegistryIO LicenseTypeReg
        {
            // Each registry property returns the same wrapper instance that ClearValues and
            // WriteRegistrys use, so setting its Value changes what the next WriteRegistrys
            // stores; nothing reaches the registry before then.
            get { return this._licenseTypeReg; }
        }

        /// <summary>
        /// ユーザ名レジストリクラスのインスタンス
        /// </summary>
        public StringRegistryIO UserNameReg
        {
            get { return this._userNameReg; }
        }

        /// <summary>
        /// 会社名レジストリクラスのインスタンス
        /// </summary>
        public StringRegistryIO CompanyNameReg
        {
            get { return this._companyNameReg; }
        }

        /// <summary>
        /// 製品キーレジストリクラスのインスタンス
        /// </summary>
        public StringRegistryIO ProductKeyReg
        {
            // Written for every license type, unlike the serial number and install code.
            get { return this._productKeyReg; }
        }

        /// <summary>
        /// 製品シリアル番号レジストリクラスのインスタンス
        /// </summary>
        public StringRegistryIO ProductSerialNumReg
        {
            // Written only when the install license type isn't Online.
            get { return this._productSerialNumReg; }
        }

        /// <summary>
        /// インストールコードレジストリクラスのインスタンス
        /// </summary>
        public StringRegistryIO InstallCodeReg
        {
            // Written only for Online installs, together with the user number and proxy values
            // below.
            get { return this._installCodeReg; }
        }

        /// <summary>
        /// ユーザ数レジストリクラスのインスタンス
        /// </summary>
        public IntRegistryIO UserNumberReg
        {
            // Starts from the DWORD in the registry, or 0 when it is missing or isn't an integer.
            get { return this._userNumberReg; }
        }

        /// <summary>
        /// プロキシ使用設定レジストリクラスのインスタンス
        /// </summary>
        public IntRegistryIO ProxyUseReg
        {
            get { return this._proxyUseReg; }
        }

        /// <summary>
        /// システムプロキシ使用設定レジストリクラスのインスタンス
        /// </summary>
        public IntRegistryIO ProxyFromSystemPropertyReg
        {
            get { return this._proxyFromSystemPropertyReg; }
        }

        /// <summary>
        /// プロクシアドレスレジストリクラスのインスタンス
        /// </summary>
        public StringRegistryIO ProxyAddressReg
        {
            get { return this._proxyAddressReg; }
        }

        /// <summary>
        /// プロクシユーザIDレジストリクラスのインスタンス
        /// </summary>
        public StringRegistryIO ProxyUserIDReg
        {
            get { return this._proxyUserIDReg; }
        }

        /// <summary>
        /// プロクシユーザパスワードレジストリクラスのインスタンス
        /// </summary>
        public StringRegistryIO ProxyUserPassWordReg
        {
            get { return this._proxyUserPassWordReg; }
        }

    } //class ProductInfo
}
