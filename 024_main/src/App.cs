using System;
using System.Reflection;
using System.Windows;
using Belnedex.Brarerex.AcLoad.Common;
using SupportInfo;

namespace Belnedex.Brarerex.AcLoad.Main
{
    /// <summary>
    /// BRAREREX AcLoad デスクトップ版のアプリケーション
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// サポート情報送信サービスを起動します。
        /// </summary>
        /// <param name="ex">送信する例外 (無ければ null)</param>
        public static void SendSupportInfo(Exception ex)
        {
            var licenseManager = Root.LicenseManager;
            var appInfo = new AppInformation
            {
                WindowHandle = Root.CurrentMainWindow != null ? new System.Windows.Interop.WindowInteropHelper(Root.CurrentMainWindow).Handle : IntPtr.Zero,
                Name = Constant.AppTitle,
                Version = Assembly.GetExecutingAssembly().GetName().Version,
                Location = Constant.AppPath,
                ProductKey = licenseManager?.ProductKey,
                UserName = licenseManager?.UserName,
                CompanyName = licenseManager?.CompanyName,
                LogFilePath = Root.LogsDirPath,
            };
            appInfo.ExceptionInfo.Exception = ex;

            Services.Start(appInfo);
        }
    }
}
