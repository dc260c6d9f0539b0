using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using Autodesk.Revit.UI;
using AlriDex.Common;
using AlriDex.Revit;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core;
using log4net;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.ViewModel.Dialog
{
    internal class VersionInfoViewModel : ViewModelBase
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Static initializers run once, so a later change to the license manager's company, user
        /// or key will not show here.
        /// </summary>
        private static string companyName { get; } = StringUtility.GetMessage(CommonParams.バージョン情報_組織名, Plugin.Core.Application.LicenseManager.CompanyName);
        private static string userName { get; } = StringUtility.GetMessage(CommonParams.バージョン情報_名前, Plugin.Core.Application.LicenseManager.UserName);
        private static string productKey { get; } = StringUtility.GetMessage(CommonParams.バージョン情報_プロダクトキー, Plugin.Core.Application.LicenseManager.ProductKey);

        public VersionInfoViewModel()
        {
        }

        public static string VersioinInfo
        {
            get
            {
                string result = "";

                //バージョン
                Assembly asm = Plugin.Core.Application.Assembly;
                AssemblyName asmName = Plugin.Core.Application.AssemblyName;
                result += Plugin.Core.Application.Title + Environment.NewLine + "Version " + asmName.Version.ToString() + Environment.NewLine + Environment.NewLine;

                //著作権
                result += ((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(asm, typeof(AssemblyCopyrightAttribute))).Copyright;

                return result;
            }
        }

        public static string LicenseInfo
        {
            get
            {
                string result = null;
                // Three groups, separated by blank lines: license type, status and period;
                // company, user and key; then the note, which may be empty.
                result = licenseType + Environment.NewLine + licenseStatus + Environment.NewLine + licensePeriod + Environment.NewLine + Environment.NewLine
                         + companyName + Environment.NewLine + userName + Environment.NewLine + productKey + Environment.NewLine + Environment.NewLine + note;
                return result;
            }
        }
        private static string licenseType
        {
            get
            {
                return StringUtility.GetMessage(CommonParams.ライセンス_種類, Plugin.Core.Application.LicenseManager.GetLicenseTypeText());
            }
        }
        private static string licenseStatus
        {
            get
            {
                return StringUtility.GetMessage(CommonParams.ライセンス_状況, Plugin.Core.Application.LicenseManager.GetLicenseStatusText());
            }
        }
        /// <summary>
        /// Also writes start and end entries to the log, and logs the remaining days and trial flag
        /// at debug level.
        /// </summary>
        private static string licensePeriod
        {
            get
            {
                logger.Info(LogUtility.GetStartLog());
                string result = null;

                logger.DebugFormat("LicenseManager.ContractRemainderDays：{0}", Plugin.Core.Application.LicenseManager.ContractRemainderDays);

                // A negative day count shows only "-", with no end date and no trial or
                // subscription suffix. Zero still takes the dated branch and shows today's date.
                if (Plugin.Core.Application.LicenseManager.ContractRemainderDays < 0)
                {
                    result = "-";
                }
                else
                {
                    // With 30 remaining days, the template gets "30" and today plus 30 days,
                    // formatted with the date-format message.
                    result = StringUtility.GetMessage(CommonParams.ライセンス_残り期間,
                        Plugin.Core.Application.LicenseManager.ContractRemainderDays.ToString(),
                        DateTime.Today.AddDays(Plugin.Core.Application.LicenseManager.ContractRemainderDays).ToString(StringUtility.GetMessage(CommonParams.表示形式_年月日))
                    );

                    logger.DebugFormat("LicenseManager.IsTrialUser:{0} ", Plugin.Core.Application.LicenseManager.IsTrialUser);

                    if (Plugin.Core.Application.LicenseManager.IsTrialUser)
                    {
                        result += StringUtility.GetMessage(CommonParams.ライセンス_体験版);
                    }
                    else
                    {
                        result += StringUtility.GetMessage(CommonParams.ライセンス_サブスクリプション契約);
                    }
                }

                logger.Info(LogUtility.GetEndLog());
                // The period label is put in front of both the "-" case and the dated case.
                return StringUtility.GetMessage(CommonParams.ライセンス期間) + result;
            }

        }

        private static string note
        {
            get
            {
                // The note file name comes from application settings and is resolved in the
                // directory of SfRApp's assembly. A missing file gives an empty note, so the
                // license text then ends in two newlines.
                string filepath = Path.Combine(Path.GetDirectoryName(SfRApp.Assembly.Location), Properties.Settings.Default.VersionInfoNote);
                if (File.Exists(filepath))
                    return File.ReadAllText(filepath, System.Text.Encoding.UTF8);
                else
                    return "";
            }
        }
    }
}
