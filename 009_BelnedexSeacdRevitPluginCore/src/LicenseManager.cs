/*
 * Decides whether the program may run under one of three license kinds named in the machine
 * registry (USB, license ID or online), and keeps the outcome in fields that callers read through
 * properties and the status-text methods. LoadData must run first. It fills the product key,
 * license kind and proxy settings, and for an accepted online key it also builds the per-user
 * registry path and the two mutex names that the online methods use. TryActivate resets the
 * outcome and hands off to a routine for the license kind: the USB and ID routines work through a
 * local license object kept in _classicLicense, and the online routine asks a network license
 * service while holding a lock shared across processes. When the server cannot be reached, a grace
 * window of at most twelve hours is tracked in per-user registry values, so later starts count
 * against the same deadline. ReleaseLicense hands an online activation back when the last process
 * using the key finishes, and Dispose frees the kept license object.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Belnedex.LicenseObjects;
using Microsoft.Win32;

namespace Belnedex.Seacd.Revit.Plugin.Core
{
    /// <summary>
    /// ライセンスマネージャ
    /// </summary>
    public class LicenseManager : IDisposable
    {
        #region 定数……

        /// <summary>
        /// 体験ユーザー番号範囲開始
        /// </summary>
        private const int _trialUserNumberStart = 200000;
        /// <summary>
        /// 体験ユーザー番号範囲終了
        /// </summary>
        private const int _trialUserNumberEnd = 299999;
        /// <summary>
        /// 無制限体験ユーザー番号範囲開始
        /// </summary>
        private const int _noLimitTrialUserNumberStart = 300000;
        /// <summary>
        /// 無制限体験ユーザー番号範囲終了
        /// </summary>
        private const int _noLimitTrialUserNumberEnd = 399999;
        /// <summary>
        /// ライセンス情報レジストリキー名
        /// </summary>
        private const string _licenseInfoRegistryKeyName = "License";
        /// <summary>
        /// 認証コードレジストリ値名
        /// </summary>
        private const string _activateionCodeRegValueName = "ActivateionCode";
        /// <summary>
        /// 契約残日数レジストリ値名
        /// </summary>
        private const string _contractRemainderDaysRegValueName = "ContractRemainderDays";
        /// <summary>
        /// サーバー接続障害終了時刻レジストリ値名
        /// </summary>
        private const string _scdEndTimeRegValueName = "SCDET";
        /// <summary>
        /// サーバー接続障害進行時刻レジストリ値名
        /// </summary>
        private const string _scdProgressTimeRegValueName = "SCDPT";
        /// <summary>
        /// 最大の接続障害経過時間
        /// </summary>
        private const int _maxConnectionDisorderUpTime = 12;
        #endregion

        #region コンストラクタ・デストラクタ……

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="serverRootDir">サーバールートディレクトリ</param>
        /// <param name="contractType">契約タイプ</param>
        /// <param name="programCompanyName">プログラム配布会社名</param>
        /// <param name="programName">プログラム名</param>
        /// <param name="appMajorAndMinorVersion">アプリケーションメジャー・マイナーバージョン</param>
        /// <param name="subProgramName">サブプログラム名</param>
        /// <param name="installFolderRegValueName">インストールフォルダレジストリ値名</param>
        /// <param name="appNumberOfInCompany">アプリケーション番号(社内版)</param>
        /// <param name="appNumberOfUniversal">アプリケーション番号(汎用版)</param>
        /// <param name="productKeyFirstBlockName">プロダクトキー最初のブロック名</param>
        public LicenseManager(
            string serverRootDir,
            ContractTypes contractType,
            string programCompanyName,
            string programName,
            string appMajorAndMinorVersion,
            string subProgramName,
            string installFolderRegValueName,
            int appNumberOfInCompany,
            int appNumberOfUniversal,
            string productKeyFirstBlockName
            )
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("serverRootDir:{0} - ContractTypes:{1} - programCompanyName:{2} - programName:{3} - appMajorAndMinorVersion:{4} - subProgramName:{5} - installFolderRegValueName:{6} - appNumberOfInCompany:{7} - appNumberOfUniversal:{8} - productKeyFirstBlockName:{9}", serverRootDir, contractType, programCompanyName, programName, appMajorAndMinorVersion, subProgramName, installFolderRegValueName, appNumberOfInCompany, appNumberOfUniversal, productKeyFirstBlockName));

            // The constructor only stores settings and builds paths. Nothing is read from the
            // registry until LoadData runs, so every license property keeps its field default
            // until then.
            _serverRootDir = serverRootDir;
            _contractType = contractType;
            _programCompanyName = programCompanyName;
            _programName = programName;
            _appMajorAndMinorVersion = appMajorAndMinorVersion;
            _subProgramName = subProgramName;
            _installFolderRegValueName = installFolderRegValueName;
            _appNumberOfInCompany = appNumberOfInCompany;
            _appNumberOfUniversal = appNumberOfUniversal;
            _productKeyFirstBlockName = productKeyFirstBlockName;

            // The version of the assembly that holds this class is later sent to the network
            // service in every ProductManageArgs built by the online methods.
            AssemblyName aAssemblyName = Assembly.GetExecutingAssembly().GetName();
            _appVersion = aAssemblyName.Version;

            // With company "A", program "P", version "2.1" and sub-program "S", this gives
            // Software\A\P\2.1\S\License. LoadData opens it under HKEY_LOCAL_MACHINE, read-only,
            // to get the installed license settings.
            _installedLicenseRegKeyPath = "Software\\" + _programCompanyName + "\\" + _programName + "\\" + _appMajorAndMinorVersion + "\\" + subProgramName + "\\" + _licenseInfoRegistryKeyName;

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("serverRootDir:{0} - ContractTypes:{1} - programCompanyName:{2} - programName:{3} - appMajorAndMinorVersion:{4} - subProgramName:{5} - installFolderRegValueName:{6} - appNumberOfInCompany:{7} - appNumberOfUniversal:{8} - productKeyFirstBlockName:{9}", serverRootDir, contractType, programCompanyName, programName, appMajorAndMinorVersion, subProgramName, installFolderRegValueName, appNumberOfInCompany, appNumberOfUniversal, productKeyFirstBlockName));
        }

       /// <summary>
        /// Dispose の実処理
        /// </summary>
        /// <param name="disposing">disposing で FALSE の場合は Finalize が実行するので
        /// スレッド安全な処理にすること
        /// （アンマネージド リソースを解放する場合は実装を忘れずに）</param>
        protected virtual void Dispose(bool disposing)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("disposing:{0}", disposing));

            logger.DebugFormat("isDisposed:{0} ", isDisposed);
            // The guard makes a second call do no work beyond logging and setting the flag again.
            if (!isDisposed)
            {
                logger.DebugFormat("disposing:{0} ", disposing);
                // Only the Dispose() path touches the managed license object; with disposing false
                // it is left alone.
                if(disposing)
                {
                    logger.DebugFormat("_classicLicense:{0} ", _classicLicense);
                    if (_classicLicense != null)
                    {
                        _classicLicense.Dispose();
                        _classicLicense = null;
                    }
                }
            }

            isDisposed = true;
            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("disposing:{0}", disposing));
        }

        #region Disposeパターンの実装……
        public void Dispose()
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog(""));

            // SuppressFinalize runs after the managed cleanup, so the runtime does not finalize an
            // object that has already been disposed.
            Dispose(true);
            GC.SuppressFinalize(this);

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog(""));
        }
        #endregion
        #endregion
        #region プロパティ……
        /// <summary>
        /// プログラム配布会社名
        /// </summary>
        private readonly string _programCompanyName;
        /// <summary>
        /// プログラム名
        /// </summary>
        private readonly string _programName;
        /// <summary>
        /// アプリケーションメジャー・マイナーバージョン
        /// </summary>
        private readonly string _appMajorAndMinorVersion;
        /// <summary>
        /// サブプログラム名
        /// </summary>
        private readonly string _subProgramName;
        /// <summary>
        /// インストールフォルダレジストリ値名
        /// </summary>
        private readonly string _installFolderRegValueName;
        /// <summary>
        /// アプリケーション番号(社内版)
        /// </summary>
        private readonly int _appNumberOfInCompany;
        /// <summary>
        /// アプリケーション番号(汎用版)
        /// </summary>
        private readonly int _appNumberOfUniversal;
        /// <summary>
        /// 契約タイプ
        /// </summary>
        private ContractTypes _contractType = ContractTypes.メンテナンス契約;
        /// <summary>
        /// プロダクトキー最初のブロック名
        /// </summary>
        private readonly string _productKeyFirstBlockName;
        /// <summary>
        /// アプリケーションバージョン
        /// </summary>
        private readonly Version _appVersion;
        /// <summary>
        /// インストール済みライセンス情報のレジストリキーパス
        /// </summary>
        private readonly string _installedLicenseRegKeyPath;
        /// <summary>
        /// ライセンスの種別
        /// </summary>
        private LicenseTypes _licenseType = LicenseTypes.None;
        /// <summary>
        /// ライセンスの種別
        /// </summary>
        public LicenseTypes LicenseType
        {
            get { return _licenseType; }
        }
        /// <summary>
        /// アプリケーション番号_社内版
        /// </summary>
        public int AppNumberOfInCompany
        {
            get { return _appNumberOfInCompany; }
        }
        /// <summary>
        /// アプリケーション番号_汎用版
        /// </summary>
        public int AppNumberOfUniversal
        {
            get { return _appNumberOfUniversal; }
        }
        /// <summary>
        /// ユーザー名
        /// </summary>
        private string _userName = "";
        /// <summary>
        /// ユーザー名
        /// </summary>
        public string UserName
        {
            get { return _userName; }
        }
        /// <summary>
        /// 会社名
        /// </summary>
        private string _companyName = "";
        /// <summary>
        /// 会社名
        /// </summary>
        public string CompanyName
        {
            get { return _companyName; }
        }
        /// <summary>
        /// プロダクトキー有り
        /// </summary>
        private bool _isProductKey = false;
        /// <summary>
        /// プロダクトキー有り
        /// </summary>
        public bool IsProductKey
        {
            get { return _isProductKey; }
        }
        /// <summary>
        /// プロダクトキー
        /// </summary>
        private string _productKey = "";
        /// <summary>
        /// プロダクトキー
        /// </summary>
        public string ProductKey
        {
            get { return _productKey; }
        }
        /// <summary>
        /// インストールコード
        /// </summary>
        private string _installCode = "";
        /// <summary>
        /// プロキシオプション項目
        /// </summary>
        private Belnedex.NetworkLicense.ProductManageArgs.ProxyOptionAgrs _proxyOptionAgrs;
        /// <summary>
        /// ユーザー番号
        /// </summary>
        private int _userNumber = 0;
        /// <summary>
        /// ユーザー番号
        /// </summary>
        public int UserNumber
        {
            get { return _userNumber; }
        }
        /// <summary>
        /// 体験ユーザーか否か
        /// </summary>
        public bool IsTrialUser
        {
            get
            {
                bool isTrialUser = false;
                // Both ends of the range count: 200000 and 299999 are trial users, while 300000
                // falls into IsNoLimitTrialUser instead. UserNumber stays 0 until LoadData runs,
                // so the result is false before that. TryActivateOfOnline uses this value to deny
                // trial users the offline grace window.
                if (UserNumber >= _trialUserNumberStart && UserNumber <= _trialUserNumberEnd)
                    isTrialUser = true;
                return isTrialUser;
            }
        }
        /// <summary>
        /// 無制限の利用体験ユーザーか否か
        /// </summary>
        public bool IsNoLimitTrialUser
        {
            get
            {
                bool isNoLimitTrialUser = false;
                // Inclusive range from 300000 to 399999. It does not overlap the trial range, so
                // at most one of the two properties is true for a given user number.
                if (UserNumber >= _noLimitTrialUserNumberStart && UserNumber <= _noLimitTrialUserNumberEnd) isNoLimitTrialUser = true;
                return isNoLimitTrialUser;
            }
        }
        /// <summary>
        /// ライセンス有りか否か
        /// </summary>
        private bool _isLicense = false;
        /// <summary>
        /// ライセンス有りか否か
        /// </summary>
        public bool IsLicense
        {
            // Set only by the activation, refresh and release methods. TryActivate and
            // RefreshOnlineStatus clear it before they try again, so a failed attempt always
            // leaves it false.
            get { return _isLicense; }
        }
        /// <summary>
        /// 契約残日数
        /// </summary>
        private int _contractRemainderDays = -1;
        /// <summary>
        /// 契約残日数
        /// </summary>
        public int ContractRemainderDays
        {
            // A value of -1 means no attempt has yet produced a day count. Each activation attempt
            // resets it to -1 before it reads the server or the license object.
            get { return _contractRemainderDays; }
        }
        /// <summary>
        /// サーバー接続障害モードか否か
        /// </summary>
        private bool _isServerConnectionDisorderMode = false;
        /// <summary>
        /// サーバー接続障害モードか否か
        /// </summary>
        public bool IsServerConnectionDisorderMode
        {
            get { return _isServerConnectionDisorderMode; }
        }
        /// <summary>
        /// オリジナルライセンスライセンス項目
        /// </summary>
        private Belnedex.LicenseObjects.License _classicLicense;
        /// <summary>
        /// ライセンス認証のレジストリキーパス
        /// </summary>
        private string _licenseActivateRegKeyPath;
        /// <summary>
        /// ライセンスロック用ミューテックス名
        /// </summary>
        private string _licenseLockMutexName;
        /// <summary>
        /// ライセンスプロセスチェック用ミューテックス名
        /// </summary>
        private string _licenseProcessMutexName;
        /// <summary>
        /// ライセンスロック用ミューテックス
        /// </summary>
        private Mutex _licenseLockMutex = null;
        /// <summary>
        /// ライセンスプロセスチェック用ミューテックス
        /// </summary>
        private Mutex _licenseProcessMutex = null;
        /// <summary>
        /// サーバー接続障害終了時刻
        /// </summary>
        private DateTime _serverConnectionDisorderEndTime = DateTime.MinValue;
        /// <summary>
        /// サーバー接続障害モードの経過時間（分）
        /// </summary>
        private int _serverConnectionDisorderUpMinutes = 0;
        /// <summary>
        /// ネットワークライセンス使用不許可の根拠区分
        /// </summary>
        private Belnedex.NetworkLicense.ProductManage.JustCauseTypes _networkJustCauseType = NetworkLicense.ProductManage.JustCauseTypes.Missing;

        /// <summary>
        /// ネットワークライセンス使用_根拠
        /// </summary>
        private string _networkJustCause;
        /// <summary>
        /// サーバールートディレクトリ
        /// </summary>
        private string _serverRootDir = "";
        #endregion

        #region メソッド……
        /// <summary>
        /// データを読み込む
        /// </summary>
        public void LoadData()
        {
            // The installed settings are read from HKEY_LOCAL_MACHINE; the activation state that
            // changes at run time lives under HKEY_CURRENT_USER in the per-key path built below.
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog(""));

            RegistryKey aParentKey = Registry.LocalMachine;

            // If the value is missing, the empty default makes Enum.TryParse fail and leaves
            // _licenseType at its default, None. The text "クラウド" also parses, to the same value as
            // Online, and numeric text is accepted too.
            Enum.TryParse(GetRegStringValue(aParentKey, _installedLicenseRegKeyPath, "LicenseType", ""), out _licenseType);
            _companyName = GetRegStringValue(aParentKey, _installedLicenseRegKeyPath, "CompanyName", "");
            _userName = GetRegStringValue(aParentKey, _installedLicenseRegKeyPath, "UserName", "");
            _productKey = GetRegStringValue(aParentKey, _installedLicenseRegKeyPath, "ProductKey", "");
            _installCode = GetRegStringValue(aParentKey, _installedLicenseRegKeyPath, "InstallCode", "");
            // The user number is derived from the product key text by the network library. It only
            // feeds the trial-range properties.
            _userNumber = NetworkLicense.ProductManage.GetUserNumber(_productKey);

            _proxyOptionAgrs = new NetworkLicense.ProductManageArgs.ProxyOptionAgrs();
            // Any nonzero integer turns the option on. A missing value, or one stored as a string,
            // makes GetRegValue return the default 0, which turns it off.
            _proxyOptionAgrs.ProxyUse = GetRegIntegerValue(aParentKey, _installedLicenseRegKeyPath, "ProxyUse", 0) != 0 ? true : false;
            _proxyOptionAgrs.ProxyFromSystemProperty = GetRegIntegerValue(aParentKey, _installedLicenseRegKeyPath, "ProxyFromSystemProperty", 0) != 0 ? true : false;
            _proxyOptionAgrs.ProxyAddress = GetRegStringValue(aParentKey, _installedLicenseRegKeyPath, "ProxyAddress", "");
            _proxyOptionAgrs.ProxyUserID = GetRegStringValue(aParentKey, _installedLicenseRegKeyPath, "ProxyUserID", "");
            _proxyOptionAgrs.ProxyUserPassWord = GetRegStringValue(aParentKey, _installedLicenseRegKeyPath, "ProxyUserPassWord", "");

            logger.DebugFormat("_licenseType:{0} ", _licenseType);
            // For non-online kinds, any non-empty key counts and is not checked. No per-key
            // registry path or mutex names are built, which is fine because only the online
            // routines use them.
            if (_licenseType != LicenseTypes.Online)
            {
                _isProductKey = false;
                logger.DebugFormat("_productKey.Length:{0} ", _productKey.Length);
                if (_productKey.Length > 0) _isProductKey = true;
            }
            else
            {
                _isProductKey = false;
                logger.DebugFormat("_productKey.Length:{0} ", _productKey.Length);
                if (_productKey.Length > 0)
                {
                    try
                    {
                        // If the key check throws, the exception is logged and the key is treated
                        // as not valid. The online routines then do nothing, because they all
                        // require _isProductKey.
                        if (NetworkLicense.ProductManage.IsProductKeyValid(_productKey)) _isProductKey = true;
                    }
                    catch (Exception ex)
                    {
                        AlriDex.Common.ExceptionUtilities.DebugException(ex);
                    }
                }
                logger.DebugFormat("_isProductKey:{0} ", _isProductKey);

                if (_isProductKey)
                {
                    // This is the installed path with the key appended, for example
                    // Software\A\P\2.1\S\License\<key>. It is always used under HKEY_CURRENT_USER,
                    // for the activation code, the cached contract days and the SCDET and SCDPT
                    // values.
                    _licenseActivateRegKeyPath = "Software\\" + _programCompanyName + "\\" + _programName + "\\" + _appMajorAndMinorVersion + "\\" + _subProgramName + "\\" + _licenseInfoRegistryKeyName + "\\" + _productKey;
                    // With company "A", sub-program "S" and version "2.1", the lock name is
                    // "A.S2.1.License.Lock.<key>"; the sub-program name and version are joined
                    // with no separator. Because the key is part of both names, processes with
                    // different keys never wait on each other.
                    _licenseLockMutexName = _programCompanyName + "." + _subProgramName + _appMajorAndMinorVersion + ".License.Lock." + _productKey;
                    _licenseProcessMutexName = _programCompanyName + "." + _subProgramName + _appMajorAndMinorVersion + ".License.Process." + _productKey;
                }
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog(""));
        }

        /// <summary>
        /// サーバー接続障害進行時刻を読み込む
        /// </summary>
        /// <returns>サーバー接続障害進行時刻</returns>
        public DateTime ReadServerConnectionDisorderProgressTime()
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog(""));

            // The current time is returned when there is no key, when the value is missing, or
            // when it fails to parse. In GetServerConnectionDisorderUpMinutes that makes the
            // start-of-window check pass.
            DateTime progressTime = DateTime.Now;
            logger.DebugFormat("_isProductKey:{0} ", _isProductKey);
            if (_isProductKey)
            {
                // A null default, unlike the empty string used elsewhere, lets a missing value be
                // told apart from a stored one.
                string binaryStr = GetRegStringValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdProgressTimeRegValueName, null);
                logger.DebugFormat("binaryStr:{0} ", binaryStr);
                if (binaryStr != null)
                {
                    long binary = 0;
                    if (long.TryParse(binaryStr, out binary))
                    {
                        try
                        {
                            // FromBinary turns the long written by
                            // SaveServerConnectionDisorderNewProgressTime back into a DateTime,
                            // including its Kind. A value it rejects throws, and progressTime then
                            // stays at now.
                            progressTime = DateTime.FromBinary(binary);
                        }
                        catch (Exception ex)
                        {
                            AlriDex.Common.ExceptionUtilities.DebugException(ex);
                        }
                    }
                }
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog(""));

            return progressTime;
        }

        /// <summary>
        /// サーバー接続障害モードの新しい進行時刻を保存する
        /// </summary>
        public void SaveServerConnectionDisorderNewProgressTime()
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog(""));

            logger.DebugFormat("_isProductKey:{0} ", _isProductKey);
            if (_isProductKey)
            {
                // ToBinary yields a long that is stored as decimal text, so the value round-trips
                // through long.TryParse and FromBinary on the next read.
                string newProgressTimeBinaryStr = DateTime.Now.ToBinary().ToString();
                UpdateRegStringValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdProgressTimeRegValueName, newProgressTimeBinaryStr);
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog(""));
        }

        /// <summary>
        /// サーバー接続障害モードクリア値
        /// </summary>
        public void ClearServerConnectionDisorderValues()
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog(""));

            // The in-memory state is reset first. Deleting both registry values then makes the
            // next connection failure open a fresh twelve-hour window through
            // CreateServerConnectionDisorderEndTime.
            _isServerConnectionDisorderMode = false;
            _serverConnectionDisorderEndTime = DateTime.MinValue;
            _serverConnectionDisorderUpMinutes = 0;

            logger.DebugFormat("_isProductKey:{0} ", _isProductKey);
            if (_isProductKey)
            {
                DeleteRegValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdEndTimeRegValueName);
                DeleteRegValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdProgressTimeRegValueName);
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog(""));
        }

        /// <summary>
        /// サーバー接続障害経過分数を取得する
        /// </summary>
        /// <param name="progressTime">サーバー接続障害進行時刻</param>
        /// <param name="endTime">サーバー接続障害終了時刻</param>
        /// <returns>サーバー接続障害経過分数</returns>
        public int GetServerConnectionDisorderUpMinutes(DateTime progressTime, DateTime endTime)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("progressTime:{0} - endTime:{1}", progressTime, endTime));

            // The result is the number of minutes left until endTime, not the time already passed.
            // It starts at zero and changes only inside the window.
            TimeSpan upTime = TimeSpan.FromTicks((long)(0));
            DateTime now = DateTime.Now;
            // The window holds only while progressTime <= now <= endTime. If the clock is earlier
            // than the last saved progress time, or the deadline has passed, the result is 0 and
            // the caller grants no license.
            if (now.CompareTo(progressTime) >= 0 && now.CompareTo(endTime) <= 0)
            {
                upTime = endTime.Subtract(now);
            }
            // endTime minus now cannot go below zero inside the window, and the cap keeps the
            // result within the twelve-hour maximum even if a stored end time lies further ahead.
            if (upTime.TotalMinutes < 0)
            {
                logger.DebugFormat("upTime.TotalMinutes:{0} ", upTime.TotalMinutes);
                //誤差があるはずだが…
                upTime = TimeSpan.FromTicks((long)(0));
            }
            else if (upTime.TotalHours > _maxConnectionDisorderUpTime)
            {
                logger.DebugFormat("upTime.TotalHours:{0} ", upTime.TotalHours);
                logger.DebugFormat("_maxConnectionDisorderUpTime:{0} ", _maxConnectionDisorderUpTime);
                //誤差があるはずだが…
                upTime = TimeSpan.FromHours((double)(_maxConnectionDisorderUpTime));
            }
            // Rounding up means any part of a minute counts. With endTime 21:41:00 and now
            // 21:11:20, 29 min 40 s gives 30; only an exact zero gives 0. The largest result is
            // 720.
            int upMinutes = System.Convert.ToInt32(Math.Ceiling(upTime.TotalMinutes));

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("progressTime:{0} - endTime:{1}", progressTime, endTime));
            return upMinutes;
        }

        /// <summary>
        /// ライセンス認証を試みる
        /// </summary>
        public void TryActivate(ActivatePointTypes activatePointType)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("ActivatePointTypes:{0}", activatePointType));

            // All four result fields are reset, so a kind with no routine (None or 不明) ends up
            // unlicensed with cause Missing and no cause text.
            _isLicense = false;
            _contractRemainderDays = -1;

            _networkJustCauseType = NetworkLicense.ProductManage.JustCauseTypes.Missing;
            _networkJustCause = null;

            logger.DebugFormat("_licenseType:{0} ", _licenseType);
            // Only one routine runs. Each one sets _isLicense to true on success only, and on
            // failure it fills the cause fields that the ShowMessage methods display.
            if (_licenseType == LicenseTypes.USB)
            {
                TryActivateOfUSB(activatePointType);
            }
            else if (_licenseType == LicenseTypes.LicenseID)
            {
                TryActivateOfLicenseID(activatePointType);
            }
            else if (_licenseType == LicenseTypes.Online)
            {
                TryActivateOfOnline(activatePointType);
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("ActivatePointTypes:{0}", activatePointType));
        }

        /// <summary>
        /// ライセンス認証を解除する
        /// </summary>
        public void ReleaseLicense()
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog(""));

            logger.DebugFormat("_licenseType:{0} ", _licenseType);
            if (_licenseType == LicenseTypes.Online)
            {
                // The loop repeats the whole lock-check-release sequence only when the server
                // could not be reached and the user answers Yes in ShowMessageNonRelease.
                bool isReleaseRetry;
                do
                {
                    isReleaseRetry = false;
                    // When the lock is not obtained (no key, or the user cancelled the wait),
                    // isReleaseRetry stays false and the loop ends without contacting the server.
                    if (LockLicenseProcess())
                    {
                        bool isLastProcess = false;

                        // This process's own handle is closed first. Otherwise OpenExisting below
                        // would always find the named mutex, and this process could never count as
                        // the last one.
                        logger.DebugFormat("_licenseProcessMutex:{0} ", _licenseProcessMutex);
                        if (_licenseProcessMutex != null)
                        {
                            _licenseProcessMutex.Close();
                            _licenseProcessMutex.Dispose();
                            _licenseProcessMutex = null;
                        }

                        try
                        {
                            logger.DebugFormat("_licenseProcessMutexName:{0} ", _licenseProcessMutexName);
                            // OpenExisting throws when no process still has a handle to the named
                            // mutex. That exception is the only way isLastProcess becomes true.
                            Mutex aMutex = Mutex.OpenExisting(_licenseProcessMutexName);
                        }
                        catch (Exception ex)
                        {
                            AlriDex.Common.ExceptionUtilities.DebugException(ex);
                            isLastProcess = true;
                        }

                        logger.DebugFormat("_isProductKey:{0} ", _isProductKey);
                        logger.DebugFormat("_isLicense:{0} ", _isLicense);
                        logger.DebugFormat("isLastProcess:{0} ", isLastProcess);
                        // The server is contacted only by the last process with a valid key and a
                        // granted license, so other running instances keep the activation.
                        if (_isProductKey && _isLicense && isLastProcess)
                        {
                            logger.DebugFormat("_isServerConnectionDisorderMode:{0} ", _isServerConnectionDisorderMode);
                            // In grace mode the server is not called at all. Only the progress
                            // time is refreshed, which sets the earliest time at which the next
                            // start's window check can pass.
                            if (_isServerConnectionDisorderMode)
                            {
                                SaveServerConnectionDisorderNewProgressTime();
                            }
                            else
                            {
                                // The stored activation code identifies the activation being
                                // returned; an empty string is sent when none is stored.
                                string activateionCode = ReadActivateionCode();
                                Belnedex.NetworkLicense.ProductManageArgs aNetworkArgs = new NetworkLicense.ProductManageArgs(_serverRootDir, _productKey, _appNumberOfUniversal, _appVersion, "", "", _installCode, activateionCode);
                                aNetworkArgs.ProxyOption = _proxyOptionAgrs;
                                dynamic aNetworkLicence = new NetworkLicense.ProductManage();
                                // ProductManage is used through dynamic, so Release,
                                // JustCauseType, JustCause and DaysLeftOfContract are resolved at
                                // run time, and a missing member throws at this point.
                                aNetworkLicence.Release(aNetworkArgs);
                                _networkJustCauseType = aNetworkLicence.JustCauseType;
                                _networkJustCause = aNetworkLicence.JustCause;

                                logger.DebugFormat("_networkJustCauseType：{0}", _networkJustCauseType);
                                //接続障害の場合は何もしない
                                if (_networkJustCauseType != Belnedex.NetworkLicense.ProductManage.JustCauseTypes.ConstructionError && _networkJustCauseType != Belnedex.NetworkLicense.ProductManage.JustCauseTypes.ServerConnectionDisorder)
                                {
                                    // Any outcome other than the two connection errors counts as a
                                    // completed release: the remaining days are cached and the
                                    // stored activation code and grace values are cleared.
                                    _contractRemainderDays = aNetworkLicence.DaysLeftOfContract;

                                    // An empty string makes SaveActivateionCode delete the
                                    // registry value instead of writing it.
                                    SaveActivateionCode("");
                                    SaveContractRemainderDays(_contractRemainderDays);
                                    ClearServerConnectionDisorderValues();
                                }
                                else
                                {
                                    // ConstructionError or ServerConnectionDisorder leaves the
                                    // stored activation code in place and asks the user whether to
                                    // try again.
                                    isReleaseRetry = true;
                                }
                            }
                        }
                        UnlockLicenseProcess();
                    }
                    logger.DebugFormat("isReleaseRetry:{0} ", isReleaseRetry);
                } while (isReleaseRetry && ShowMessageNonRelease());

                // The lock mutex is kept for the life of the process by the lock helpers. It is
                // closed here, after the loop, so that it outlives every retry.
                logger.DebugFormat("_licenseLockMutex:{0} ", _licenseLockMutex);
                if (_licenseLockMutex != null)
                {
                    _licenseLockMutex.Close();
                    _licenseLockMutex.Dispose();
                    _licenseLockMutex = null;
                }
                // The flag is cleared even when the user chose not to retry, so this instance no
                // longer reports a license.
                _isLicense = false;
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog(""));
        }

        /// <summary>
        /// オンライン認証状態を更新する（スプラッシュ表示時用）
        /// </summary>
        public void RefreshOnlineStatus()
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog(""));

            // Only the online kind is refreshed. For other kinds the result fields from the last
            // TryActivate stay as they are.
            if (_licenseType == LicenseTypes.Online)
            {
                _isLicense = false;
                _contractRemainderDays = -1;

                _networkJustCauseType = NetworkLicense.ProductManage.JustCauseTypes.Missing;
                _networkJustCause = null;

                // The key check comes first, so LockLicenseProcess, and any Retry/Cancel prompt it
                // shows, runs only with a valid key.
                if (_isProductKey && LockLicenseProcess())
                {
                    string activateionCode = ReadActivateionCode();
                    Belnedex.NetworkLicense.ProductManageArgs aNetworkArgs = new NetworkLicense.ProductManageArgs(_serverRootDir, _productKey, _appNumberOfUniversal, _appVersion, "", "", _installCode, activateionCode);
                    aNetworkArgs.ProxyOption = _proxyOptionAgrs;
                    dynamic aNetworkLicence = new NetworkLicense.ProductManage();
                    // GetStatus is called with 0, the same flag TryActivateOfOnline passes for
                    // activation points other than 起動時.
                    aNetworkLicence.GetStatus(aNetworkArgs, 0);
                    _networkJustCauseType = aNetworkLicence.JustCauseType;
                    _networkJustCause = aNetworkLicence.JustCause;

                    logger.DebugFormat("_networkJustCauseType：{0}", _networkJustCauseType);
                    //接続障害の場合は何もしない
                    if (_networkJustCauseType != Belnedex.NetworkLicense.ProductManage.JustCauseTypes.ConstructionError && _networkJustCauseType != Belnedex.NetworkLicense.ProductManage.JustCauseTypes.ServerConnectionDisorder)
                    {
                        // Here any outcome other than the two connection errors marks the license
                        // as granted, without checking IsActivate. Grace mode and the stored
                        // activation code are not changed.
                        _isLicense = true;
                        _contractRemainderDays = aNetworkLicence.DaysLeftOfContract;
                        SaveContractRemainderDays(_contractRemainderDays);
                    }

                    // Each successful LockLicenseProcess is paired with one UnlockLicenseProcess;
                    // the process mutex stays open afterwards.
                    UnlockLicenseProcess();
                }
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog(""));
        }

        /// <summary>
        /// 非認証時メッセージ表示
        /// </summary>
        public void ShowMessageNonActivate()
        {
            string msg = "";
            msg += AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_認証失敗);
            // The cause text is added only when the last attempt set one. After a connection-error
            // result, for example, it holds the library's JustCause text.
            if (_networkJustCause != null)
            {
                msg += AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_原因);
                msg += _networkJustCause;
            }
            messageBoxShow(msg, _programName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        /// <summary>
        /// 非認証時メッセージ(保存後)
        /// </summary>
        public void ShowMessageNonActivateAfterSave()
        {
            string msg = AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_保存完了後_認証失敗);
            if (_networkJustCause != null)
            {
                msg += AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_原因);
                msg += _networkJustCause;
            }
            messageBoxShow(msg, _programName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        /// <summary>
        /// 非認証解除時メッセージ処理
        /// </summary>
        public bool ShowMessageNonRelease()
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog(""));

            string msg = AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_認証解除_失敗);
            if (_networkJustCause != null)
            {
                msg += AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_原因);
                msg += _networkJustCause;
            }

            // The answer means retry only for Yes. Any other dialog result returns false and ends
            // ReleaseLicense's loop.
            bool isRetry = true;
            if (messageBoxShow(msg, _programName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            {
                isRetry = false;
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog(""));

            return isRetry;
        }

        /// <summary>
        /// サーバー接続回復時のメッセージ表示
        /// </summary>
        public void ShowMessageConnectionRecoveryActivate()
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog(""));

            string msg = AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_認証サーバー復旧_認証完了);
            messageBoxShow(msg, _programName, MessageBoxButtons.OK, MessageBoxIcon.Information);

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog(""));
        }

        /// <summary>
        /// 契約期限仮認証のメッセージ処理
        /// </summary>
        public void ShowMessageConnectionDisorderStarting()
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog(""));

            string msg = AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_認証サーバー障害_仮認証);
            messageBoxShow(msg, _programName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog(""));
        }

        /// <summary>
        /// ライセンスの種類テキストを取得
        /// </summary>
        /// <returns>ライセンスの種類テキスト</returns>
        public string GetLicenseTypeText()
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog(""));

            // The "unknown" text is the fallback for None and 不明, which no case handles.
            string text = AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_種類_不明);
            switch (LicenseType)
            {
                case LicenseTypes.Online:
                    text = AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_種類_オンライン);
                    break;
                case LicenseTypes.USB:
                    text = AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_種類_USB);
                    // The in-company suffix appears only while a USB license object is kept and
                    // its ProductID equals the in-company application number.
                    if (_classicLicense != null && _classicLicense.ProductID == _appNumberOfInCompany)
                    {
                        text += AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_種類_社内版);
                    }
                    break;
                case LicenseTypes.LicenseID:
                    text = AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_種類_ライセンスID);
                    break;
                default:
                    break;
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog(""));

            return text;
        }

        /// <summary>
        /// ライセンスの状態テキストを取得
        /// </summary>
        /// <returns>ライセンスの状態テキスト</returns>
        public string GetLicenseStatusText()
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog(""));

            // The "invalid" text remains whenever IsLicense is false, whatever the kind.
            string text = AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_無効);
            switch (LicenseType)
            {
                case LicenseTypes.Online:
                    if (IsLicense)
                    {
                        // In grace mode the online license is shown as valid with the provisional
                        // wording, not the plain valid text.
                        if (IsServerConnectionDisorderMode)
                        {
                            text = AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_有効_仮認証);
                        }
                        else
                        {
                            text = AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_有効);
                        }
                    }
                    break;
                case LicenseTypes.USB:
                    if (IsLicense && _classicLicense != null)
                    {
                        // The kept license object exists only after a successful USB or ID
                        // activation, so the null check also covers a released or failed state.
                        LicenseState licenseState = _classicLicense.GetLicenseState();
                        text = AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_有効);
                        // The start–end period is appended only for time-limited licenses, with
                        // both dates formatted by the same message-defined pattern.
                        if (!licenseState.LimitNothing)
                        {
                            text += AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_期間, new string[] { licenseState.StartDate.ToString(AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_期間_形式)), licenseState.EndDate.ToString(AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_期間_形式)) });
                        }
                    }
                    break;
                case LicenseTypes.LicenseID:
                    if (IsLicense && _classicLicense != null)
                    {
                        LicenseState licenseState = _classicLicense.GetLicenseState();
                        text = AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_有効);
                        if (!licenseState.LimitNothing)
                        {
                            text += AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_期間, new string[] { licenseState.StartDate.ToString(AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_期間_形式)), licenseState.EndDate.ToString(AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_期間_形式)) });
                        }
                    }
                    break;
                default:
                    // None and 不明 can only show as valid if IsLicense was set by another path,
                    // because TryActivate never grants these kinds.
                    if (IsLicense)
                    {
                        text = AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_有効);
                    }
                    break;
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog(""));

            return text;
        }
        #endregion

        #region 小物メソッド（ロックはプロセス中継続）……
        /// <summary>
        /// ライセンスプロセスをロックする
        /// </summary>
        /// <returns>処理結果（TRUE：正常終了 FALSE：異常終了）</returns>
        private bool LockLicenseProcess()
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog(""));

            // The method returns true only when this process owns the lock mutex. Every caller
            // must then call UnlockLicenseProcess.
            bool aflagRet = false;
            if (_isProductKey)
            {
                // The mutex is created once and then reused for later locks. If creation throws,
                // it stays null and the method returns false without prompting.
                if (_licenseLockMutex == null)
                {
                    try
                    {
                        // initiallyOwned is false, so ownership is gained only through WaitOne
                        // below. Several processes can open the same name.
                        _licenseLockMutex = new Mutex(false, _licenseLockMutexName);
                    }
                    catch (Exception ex)
                    {
                        AlriDex.Common.ExceptionUtilities.DebugException(ex);
                    }
                }

                if (_licenseLockMutex != null)
                {
                    do
                    {
                        // Each wait lasts 30 seconds (30 * 1000 ms). On a timeout the user is
                        // asked Retry or Cancel: Retry waits another 30 seconds, and Cancel leaves
                        // aflagRet false.
                        if (_licenseLockMutex.WaitOne((int)(30 * 1000)))
                        {
                            aflagRet = true;
                            break;
                        }
                    } while (messageBoxShow(AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_他プロセス_認証中), _programName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) != DialogResult.Cancel);
                }
            }

            // The process mutex is created once, after the first successful lock, and is never
            // waited on. Its open handle only marks this process as a user of the key for
            // ReleaseLicense's last-process check.
            if (aflagRet && _licenseProcessMutex == null)
            {
                _licenseProcessMutex = new Mutex(false, _licenseProcessMutexName);
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog(""));

            return aflagRet;
        }

        /// <summary>
        /// ライセンスプロセスのロックを解除する
        /// </summary>
        private void UnlockLicenseProcess()
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog(""));

            if (_isProductKey)
            {
                if (_licenseLockMutex != null)
                {
                    // ReleaseMutex gives up ownership taken by WaitOne, and it must run on the
                    // thread that took it. The handle itself stays open.
                    _licenseLockMutex.ReleaseMutex();
                }
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog(""));
        }

        /// <summary>
        /// 認証コードを取得する
        /// </summary>
        /// <returns>認証コード（デフォルト空文字列）</returns>
        private string ReadActivateionCode()
        {
            // The empty-string default is sent to the server as the activation code when nothing
            // is stored.
            string activateionCode = "";

            if (_isProductKey)
            {
                activateionCode = GetRegStringValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _activateionCodeRegValueName, "");
            }

            return activateionCode;
        }

        /// <summary>
        /// 認証コードを保存する
        /// </summary>
        /// <param name="activateionCode">認証コード</param>
        private void SaveActivateionCode(string activateionCode)
        {
            if (_isProductKey)
            {
                // An empty code removes the value, so a later read falls back to "" instead of
                // returning a stale code.
                if (activateionCode.Length == 0)
                {
                    DeleteRegValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _activateionCodeRegValueName);
                }
                else
                {
                    UpdateRegStringValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _activateionCodeRegValueName, activateionCode);
                }
            }
        }

        /// <summary>
        /// 契約残日数を取得する
        /// </summary>
        /// <returns>契約残日数</returns>
        private int ReadContractRemainderDays()
        {
            // A missing value reads as 0, not -1, so a subscription with no cached day count is
            // not treated as expired by TryActivateOfOnline.
            int contractRemainderDays = 0;
            if (_isProductKey)
            {
                contractRemainderDays = GetRegIntegerValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _contractRemainderDaysRegValueName, 0);
            }
            return contractRemainderDays;
        }

        /// <summary>
        /// 契約残日数を保存する
        /// </summary>
        /// <param name="contractRemainderDays">契約残日数</param>
        private void SaveContractRemainderDays(int contractRemainderDays)
        {
            if (_isProductKey)
            {
                // An int argument is written as a registry DWORD, which is the type
                // GetRegIntegerValue's cast expects.
                UpdateRegIntegerValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _contractRemainderDaysRegValueName, contractRemainderDays);
            }
        }

        /// <summary>
        /// サーバー接続障害終了時刻を作成する
        /// </summary>
        /// <returns>サーバー接続障害終了時刻</returns>
        private DateTime CreateServerConnectionDisorderEndTime()
        {
            // The current time is also the result when there is no key, or when the stored value
            // fails to parse. The later window check then sees a deadline that has already passed
            // and grants 0 minutes.
            DateTime now = DateTime.Now;
            DateTime endTime = now;
            if (_isProductKey)
            {
                string endTimeBinaryStr = GetRegStringValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdEndTimeRegValueName, null);
                // The first failure of a window fixes the deadline and saves it. Later starts
                // reuse it, so restarting the program does not extend the twelve hours.
                if (endTimeBinaryStr == null)
                {
                    // Seconds are dropped before twelve hours are added. At 09:41:37 the deadline
                    // becomes 21:41:00.
                    endTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
                    endTime = endTime.AddHours(_maxConnectionDisorderUpTime);
                    endTimeBinaryStr = endTime.ToBinary().ToString();
                    UpdateRegStringValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdEndTimeRegValueName, endTimeBinaryStr);
                    // The old progress time is deleted so it cannot bar the new window: a missing
                    // value reads back as now.
                    DeleteRegValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdProgressTimeRegValueName);
                }
                else
                {
                    // The stored text is the decimal form of DateTime.ToBinary; TryParse failure
                    // and a FromBinary exception both leave endTime at now.
                    long binray = 0;
                    if (long.TryParse(endTimeBinaryStr, out binray))
                    {
                        try
                        {
                            endTime = DateTime.FromBinary(binray);
                        }
                        catch (Exception ex)
                        {
                            AlriDex.Common.ExceptionUtilities.DebugException(ex);
                        }
                    }
                }
            }
            return endTime;
        }

        /// <summary>
        /// USBライセンス認証を試みる
        /// </summary>
        private void TryActivateOfUSB(ActivatePointTypes activatePointType)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("ActivatePointTypes:{0}", activatePointType));

            // Any license object from an earlier attempt is disposed first, so only the result of
            // this attempt is kept.
            if(_classicLicense != null)
            {
                 _classicLicense.Dispose();
                 _classicLicense = null;
            }
            string atMessage = null;
            // TryActivate has just set _isLicense to false, so this first attempt, which uses the
            // in-company application number, always runs.
            if (!_isLicense)
            {
                _classicLicense = new Belnedex.LicenseObjects.License(_programCompanyName, _programName, _appMajorAndMinorVersion, _licenseInfoRegistryKeyName, _installFolderRegValueName, _appNumberOfInCompany, _productKeyFirstBlockName, LicenseModes.License);
                LicenseState licenseState = _classicLicense.GetLicenseState();
                logger.DebugFormat("atLicenseState.Status：{0}", licenseState.Status);
                // OK grants the license and computes the days. Expired gives no message of its
                // own. Any other status takes the license object's message as the cause.
                switch (licenseState.Status)
                {
                    case LicenseStatus.OK:
                        _isLicense = true;
                        _contractRemainderDays = GetContractRemainderDays(_classicLicense);
                        break;
                    case LicenseStatus.Expired:
                        break;
                    default:
                        atMessage = _classicLicense.GetLicenseMessage();
                        break;
                }
                // A failed object is disposed at once, so _classicLicense is non-null only for the
                // attempt that succeeded.
                if(!_isLicense)
                {
                    _classicLicense.Dispose();
                    _classicLicense = null;
                }
            }
            // The universal application number is tried only when the in-company attempt failed.
            // Its message, if any, replaces the first one.
            if (!_isLicense)
            {
                _classicLicense = new Belnedex.LicenseObjects.License(_programCompanyName, _programName, _appMajorAndMinorVersion, _licenseInfoRegistryKeyName, _installFolderRegValueName, _appNumberOfUniversal, _productKeyFirstBlockName, LicenseModes.License);
                LicenseState licenseState = _classicLicense.GetLicenseState();
                logger.DebugFormat("atLicenseState.Status：{0}", licenseState.Status);
                switch (licenseState.Status)
                {
                    case LicenseStatus.OK:
                        _isLicense = true;
                        _contractRemainderDays = GetContractRemainderDays(_classicLicense);
                        break;
                    case LicenseStatus.Expired:
                        break;
                    default:
                        atMessage = _classicLicense.GetLicenseMessage();
                        break;
                }
                if (!_isLicense)
                {
                    _classicLicense.Dispose();
                    _classicLicense = null;
                }
            }
            // After both attempts fail, the cause type is always LicenseMismatching. The text is a
            // license message if either attempt gave one, otherwise the generic USB failure text;
            // an Expired result alone leads to the generic text.
            if (!_isLicense)
            {
                _networkJustCauseType = NetworkLicense.ProductManage.JustCauseTypes.LicenseMismatching;
                logger.DebugFormat("_networkJustCauseType：{0}", _networkJustCauseType);
                if (atMessage != null)
                {
                    _networkJustCause = atMessage;
                }
                else
                {
                    _networkJustCause = AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_USB_認識失敗);
                }
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("ActivatePointTypes:{0}", activatePointType));
        }

        /// <summary>
        /// ライセンスID認証を試みる
        /// </summary>
        private void TryActivateOfLicenseID(ActivatePointTypes activatePointType)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("ActivatePointTypes:{0}", activatePointType));

            if(_classicLicense != null)
            {
                _classicLicense.Dispose();
                _classicLicense = null;
            }
            // ID mode always uses the universal application number. There is no in-company
            // attempt, unlike the USB routine.
            _classicLicense = new Belnedex.LicenseObjects.License(_programCompanyName, _programName, _appMajorAndMinorVersion, _licenseInfoRegistryKeyName, _installFolderRegValueName, _appNumberOfUniversal, _productKeyFirstBlockName, LicenseModes.ID);
            // The wizard is shown only at the 起動時 activation point and only when the object
            // reports no license. At other points a missing license simply fails.
            if (!_classicLicense.IsLicense() && activatePointType == ActivatePointTypes.起動時)
            {
                LicenseWizard licenseWizard = new LicenseWizard(_classicLicense);
                // The title is prefixed with the product key read by LoadData, which may be empty
                // for this license kind.
                licenseWizard.Text = ProductKey + " - " + licenseWizard.Text;
                licenseWizard.ShowDialog();
            }
            // The state is read after the wizard closes, so a license entered in the wizard is
            // seen by this same attempt.
            LicenseState licenseState = _classicLicense.GetLicenseState();
            string atMessage = null;
            logger.DebugFormat("atLicenseState.Status：{0}", licenseState.Status);
            switch (licenseState.Status)
            {
                case LicenseStatus.OK:
                    _isLicense = true;
                    _contractRemainderDays = GetContractRemainderDays(_classicLicense);
                    break;
                case LicenseStatus.Expired:
                    break;
                default:
                    atMessage = _classicLicense.GetLicenseMessage();
                    break;
            }
            // An object that failed is disposed and cleared, so GetLicenseStatusText falls back to
            // the invalid text.
            if (!_isLicense)
            {
                _classicLicense.Dispose();
                _classicLicense = null;
            }
            if (!_isLicense)
            {
                _networkJustCauseType = NetworkLicense.ProductManage.JustCauseTypes.LicenseMismatching;
                logger.DebugFormat("_networkJustCauseType：{0}", _networkJustCauseType);
                if (atMessage != null)
                {
                    _networkJustCause = atMessage;
                }
                else
                {
                    _networkJustCause = AlriDex.Common.StringUtilities.GetMessage(AlriDex.Common.CommonParams.ライセンス_ライセンスID_認識失敗);
                }
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("ActivatePointTypes:{0}", activatePointType));
        }

        /// <summary>
        /// オンライン認証を試みる
        /// </summary>
        private void TryActivateOfOnline(ActivatePointTypes activatePointType)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("ActivatePointTypes:{0}", activatePointType));

            // Nothing happens without a valid key or the lock. In that case _isLicense stays false
            // and the cause stays Missing with no text.
            if (_isProductKey && LockLicenseProcess())
            {
                // The stored code, or "" when none is stored, is sent with the request. It is
                // compared below with the code the server returns.
                string activateionCode = ReadActivateionCode();
                Belnedex.NetworkLicense.ProductManageArgs aNetworkArgs = new NetworkLicense.ProductManageArgs(_serverRootDir, _productKey, _appNumberOfUniversal, _appVersion, "", "", _installCode, activateionCode);
                aNetworkArgs.ProxyOption = _proxyOptionAgrs;
                dynamic aNetworkLicence = new NetworkLicense.ProductManage();
                // At 起動時 the service gets 1, at every other activation point 0.
                aNetworkLicence.TryActivate(aNetworkArgs, (activatePointType == ActivatePointTypes.起動時) ? (1) : (0));
                _networkJustCauseType = aNetworkLicence.JustCauseType;
                _networkJustCause = aNetworkLicence.JustCause;

                logger.DebugFormat("_networkJustCauseType：{0}", _networkJustCauseType);
                //接続障害の場合は無視する。
                if (_networkJustCauseType != Belnedex.NetworkLicense.ProductManage.JustCauseTypes.ConstructionError && _networkJustCauseType != Belnedex.NetworkLicense.ProductManage.JustCauseTypes.ServerConnectionDisorder)
                {
                    // A reachable server ends any grace mode: the day count is cached and the
                    // grace values are cleared even when activation is refused.
                    _contractRemainderDays = aNetworkLicence.DaysLeftOfContract;

                    SaveContractRemainderDays(_contractRemainderDays);
                    ClearServerConnectionDisorderValues();

                    logger.DebugFormat("proManage.IsActivate：{0}", aNetworkLicence.IsActivate);
                    // The license is granted only when the server reports the key as activated,
                    // not merely because it answered.
                    if (aNetworkLicence.IsActivate)
                    {
                        _isLicense = true;
                        // ActivateCode on the args object is compared after the call, and the code
                        // is written only when the service changed it, which avoids a needless
                        // registry write.
                        if (activateionCode != aNetworkArgs.ActivateCode)
                        {
                            SaveActivateionCode(aNetworkArgs.ActivateCode);
                        }
                    }
                }
                else
                {
                    logger.DebugFormat("IsTrialUser：{0}", IsTrialUser);
                    // Trial users get neither the expiry check nor the grace window, so a
                    // connection error always leaves them unlicensed.
                    if (!IsTrialUser)
                    {
                        // The cached day count from the last server answer (0 if none is stored)
                        // replaces the -1 set by TryActivate.
                        _contractRemainderDays = ReadContractRemainderDays();

                        logger.DebugFormat("_contractType：{0}", _contractType);
                        logger.DebugFormat("_contractRemainderDays：{0}", _contractRemainderDays);
                        // For a subscription, a cached count below zero is reported as an expired
                        // contract, even when the real error was a connection failure. Under the
                        // maintenance contract this check is skipped.
                        if (_contractType == ContractTypes.サブスクリプション契約 && _contractRemainderDays < 0)
                        {
                            _networkJustCauseType = NetworkLicense.ProductManage.JustCauseTypes.ExpireOfLicenseContract;
                            _networkJustCause = NetworkLicense.ProductManage.GetErrorMessage(_networkJustCauseType);
                        }
                        else if (_networkJustCauseType == Belnedex.NetworkLicense.ProductManage.JustCauseTypes.ServerConnectionDisorder)
                        {
                            logger.DebugFormat("_isServerConnectionDisorderMode：{0}", _isServerConnectionDisorderMode);
                            // The end time is created once per process.
                            // CreateServerConnectionDisorderEndTime reuses a deadline already
                            // stored from an earlier start.
                            if (!_isServerConnectionDisorderMode)
                            {
                                _serverConnectionDisorderEndTime = CreateServerConnectionDisorderEndTime();
                                _isServerConnectionDisorderMode = true;
                            }
                            // The previous progress time is read before the new one is saved, so
                            // the window check compares against the last recorded visit, not this
                            // one.
                            DateTime progressTime = ReadServerConnectionDisorderProgressTime();
                            SaveServerConnectionDisorderNewProgressTime();
                            // With the deadline 21:41:00 and now 21:11:20, this gives 30 minutes
                            // and the license is granted. After 21:41:00, or with the clock turned
                            // back before the last progress time, it gives 0.
                            _serverConnectionDisorderUpMinutes = GetServerConnectionDisorderUpMinutes(progressTime, _serverConnectionDisorderEndTime);
                            logger.DebugFormat("_serverConnectionDisorderUpMinutes：{0}", _serverConnectionDisorderUpMinutes);
                            if (_serverConnectionDisorderUpMinutes > 0)
                            {
                                _isLicense = true;
                            }
                        }
                    }
                }
                // The lock is released on every path inside the locked block, success or failure.
                UnlockLicenseProcess();
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("ActivatePointTypes:{0}", activatePointType));
        }

        /// <summary>
        /// 契約残日数を取得する
        /// </summary>
        /// <param name="classicLicense">クラシックライセンスオブジェクト</param>
        /// <returns>契約残日数</returns>
        private int GetContractRemainderDays(Belnedex.LicenseObjects.License classicLicense)
        {
            // 365 days is reported for a license with no time limit.
            int contractRemainderDays = 365;
            LicenseState licenseState = classicLicense.GetLicenseState();
            if (!licenseState.LimitNothing)
            {
                try
                {
                    // Whole days from today to EndDate: with an end date 10 days ahead this gives
                    // 10, and with an end date already past it gives a negative number. An
                    // exception leaves 365.
                    contractRemainderDays = licenseState.EndDate.Subtract(DateTime.Today).Days;
                }
                catch(Exception ex)
                {
                    AlriDex.Common.ExceptionUtilities.DebugException(ex);
                }
            }
            return contractRemainderDays;
        }

        #region レジストリ＜文字列＞……
        /// <summary>
        /// レジストリ値を取得する
        /// </summary>
        /// <param name="parentKey">親キー</param>
        /// <param name="keyPath">キーパス</param>
        /// <param name="valueName">値名</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <returns>値</returns>
        private string GetRegStringValue(RegistryKey parentKey, string keyPath, string valueName, string defaultValue)
        {
            // A missing key or value returns the default. A value of another registry type fails
            // the cast in GetRegValue and also returns the default.
            return GetRegValue<String>(parentKey, keyPath, valueName, defaultValue);
        }
        #endregion

        #region レジストリ＜整数＞……
        /// <summary>
        /// レジストリ値を取得する
        /// </summary>
        /// <param name="parentKey">親キー</param>
        /// <param name="keyPath">キーパス</param>
        /// <param name="valueName">値名</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <returns>値</returns>
        private int GetRegIntegerValue(RegistryKey parentKey, string keyPath, string valueName, int defaultValue)
        {
            // Only a value stored as a DWORD casts to Int32. A numeric string stored under the
            // same name returns the default instead.
            return GetRegValue<Int32>(parentKey, keyPath, valueName, defaultValue);
        }
        #endregion

        #region レジストリ＜共通＞……
        /// <summary>
        /// レジストリ値を取得する
        /// </summary>
        /// <typeparam name="T">値のデータ型</typeparam>
        /// <param name="parentKey">親キー</param>
        /// <param name="keyPath">キーパス</param>
        /// <param name="valueName">値名</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <returns>値</returns>
        private T GetRegValue<T>(RegistryKey parentKey, string keyPath, string valueName, T defaultValue)
        {
            // The default is returned when the key is missing, the value is missing, the cast
            // fails or the key cannot be opened.
            T value = defaultValue;
            RegistryKey regKey = null;

            try
            {
                // The key is opened read-only; OpenSubKey returns null rather than throwing when
                // the key does not exist.
                regKey = parentKey.OpenSubKey(keyPath, false);
                if (regKey != null)
                {
                    // GetValue returns defaultValue for a missing name. When the stored type
                    // differs from T, the cast throws, the catch handles it, and value keeps the
                    // default.
                    value = (T)regKey.GetValue(valueName, defaultValue);
                }
            }
            catch (Exception ex)
            {
                AlriDex.Common.ExceptionUtilities.DebugException(ex);
            }

            // The key is closed on every path, including after a caught exception.
            if (regKey != null)
            {
                regKey.Close();
            }

            return value;
        }
        #endregion

        #region レジストリ＜更新＞……
        /// <summary>
        /// レジストリ値を更新する
        /// </summary>
        /// <param name="parentKey">親キー</param>
        /// <param name="keyPath">キーパス</param>
        /// <param name="valueName">値名</param>
        /// <param name="defaultValue">デフォルト値</param>
        private void UpdateRegStringValue(RegistryKey parentKey, string keyPath, string valueName, string defaultValue)
        {
            // The argument named defaultValue is the value written, not a fallback.
            UpdateRegValue<String>(parentKey, keyPath, valueName, defaultValue);
        }
        private void UpdateRegIntegerValue(RegistryKey parentKey, string keyPath, string valueName, int defaultValue)
        {
            UpdateRegValue<Int32>(parentKey, keyPath, valueName, defaultValue);
        }
        /// <summary>
        /// Writes create any missing keys along the path. Failures are only logged, so callers
        /// cannot tell whether a write succeeded.
        /// </summary>
        private void UpdateRegValue<T>(RegistryKey parentKey, string keyPath, string valueName, T defaultValue)
        {
            RegistryKey regKey = null;

            try
            {
                // CreateSubKey opens the key for writing if it exists, or creates it and any
                // missing parent keys.
                regKey = parentKey.CreateSubKey(keyPath);
                if (regKey != null)
                {
                    // A string is written as a registry string value and an int as a DWORD,
                    // matching what the two read helpers cast to.
                    regKey.SetValue(valueName, defaultValue);
                }
            }
            catch (Exception ex)
            {
                AlriDex.Common.ExceptionUtilities.DebugException(ex);
            }

            if (regKey != null)
            {
                regKey.Close();
            }
        }
        #endregion

        #region レジストリ＜削除＞……
        /// <summary>
        /// レジストリ値を削除する
        /// </summary>
        /// <param name="parentKey">親キー</param>
        /// <param name="keyPath">キーパス</param>
        /// <param name="valueName">値名</param>
        private void DeleteRegValue(RegistryKey parentKey, string keyPath, string valueName)
        {
            RegistryKey regKey = null;

            try
            {
                // The key is opened writable, as DeleteValue requires. A missing key returns null
                // and nothing is deleted.
                regKey = parentKey.OpenSubKey(keyPath, true);
                if (regKey != null)
                {
                    // With throwOnMissingValue set to false, deleting a value that is already gone
                    // is not an error, so the clear methods can run more than once.
                    regKey.DeleteValue(valueName, false);
                }
            }
            catch (Exception ex)
            {
                AlriDex.Common.ExceptionUtilities.DebugException(ex);
            }
            finally
            {
                if (regKey != null)
                {
                    regKey.Close();
                }
            }
        }
        #endregion

        #region メッセージボックス表示……
        /// <summary>
        /// メッセージボックス表示
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="title"></param>
        /// <param name="button"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        private DialogResult messageBoxShow(string msg, string title,
            MessageBoxButtons button = MessageBoxButtons.OK,
            MessageBoxIcon image = MessageBoxIcon.Asterisk)
        {
            // The title and text are logged before the dialog opens. The dialog is modal and
            // returns the button pressed, which the retry loops test.
            logger.InfoFormat("Title：{0}\r\n{1}", title, msg);
            return MessageBox.Show(msg, title, button, image);
        }
        #endregion
        #endregion
        #region フィールド……
        /// <summary>
        /// ロガー
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Dispose済みフラグ
        /// </summary>
        private bool isDisposed = false;
        #endregion
        #region 列挙型…
        /// <summary>
        /// ライセンス認証ポイント区分
        /// </summary>
        public enum ActivatePointTypes
        {
            /// <summary>
            /// 起動時 is the only point at which the ID wizard is shown, and the only one sent to the
            /// online service as 1.
            /// </summary>
            起動時,
            保存後,
            ReadOnly,
        }
        /// <summary>
        /// 契約タイプ区分
        /// </summary>
        public enum ContractTypes
        {
            メンテナンス契約,
            /// <summary>
            /// Under サブスクリプション契約, a cached negative day count blocks use while the server cannot be
            /// reached.
            /// </summary>
            サブスクリプション契約,
        }
        /// <summary>
        /// ライセンスの種別
        /// </summary>
        public enum LicenseTypes
        {
           /// <summary>
           /// None is the zero value, so a failed parse in LoadData leaves this kind, and
           /// TryActivate then does nothing.
           /// </summary>
           None,
           Online,
           /// <summary>
           /// クラウド shares Online's value, so the switch statements treat the two names as one kind.
           /// </summary>
           クラウド = Online,
           USB,
           LicenseID,
           不明,
        }
        #endregion
    }
}
