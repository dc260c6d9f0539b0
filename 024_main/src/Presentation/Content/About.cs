using System;
using System.Diagnostics;
using System.Reflection;

namespace Belnedex.Brarerex.AcLoad.Main.Presentation.Content
{
    /// <summary>
    /// 当社製品のバージョン情報
    /// </summary>
    internal class About : Belnedex.Brarerex.AcLoad.Presentation.Content.About.AboutBase
    {
        /// <summary>
        /// Read once per type, from the file of the assembly that contains this code.
        /// </summary>
        private static FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
        /// <summary>
        /// The `as` cast leaves this null if the current application is not an `App`.
        /// </summary>
        private static App app = System.Windows.Application.Current as App;

        /// <summary>
        /// IntPtr.Size is 8 in a 64-bit process, giving "64 ビット", and 4 in a 32-bit process, giving
        /// "32".
        /// </summary>
        public override string AppName { get; set; } = versionInfo.ProductName + " " + (IntPtr.Size * 8).ToString() + " ビット" + Environment.NewLine
                                       + string.Format(@"Version {0}.{1}.{2}.{3}", versionInfo.FileMajorPart, versionInfo.FileMinorPart, versionInfo.FileBuildPart, versionInfo.FilePrivatePart) + Environment.NewLine;

        public override string Copyright { get; set; } = versionInfo.LegalCopyright + Environment.NewLine;

        /// <summary>
        /// License values are captured when the instance is constructed, so later license changes
        /// show only after a new instance is made or the property is set.
        /// </summary>
        public override string LicenseType { get; set; } = string.Format(@"ライセンス種類: {0}", Root.LicenseManager.GetLicenseTypeText()) + Environment.NewLine;

        public override string LicenseStatus { get; set; } = string.Format(@"ライセンス状況: {0}", Root.LicenseManager.GetLicenseStatusText()) + Environment.NewLine;

        public override string CompanyName { get; set; } = string.Format(@"組織名: {0}", Root.LicenseManager.CompanyName) + Environment.NewLine;

        public override string UserName { get; set; } = string.Format(@"名前:    {0}", Root.LicenseManager.UserName) + Environment.NewLine;

        public override string ProductKey {
            get; set;
        } = string.Format(@"プロダクトキー: {0}", Root.LicenseManager.ProductKey) + Environment.NewLine;
    }
}
