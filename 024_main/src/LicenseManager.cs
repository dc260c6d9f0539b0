/*
 * Manages one application's license check and release. It supports USB, license-ID and online
 * product-key licensing. LoadData must run first: it reads the license type, product key and proxy
 * settings from the local-machine registry, and it builds the per-key user registry path and mutex
 * names. TryActivate, RefreshOnlineStatus and ReleaseLicense then set _isLicense and the cause
 * fields, which the message and text methods read. Online calls are serialized across processes by
 * a named lock mutex. When the server cannot be reached, a time-limited disorder mode keeps the
 * license valid. Its window end and last-run time persist in the current-user registry, so the
 * window survives restarts.
 */
using System;
using System.Threading;
using Microsoft.Win32;
using System.Globalization;

using Belnedex.NetworkLicense;
using AlriDex.WPF;
using Belnedex.LicenseObjects;


// ReSharper disable UnusedVariable
public class LicenseManager : IDisposable
{
    #region 列挙型宣言
    /// <summary>
    /// None is the default value, so a failed Enum.TryParse in LoadData leaves the type as None,
    /// and TryActivate then does nothing.
    /// </summary>
    public enum LicenseTypes
    {
        None, Online, USB, LicenseID, 不明
    }

    /// <summary>
    /// Only サブスクリプション契約 changes behavior: offline use is refused when the cached remaining days are
    /// negative.
    /// </summary>
    public enum ContractTypes
    {
        メンテナンス契約, サブスクリプション契約
    }

    /// <summary>
    /// 起動時 passes 1 to the server's TryActivate (保存後 passes 0) and is the only point at which the
    /// license-ID wizard may be shown.
    /// </summary>
    public enum ActivatePointTypes
    {
        起動時, 保存後
    }
    #endregion

    #region 定数宣言

    /// <summary>
    /// Both ranges are inclusive and tested against UserNumber; for example, 250000 is a trial
    /// user, while 300000 falls in the no-limit range instead.
    /// </summary>
    private const int _trialUserNumberStart = 200000;
    private const int _trialUserNumberEnd = 299999;
    private const int _noLimitTrialUserNumberStart = 300000;
    private const int _noLimitTrialUserNumberEnd = 399999;

    /// <summary>
    /// Last segment of the local-machine install path; it is also passed to each License instance.
    /// </summary>
    private const string _licenseInfoRegistryKeyName = "License";

    /// <summary>
    /// Names of values stored under the per-product-key current-user path; the two SCD values hold
    /// DateTime.ToBinary results written as decimal strings.
    /// </summary>
    private const string _activateionCodeRegValueName = "ActivateionCode";
    private const string _contractRemainderDaysRegValueName = "ContractRemainderDays";
    private const string _scdEndTimeRegValueName = "SCDET";
    private const string _scdProgressTimeRegValueName = "SCDPT";

    /// <summary>
    /// In hours; sets the length of a new disorder window and caps the remaining time computed from
    /// a stored end time.
    /// </summary>
    private const int _maxConnectionDisorderUpTime = 12;

    #endregion

    #region 固定情報(アプリケーション定義)
    readonly string _programCompanyName;
    readonly string _programName;
    readonly string _appEnvPathVersion;
    readonly string _appUsbAccessVersion;
    readonly string _subProgramName;
    readonly string _installFolderRegValueName;
    readonly int _appNumberOfInCompany;
    readonly int _appNumberOfUniversal;
    readonly string _productKeyFirstBlockName;
    readonly Version _appVersion;
    #endregion

    #region 基本情報(フィールド)

    /// <summary>
    /// Local-machine key read by LoadData, built in the constructor.
    /// </summary>
    string _installedLicenseRegKeyPath;
    ContractTypes _contractType;
    LicenseTypes _licenseType;
    string _companyName;
    string _userName;
    string _productKey;
    bool _isProductKey;
    string _installCode;
    ProductManageArgs.ProxyOptionAgrs _proxyOptionAgrs;

    bool _isLicense;

    License _classicLicense;

    /// <summary>
    /// Set only in LoadData, and only for an online license whose key passes IsProductKeyValid;
    /// every user that reads these checks _isProductKey first, because otherwise they stay null.
    /// </summary>
    string _licenseActivateRegKeyPath;
    string _licenseLockMutexName;
    string _licenseProcessMutexName;

    /// <summary>
    /// A value of -1 means unknown; TryActivate and RefreshOnlineStatus reset the value to -1
    /// before each attempt.
    /// </summary>
    int _contractRemainderDays = -1;

    /// <summary>
    /// These hold in-memory disorder state; the window end is also persisted, so a new process
    /// picks up the same window through CreateServerConnectionDisorderEndTime.
    /// </summary>
    bool _isServerConnectionDisorderMode;
    DateTime _serverConnectionDisorderEndTime = DateTime.MinValue;
    int _serverConnectionDisorderUpMinutes;

    /// <summary>
    /// The lock mutex is held only around a network call; the process mutex stays open for the life
    /// of the process so that other instances can detect it in ReleaseLicense.
    /// </summary>
    Mutex _licenseLockMutex;
    Mutex _licenseProcessMutex;

    /// <summary>
    /// Last failure cause; the cause text is appended to the dialogs when it is non-null.
    /// </summary>
    ProductManage.JustCauseTypes _networkJustCauseType;
    string _networkJustCause;

    string _serverRootDir = "";

    WindowManager WM = WindowManager.Get("");


    #endregion

    #region 構築/廃棄
    public LicenseManager(string serverRootDir, 
        ContractTypes contractType,
        string programCompanyName,
        string programName,
        string appEnvPathVersion,
        string appUsbAccessVersion,
        string subProgramName,
        string installFolderRegValueName,
        int appNumberOfInCompany,
        int appNumberOfUniversal,
        string productKeyFirstBlockName
        )
    {
        _serverRootDir = serverRootDir;
        _contractType = contractType;
        _programCompanyName = programCompanyName;
        _programName = programName;
        _appEnvPathVersion = appEnvPathVersion;
        _appUsbAccessVersion = appUsbAccessVersion;
        _subProgramName = subProgramName;
        _installFolderRegValueName = installFolderRegValueName;
        _appNumberOfInCompany = appNumberOfInCompany;
        _appNumberOfUniversal = appNumberOfUniversal;
        _productKeyFirstBlockName = productKeyFirstBlockName;

        // The entry assembly's version is sent to the server in every ProductManageArgs.
        System.Reflection.AssemblyName name = System.Reflection.Assembly.GetEntryAssembly().GetName();
        _appVersion = name.Version;

        // For example, company "C", program "P", environment version "2" and sub-program "S" give
        // Software\C\P\2\S\License.
        _installedLicenseRegKeyPath = @"Software\" + _programCompanyName + @"\" + _programName + @"\" + _appEnvPathVersion + @"\" + subProgramName + @"\" + _licenseInfoRegistryKeyName;
    }

    // Dispose() calls Dispose(true)
    public void Dispose()
    {
        Dispose(true);

        // Take yourself off the Finalization queue
        // to prevent finalization code for this object
        // from executing a second time.
        GC.SuppressFinalize(this);
    }

    // Protected implementation of Dispose pattern.
    protected virtual void Dispose(bool disposing)
    {
        // A second call finds _disposed set and does nothing; only the classic License object is
        // released here.
        if (!_disposed)
        {

            if (disposing)
            {
                // Release all resources owned by this object.
                if (_classicLicense != null)
                {
                    _classicLicense.Dispose();
                    _classicLicense = null;
                }
            }
        }
        _disposed = true;
    }

    private bool _disposed = false;

    #endregion

    #region プロパティ
    public LicenseTypes LicenseType
    {
        get { return _licenseType; }
    }

    public int AppNumberOfInCompany
    {
        get { return _appNumberOfInCompany; }
    }

    public int AppNumberOfUniversal
    {
        get { return _appNumberOfUniversal; }
    }

    public string UserName
    {
        get { return _userName; }
    }

    public string CompanyName
    {
        get { return _companyName; }
    }

    public bool IsProductKey
    {
        get { return _isProductKey; }
    }

    public string ProductKey
    {
        get { return _productKey; }
    }

    int _userNumber;
    public int UserNumber
    {
        get { return _userNumber; }
    }

    public bool IsTrialUser
    {
        get
        {
            bool ret = false;
            // The bounds are inclusive; for example, UserNumber 299999 is a trial user and 200000
            // is too.
            if (UserNumber >= _trialUserNumberStart && UserNumber <= _trialUserNumberEnd)
            {
                ret = true;
            }
            return ret;
        }
    }

    public bool IsNoLimitTrialUser
    {
        get
        {
            bool ret = false;
            if (UserNumber >= _noLimitTrialUserNumberStart && UserNumber <= _noLimitTrialUserNumberEnd)
            {
                ret = true;
            }
            return ret;
        }
    }
    public bool IsLicense
    {
        get { return _isLicense; }
    }

    public int ContractRemainderDays
    {
        get { return _contractRemainderDays; }
    }

    public bool IsServerConnectionDisorderMode
    {
        get { return _isServerConnectionDisorderMode; }
    }
    #endregion

    #region 固定情報の処理
    public void LoadData()
    {
        RegistryKey localMachine = Registry.LocalMachine;

        // ライセンスタイプキーを読み込む
        Enum.TryParse<LicenseTypes>(GetRegStringValue(localMachine, _installedLicenseRegKeyPath, "LicenseType", ""), out _licenseType);

        // 基本情報キーを読み込む
        _companyName = GetRegStringValue(localMachine, _installedLicenseRegKeyPath, "CompanyName", "");
        _userName = GetRegStringValue(localMachine, _installedLicenseRegKeyPath, "UserName", "");
        _productKey = GetRegStringValue(localMachine, _installedLicenseRegKeyPath, "ProductKey", "");
        _installCode = GetRegStringValue(localMachine, _installedLicenseRegKeyPath, "InstallCode", "");

        // Derived from the stored key and used only by the trial-range properties.
        _userNumber = ProductManage.GetUserNumber(_productKey);

        _proxyOptionAgrs = new ProductManageArgs.ProxyOptionAgrs();
        // Proxy flags are stored as integers; any nonzero value means true.
        _proxyOptionAgrs.ProxyUse = (GetRegIntegerValue(localMachine, _installedLicenseRegKeyPath, "ProxyUse", 0) != 0);
        _proxyOptionAgrs.ProxyFromSystemProperty = (GetRegIntegerValue(localMachine, _installedLicenseRegKeyPath, "ProxyFromSystemProperty", 0) != 0);
        _proxyOptionAgrs.ProxyAddress = GetRegStringValue(localMachine, _installedLicenseRegKeyPath, "ProxyAddress", "");
        _proxyOptionAgrs.ProxyUserID = GetRegStringValue(localMachine, _installedLicenseRegKeyPath, "ProxyUserID", "");
        _proxyOptionAgrs.ProxyUserPassWord = GetRegStringValue(localMachine, _installedLicenseRegKeyPath, "ProxyUserPassWord", "");

        // 基本情報キーをチェックする
        if (_licenseType != LicenseTypes.Online)
        {
            // For USB and license-ID types, any non-empty key counts as present; no validation is
            // done.
            _isProductKey = false;
            if (_productKey.Length != 0)
            {
                _isProductKey = true;
            }
        }
        else
        {
            _isProductKey = false;
            if (_productKey.Length != 0)
            {
                // If validation throws, the key is treated as invalid, which disables every
                // per-key registry and mutex operation.
                try
                {
                    if (ProductManage.IsProductKeyValid(_productKey))
                    {
                        _isProductKey = true;
                    }
                }
                catch (Exception ex)
                {
                }
            }
            if (_isProductKey)
            {
                // Same as the install path plus the product key as a subkey, but it is used under
                // the current-user hive.
                _licenseActivateRegKeyPath = @"Software\" + _programCompanyName + @"\" + _programName + @"\" + _appEnvPathVersion + @"\" + _subProgramName + @"\" + _licenseInfoRegistryKeyName + @"\" + _productKey;

                _licenseLockMutexName = _programCompanyName + "." + _subProgramName + _appEnvPathVersion + ".License.Lock." + _productKey;
                _licenseProcessMutexName = _programCompanyName + "." + _subProgramName + _appEnvPathVersion + ".License.Process." + _productKey;
            }
        }
    }

    public DateTime ReadServerConnectionDisorderProgressTime()
    {
        // Falls back to the current time when there is no key, no stored value, or an unparsable
        // value, so the next minutes calculation treats this run as the first one.
        DateTime dt = DateTime.Now;
        if (_isProductKey)
        {
            string sv = GetRegStringValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdProgressTimeRegValueName, null);
            if (sv != null)
            {
                long lv = 0;
                if (long.TryParse(sv, out lv))
                {
                    try
                    {
                        dt = DateTime.FromBinary(lv);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }
        return dt;
    }

    public void SaveServerConnectionDisorderNewProgressTime()
    {
        if (_isProductKey)
        {
            // Stored as a ToBinary string, the same format that
            // ReadServerConnectionDisorderProgressTime and CreateServerConnectionDisorderEndTime
            // parse.
            string progressTime = DateTime.Now.ToBinary().ToString();
            UpdateRegStringValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdProgressTimeRegValueName, progressTime);
        }
    }

    public void ClearServerConnectionDisorderValues()
    {
        _isServerConnectionDisorderMode = false;
        _serverConnectionDisorderEndTime = DateTime.MinValue;
        _serverConnectionDisorderUpMinutes = 0;

        if (_isProductKey)
        {
            // Deleting the end time makes the next server outage start a fresh 12-hour window
            // instead of reusing the old one.
            DeleteRegValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdEndTimeRegValueName);
            DeleteRegValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdProgressTimeRegValueName);
        }
    }

    public int GetServerConnectionDisorderUpMinutes(DateTime  progressTime, DateTime endTime)
    {
        TimeSpan remainderTimeSpan = TimeSpan.FromTicks(0);

        DateTime currentTime = DateTime.Now;

        // Time is counted only while now lies between the last recorded run and the window end; if
        // the clock is earlier than the last run (for example now 10:00 with progress 11:00), the
        // result stays 0.
        if (currentTime.CompareTo(progressTime) >= 0 && currentTime.CompareTo(endTime) <= 0)
        {
            remainderTimeSpan = endTime.Subtract(currentTime);
        }

        // 念のためチェック
        if (remainderTimeSpan.TotalMinutes < 0)
        {
            remainderTimeSpan = TimeSpan.FromTicks(0);
        }
        else if (remainderTimeSpan.TotalHours > _maxConnectionDisorderUpTime)
        {
            remainderTimeSpan = TimeSpan.FromHours(_maxConnectionDisorderUpTime);
        }

        // Rounds up. For example, if 11h59m33s remain, that is 719.55 minutes, which gives 720;
        // any positive remainder gives at least 1 minute.
        return Convert.ToInt32(Math.Ceiling(remainderTimeSpan.TotalMinutes));
    }
    #endregion

    #region アクティべート処理
    public void TryActivate(ActivatePointTypes activatePointType)
    {
        // Resets the result fields so that a type not handled below (None or 不明) ends unlicensed
        // with an unknown cause and no message text.
        _isLicense = false;
        _contractRemainderDays = -1;

        _networkJustCauseType = ProductManage.JustCauseTypes.未知または未定義の原因;
        _networkJustCause = null;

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
    }
    #endregion

    #region 滅失処理
    public void ReleaseLicense()
    {
        // USB、ライセンスIDは何もしない
        if (_licenseType == LicenseTypes.Online)
        {
            // The loop repeats only when the server call fails with a network cause and the user
            // chooses Yes; a cancelled lock leaves retry false and ends the loop.
            bool retry;
            do
            {
                retry = false;
                // 他プロセス処理完了まで待つ
                if (LockLicenseProcess())
                {
                    bool isPermitRelease = false;

                    if (_licenseProcessMutex != null)
                    {
                        // The handle is set to null so that a retry's LockLicenseProcess creates a
                        // new one.
                        _licenseProcessMutex.Close();
                        _licenseProcessMutex.Dispose();
                        _licenseProcessMutex = null;
                    }

                    // 自プロセス以外のプロセスが処理待ちを行っているかチェックする
                    // "_licenseProcessMutex.Close()" で閉鎖していなければ自プロセス以外の待ちをカウントしてしまう
                    try
                    {
                        // If opening succeeds, another process still holds the process mutex, so
                        // the server-side release is skipped and the license stays active for that
                        // process.
                        Mutex.OpenExisting(_licenseProcessMutexName);
                    }
                    catch (Exception ex)
                    {
                        // オープンできない場合
                        isPermitRelease = true;
                    }

                    // Release also requires that this process actually holds a license; a failed
                    // activation skips the server call.
                    if (_isProductKey && _isLicense && isPermitRelease)
                    {
                        if (_isServerConnectionDisorderMode)
                        {
                            // In disorder mode, the server is not contacted; only the run time is
                            // recorded, so the offline window keeps counting from now.
                            SaveServerConnectionDisorderNewProgressTime();
                        }
                        else
                        {
                            string usedActivateionCode = ReadActivateionCode();
                            ProductManageArgs productArgs = new ProductManageArgs(_serverRootDir, _productKey, _appNumberOfUniversal,
                                _appVersion, "", "", _installCode, usedActivateionCode);
                            productArgs.ProxyOption = _proxyOptionAgrs;
                            dynamic productManage = new ProductManage();
                            productManage.Release(productArgs);
                            _networkJustCauseType = productManage.JustCauseType;
                            _networkJustCause = productManage.JustCause;

                            // 接続障害モード時
                            if (_networkJustCauseType == ProductManage.JustCauseTypes.ネットワーク接続障害_リリース不可 ||
                                _networkJustCauseType == ProductManage.JustCauseTypes.ネットワーク接続障害_アクティベート不可)
                            {
                                // _isLicense is still true here, so the next pass attempts the
                                // release again.
                                retry = true;
                            }
                            // 契約満了日残日数は以降画面表示のみに使用するので保存する
                            else
                            {
                                _contractRemainderDays = productManage.DaysLeftOfContract;
                                // An empty code deletes the stored activation code, so the next
                                // activation sends an empty code.
                                SaveActivateionCode("");
                                SaveContractRemainderDays(_contractRemainderDays);
                                ClearServerConnectionDisorderValues();
                            }
                        }
                    }
                    UnlockLicenseProcess();
                }
            } while (retry && ShowMessageNonRelease());

            // This runs after the loop whatever the outcome, so the lock handle is closed and
            // _isLicense is false even when the release was abandoned.
            if (_licenseLockMutex != null)
            {
                _licenseLockMutex.Close();
                _licenseLockMutex.Dispose();
                _licenseLockMutex = null;
            }
            _isLicense = false;
        }
    }
    #endregion

    #region オンラインアクティべート状態更新処理
    public void RefreshOnlineStatus()
    {
        // USB、ライセンスIDは何もしない
        if (_licenseType == LicenseTypes.Online)
        {
            _isLicense = false;
            _contractRemainderDays = -1;

            _networkJustCauseType = ProductManage.JustCauseTypes.未知または未定義の原因;
            _networkJustCause = null;

            // Nothing is sent when there is no valid key or the user cancels the lock wait;
            // _isLicense then stays false.
            if (_isProductKey && LockLicenseProcess())
            {
                string usedActivateionCode = ReadActivateionCode();
                ProductManageArgs productArgs = new ProductManageArgs(_serverRootDir, _productKey, _appNumberOfUniversal,
                    _appVersion, "", "", _installCode, usedActivateionCode);
                productArgs.ProxyOption = _proxyOptionAgrs;
                dynamic productManage = new ProductManage();
                // The second argument is 0, whereas TryActivate passes 1 at startup.
                productManage.GetStatus(productArgs, 0);
                _networkJustCauseType = productManage.JustCauseType;
                _networkJustCause = productManage.JustCause;
                // Every cause except the two network failures counts as licensed here; IsActivate
                // is not consulted.
                if (_networkJustCauseType != ProductManage.JustCauseTypes.ネットワーク接続障害_リリース不可 &&
                    _networkJustCauseType != ProductManage.JustCauseTypes.ネットワーク接続障害_アクティベート不可)
                {
                    _isLicense = true;
                    _contractRemainderDays = productManage.DaysLeftOfContract;
                    SaveContractRemainderDays(_contractRemainderDays);
                }
                UnlockLicenseProcess();
            }
        }
    }
    #endregion

    #region アクティベート失敗メッセージ表示
    public void ShowMessageNonActivate()
    {
        string msg = "";

        msg += "ライセンスは認証されませんでした。";
        msg += "\r\n";
        msg += "終了します。";

        if (_networkJustCause != null)
        {
            msg += "\r\n";
            msg += "\r\n";
            msg += "◆原因";
            msg += "\r\n";
            msg += _networkJustCause;
        }
        // The caption is the WinForms product name; the box has only an OK button.
        System.Windows.Forms.MessageBox.Show(msg, System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
    }

    public void ShowMessageNonActivateAfterSave()
    {
        string msg = "";

        msg += "保存は完了しましたが、ライセンスは認証されませんでした。";
        msg += "\r\n";
        msg += "終了します。";

        if (_networkJustCause != null)
        {
            msg += "\r\n";
            msg += "\r\n";
            msg += "◆原因";
            msg += "\r\n";
            msg += _networkJustCause;
        }
        System.Windows.Forms.MessageBox.Show(msg, System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
    }

    public bool ShowMessageNonRelease()
    {
        string msg = "";

        msg += "ライセンス認証の解除は行えませんでした。";
        msg += "\r\n";
        msg += "再試行しますか?";

        if (_networkJustCause != null)
        {
            msg += "\r\n";
            msg += "\r\n";
            msg += "◆原因";
            msg += "\r\n";
            msg += _networkJustCause;
        }
        bool retry = true;
        // Returns true only when the user answers Yes; closing the box counts as No.
        // ReleaseLicense uses this as its loop condition.
        if (System.Windows.Forms.MessageBox.Show(msg, System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation) != System.Windows.Forms.DialogResult.Yes)
        {
            retry = false;
        }
        return retry;
    }

    public void ShowMessageConnectionRecoveryActivate()
    {
        string msg = "";

        msg += "認証サーバーへの接続が復旧し、ライセンスは認証されました。";

        System.Windows.Forms.MessageBox.Show(msg, System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
    }

    public void ShowMessageConnectionDisorderStarting()
    {
        string msg = "";

        msg += "認証サーバー接続障害により、ライセンスは認証されませんでした。";
        msg += "\r\n";
        msg += "\r\n";
        msg += "認証サーバーへの接続が復旧するまで、通常使用可能にします。";

        System.Windows.Forms.MessageBox.Show(msg, System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
    }
    #endregion

    #region ライセンスウィンドウテキスト取得
    public string GetLicenseTypeText()
    {
        string licenseTypeText = "不明";

        switch (LicenseType)
        {
            case LicenseTypes.Online:
                licenseTypeText = "オンライン";
                break;
            case LicenseTypes.USB:
                licenseTypeText = "USB";
                // The suffix appears only when the first USB attempt, made with the in-company
                // product number, succeeded.
                if (_classicLicense != null && _classicLicense.ProductID == _appNumberOfInCompany)
                {
                    licenseTypeText += " (社内版)";
                }
                break;
            case LicenseTypes.LicenseID:
                licenseTypeText = "ライセンスID";
                break;
        }
        return licenseTypeText;
    }

    public string GetLicenseStatusText()
    {
        string licenseStatusText = "無効";

        switch (LicenseType)
        {
            case LicenseTypes.Online:
                if (IsLicense)
                {
                    if (IsServerConnectionDisorderMode)
                    {
                        licenseStatusText = "有効 (仮認証)";
                    }
                    else
                    {
                        licenseStatusText = "有効";
                    }
                }
                break;
            case LicenseTypes.USB:
                if (IsLicense)
                {
                    if (_classicLicense != null)
                    {
                        LicenseState licenseState = _classicLicense.GetLicenseState();

                        licenseStatusText = "有効";
                        // Year 1 is DateTime.MinValue's year, so a license with no real start date
                        // shows no period; the license-ID branch below does not apply this check.
                        if (!licenseState.LimitNothing && licenseState.StartDate.Year != 1)
                        {
                            licenseStatusText += "  (期間: " +
                                licenseState.StartDate.ToString("yyyy/M/d", DateTimeFormatInfo.InvariantInfo) +
                                "～" + licenseState.EndDate.ToString("yyyy/M/d", DateTimeFormatInfo.InvariantInfo) + ")";
                        }
                    }
                }
                break;
            case LicenseTypes.LicenseID:
                if (IsLicense)
                {
                    if (_classicLicense != null)
                    {
                        LicenseState licenseState = _classicLicense.GetLicenseState();
                        licenseStatusText = "有効";
                        if (!licenseState.LimitNothing)
                        {
                            licenseStatusText += "  (期間: " +
                                licenseState.StartDate.ToString("yyyy/M/d", DateTimeFormatInfo.InvariantInfo) +
                                "～" + licenseState.EndDate.ToString("yyyy/M/d", DateTimeFormatInfo.InvariantInfo) + ")";
                        }
                    }
                }
                break;
            default:
                // None and 不明 reach this branch, but TryActivate never sets _isLicense for them,
                // so they normally show the initial status text.
                if (IsLicense)
                {
                    licenseStatusText = "有効";
                }
                break;
        }
        return licenseStatusText;
    }
    #endregion

    #region ライセンス処理排他制御処理
    private bool LockLicenseProcess()
    {
        bool isLocked = false;
        if (_isProductKey)
        {
            // The mutex is created once and reused. If creation throws, the lock is reported as
            // not taken and the caller skips its network work.
            if (_licenseLockMutex == null)
            {
                try
                {
                    _licenseLockMutex = new Mutex(false, _licenseLockMutexName);
                }
                catch (Exception ex)
                {
                }
            }
            if (_licenseLockMutex != null)
            {
                do
                {
                    // The wait times out after 30,000 ms, and a dialog then offers Retry or
                    // Cancel; only Cancel ends the loop with false.
                    if (_licenseLockMutex.WaitOne(30000))
                    {
                        isLocked = true;
                        break;
                    }
                } while (System.Windows.Forms.MessageBox.Show("他のプロセスがライセンス認証中です。", System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.RetryCancel, System.Windows.Forms.MessageBoxIcon.Exclamation) != System.Windows.Forms.DialogResult.Cancel);
            }
        }
        if (isLocked)
        {
            // Created only after the first successful lock; while this handle is open, other
            // processes' OpenExisting in ReleaseLicense succeeds.
            if (_licenseProcessMutex == null)
            {
                _licenseProcessMutex = new Mutex(false, _licenseProcessMutexName);
            }
        }
        return isLocked;
    }

    private void UnlockLicenseProcess()
    {
        if (_isProductKey && _licenseLockMutex != null)
        {
            // Must be called on the thread that acquired the lock, once for each successful
            // LockLicenseProcess.
            _licenseLockMutex.ReleaseMutex();
        }
    }
    #endregion

    #region レジストリ処理

    private string ReadActivateionCode()
    {
        // Returns an empty string without a valid key or a stored value; the empty code then goes
        // to the server unchanged.
        string activateionCode = "";
        if (_isProductKey)
        {
            activateionCode = GetRegStringValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _activateionCodeRegValueName, "");
        }
        return activateionCode;
    }

    private void SaveActivateionCode(string activateionCode)
    {
        if (_isProductKey)
        {
            // Saving an empty string removes the value instead of storing it, so a later read gets
            // the empty default.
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

    private int ReadContractRemainderDays()
    {
        // A missing value reads as 0, which is not negative, so a subscription user without cached
        // days is not treated as expired.
        int contractRemainderDays = 0;

        if (_isProductKey)
        {
            contractRemainderDays = GetRegIntegerValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _contractRemainderDaysRegValueName, 0);
        }
        return contractRemainderDays;
    }

    private void SaveContractRemainderDays(int contractRemainderDays)
    {
        if (_isProductKey)
        {
            UpdateRegIntegerValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _contractRemainderDaysRegValueName, contractRemainderDays);
        }
    }
    #endregion

    #region 接続障害モード関連情報の作成
    private DateTime CreateServerConnectionDisorderEndTime()
    {
        DateTime currentTime = DateTime.Now;
        DateTime endTime = currentTime;

        if (_isProductKey)
        {
            string sv = GetRegStringValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdEndTimeRegValueName, null);
            // The first outage starts a new window, and the window then stays fixed across runs
            // until ClearServerConnectionDisorderValues deletes it.
            if (sv == null)
            {
                // The time is truncated to the minute before the 12 hours are added; for example,
                // 09:41:27 gives an end time of 21:41:00.
                endTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, currentTime.Hour, currentTime.Minute, 0);
                endTime = endTime.AddHours(_maxConnectionDisorderUpTime);
                sv = endTime.ToBinary().ToString();
                UpdateRegStringValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdEndTimeRegValueName, sv);
                // Deleting the old progress time makes the next read return the current time, so a
                // leftover value cannot block the new window.
                DeleteRegValue(Registry.CurrentUser, _licenseActivateRegKeyPath, _scdProgressTimeRegValueName);
            }
            else
            {
                long lv = 0;
                if (long.TryParse(sv, out lv))
                {
                    try
                    {
                        // An unparsable value leaves the end time at the current time, so the
                        // minutes calculation yields 0 and offline use is refused.
                        endTime = DateTime.FromBinary(lv);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }
        return endTime;
    }
    #endregion

    #region 旧方式アクティベート処理
    private void TryActivateOfUSB(ActivatePointTypes activatePointType)
    {
        if (_classicLicense != null)
        {
            _classicLicense.Dispose();
            _classicLicense = null;
        }
        string msg = null;

        // TryActivate always resets _isLicense first, so this first attempt always runs. It uses
        // version "1.0" and the in-company product number.
        if (!_isLicense)
        {
            _classicLicense = new License(_programCompanyName, _programName, "1.0", _licenseInfoRegistryKeyName,
                _installFolderRegValueName, _appNumberOfInCompany, _productKeyFirstBlockName, LicenseModes.NormalAccess);
            switch (_classicLicense.GetLicenseState().Status)
            {
                case LicenseStatus.Normal:
                    _isLicense = true;
                    _contractRemainderDays = GetContractRemainderDays(_classicLicense);
                    break;
                case LicenseStatus.ProductIDIsNotMatch:
                    // ここで警告にしても仕方ないので無視することにした
                    break;
                default:
                    // A later attempt's message overwrites an earlier one, but a
                    // ProductIDIsNotMatch result keeps whatever message was set before.
                    msg = _classicLicense.GetLicenseMessage();
                    break;
            }
            // A failed License object is disposed immediately, so _classicLicense is non-null only
            // while a license is valid.
            if (!_isLicense)
            {
                _classicLicense.Dispose();
                _classicLicense = null;
            }
        }
        if (!_isLicense)
        {
            // The second attempt uses the USB access version and the universal product number.
            _classicLicense = new License(_programCompanyName, _programName, _appUsbAccessVersion, _licenseInfoRegistryKeyName,
                _installFolderRegValueName, _appNumberOfUniversal, _productKeyFirstBlockName, LicenseModes.NormalAccess);
            switch (_classicLicense.GetLicenseState().Status)
            {
                case LicenseStatus.Normal:
                    _isLicense = true;
                    _contractRemainderDays = GetContractRemainderDays(_classicLicense);
                    break;
                case LicenseStatus.ProductIDIsNotMatch:
                    // ここで警告にしても仕方ないので無視することにした
                    break;
                default:
                    msg = _classicLicense.GetLicenseMessage();
                    break;
            }
            if (!_isLicense)
            {
                _classicLicense.Dispose();
                _classicLicense = null;
            }
        }
        if (!_isLicense)
        {
            // The cause text falls back to a fixed text when no attempt produced a message from
            // the License object.
            _networkJustCauseType = ProductManage.JustCauseTypes.ライセンス一致チェック_ダミー;
            if (msg != null)
            {
                _networkJustCause = msg;
            }
            else
            {
                _networkJustCause = "USBが認識されません";
            }
        }
    }

    private void TryActivateOfLicenseID(ActivatePointTypes activatePointType)
    {
        if (_classicLicense != null)
        {
            _classicLicense.Dispose();
            _classicLicense = null;
        }

        // Only one attempt is made, in admin access mode, with the USB access version and the
        // universal product number.
        _classicLicense = new License(_programCompanyName, _programName, _appUsbAccessVersion, _licenseInfoRegistryKeyName,
            _installFolderRegValueName, _appNumberOfUniversal, _productKeyFirstBlockName, LicenseModes.AdminAccess);

        if (!_classicLicense.IsLicense())
        {
            // The wizard is shown modally, and only at startup. Its title is prefixed with the
            // product key. The state read below reflects anything the wizard changed.
            if (activatePointType == ActivatePointTypes.起動時)
            {
                LicenseWizard lw = new LicenseWizard(_classicLicense);
                lw.Text = ProductKey + " - " + lw.Text;
                lw.ShowDialog();
            }
        }
        LicenseState licenseState = _classicLicense.GetLicenseState();
        string msg = null;

        switch (licenseState.Status)
        {
            case LicenseStatus.Normal:
                _isLicense = true;
                _contractRemainderDays = GetContractRemainderDays(_classicLicense);
                break;
            case LicenseStatus.ProductIDIsNotMatch:
                // ここで警告にしても仕方ないので無視することにした
                break;
            default:
                msg = _classicLicense.GetLicenseMessage();
                break;
        }
        if (!_isLicense)
        {
            _classicLicense.Dispose();
            _classicLicense = null;
        }
        if (!_isLicense)
        {
            _networkJustCauseType = ProductManage.JustCauseTypes.ライセンス一致チェック_ダミー;
            if (msg != null)
            {
                _networkJustCause = msg;
            }
            else
            {
                _networkJustCause = "ライセンスIDが認識されません";
            }
        }
    }
    #endregion

    #region オンラインアクティべート処理
    private void TryActivateOfOnline(ActivatePointTypes activatePointType)
    {
        // 他プロセスの処理がすでに実施途中のためネットワーク通信は実施しない
        if (_isProductKey && LockLicenseProcess())
        {
            string usedActivateionCode = ReadActivateionCode();
            ProductManageArgs productArgs = new ProductManageArgs(_serverRootDir, _productKey, _appNumberOfUniversal,
                _appVersion, "", "", _installCode, usedActivateionCode);
            productArgs.ProxyOption = _proxyOptionAgrs;
            dynamic productManage = new ProductManage();

            productManage.TryActivate(productArgs, activatePointType == ActivatePointTypes.起動時 ? 1 : 0);
            _networkJustCauseType = productManage.JustCauseType;
            _networkJustCause = productManage.JustCause;

            // Any cause other than the two network failures means the server answered, so the
            // cached days are refreshed and the offline window is ended even if activation was
            // refused.
            if (_networkJustCauseType != ProductManage.JustCauseTypes.ネットワーク接続障害_リリース不可 &&
                _networkJustCauseType != ProductManage.JustCauseTypes.ネットワーク接続障害_アクティベート不可)
            {
                _contractRemainderDays = productManage.DaysLeftOfContract;
                SaveContractRemainderDays(_contractRemainderDays);
                ClearServerConnectionDisorderValues();

                if (productManage.IsActivate)
                {
                    _isLicense = true;

                    // The activation code is rewritten only when productArgs.ActivateCode differs
                    // from the code read before the call.
                    if (usedActivateionCode != productArgs.ActivateCode)
                    {
                        SaveActivateionCode(productArgs.ActivateCode);
                    }
                }
            }
            // トライアルユーザーの場合は初回契約チェックしない
            else if (!IsTrialUser)
            {
                // The cached days come from the last successful server contact. For a
                // subscription, a negative value (for example -3) sets the 契約失効 cause and refuses
                // use.
                _contractRemainderDays = ReadContractRemainderDays();
                if (_contractType == ContractTypes.サブスクリプション契約 && _contractRemainderDays < 0)
                {
                    _networkJustCauseType = ProductManage.JustCauseTypes.契約失効;
                    _networkJustCause = ProductManage.GetErrorMessage(_networkJustCauseType);
                }
                else if (_networkJustCauseType == ProductManage.JustCauseTypes.ネットワーク接続障害_アクティベート不可)
                {
                    // 接続障害モードを作成
                    if (!_isServerConnectionDisorderMode)
                    {
                        _serverConnectionDisorderEndTime = CreateServerConnectionDisorderEndTime();
                        _isServerConnectionDisorderMode = true;
                    }

                    // 前回実施日を読み込みしチェックする
                    DateTime progressTime = ReadServerConnectionDisorderProgressTime();
                    SaveServerConnectionDisorderNewProgressTime();

                    _serverConnectionDisorderUpMinutes = GetServerConnectionDisorderUpMinutes(progressTime, _serverConnectionDisorderEndTime);
                    if (_serverConnectionDisorderUpMinutes > 0)
                    {
                        _isLicense = true;
                    }
                }
            }
            UnlockLicenseProcess();
        }
    }
    #endregion

    #region ライセンス関連情報取得
    private int GetContractRemainderDays(License classicLicense)
    {
        // 365 is returned both when the license has no time limit and when the subtraction throws.
        int contractRemainderDays = 365;

        LicenseState licenseState = classicLicense.GetLicenseState();
        if (!licenseState.LimitNothing)
        {
            try
            {
                // TimeSpan.Days truncates toward zero; for example, an end date 10 days and 5
                // hours ahead gives 10.
                contractRemainderDays = licenseState.EndDate.Subtract(DateTime.Today).Days;
            }
            catch (Exception ex)
            {
            }
        }
        return contractRemainderDays;
    }
    #endregion

    #region レジストリ操作

    private string GetRegStringValue(RegistryKey parentKey, string keyPath, string valueName, string defaultValue)
    {
        return GetRegValue<string>(parentKey, keyPath, valueName, defaultValue);
    }

    private int GetRegIntegerValue(RegistryKey parentKey, string keyPath, string valueName, int defaultValue)
    {
        return GetRegValue<int>(parentKey, keyPath, valueName, defaultValue);
    }

    private T GetRegValue<T>(RegistryKey parentKey, string keyPath, string valueName, T defaultValue)
    {
        T v = defaultValue;
        RegistryKey regKey = null;
        try
        {
            // The subkey is opened read-only. A missing key, a missing value or a value of another
            // registry type yields the default, because the failed cast is caught and v keeps the
            // default.
            regKey = parentKey.OpenSubKey(keyPath);
            if (regKey != null)
            {
                v = (T)regKey.GetValue(valueName, defaultValue);
            }
        }
        catch (Exception ex)
        {
        }
        if (regKey != null)
        {
            regKey.Close();
        }
        return v;
    }

    private void UpdateRegStringValue(RegistryKey parentKey, string keyPath, string valueName, string value)
    {
        UpdateRegValue<string>(parentKey, keyPath, valueName, value);
    }

    private void UpdateRegIntegerValue(RegistryKey parentKey, string keyPath, string valueName, int value)
    {
        UpdateRegValue<int>(parentKey, keyPath, valueName, value);
    }

    private void UpdateRegValue<T>(RegistryKey parentKey, string keyPath, string valueName, T value)
    {
        RegistryKey regKey = null;
        try
        {
            // CreateSubKey opens or creates the key writable. SetValue stores an int as REG_DWORD
            // and a string as REG_SZ. Any failure is swallowed, so a write can fail with no sign
            // to the caller.
            regKey = parentKey.CreateSubKey(keyPath);
            if (regKey != null)
            {
                regKey.SetValue(valueName, value);
            }
        }
        catch (Exception ex)
        {
        }
        if (regKey != null)
        {
            regKey.Close();
        }
    }

    private void DeleteRegValue(RegistryKey parentKey, string keyPath, string valueName)
    {
        RegistryKey regKey = null;
        try
        {
            // The key is opened writable. A missing key yields null and is skipped, and passing
            // false means a missing value does not throw.
            regKey = parentKey.OpenSubKey(keyPath, true);
            if (regKey != null)
            {
                regKey.DeleteValue(valueName, false);
            }
        }
        catch (Exception ex)
        {
        }
        if (regKey != null)
        {
            regKey.Close();
        }
    }
    #endregion
}
