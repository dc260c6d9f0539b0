// 代替 (stand-in): USBキー / ライセンスID 読み取りライブラリ Belnedex.LicenseObjects の License。
// USBキーもライセンスIDの登録も無い環境として振る舞う: 状態は常に NotFound で、有効なライセンスは一度も報告しない。
using System;

namespace Belnedex.LicenseObjects
{
    /// <summary>
    /// ライセンスの読み取り方法
    /// </summary>
    public enum LicenseModes
    {
        License,
        USB,
        NormalAccess,
        ID,
        LICENSEID,
        AdminAccess,
    }

    /// <summary>
    /// ライセンスの状態区分 (呼び出し側の版ごとの名前をすべて持つ)
    /// </summary>
    public enum LicenseStatus
    {
        NotFound,
        OK,
        Fit,
        Normal,
        Expired,
        ProductIDIsNotMatch,
    }

    /// <summary>
    /// ライセンスの状態
    /// </summary>
    public class LicenseState
    {
        /// <summary>状態</summary>
        public LicenseStatus Status { get; set; }
        /// <summary>期限無しか否か</summary>
        public bool LimitNothing { get; set; }
        /// <summary>開始日</summary>
        public DateTime StartDate { get; set; }
        /// <summary>終了日</summary>
        public DateTime EndDate { get; set; }
    }

    /// <summary>
    /// USBキー / ライセンスID のライセンス
    /// </summary>
    public class License : IDisposable
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public License(string companyName, string programName, string version, string licenseKeyName,
            string installFolderRegValueName, int productID, string productKeyFirstBlockName, LicenseModes mode)
        {
            _mode = mode;
        }

        /// <summary>キーに書かれた製品ID (キーが無いので常に 0)</summary>
        public int ProductID
        {
            get { return 0; }
        }

        /// <summary>読み取り方法</summary>
        private readonly LicenseModes _mode;

        /// <summary>
        /// ライセンスが有効か否か (キーが無いので常に false)
        /// </summary>
        public bool IsLicense()
        {
            return false;
        }

        /// <summary>
        /// ライセンスの状態を取得する (キーが無いので常に NotFound)
        /// </summary>
        public LicenseState GetLicenseState()
        {
            return new LicenseState { Status = LicenseStatus.NotFound, LimitNothing = false, StartDate = DateTime.MinValue, EndDate = DateTime.MinValue };
        }

        /// <summary>
        /// ライセンスの状態を示すメッセージを取得する
        /// </summary>
        public string GetLicenseMessage()
        {
            switch (_mode)
            {
                case LicenseModes.ID:
                case LicenseModes.LICENSEID:
                case LicenseModes.AdminAccess:
                    return "ライセンスIDが登録されていません。";
                default:
                    return "USBキーが見つかりません。";
            }
        }

        /// <summary>
        /// 解放する
        /// </summary>
        public void Dispose()
        {
        }
    }
}
