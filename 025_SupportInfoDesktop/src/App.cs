using System;
using System.IO;
using System.Text;
using System.Windows;

using SupportInfo;
using SupportInfo.Tools;

namespace SupportInfoDesktop
{
	/// <summary>
	/// サポート情報送信アプリケーション。
	/// </summary>
	internal class App : Application
	{
		/// <summary>
		/// アプリケーションのメインエントリポイント。
		/// </summary>
		/// <param name="args">[0]=アプリ情報ファイル(JSON)のパス（SupportInfo.Services.Start が渡す）</param>
		[STAThread]
		public static void Main(string[] args)
		{
			var appInfo = IOTools.JsonToObj<AppInformation>(File.ReadAllText(args[0], Encoding.UTF8));
			new App().Run(new MainWindow(appInfo));
		}
	}
}
