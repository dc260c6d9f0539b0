using System;
using System.ComponentModel;
using System.Reflection;
using AlriDex.Common;
using Belnedex.Seacd.Revit.Plugin.Core;
using log4net;

namespace Belnedex.Seacd.Revit.Addon.Core.ViewModel {
    /// <summary>バージョン情報画面のViewModel（製品のバージョン・著作権とライセンスの情報）</summary>
    public class VersionInfoViewModel : INotifyPropertyChanged {

        #region P r o p e r t i e s ■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
        static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>プロパティ変更</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>製品名・バージョン・著作権</summary>
        public string VersionInfo {
            get {
                var result = Application.Title + Environment.NewLine + "Version " + Application.AssemblyName.Version.ToString() + Environment.NewLine + Environment.NewLine;

                var copyright = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Application.Assembly, typeof(AssemblyCopyrightAttribute));
                return result + copyright?.Copyright;
            }
        }

        /// <summary>ライセンスの種類・状況・期間と契約者の情報（ライセンス情報が無い場合は空）</summary>
        public string LicenseInfo {
            get {
                var licenseManager = Application.LicenseManager;
                if (licenseManager == null) {
                    return string.Empty;
                }

                return StringUtilities.GetMessage(CommonParams.ライセンス_種類, licenseManager.GetLicenseTypeText()) + Environment.NewLine
                     + StringUtilities.GetMessage(CommonParams.ライセンス_状況, licenseManager.GetLicenseStatusText()) + Environment.NewLine
                     + GetLicensePeriod(licenseManager) + Environment.NewLine + Environment.NewLine
                     + StringUtilities.GetMessage(CommonParams.バージョン情報_組織名, licenseManager.CompanyName) + Environment.NewLine
                     + StringUtilities.GetMessage(CommonParams.バージョン情報_名前, licenseManager.UserName) + Environment.NewLine
                     + StringUtilities.GetMessage(CommonParams.バージョン情報_プロダクトキー, licenseManager.ProductKey);
            }
        }
        #endregion

        #region P r i v a t e ■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
        /// <summary>ライセンス期間（残り日数と体験版・サブスクリプション契約の別）</summary>
        static string GetLicensePeriod(Plugin.Core.LicenseManager licenseManager) {
            logger.DebugFormat("LicenseManager.ContractRemainderDays：{0}", licenseManager.ContractRemainderDays);

            string result;
            if (licenseManager.ContractRemainderDays < 0) {
                result = "-";
            } else {
                result = StringUtilities.GetMessage(CommonParams.ライセンス_残り期間,
                    licenseManager.ContractRemainderDays.ToString(),
                    DateTime.Today.AddDays(licenseManager.ContractRemainderDays).ToString(StringUtilities.GetMessage(CommonParams.表示形式_年月日)));

                result += licenseManager.IsTrialUser
                    ? StringUtilities.GetMessage(CommonParams.ライセンス_体験版)
                    : StringUtilities.GetMessage(CommonParams.ライセンス_サブスクリプション契約);
            }

            return StringUtilities.GetMessage(CommonParams.ライセンス期間) + result;
        }
        #endregion
    }
}
