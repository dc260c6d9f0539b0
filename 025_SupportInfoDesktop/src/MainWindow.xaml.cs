using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

using SupportInfo;
using SupportInfo.Tools;

namespace SupportInfoDesktop
{
	/// <summary>
	/// サポート情報送信のメインウィンドウ。
	/// </summary>
	internal partial class MainWindow : Window
	{
		/// <summary>送信対象のアプリ情報</summary>
		private readonly AppInformation appInfo;

		/// <summary>アプリ情報レポート表示の View Model</summary>
		public GenericTextViewModel TextViewModel { get; }

		/// <summary>ウィンドウ画像表示の View Model</summary>
		public GenericImageViewModel ImageViewModel { get; }

		/// <summary>送信コマンド</summary>
		public DelegateCommand SendCommand { get; }

		/// <summary>
		/// MainWindowクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="appInfo">送信対象のアプリ情報</param>
		public MainWindow(AppInformation appInfo)
		{
			this.appInfo = appInfo;

			// 自ウィンドウを表示する前に、対象アプリのウィンドウ画像を取得する。
			var imageFilePath = Path.GetTempFileName();
			IOTools.DeleteFile(imageFilePath);
			EnvTools.SeveAppWindowImage(appInfo.WindowHandle, imageFilePath);

			ImageViewModel = new GenericImageViewModel() { ImageFilePath = imageFilePath };
			TextViewModel = new GenericTextViewModel() { Text = CreateReport(appInfo) };
			SendCommand = new DelegateCommand(() => true, Send);

			InitializeComponent();
			DataContext = this;
		}

		/// <summary>
		/// ウィンドウを閉じた後に一時ファイルを削除します。
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			IOTools.DeleteFile(ImageViewModel.ImageFilePath);
			base.OnClosed(e);
		}

		/// <summary>
		/// アプリ情報レポート文字列を作成します。
		/// </summary>
		/// <param name="appInfo">対象アプリ情報</param>
		/// <returns>レポート文字列</returns>
		private static string CreateReport(AppInformation appInfo)
		{
			var report = "レポート形式:\t" + Constans.ReportFormatVertion.ToString() + "\n";
			report += appInfo.ToReport();
			report += appInfo.ExceptionInfo.ToReport();
			report += EnvTools.GetSystemInfoText();
			report += EnvTools.GetExcelInfoText();
			report += EnvTools.GetDisplayAdapterInfoText();
			report += EnvTools.GetPrinterInfoText();
			report += "アプリログ:\n" + EnvTools.ReadAppLog(appInfo);
			return report;
		}

		/// <summary>
		/// レポートとウィンドウ画像を ZIP にまとめてサポートサーバーへ送信します。
		/// </summary>
		private void Send()
		{
			var reportFilePath = Path.GetTempFileName();
			File.WriteAllText(reportFilePath, TextViewModel.Text, Encoding.UTF8);
			var zipFilePath = IOTools.CreateZipFile(new[]
			{
				new IOTools.ZipFileInfo() { FilePath = reportFilePath, EntryName = Constans.AppInfoFileEntryName },
				new IOTools.ZipFileInfo() { FilePath = ImageViewModel.ImageFilePath, EntryName = Constans.WindowImageFileEntryName },
			});
			var ex = WebTools.PostRequest(appInfo, zipFilePath);
			IOTools.DeleteFile(reportFilePath);
			IOTools.DeleteFile(zipFilePath);

			if (ex == null)
			{
				MessageBox.Show(Constans.SendAfterMessage, Services.ServiceTitle, MessageBoxButton.OK, MessageBoxImage.Information);
				Close();
			}
			else
			{
				MessageBox.Show(string.Format(Constans.SendErrorMessage, ex.Message), Services.ServiceTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
			}
		}
	}
}
