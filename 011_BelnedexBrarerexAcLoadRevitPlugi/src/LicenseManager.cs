/*
 * Decides whether the running plugin is licensed, using one of three mechanisms chosen by a
 * license type read from the local-machine registry. USB keys and license IDs are checked through
 * the License object; online licenses are checked through ProductManage. The expected order of
 * calls is: construction, then LoadData, then TryActivate at startup or after a save.
 * RefreshOnlineStatus rechecks later, and ReleaseLicense runs before shutdown. Online work is
 * serialized across processes by a named mutex per product key, and a second named mutex tells the
 * releasing process whether others still use that key. Per-user registry values keep the
 * activation code, remaining contract days and a limited grace window for when the server cannot
 * be reached.
 */
using Belnedex.LicenseObjects;
using Belnedex.NetworkLicense;
using AlriDex.Common;
using log4net;
using Microsoft.Win32;
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using static Belnedex.NetworkLicense.ProductManage;
using static Belnedex.NetworkLicense.ProductManageArgs;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core
{

    /// <summary>
    /// Instance state is filled in stages. The constructor stores product settings and builds the
    /// local-machine path. LoadData fills the license type, user data, product key and proxy
    /// settings, plus the per-user key path and mutex names for online keys. Each activation
    /// attempt resets, then sets, _isLicense, _contractRemainderDays and the failure cause that the
    /// message methods show. _contractRemainderDays stays -1 when an attempt obtains no value. The
    /// two trial number ranges are inclusive and do not overlap. _maxConnectionDisorderUpTime is
    /// used both as the grace window length in hours and as the cap on minutes left.
    /// </summary>
    public class LicenseManager : IDisposable
    {

        #region << 定数 >>
        /// <summary>
        /// 体験版最小ユーザー番号
        /// </summary>
        static private int _trialUserNumberStart = 200000;

        /// <summary>
        /// 体験版最大ユーザー番号
        /// </summary>
        static private int _trialUserNumberEnd = 299999;

        /// <summary>
        /// 無期限体験版最小ユーザー番号
        /// </summary>
        static private int _noLimitTrialUserNumberStart = 300000;

        /// <summary>
        /// 無期限体験版最大ユーザー番号
        /// </summary>
        static private int _noLimitTrialUserNumberEnd = 399999;

        /// <summary>
        /// ライセンス情報のレジストリキー名
        /// </summary>
        private const string _licenseInfoRegistryKeyName = "License";

        /// <summary>
        /// 認証コード情報のレジストリ値名
        /// </summary>
        private const string _activateionCodeRegValueName = "ActivateionCode";

        /// <summary>
        /// 契約残日数情報のレジストリ値名
        /// </summary>
        private const string _contractRemainderDaysRegValueName = "ContractRemainderDays";

        /// <summary>
        /// 認証終了時間情報のレジストリ値名
        /// </summary>
        private const string _scdEndTimeRegValueName = "SCDET";

        /// <summary>
        /// 認証進行時間情報のレジストリ値名
        /// </summary>
        private const string _scdProgressTimeRegValueName = "SCDPT";

        /// <summary>
        /// 認証サーバー通信失敗で繰り上げで毎回プログレス時間を更新しても上限が12時間になるための、繰り上げ後の上限値
        /// </summary>
        private const int _maxConnectionDisorderUpTime = 12;

        #endregion

        #region << クラスプライベート変数 >>
        /// <summary>
        /// ロガー
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 認証リトライ状態
        /// </summary>
        private bool _isLicense = false;

        /// <summary>
        /// クラシックライセンスオブジェクト
        /// </summary>
        private License _classicLicense = null;

        /// <summary>
        /// 認証情報のレジストリキーパス
        /// </summary>
        private string _licenseActivateRegKeyPath;

        /// <summary>
        /// ライセンス排他用Mutexの名前
        /// </summary>
        private string _licenseLockMutexName;

        /// <summary>
        /// ライセンスプロセス数管理用Mutexの名前
        /// </summary>
        private string _licenseProcessMutexName;

        /// <summary>
        /// ライセンス排他用Mutex
        /// </summary>
        private Mutex _licenseLockMutex = null;

        /// <summary>
        /// ライセンスプロセス数管理用Mutex
        /// </summary>
        private Mutex _licenseProcessMutex = null;

        /// <summary>
        /// 認証サーバー通信失敗モードフラグ
        /// </summary>
        private bool _isServerConnectionDisorderMode = false;

        /// <summary>
        /// 認証サーバー通信失敗モード時の認証終了時刻
        /// </summary>
        private DateTime _serverConnectionDisorderEndTime = DateTime.MinValue;

        /// <summary>
        /// 認証サーバー通信失敗モード時の経過分数
        /// </summary>
        private int _serverConnectionDisorderUpMinutes;

        /// <summary>
        /// ネットワークライセンスの認証失敗原因
        /// </summary>
        private ProductManage.JustCauseTypes _networkJustCauseType;

        /// <summary>
        /// ネットワークライセンスの認証失敗原因メッセージ
        /// </summary>
        private string _networkJustCause;


        /// <summary>
        /// ユーザー番号
        /// </summary>
        private int _userNumber;

        #endregion

        #region << クラスプライベート変数〔プロダクトキー認証時の読込み・アクセキー認証失敗時に取得機能〕 >>
        /// <summary>
        /// 契約残日数
        /// </summary>
        private int _contractRemainderDays = -1;

        #endregion

        #region << クラスプロパティ >>
        /// <summary>
        /// ライセンス種類
        /// </summary>
        public LicenseManager.LicenseTypes LicenseType
        { get { return _licenseType; } }

        #endregion
        #region << プロジェクト別設定プロパティ >>
        /// <summary>
        /// アプリケーション毎のシリアル番号（社内版）
        /// </summary>
        public int AppNumberOfInCompany
        { get { return _appNumberOfInCompany; } }

        /// <summary>
        /// アプリケーション毎のシリアル番号（市販版）
        /// </summary>
        public int AppNumberOfUniversal
        { get { return _appNumberOfUniversal; } }
        #endregion

        #region << クラスプロパティ 〔認証機能〕>>
        /// <summary>
        /// 購入者名
        /// </summary>
        public string UserName
        { get { return _userName; } }

        /// <summary>
        /// 配属名
        /// </summary>
        public string CompanyName
        { get { return _companyName; } }

        #endregion

        #region << クラスプロパティ 〔プロダクトキー認証時の読込み・アクセスキー取得機能〕>>
        /// <summary>
        /// プロダクトキー認証終了フラグ
        /// </summary>
        public bool IsProductKey
        { get { return _isProductKey; } }

        /// <summary>
        /// プロダクトキー
        /// </summary>
        public String ProductKey
        { get { return _productKey; } }

        /// <summary>
        /// ユーザー番号
        /// </summary>
        public int UserNumber
        { get { return _userNumber; } }

        /// <summary>
        /// 体験版か？
        /// </summary>
        public bool IsTrialUser
        {
            get
            {
                var atIsTrialUser = false;

                // Both bounds are inclusive: a user number of 200000 or 299999 counts as trial,
                // 300000 does not. UserNumber is only meaningful after LoadData has derived it
                // from the product key, so before that this returns false for the default of 0.
                if (UserNumber >= _trialUserNumberStart
                    && UserNumber <= _trialUserNumberEnd)
                {
                    atIsTrialUser = true;
                }

                return atIsTrialUser;
            }
        }

        /// <summary>
        /// 無期限の体験版か？
        /// </summary>
        public bool IsNoLimitTrialUser
        {
            get
            {
                var atIsNoLimitTrialUser = false;

                // Same inclusive test over the next range, 300000 through 399999. Because the
                // ranges do not overlap, IsTrialUser and IsNoLimitTrialUser are never both true.
                // Only IsTrialUser changes activation behaviour in this class, by blocking the
                // offline fallback in TryActivateOfOnline.
                if (UserNumber >= _noLimitTrialUserNumberStart
                    && UserNumber <= _noLimitTrialUserNumberEnd)
                {
                    atIsNoLimitTrialUser = true;
                }

                return atIsNoLimitTrialUser;
            }
        }

        /// <summary>
        /// 認証リトライ状態
        /// </summary>
        public bool IsLicense
        { get { return _isLicense; } }

        /// <summary>
        /// 契約残日数
        /// </summary>
        public int ContractRemainderDays
        { get { return _contractRemainderDays; } }

        /// <summary>
        /// 認証サーバー通信失敗モードフラグ
        /// </summary>
        public bool IsServerConnectionDisorderMode
        { get { return _isServerConnectionDisorderMode; } }

        #endregion

        #region << クラスコンストラクタ >>
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="programCompanyName">会社名</param>
        /// <param name="programName">製品名</param>
        /// <param name="appMajorAndMinorVersion">アプリケーションのメジャーマイナーバージョン</param>
        public LicenseManager(string serverRootDir
            , LicenseManager.ContractTypes contractType
            , String programCompanyName
            , String programName
            , String appMajorAndMinorVersion
            , String subProgramName
            , String installFolderRegValueName
            , int appNumberOfInCompany
            , int appNumberOfUniversal
            , String productKeyFirstBlockName)
        {
            // Only stores settings and builds one registry path. Nothing is read from the registry
            // and no license is checked until LoadData and then TryActivate are called, so a fresh
            // instance reports LicenseType None and IsLicense false.
            logger.Info(LogUtility.GetStartLog("serverRootDir:{0} - ContractTypes:{1} - programCompanyName:{2} - programName:{3} - appMajorAndMinorVersion:{4} - subProgramName:{5} - installFolderRegValueName:{6} - appNumberOfInCompany:{7} - appNumberOfUniversal:{8} - productKeyFirstBlockName:{9}"
                , serverRootDir
                , contractType
                , programCompanyName
                , programName
                , appMajorAndMinorVersion
                , subProgramName
                , installFolderRegValueName
                , appNumberOfInCompany
                , appNumberOfUniversal
                , productKeyFirstBlockName
                ));

            _serverRootDir = serverRootDir;

            _contractType = contractType;

            _programCompanyName = programCompanyName;
            _programName = programName;
            _appMajorAndMinorVersion = appMajorAndMinorVersion;
            _subProgramName = subProgramName;
            _installFolderRegValueName = installFolderRegValueName;

            // The in-company number is tried first for USB licenses and is compared with the held
            // License's ProductID to add the in-company suffix to the title text. The universal
            // number is used for the second USB check, for license ID mode and in every online
            // request.
            _appNumberOfInCompany = appNumberOfInCompany;
            _appNumberOfUniversal = appNumberOfUniversal;

            _productKeyFirstBlockName = productKeyFirstBlockName;

            AssemblyName atAssemblyName = Assembly.GetExecutingAssembly().GetName();
            // The version of the executing assembly, not a version passed in, is what every
            // ProductManageArgs built for the server calls carries.
            _appVersion = atAssemblyName.Version;

            // Example: company A, program P, version 1.0 and sub-program S give
            // Software\A\P\1.0\S\License. LoadData reads installation data from this path under
            // the local machine hive. The per-user activation path built later has the same shape
            // with the product key appended as one more level.
            _installedLicenseRegKeyPath = ("Software\\"
                + _programCompanyName + "\\"
                + _programName + "\\"
                + _appMajorAndMinorVersion + "\\"
                + subProgramName + "\\"
                + _licenseInfoRegistryKeyName);

            logger.Info(LogUtility.GetEndLog("serverRootDir:{0} - ContractTypes:{1} - programCompanyName:{2} - programName:{3} - appMajorAndMinorVersion:{4} - subProgramName:{5} - installFolderRegValueName:{6} - appNumberOfInCompany:{7} - appNumberOfUniversal:{8} - productKeyFirstBlockName:{9}"
                , serverRootDir
                , contractType
                , programCompanyName
                , programName
                , appMajorAndMinorVersion
                , subProgramName
                , installFolderRegValueName
                , appNumberOfInCompany
                , appNumberOfUniversal
                , productKeyFirstBlockName
                ));
        }

        #endregion

        #region << クラスデストラクタ >>
        #region << Diposibleパターン >>
        /// <summary>
        /// 多重呼出の防止用変数
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Dispose()から呼ばれるprotectedな仮想メソッド
        /// </summary>
        /// <param name="disposing">(呼び出し方で変わる)(Dispose()からはtrue、Finalize()からはfalse)フラグ</param>
        protected virtual void Dispose(bool disposing)
        {
            logger.Info(LogUtility.GetStartLog("disposing:{0}", disposing));

            logger.DebugFormat("isDisposed:{0} ", isDisposed);
            // When disposing is true, the held License object is disposed and dropped. isDisposed
            // is set on either path, so a second call skips the release and only logs.
            if (!isDisposed)
            {
                logger.DebugFormat("disposing:{0} ", disposing);

                if (disposing)
                {
                    // マネージド リソースを解放

                    logger.DebugFormat("_classicLicense:{0} ", _classicLicense);
                    if (_classicLicense != null)
                    {
                        _classicLicense.Dispose();
                        _classicLicense = null;
                    }
                }
            }
            isDisposed = true;

            logger.Info(LogUtility.GetEndLog("disposing:{0}", disposing));
        }

        /// <summary>
        /// Diposibleパターン（）
        /// </summary>
        public void Dispose()
        {
            logger.Info(LogUtility.GetStartLog(""));

            // 上記で定義したDispose(bool disposing)を呼び出す
            Dispose(true);
            // GCに、2重に解放しないように依頼する。
            GC.SuppressFinalize(this);

            logger.Info(LogUtility.GetEndLog(""));
        }
        #endregion
        #endregion

        #region << クラスメソッド >>
        #region << 製品認証情報作成メソッド >>
        /// <summary>
        /// レジストリからライセンス関連の情報を取得する
        /// </summary>
        public void LoadData()
        {
            logger.Info(LogUtility.GetStartLog(""));



            // Must run before any activation call. It sets the license type that TryActivate
            // dispatches on and, for online licensing, the per-user key path and mutex names that
            // every locked step needs. Installation data comes from the local machine hive;
            // activation state is later written to the current user hive. Enum.TryParse writes the
            // default value on failure, so a missing or unrecognised LicenseType string becomes
            // None.
            RegistryKey atRegLocalMachineKey = Registry.LocalMachine;

            // ライセンスの種類
            Enum.TryParse(GetRegStringValue(atRegLocalMachineKey, _installedLicenseRegKeyPath, "LicenseType", ""), out _licenseType);
            // 会社名
            _companyName = GetRegStringValue(atRegLocalMachineKey, _installedLicenseRegKeyPath, "CompanyName", "");
            // ユーザー名
            _userName = GetRegStringValue(atRegLocalMachineKey, _installedLicenseRegKeyPath, "UserName", "");
            // プロダクトキー
            _productKey = GetRegStringValue(atRegLocalMachineKey, _installedLicenseRegKeyPath, "ProductKey", "");
            // インストールコード
            _installCode = GetRegStringValue(atRegLocalMachineKey, _installedLicenseRegKeyPath, "InstallCode", "");

            // ユーザー番号
            _userNumber = ProductManage.GetUserNumber(_productKey);

            // プロキシ関連
            _proxyOptionAgrs = new ProductManageArgs.ProxyOptionAgrs();

            // Any nonzero DWORD turns a proxy flag on. A missing value, a missing key, or a value
            // stored with another type all fall back to 0 and thus false, because GetRegValue
            // returns its default in each of those cases.
            _proxyOptionAgrs.ProxyUse = (0 == GetRegIntegerValue(atRegLocalMachineKey, _installedLicenseRegKeyPath, "ProxyUse", 0)) ? false : true;
            _proxyOptionAgrs.ProxyFromSystemProperty = (0 == GetRegIntegerValue(atRegLocalMachineKey, _installedLicenseRegKeyPath, "ProxyFromSystemProperty", 0)) ? false : true;
            _proxyOptionAgrs.ProxyAddress = GetRegStringValue(atRegLocalMachineKey, _installedLicenseRegKeyPath, "ProxyAddress", "");
            _proxyOptionAgrs.ProxyUserID = GetRegStringValue(atRegLocalMachineKey, _installedLicenseRegKeyPath, "ProxyUserID", "");
            _proxyOptionAgrs.ProxyUserPassWord = GetRegStringValue(atRegLocalMachineKey, _installedLicenseRegKeyPath, "ProxyUserPassWord", "");


            logger.DebugFormat("_licenseType:{0} ", _licenseType);

            // For USB and license ID modes, a non-empty key is enough to set _isProductKey. No
            // validity check is made, and no per-user path or mutex names are built, since only
            // the online helpers use them.
            if (LicenseType != LicenseTypes.Online)
            {
                _isProductKey = false;

                logger.DebugFormat("_productKey.Length:{0} ", _productKey.Length);
                if (_productKey.Length != 0)
                {
                    _isProductKey = true;
                }
            }
            else
            {
                // ネットワーク認証

                _isProductKey = false;

                logger.DebugFormat("_productKey.Length:{0} ", _productKey.Length);
                if (_productKey.Length != 0)
                {
                    // A validity check that throws is logged and treated as an invalid key.
                    // _isProductKey then stays false, and every later online step that requires it
                    // does nothing, so the process stays unlicensed.
                    try
                    {
                        if (ProductManage.IsProductKeyValid(_productKey))
                        {
                            _isProductKey = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionUtility.DebugException(ex);
                    }
                }
                logger.DebugFormat("_isProductKey:{0} ", _isProductKey);

                // プロダクトキーありの場合
                if (_isProductKey)
                {
                    // Keying the per-user path and both mutex names on the product key means
                    // processes sharing one key share one activation code, one stored day count
                    // and one lock. Processes with different keys do not contend.
                    _licenseActivateRegKeyPath = ("Software\\"
                        + _programCompanyName + "\\"
                        + _programName + "\\"
                        + _appMajorAndMinorVersion + "\\"
                        + _subProgramName + "\\"
                        + _licenseInfoRegistryKeyName + "\\" + _productKey);

                    // Example: company C, sub-program S, version 1.0 and key K give
                    // C.S1.0.License.Lock.K and C.S1.0.License.Process.K. There is no separator
                    // between the sub-program name and the version.
                    _licenseLockMutexName = (_programCompanyName + "." + _subProgramName
                        + _appMajorAndMinorVersion + ".License.Lock." + _productKey);
                    _licenseProcessMutexName = (_programCompanyName + "." + _subProgramName
                        + _appMajorAndMinorVersion + ".License.Process." + _productKey);
                }

            }

            logger.Info(LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// レジストリから認証サーバー通信失敗モード時の進行時刻を取得する
        /// </summary>
        /// <returns>認証サーバー通信失敗時の当日の進行時刻</returns>
        public DateTime ReadServerConnectionDisorderProgressTime()
        {
            logger.Info(LogUtility.GetStartLog(""));

            // プロパティNullに備え戻り値を初期化する(例外発生時は経過0分で認証エラーにする)
            var atProgressTime = DateTime.Now;

            logger.DebugFormat("_isProductKey:{0} ", _isProductKey);
            if (_isProductKey)
            {
                // The time is stored as a string holding the decimal form of DateTime.ToBinary. A
                // missing value, an unparsable string, or a number FromBinary rejects all leave
                // the result at the current time. Without a product key the registry is not read
                // at all.
                string atBinaryStr = Convert.ToString(GetRegStringValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdProgressTimeRegValueName, null));
                logger.DebugFormat("binaryStr:{0} ", atBinaryStr);
                if (atBinaryStr != null)
                {
                    long l_long = 0;
                    if (long.TryParse(atBinaryStr, out l_long))
                    {
                        try
                        {
                            atProgressTime = DateTime.FromBinary(l_long);
                        }
                        catch (Exception ex)
                        {
                            ExceptionUtility.DebugException(ex);
                        }
                    }
                }
            }

            logger.Info(LogUtility.GetEndLog(""));

            return atProgressTime;
        }

        /// <summary>
        /// レジストリに認証サーバー通信失敗モード時の新しい進行時刻(Now)を記録する
        /// </summary>
        public void SaveServerConnectionDisorderNewProgressTime()
        {
            logger.Info(LogUtility.GetStartLog(""));

            logger.DebugFormat("_isProductKey:{0} ", _isProductKey);
            if (_isProductKey)
            {
                // ToBinary keeps the DateTimeKind, so reading the value back with FromBinary
                // restores a local time that compares directly with DateTime.Now.
                String atBinaryStr = DateTime.Now.ToBinary().ToString();
                UpdateRegStringValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdProgressTimeRegValueName, atBinaryStr);
            }

            logger.Info(LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// インスタンス変数、レジストリの認証サーバー通信失敗関連情報を削除する
        /// </summary>
        public void ClearServerConnectionDisorderValues()
        {
            logger.Info(LogUtility.GetStartLog(""));

            // Resets both the in-memory grace state and its persisted end and progress times. The
            // next server failure then starts a fresh 12-hour window instead of continuing an old
            // one.
            _isServerConnectionDisorderMode = false;
            _serverConnectionDisorderEndTime = DateTime.MinValue;

            _serverConnectionDisorderUpMinutes = 0;

            logger.DebugFormat("_isProductKey:{0} ", _isProductKey);
            if (_isProductKey)
            {
                DeleteRegValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdEndTimeRegValueName);
                DeleteRegValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdProgressTimeRegValueName);
            }

            logger.Info(LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// 認証サーバー通信失敗モードの経過分数を取得する
        /// </summary>
        /// <param name="progressTime">認証サーバー通信失敗モードの進行時刻</param>
        /// <param name="endTime">認証サーバー通信失敗モードの終了時刻</param>
        /// <returns>認証サーバー通信失敗モードの経過分数</returns>
        public static int GetServerConnectionDisorderUpMinutes(DateTime progressTime, DateTime endTime)
        {
            logger.Info(LogUtility.GetStartLog("progressTime:{0} - endTime:{1}", progressTime, endTime));


            TimeSpan atUpTime = TimeSpan.FromTicks(0);
            DateTime atNow = DateTime.Now;

            // The result is the number of minutes left until endTime, not minutes elapsed. It is
            // nonzero only when now lies between the last recorded progress time and endTime. A
            // clock set back before the last recorded progress time, or a time past endTime,
            // yields 0, which TryActivateOfOnline treats as no license.
            if (atNow.CompareTo(progressTime) >= 0
                && atNow.CompareTo(endTime) <= 0)
            {
                // 進行時刻 <= 現在時刻 <= 終了時刻✔
                atUpTime = endTime.Subtract(atNow);
            }

            // Example: progress 09:00, now 10:00:30, end 14:00 gives 3 h 59 m 30 s, which the
            // ceiling below turns into 240 minutes. A stored end 15 hours ahead is cut to 12
            // hours, giving 720. Half a minute left still rounds up to 1 and keeps the license.
            if (atUpTime.TotalMinutes < 0)
            {
                logger.DebugFormat("upTime.TotalMinutes:{0} ", atUpTime.TotalMinutes);
                // 今現在が終了時刻以降✔
                atUpTime = TimeSpan.FromTicks(0);
            }
            else if (atUpTime.TotalHours > _maxConnectionDisorderUpTime)
            {
                logger.DebugFormat("upTime.TotalHours:{0} ", atUpTime.TotalHours);
                logger.DebugFormat("_maxConnectionDisorderUpTime:{0} ", _maxConnectionDisorderUpTime);
                // 残り時間が最大値以上であるとき
                atUpTime = TimeSpan.FromHours(_maxConnectionDisorderUpTime);
            }

            // 繰り上げ１分単位に調整✔
            int atUpMinutes = Convert.ToInt32(Math.Ceiling(atUpTime.TotalMinutes));


            logger.Info(LogUtility.GetEndLog("progressTime:{0} - endTime:{1}", progressTime, endTime));

            return atUpMinutes;
        }

        /// <summary>
        /// 認証を試みる
        /// </summary>
        /// <param name="activatePointType">認証ポイント種類</param>
        public void TryActivate(ActivatePointTypes activatePointType)
        {
            logger.Info(LogUtility.GetStartLog("ActivatePointTypes:{0}", activatePointType));

            // Every attempt starts unlicensed, with no day count and no failure cause, so results
            // never carry over from an earlier call. Only one branch runs, chosen by the type
            // LoadData read. None or 不明 match no branch and leave the process unlicensed with no
            // cause, so ShowMessageNonActivate then shows only its base text.
            _isLicense = false;

            _contractRemainderDays = -1;

            _networkJustCauseType = ProductManage.JustCauseTypes.NULL;
            _networkJustCause = null;

            logger.DebugFormat("_licenseType:{0} ", _licenseType);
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

            logger.Info(LogUtility.GetEndLog("ActivatePointTypes:{0}", activatePointType));
        }

        /// <summary>
        /// このプロセスの認証状態を解除する
        /// </summary>
        public void ReleaseLicense()
        {
            logger.Info(LogUtility.GetStartLog(""));

            logger.DebugFormat("_licenseType:{0} ", _licenseType);
            // Only online licensing holds a server-side activation, so the other types just log.
            // Inside the lock, this process drops its own handle to the process mutex and then
            // tries to open the mutex by name. If the open fails, no other process holds a handle
            // and this is the last user of the key. Only then is the server release attempted.
            if (_licenseType == LicenseTypes.Online)
            {
                Boolean atIsReleaseRetry;
                do
                {
                    atIsReleaseRetry = false; // リトライフラグ✔

                    // オンライン認証は、認証解除処理が必要
                    // ロック状態で処理を行う
                    if (LockLicenseProcess())
                    {
                        bool atIsLastProcess = false;

                        logger.DebugFormat("_licenseProcessMutex:{0} ", _licenseProcessMutex);
                        if (_licenseProcessMutex != null)
                        {
                            // The own handle must be closed before OpenExisting. Otherwise the
                            // open would always succeed, every process would look like a non-last
                            // one, and no process would ever release the activation.
                            _licenseProcessMutex.Close();
                            _licenseProcessMutex.Dispose();
                            _licenseProcessMutex = null;
                        }
                        try
                        {
                            // The handle returned here is only a probe. Success means another
                            // process still runs with this key, so the activation is left in place
                            // for it and only the lock is given back.
                            Mutex.OpenExisting(_licenseProcessMutexName);
                        }
                        catch (Exception ex)
                        {
                            ExceptionUtility.DebugException(ex);

                            atIsLastProcess = true;
                        }

                        logger.DebugFormat("_isProductKey:{0} ", _isProductKey);
                        logger.DebugFormat("_isLicense:{0} ", _isLicense);
                        logger.DebugFormat("isLastProcess:{0} ", atIsLastProcess);
                        // A loaded key and a license held by this process are both required. A
                        // process that never activated, or whose grace window had already run out,
                        // does not release on behalf of the others.
                        if ((_isProductKey && _isLicense)
                            && (atIsLastProcess))
                        {
                            // サーバー通信モードの検査
                            logger.DebugFormat("_isServerConnectionDisorderMode:{0} ", _isServerConnectionDisorderMode);
                            // While in grace mode the server is not contacted. Only the progress
                            // time is advanced, so that a later start can detect a clock that was
                            // moved back since this run.
                            if (_isServerConnectionDisorderMode)
                            {
                                // 進行時刻の更新✔（認証解除処理は、未処理のまま認証サーバーにより自動解除される予定）
                                SaveServerConnectionDisorderNewProgressTime();
                            }
                            else
                            {
                                // 認証サーバーにより解除する（通常処理）

                                // 認証コードの取得
                                String atActivateionCode = ReadActivateionCode();

                                // Release receives the stored activation code together with the
                                // product key, the universal product number, the assembly version,
                                // the install code and the proxy settings read by LoadData.
                                ProductManageArgs atProductManageArgs = new ProductManageArgs(this._serverRootDir, _productKey, this._appNumberOfUniversal, this._appVersion, "", "", this._installCode, atActivateionCode);
                                atProductManageArgs.ProxyOption = this._proxyOptionAgrs;

                                dynamic atProManage = new ProductManage();
                                atProManage.Release(atProductManageArgs);


                                _networkJustCauseType = atProManage.JustCauseType;
                                _networkJustCause = atProManage.JustCause;
                                logger.DebugFormat("_networkJustCauseType：{0}", _networkJustCauseType);

                                // Any cause other than the two error values counts as a successful
                                // release. The activation code is then deleted, the days left are
                                // stored for later offline checks, and grace state is cleared. A
                                // failure sets the retry flag, which the loop turns into a Yes/No
                                // prompt; answering No exits with the activation left on the
                                // server.
                                if (_networkJustCauseType != ProductManage.JustCauseTypes.ERR_FAILURE
                                    && _networkJustCauseType != ProductManage.JustCauseTypes.ERR_SERVER_CONNECTION_DISORDER)
                                {
                                    // 認証解除成功✔

                                    // 契約残日数の取得
                                    _contractRemainderDays = atProManage.DaysLeftOfContract;

                                    // 認証コードをクリアして認証終了する
                                    SaveActivateionCode("");

                                    // 契約残日数を記録する
                                    SaveContractRemainderDays(_contractRemainderDays);

                                    // サーバー接続モードの終了✔
                                    ClearServerConnectionDisorderValues();
                                }
                                else
                                {
                                    // 認証解除失敗✔

                                    atIsReleaseRetry = true;
                                }
                            }
                        }

                        // オンライン認証はロック解除が必要
                        UnlockLicenseProcess();
                    }
                    // The loop condition evaluates ShowMessageNonRelease only after a failed
                    // release, so a clean release shows no dialog. A lock that could not be taken,
                    // or a non-last process, leaves the flag false and ends the loop at once.
                    logger.DebugFormat("isReleaseRetry:{0} ", atIsReleaseRetry);
                    // 認証解除失敗でリトライ指示がされたとき、リトライする
                } while (atIsReleaseRetry
                    && ShowMessageNonRelease());
                // 認証解除失敗の警告ウインドウを表示して、リトライするか検査する✔

                logger.DebugFormat("_licenseLockMutex:{0} ", _licenseLockMutex);
                // Once created, the lock mutex stays open across calls and is closed only here,
                // after the last pass of the loop. _isLicense is then cleared whatever the
                // outcome, so status texts show the license as invalid afterwards.
                if (_licenseLockMutex != null)
                {
                    _licenseLockMutex.Close();
                    _licenseLockMutex.Dispose();
                    _licenseLockMutex = null;
                }

                _isLicense = false;
            }

            logger.Info(LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// このプロセスの認証状態を強制的にオンライン認証で更新する（接続サーバーモード時の更新はしない）
        /// </summary>
        public void RefreshOnlineStatus()
        {
            logger.Info(LogUtility.GetStartLog(""));

            if (_licenseType == LicenseTypes.Online)
            {
                // Unlike TryActivate, a server-connection error here never enters grace mode.
                // _isLicense stays false, the grace fields are untouched, and the stored
                // activation code is not rewritten. GetStatus is passed 0, the same value
                // TryActivateOfOnline sends for checks made after a save.
                _isLicense = false;

                _contractRemainderDays = -1;

                _networkJustCauseType = ProductManage.JustCauseTypes.NULL;
                _networkJustCause = null;

                if (_isProductKey)
                {
                    // ロック状態で処理を行う
                    if (LockLicenseProcess())
                    {
                        // 認証コードの取得
                        String atActivateionCode = ReadActivateionCode();

                        ProductManageArgs atProductManageArgs = new ProductManageArgs(this._serverRootDir, _productKey, this._appNumberOfUniversal, this._appVersion, "", "", this._installCode, atActivateionCode);
                        atProductManageArgs.ProxyOption = this._proxyOptionAgrs;

                        dynamic atProManage = new ProductManage();
                        atProManage.GetStatus(atProductManageArgs, 0);


                        _networkJustCauseType = atProManage.JustCauseType;
                        _networkJustCause = atProManage.JustCause;
                        logger.DebugFormat("_networkJustCauseType：{0}", _networkJustCauseType);

                        if (_networkJustCauseType != ProductManage.JustCauseTypes.ERR_FAILURE
                            && _networkJustCauseType != ProductManage.JustCauseTypes.ERR_SERVER_CONNECTION_DISORDER)
                        {
                            // A successful status also refreshes the stored days left, which
                            // TryActivateOfOnline reads back when the server later fails and a
                            // subscription's expiry must be judged offline.
                            _isLicense = true;

                            // 契約残日数の取得
                            _contractRemainderDays = atProManage.DaysLeftOfContract;

                            // 契約残日数を記録する
                            SaveContractRemainderDays(_contractRemainderDays);
                        }
                        UnlockLicenseProcess();
                    }
                }
            }

            logger.Info(LogUtility.GetEndLog(""));
        }

        #endregion

        #region << 認証メッセージ表示メソッド >>
        /// <summary>
        /// 認証失敗の場合のメッセージを表示する
        /// </summary>
        public void ShowMessageNonActivate()
        {
            String atMessage = "";

            atMessage += StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_認証失敗);

            // The cause text is appended only when the last attempt or release recorded one. A
            // null cause, as after a license type that matched no activation branch, shows just
            // the base failure message.
            if (_networkJustCause != null)
            {
                atMessage += StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_原因);
                atMessage += _networkJustCause;
            }

            messageBoxShow(atMessage, _programName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        /// <summary>
        /// 保存後認証失敗の場合のメッセージを表示する
        /// </summary>
        public void ShowMessageNonActivateAfterSave()
        {
            String atMessage = StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_保存完了後_認証失敗);

            // Built the same way as ShowMessageNonActivate, but starting from the message for a
            // failed check after saving.
            if (_networkJustCause != null)
            {
                atMessage += StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_原因);
                atMessage += _networkJustCause;
            }

            messageBoxShow(atMessage, _programName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// 認証解除失敗のメッセージを表示する
        /// </summary>
        /// <returns>リトライするかどうか</returns>
        public bool ShowMessageNonRelease()
        {
            logger.Info(LogUtility.GetStartLog(""));


            String atMessage = StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_認証解除_失敗);

            if (_networkJustCause != null)
            {
                atMessage += StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_原因);
                atMessage += _networkJustCause;
            }


            // デフォルト：リトライする
            Boolean atReturn = true;

            // Any answer other than Yes returns false, which ends the release loop in
            // ReleaseLicense and leaves the activation on the server.
            if (messageBoxShow(atMessage, _programName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            {
                // 認証解除失敗を無視して、リトライしない
                atReturn = false;
            }

            logger.Info(LogUtility.GetEndLog(""));

            return atReturn;
        }

        /// <summary>
        /// 認証サーバー回復＆認証成功のメッセージを表示する
        /// </summary>
        public void ShowMessageConnectionRecoveryActivate()
        {
            logger.Info(LogUtility.GetStartLog(""));

            // Shows a fixed text with an information icon and changes no state.
            messageBoxShow(StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_認証サーバー復旧_認証完了), _programName, MessageBoxButtons.OK, MessageBoxIcon.Information);

            logger.Info(LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// 認証サーバー未接続の仮認証開始メッセージを表示する
        /// </summary>
        public void ShowMessageConnectionDisorderStarting()
        {
            logger.Info(LogUtility.GetStartLog(""));

            // Shows a fixed warning text and changes no state. It does not itself start grace
            // mode; that happens inside TryActivateOfOnline.
            messageBoxShow(StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_認証サーバー障害_仮認証), _programName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            logger.Info(LogUtility.GetEndLog(""));
        }

        #endregion

        #region << タイトルバー用文字列取得メソッド >>
        /// <summary>
        /// タイトルバー用文字列を取得する
        /// </summary>
        /// <returns>タイトルバー用文字列</returns>
        public String GetLicenseTypeText()
        {
            logger.Info(LogUtility.GetStartLog(""));


            // デフォルト：不明
            String atLicenseTypeTitle = StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_種類_不明);
            // The text depends only on the stored license type, not on whether activation
            // succeeded. None and 不明 keep the default unknown text.
            switch (LicenseType)
            {
                case LicenseManager.LicenseTypes.Online:
                    // オンライン
                    atLicenseTypeTitle = StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_種類_オンライン);
                    break;

                case LicenseManager.LicenseTypes.USB:
                    // USB
                    atLicenseTypeTitle = StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_種類_USB);

                    // The in-company suffix can only appear after a successful USB activation,
                    // because a failed one disposes and clears _classicLicense. It is added when
                    // the held License was created with the in-company number, which
                    // TryActivateOfUSB tries first.
                    if (_classicLicense != null
                        && _classicLicense.ProductID == _appNumberOfInCompany)
                    {
                        atLicenseTypeTitle += StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_種類_社内版);
                    }
                    break;

                case LicenseManager.LicenseTypes.LicenseID:
                    // ライセンスID
                    atLicenseTypeTitle = StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_種類_ライセンスID);
                    break;

                default:
                    break;
            }


            logger.Info(LogUtility.GetEndLog(""));


            return atLicenseTypeTitle;
        }

        /// <summary>
        /// 画面用の認証状態文字列を取得する
        /// </summary>
        /// <returns>画面用の認証状態文字列</returns>
        public String GetLicenseStatusText()
        {
            logger.Info(LogUtility.GetStartLog(""));

            // デフォルト：無効
            String atLicenseStatusText = StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_無効);
            switch (LicenseType)
            {
                case LicenseManager.LicenseTypes.Online:
                    // For online licensing, a valid state is split into normal and grace mode, so
                    // the status shows when the license is running on the offline window rather
                    // than on a server answer.
                    if (IsLicense)
                    {
                        if (IsServerConnectionDisorderMode)
                        {
                            // 仮認証中
                            atLicenseStatusText = StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_有効_仮認証);
                        }
                        else
                        {
                            // 有効
                            atLicenseStatusText = StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_有効);
                        }
                    }
                    break;

                case LicenseManager.LicenseTypes.USB:
                case LicenseManager.LicenseTypes.LicenseID:
                    // USB and license ID states need both the flag and a held License. The
                    // validity period is appended only for licenses that have an end date, and
                    // both dates use the shared date format message.
                    if (IsLicense && (_classicLicense != null))
                    {
                        var atLicenseState = _classicLicense.GetLicenseState();

                        // 有効
                        atLicenseStatusText = StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_有効);

                        // 無期限ではないライセンスの場合
                        if (atLicenseState.LimitNothing == false)
                        {
                            atLicenseStatusText += StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_期間
                                , atLicenseState.StartDate.ToString(StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_期間_形式))
                                , atLicenseState.EndDate.ToString(StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_期間_形式)));
                        }
                    }
                    break;

                default:
                    // Covers None and 不明. TryActivate leaves _isLicense false for these types, so
                    // after an activation attempt this shows the invalid text.
                    if (IsLicense)
                    {
                        atLicenseStatusText = StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_有効);
                    }
                    break;
            }


            logger.Info(LogUtility.GetEndLog(""));


            return atLicenseStatusText;
        }
        #endregion

        #endregion

        #region << クラスプライベートメソッド >>
        /// <summary>
        /// ライセンス情報処理のプロセス排他処理を行う
        /// </summary>
        /// <returns>排他開始できたか</returns>
        private Boolean LockLicenseProcess()
        {
            logger.Info(LogUtility.GetStartLog(""));

            var atSuccess = false;

            // Without a product key nothing is locked and false is returned, which makes every
            // online caller skip its server work. The named mutex is created once and reused by
            // later calls; a creation failure is logged and also yields false.
            if (_isProductKey)
            {
                if (_licenseLockMutex == null)
                {
                    try
                    {
                        _licenseLockMutex = new Mutex(false, _licenseLockMutexName);
                    }
                    catch (Exception ex)
                    {
                        ExceptionUtility.DebugException(ex);
                    }
                }

                if (_licenseLockMutex != null)
                {
                    do
                    {
                        // Each wait lasts 30 seconds. On timeout the user may retry as many times
                        // as they like or cancel. Cancel returns false, so the caller skips the
                        // server call and stays unlicensed for this attempt.
                        if (_licenseLockMutex.WaitOne(30000))
                        {
                            atSuccess = true;
                            break;
                        }
                        else
                        {
                            var atDialogResult = messageBoxShow(StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_他プロセス_認証中), _programName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);

                            if (atDialogResult == DialogResult.Cancel)
                            {
                                break;
                            }
                        }
                    } while (true);
                }
            }

            // The process mutex is never waited on. It exists only so that ReleaseLicense can
            // tell, by name, whether another process still holds a handle for this key. It is
            // created after the first successful lock and kept until ReleaseLicense closes it.
            if (atSuccess & _licenseProcessMutex == null)
            {
                _licenseProcessMutex = new Mutex(false, _licenseProcessMutexName);
            }

            logger.Info(LogUtility.GetEndLog(""));

            return atSuccess;
        }

        /// <summary>
        /// ライセンス情報処理のプロセス排他を解除する
        /// </summary>
        private void UnlockLicenseProcess()
        {
            logger.Info(LogUtility.GetStartLog(""));

            // Releases the lock taken by LockLicenseProcess but keeps the mutex open for reuse.
            // Callers invoke this only after a successful lock and on the same thread, because
            // ReleaseMutex throws when the calling thread does not own the mutex.
            if (_isProductKey)
            {
                if (_licenseLockMutex != null)
                {
                    _licenseLockMutex.ReleaseMutex();
                }
            }

            logger.Info(LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// レジストリから認証コードを取得する
        /// </summary>
        /// <returns>認証コード</returns>
        private String ReadActivateionCode()
        {
            String atActivateionCode = "";

            // Without a product key, or when the value is missing, an empty code is returned and
            // sent to the server as the current code.
            if (_isProductKey)
            {
                atActivateionCode = GetRegStringValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _activateionCodeRegValueName, "");
            }

            return atActivateionCode;
        }

        /// <summary>
        /// レジストリに認証コードを記録する
        /// </summary>
        /// <param name="activateionCode">認証コード</param>
        private void SaveActivateionCode(String activateionCode)
        {
            if (_isProductKey)
            {
                // An empty code deletes the value instead of storing an empty string.
                // ReleaseLicense clears the activation this way, and a later read then falls back
                // to its default.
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
        /// レジストリから契約残日数を取得する
        /// </summary>
        /// <returns>契約残日数</returns>
        private int ReadContractRemainderDays()
        {
            // A missing value reads as 0, which TryActivateOfOnline does not treat as an expired
            // subscription; only a stored negative value triggers that.
            int atContractRemainderDays = 0;

            if (_isProductKey)
            {
                atContractRemainderDays
                    = GetRegIntegerValue(Registry.CurrentUser, _licenseActivateRegKeyPath
                        , _contractRemainderDaysRegValueName, 0);
            }

            return atContractRemainderDays;
        }

        /// <summary>
        /// レジストリに契約残日数を記録する
        /// </summary>
        /// <param name="contractRemainderDays">契約残日数</param>
        private void SaveContractRemainderDays(int contractRemainderDays)
        {
            if (_isProductKey)
            {
                // Stored as a DWORD. Negative day counts from the server are kept as they are and
                // later send a subscription into the limit path when the server cannot be reached.
                UpdateRegIntegerValue(Registry.CurrentUser, _licenseActivateRegKeyPath
                        , _contractRemainderDaysRegValueName, contractRemainderDays);
            }
        }

        /// <summary>
        /// レジストリから認証サーバー通信失敗モードの終了時刻を取得し、無ければ登録する
        /// </summary>
        /// <returns>認証サーバー通信失敗モードの終了時刻</returns>
        private DateTime CreateServerConnectionDisorderEndTime()
        {
            DateTime atNow = DateTime.Now;
            // The end time is created once per grace window and persisted, so restarting the
            // application does not extend the 12 hours. When no end time is stored, the current
            // time is cut to the minute and 12 hours are added; for example 09:41:27 gives
            // 21:41:00. The old progress time is deleted so it cannot fall outside the new window.
            DateTime atEndTime = atNow;

            // プロダクトキーあり
            if (_isProductKey)
            {
                // 認証サーバー通信失敗モードの終了時刻を取得する
                string atEndTimeStr = Convert.ToString(GetRegStringValue(Registry.CurrentUser
                    , _licenseActivateRegKeyPath, _scdEndTimeRegValueName, null));

                if (atEndTimeStr == null)
                {
                    atEndTime = new DateTime(atNow.Year, atNow.Month, atNow.Day
                        , atNow.Hour, atNow.Minute, 0);

                    // １２時間後を最終経過時刻とする
                    atEndTime = atEndTime.AddHours(_maxConnectionDisorderUpTime);

                    // 終了時刻のレジストリへの記録
                    atEndTimeStr = atEndTime.ToBinary().ToString();
                    UpdateRegStringValue(Registry.CurrentUser, _licenseActivateRegKeyPath
                        , _scdEndTimeRegValueName, atEndTimeStr);

                    // 進行時刻の削除
                    DeleteRegValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdProgressTimeRegValueName);
                }
                else
                {
                    long l_long = 0;
                    // An unparsable or rejected stored value leaves the end time at the moment of
                    // this call. By the time the minutes are counted that moment has passed, so
                    // the result is 0 and the grace license is refused.
                    if (long.TryParse(atEndTimeStr, out l_long))
                    {
                        try
                        {
                            atEndTime = System.DateTime.FromBinary(l_long);
                        }
                        catch (Exception ex)
                        {
                            ExceptionUtility.DebugException(ex);
                        }
                    }
                }

            }

            return atEndTime;
        }

        /// <summary>
        /// USB版ライセンス認証
        /// </summary>
        /// <param name="activatePointType">認証ポイント</param>
        private void TryActivateOfUSB(ActivatePointTypes activatePointType)
        {
            logger.Info(LogUtility.GetStartLog("ActivatePointTypes:{0}", activatePointType));

            // USBを差し替えた場合を想定して、毎回刺し直す
            if (_classicLicense != null)
            {
                _classicLicense.Dispose();
                _classicLicense = null;
            }

            // 社内版認証
            String atMessage = null;
            // The in-company product number is tried first and the universal one only if that
            // fails, so a device valid for both is reported as in-company. TryActivate has just
            // cleared _isLicense, so this block always runs when reached through TryActivate.
            if (_isLicense == false)
            {
                _classicLicense
                    = new License(_programCompanyName
                    , _programName
                    , _appMajorAndMinorVersion
                    , _licenseInfoRegistryKeyName
                    , _installFolderRegValueName
                    , _appNumberOfInCompany
                    , _productKeyFirstBlockName
                    , LicenseModes.USB);

                var atLicenseState = _classicLicense.GetLicenseState();
                logger.DebugFormat("atLicenseState.Status：{0}", atLicenseState.Status);
                // NotFound leaves no message, so the generic detection-failure text is used later.
                // Any other status that is not Fit keeps the License's own message. A message from
                // the first check survives when the second check reports NotFound, and is replaced
                // when the second reports a message of its own.
                switch (atLicenseState.Status)
                {
                    case LicenseStatus.Fit:
                        _isLicense = true;
                        // Only a Fit state keeps the License object. It stays held for the status
                        // and title texts until the next attempt or Dispose.
                        _contractRemainderDays = GetContractRemainderDays(_classicLicense);
                        break;

                    // USB無
                    case LicenseStatus.NotFound:
                        break;

                    default:
                        atMessage = _classicLicense.GetLicenseMessage();
                        break;
                }

                if (_isLicense == false)
                {
                    _classicLicense.Dispose();
                    _classicLicense = null;
                }
            }

            // 市販版認証
            if (_isLicense == false)
            {
                _classicLicense
                    = new License(_programCompanyName
                    , _programName
                    , _appMajorAndMinorVersion
                    , _licenseInfoRegistryKeyName
                    , _installFolderRegValueName
                    , _appNumberOfUniversal
                    , _productKeyFirstBlockName
                    , LicenseModes.USB);

                var atLicenseState = _classicLicense.GetLicenseState();
                logger.DebugFormat("atLicenseState.Status：{0}", atLicenseState.Status);
                switch (atLicenseState.Status)
                {
                    case LicenseStatus.Fit:
                        _isLicense = true;
                        _contractRemainderDays = GetContractRemainderDays(_classicLicense);
                        break;

                    // USB無
                    case LicenseStatus.NotFound:
                        break;

                    default:
                        atMessage = _classicLicense.GetLicenseMessage();
                        break;
                }

                if (_isLicense == false)
                {
                    _classicLicense.Dispose();
                    _classicLicense = null;
                }
            }


            // Every USB failure uses the same cause code, and the message chosen above supplies
            // the detail shown to the user.
            if (_isLicense == false)
            {
                // 認証の失敗原因を「USB認識失敗」にコード変更する
                _networkJustCauseType = ProductManage.JustCauseTypes.ERR_USB_DETECTION_FAILURE;
                logger.DebugFormat("_networkJustCauseType：{0}", _networkJustCauseType);
                if (atMessage != null)
                {
                    _networkJustCause = atMessage;
                }
                else
                {
                    _networkJustCause = AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_USB_認識失敗);
                }
            }

            logger.Info(LogUtility.GetEndLog("ActivatePointTypes:{0}", activatePointType));
        }

        /// <summary>
        /// ライセンスＩＤ認証
        /// </summary>
        /// <param name="activatePointType">認証ポイント</param>
        private void TryActivateOfLicenseID(ActivatePointTypes activatePointType)
        {
            logger.Info(LogUtility.GetStartLog("ActivatePointTypes:{0}", activatePointType));

            // 毎回再インスタンス化
            if (_classicLicense != null)
            {
                _classicLicense.Dispose();
                _classicLicense = null;
            }
            // Only the universal product number is checked in this mode, so the in-company suffix
            // never appears for license ID licenses.
            _classicLicense
                = new License(_programCompanyName, _programName, _appMajorAndMinorVersion, _licenseInfoRegistryKeyName, _installFolderRegValueName, _appNumberOfUniversal, _productKeyFirstBlockName, LicenseModes.LICENSEID);

            // 非認証状態でかつ起動時の場合
            if ((_classicLicense.IsLicense() == false)
                && (activatePointType == ActivatePointTypes.起動時))
            {
                // ライセンスＩＤの登録を促す
                LicenseWizard atWizard = new LicenseWizard(_classicLicense);
                // At startup, an unlicensed state opens the registration wizard modally, with the
                // product key in its title. After it closes the state is read again, so a license
                // ID entered in the wizard takes effect in this same attempt. After a save the
                // wizard is never shown.
                atWizard.Text = ProductKey + " - " + atWizard.Text;
                atWizard.ShowDialog();
            }

            var atLicenseState = _classicLicense.GetLicenseState();

            String atMessage = null;

            logger.DebugFormat("atLicenseState.Status：{0}", atLicenseState.Status);
            switch (atLicenseState.Status)
            {
                case LicenseStatus.Fit:
                    _isLicense = true;
                    _contractRemainderDays = GetContractRemainderDays(_classicLicense);
                    break;

                // ライセンスID無
                case LicenseStatus.NotFound:
                    break;

                default:
                    atMessage = _classicLicense.GetLicenseMessage();
                    break;
            }

            if (_isLicense == false)
            {
                _classicLicense.Dispose();
                _classicLicense = null;
            }

            if (_isLicense == false)
            {
                // Failure reuses the USB detection cause code, but with the license ID default
                // message when the License gave none.
                _networkJustCauseType = ProductManage.JustCauseTypes.ERR_USB_DETECTION_FAILURE;
                logger.DebugFormat("_networkJustCauseType：{0}", _networkJustCauseType);
                if (atMessage != null)
                {
                    _networkJustCause = atMessage;
                }
                else
                {
                    _networkJustCause = AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_ライセンスID_認識失敗);
                }
            }

            logger.Info(LogUtility.GetEndLog("ActivatePointTypes:{0}", activatePointType));
        }

        /// <summary>
        /// オンライン認証
        /// </summary>
        /// <param name="activatePointType">認証ポイント</param>
        private void TryActivateOfOnline(ActivatePointTypes activatePointType)
        {
            logger.Info(LogUtility.GetStartLog("ActivatePointTypes:{0}", activatePointType));

            // Without a valid product key, or when the user cancels the wait for the lock, no
            // server is contacted. The attempt then ends unlicensed with no cause recorded.
            if (_isProductKey)
            {
                // オンライン認証は、認証解除処理が必要
                // ロック状態で処理を行う
                if (LockLicenseProcess())
                {
                    // 認証コードの取得
                    String atActivateionCode = ReadActivateionCode();

                    ProductManageArgs atProductManageArgs = new ProductManageArgs(this._serverRootDir, _productKey, this._appNumberOfUniversal, this._appVersion, "", "", this._installCode, atActivateionCode);
                    atProductManageArgs.ProxyOption = this._proxyOptionAgrs;

                    dynamic atProManage = new ProductManage();
                    // 1 is sent for a check at startup and 0 for a check after a save. The server
                    // answer is read back from the JustCauseType, JustCause, DaysLeftOfContract
                    // and IsActivate members of the same object.
                    atProManage.TryActivate(atProductManageArgs, (activatePointType == ActivatePointTypes.起動時) ? 1 : 0);


                    _networkJustCauseType = atProManage.JustCauseType;
                    _networkJustCause = atProManage.JustCause;
                    logger.DebugFormat("_networkJustCauseType：{0}", _networkJustCauseType);

                    // Any cause other than the two error values is a server answer. It clears
                    // grace state, but only IsActivate decides whether this process is licensed.
                    // The activation code is read back from the arguments after the call and
                    // written only when it differs from the code that was sent.
                    if (_networkJustCauseType != ProductManage.JustCauseTypes.ERR_FAILURE
                        && _networkJustCauseType != ProductManage.JustCauseTypes.ERR_SERVER_CONNECTION_DISORDER)
                    {
                        // 契約残日数の取得
                        _contractRemainderDays = atProManage.DaysLeftOfContract;

                        // 契約残日数を記録する
                        SaveContractRemainderDays(_contractRemainderDays);

                        // サーバー接続モードが終了している可能性があるので初期化
                        ClearServerConnectionDisorderValues();

                        logger.DebugFormat("proManage.IsActivate：{0}", atProManage.IsActivate);
                        if (atProManage.IsActivate)
                        {
                            _isLicense = true;

                            // 認証コードが変わったとき
                            if (atActivateionCode != atProductManageArgs.ActivateCode)
                            {
                                // 認証コードの記録✔
                                SaveActivateionCode(atProductManageArgs.ActivateCode);
                            }
                        }
                    }
                    else
                    {
                        logger.DebugFormat("IsTrialUser：{0}", IsTrialUser);
                        // On an error, trial users get no offline fallback: no stored days are
                        // consulted and grace mode is never entered.
                        if (IsTrialUser == false)
                        {
                            _contractRemainderDays = ReadContractRemainderDays();
                            logger.DebugFormat("_contractType：{0}", _contractType);
                            logger.DebugFormat("_contractRemainderDays：{0}", _contractRemainderDays);
                            // Example: a subscription with -3 stored days left replaces the server
                            // error with the subscription-limit cause and stays unlicensed, even
                            // when the server was only unreachable. A maintenance contract, or 0
                            // when nothing is stored, goes on to the connection check. ERR_FAILURE
                            // matches neither branch and stays unlicensed.
                            if (_contractType == ContractTypes.サブスクリプション契約
                                && _contractRemainderDays < 0)
                            {
                                // サブスクリプション契約で契約残日数が０未満の場合はERR_SUBSCRIPTION_LIMITに
                                _networkJustCauseType = ProductManage.JustCauseTypes.ERR_SUBSCRIPTION_LIMIT;
                                _networkJustCause = ProductManage.GetErrorMessage(_networkJustCauseType);
                            }
                            else if (_networkJustCauseType == ProductManage.JustCauseTypes.ERR_SERVER_CONNECTION_DISORDER)
                            {
                                logger.DebugFormat("_isServerConnectionDisorderMode：{0}", _isServerConnectionDisorderMode);
                                // 認証サーバーが未接続の場合
                                if (_isServerConnectionDisorderMode == false)
                                {
                                    // 認証サーバー通信失敗モードの開始✔（12時間の終了日時を記録する）
                                    _serverConnectionDisorderEndTime = CreateServerConnectionDisorderEndTime();
                                    // The end time is fetched once per instance. Later failures in
                                    // the same instance reuse it until a server answer clears the
                                    // mode through ClearServerConnectionDisorderValues.
                                    _isServerConnectionDisorderMode = true;
                                }

                                // 認証サーバー通信失敗モード時の進行時刻の取得✔
                                var atProgressTime = ReadServerConnectionDisorderProgressTime();

                                // 認証サーバー通信失敗モード時の新しい進行時刻(Now)を記録する✔
                                SaveServerConnectionDisorderNewProgressTime();


                                // The previous progress time must be read before the new one is
                                // saved; reading it afterwards would always compare against now
                                // and hide a clock moved back. Example: last progress 10:00, end
                                // 21:41, now 11:30 gives 611 minutes and a license. If the clock
                                // is then set to 09:00, the result is 0 and the attempt fails.
                                _serverConnectionDisorderUpMinutes = GetServerConnectionDisorderUpMinutes(atProgressTime, _serverConnectionDisorderEndTime);
                                logger.DebugFormat("_serverConnectionDisorderUpMinutes：{0}", _serverConnectionDisorderUpMinutes);
                                if (_serverConnectionDisorderUpMinutes > 0)
                                {
                                    _isLicense = true;
                                }
                            }
                        }
                    }

                    // オンライン認証はロック解除が必要
                    UnlockLicenseProcess();
                }
            }


            logger.Info(LogUtility.GetEndLog("ActivatePointTypes:{0}", activatePointType));
        }

        /// <summary>
        /// 契約残日数を取得する
        /// </summary>
        /// <param name="classicLicense">既存のライセンスオブジェクト</param>
        /// <returns>クラスプロパティ。契約残日数</returns>
        private static int GetContractRemainderDays(License classicLicense)
        {
            // A license without an end date reports 365. Otherwise the count is whole days from
            // today to the end date: ending in ten days gives 10, ending today gives 0, and past
            // the end gives a negative number. TimeSpan.Days truncates toward zero for partial
            // days.
            int atRemainderDays = 365;

            var atLicenseState = classicLicense.GetLicenseState();
            // 無期限ではないライセンスの場合
            if (atLicenseState.LimitNothing == false)
            {
                try
                {
                    // 残り日数
                    atRemainderDays = atLicenseState.EndDate.Subtract(DateTime.Today).Days;
                }
                catch (Exception ex)
                {
                    ExceptionUtility.DebugException(ex);
                }
            }

            return atRemainderDays;
        }

        #region << レジストリ操作メソッド >>
        /// <summary>
        /// レジストリから値を取得する
        /// </summary>
        /// <param name="parentKey">省略するキー</param>
        /// <param name="keyPath">パス</param>
        /// <param name="valueName">値名</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <returns>レジストリ値</returns>
        private String GetRegStringValue(RegistryKey parentKey, String keyPath, String valueName, String defaultValue)
        {
            return GetRegValue<String>(parentKey, keyPath, valueName, defaultValue);
        }

        /// <summary>
        /// レジストリから値を取得する
        /// </summary>
        /// <param name="parentKey">省略するキー</param>
        /// <param name="keyPath">パス</param>
        /// <param name="valueName">値名</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <returns>レジストリ値</returns>
        private int GetRegIntegerValue(RegistryKey parentKey, String keyPath, String valueName, int defaultValue)
        {
            return GetRegValue<int>(parentKey, keyPath, valueName, defaultValue);
        }

        /// <summary>
        /// レジストリから値を取得する
        /// </summary>
        /// <param name="parentKey">省略するキー</param>
        /// <param name="keyPath">パス</param>
        /// <param name="valueName">値名</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <returns>レジストリ値</returns>
        private static T GetRegValue<T>(RegistryKey parentKey, String keyPath, String valueName, T defaultValue)
        {
            // デフォルト値の設定✔
            var atReturn = defaultValue;

            // The key is opened read-only. A missing key, a missing value, a stored value of
            // another type that fails the cast, and any other exception all yield defaultValue.
            // With a null default for strings, callers can tell an absent value from an empty one.
            RegistryKey atKey = null;

            try
            {
                // パラメーター登録のレジストリの取得
                atKey = parentKey.OpenSubKey(keyPath, false);

                if (atKey != null)
                {
                    atReturn = (T)atKey.GetValue(valueName, defaultValue);
                }
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);
            }

            // The key is closed outside the try, so it is also closed when the cast fails after a
            // successful open.
            if (atKey != null)
            {
                // レジストリキーのクローズ
                atKey.Close();
            }

            return atReturn;
        }

        /// <summary>
        /// レジストリに値を書き込む
        /// </summary>
        /// <param name="parentKey">省略するキー</param>
        /// <param name="keyPath">パス</param>
        /// <param name="valueName">値名</param>
        /// <param name="defaultValue">デフォルト値</param>
        private void UpdateRegStringValue(RegistryKey parentKey, String keyPath, String valueName, String defaultValue)
        {
            UpdateRegValue<String>(parentKey, keyPath, valueName, defaultValue);
        }

        /// <summary>
        /// レジストリに値を書き込む
        /// </summary>
        /// <param name="parentKey">省略するキー</param>
        /// <param name="keyPath">パス</param>
        /// <param name="valueName">値名</param>
        /// <param name="defaultValue">デフォルト値</param>
        private void UpdateRegIntegerValue(RegistryKey parentKey, String keyPath, String valueName, int defaultValue)
        {
            UpdateRegValue<int>(parentKey, keyPath, valueName, defaultValue);
        }

        /// <summary>
        /// レジストリに書き込む
        /// </summary>
        /// <param name="parentKey">省略するキー</param>
        /// <param name="keyPath">パス</param>
        /// <param name="valueName">値名</param>
        /// <param name="defaultValue">デフォルト値</param>
        private static void UpdateRegValue<T>(RegistryKey parentKey, String keyPath, String valueName, T defaultValue)
        {
            RegistryKey atKey = null;

            try
            {
                // パラメーター登録のレジストリの取得
                atKey = parentKey.CreateSubKey(keyPath);

                if (atKey != null)
                {
                    atKey.SetValue(valueName, defaultValue);
                }
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);
            }

            if (atKey != null)
            {
                // レジストリキーのクローズ
                atKey.Close();
            }
        }

        /// <summary>
        /// レジストリから値を削除する
        /// </summary>
        /// <param name="parentKey">省略するキー</param>
        /// <param name="keyPath">パス</param>
        /// <param name="valueName">値名</param>
        private static void DeleteRegValue(RegistryKey parentKey, String keyPath, String valueName)
        {
            RegistryKey atKey = null;

            try
            {
                // パラメーター登録のレジストリの取得
                atKey = parentKey.OpenSubKey(keyPath, true);

                if (atKey != null)
                {
                    // Passing false to DeleteValue makes a missing value a no-op rather than an
                    // error, so clearing state that is already cleared does nothing. The finally
                    // block closes the key on both the normal return and the exception path.
                    atKey.DeleteValue(valueName, false);
                }

                return;
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);
            }
            finally
            {
                if (atKey != null)
                {
                    // レジストリキーのクローズ
                    atKey.Close();
                }
            }

            return;
        }
        #region << ウィンドウ関連メソッド >>
        /// <summary>
        /// メッセージボックス表示
        /// </summary>
        /// <param name="msg">テキスト</param>
        /// <param name="title">ウインド</param>
        /// <param name="button">ボタンスタイル</param>
        /// <param name="image">アイコンスタイル</param>
        /// <returns>ダイアログボタン</returns>
        private static DialogResult messageBoxShow(String msg, String title, MessageBoxButtons button = MessageBoxButtons.OK, MessageBoxIcon image = MessageBoxIcon.Information)
        {
            // Every dialog is logged with its title and text before it is shown. The call blocks
            // until the user answers and returns the button pressed, which LockLicenseProcess and
            // ShowMessageNonRelease use to decide whether to retry.
            logger.InfoFormat("Title：{0}\r\n{1}", title, msg);

            return MessageBox.Show(msg, title, button, image);
        }
        #endregion

        #endregion

        #endregion

        #region << プロジェクト別設定プロパティ >>
        /// <summary>
        /// ライセンス種類
        /// </summary>
        public enum LicenseTypes
        {
            /// <summary>
            /// 未取得状態
            /// </summary>
            None,

            /// <summary>
            /// 会員サーバー認証
            /// </summary>
            Online,

            /// <summary>
            /// USB認証
            /// </summary>
            USB,

            /// <summary>
            /// ライセンスＩＤ認証
            /// </summary>
            LicenseID,

            /// <summary>
            /// 不明
            /// </summary>
            不明,

        };
        /// <summary>
        /// 契約種類
        /// </summary>
        public enum ContractTypes
        {
            /// <summary>
            /// メンテナンス契約
            /// </summary>
            メンテナンス契約,

            /// <summary>
            /// サブスクリプション契約
            /// </summary>
            サブスクリプション契約,

        };
        #endregion

        /// <summary>
        /// 認証ポイント種類
        /// </summary>
        public enum ActivatePointTypes
        {
            /// <summary>
            /// 起動時
            /// </summary>
            起動時,

            /// <summary>
            /// 保存後
            /// </summary>
            保存後
        };
        #region << クラスプライベート変数 >>
        /// <summary>
        /// サーバー認証を行うサーバーのURL
        /// </summary>
        private String _serverRootDir;

        /// <summary>
        /// ライセンス種類
        /// </summary>
        private LicenseTypes _licenseType;

        /// <summary>
        /// 契約種類
        /// </summary>
        private ContractTypes _contractType;

        /// <summary>
        /// 配属会社名
        /// </summary>
        private String _companyName;

        /// <summary>
        /// ユーザー名
        /// </summary>
        private String _userName;

        /// <summary>
        /// プロダクトキー
        /// </summary>
        private String _productKey;

        /// <summary>
        /// プロダクトキー認証終了フラグ
        /// </summary>
        private Boolean _isProductKey;

        /// <summary>
        /// インストールコード
        /// </summary>
        private String _installCode;

        /// <summary>
        /// プロキシ設定
        /// </summary>
        private ProxyOptionAgrs _proxyOptionAgrs;
        #endregion

        #region << 定数 >>
        /// <summary>
        /// プログラム会社名
        /// </summary>
        private String _programCompanyName;

        /// <summary>
        /// プログラム名
        /// </summary>
        private String _programName;

        /// <summary>
        /// アプリケーションのメジャーマイナーバージョン
        /// </summary>
        private String _appMajorAndMinorVersion;

        /// <summary>
        /// 認証に使用するサブプログラム名
        /// </summary>
        private String _subProgramName;

        /// <summary>
        /// クラシックライセンスパッケージに渡すインストール先レジストリ値名
        /// </summary>
        private String _installFolderRegValueName;

        /// <summary>
        /// アプリケーション毎のシリアル番号（社内版）
        /// </summary>
        private int _appNumberOfInCompany;

        /// <summary>
        /// アプリケーション毎のシリアル番号（市販版）
        /// </summary>
        private int _appNumberOfUniversal;

        /// <summary>
        /// プロダクトキーの最初のブロック名
        /// </summary>
        private String _productKeyFirstBlockName;

        /// <summary>
        /// プログラムバージョン
        /// </summary>
        private Version _appVersion;

        /// <summary>
        /// インストール先のフォルダ取得
        /// </summary>
        private String _installedLicenseRegKeyPath;

        #endregion

    }

}
