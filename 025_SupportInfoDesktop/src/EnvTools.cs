/*
 * Collects the environment data for a support report and captures window images. The Get…Text
 * methods each cover one topic (OS and regional settings, Excel, display adapters, printers) and
 * return "label:\tvalue" lines ending in "\n". ReadAppLog returns the tail of an application's
 * log. Most steps run inside try blocks, so a failure leaves out the affected part instead of
 * throwing. The WMI query in GetDisplayAdapterInfoText runs outside any try. SeveAppWindowImage
 * uses the Win32 and DWM imports declared here to copy a window's visible frame into a PNG file.
 * The class holds only constants and keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.Win32;
using Microsoft.VisualBasic.Devices;
using System.Runtime.InteropServices.ComTypes;
using System.Globalization;
using System.Threading;
using System.Linq;
using SupportInfo;
using System.Printing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.CodeDom;
using System.Windows.Markup;
using System.Drawing;
using System.IO;
using System.Text;

namespace SupportInfoDesktop
{
	/// <summary>
	/// 動作環境取得クラス。
	/// </summary>
	internal static class EnvTools
	{
		/// <summary>ウィンドウ画面情報取得のブロック転送用規定値</summary>
		private const int SRCCOPY = 13369376;

		/// <summary>ウィンドウ画面の表示領域（影除く）を取得するモード</summary>
		private const int DWMWA_EXTENDED_FRAME_BOUNDS = 9;

		/// <summary>ウィンドウ画面情報取得用情報</summary>
		private struct Win32Rect
		{
			/// <summary>
			/// Keep the fields in left, top, right, bottom order. The struct is marshalled by field
			/// order into the native RECT that GetWindowRect and DwmGetWindowAttribute fill.
			/// </summary>
			public int left;
			public int top;
			public int right;
			public int bottom;

			public override string ToString()
			{
				return string.Format("left={0}, top={1}, right={2}, bottom={3}", left, top, right, bottom);
			}
		}


		/// <summary>
		/// GetWindowRect returns the outer window rectangle in screen coordinates, which on Windows
		/// 10/11 includes the invisible shadow margin. DwmGetWindowAttribute with
		/// DWMWA_EXTENDED_FRAME_BOUNDS returns only the visible frame.
		/// </summary>
		[DllImport("user32.Dll", EntryPoint = "GetWindowRect")]
		private static extern int GetWindowRect(IntPtr hWnd, out Win32Rect rect);
		[DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
		private static extern IntPtr GetForegroundWindow();
		/// <summary>ウィンドウ画面表示領域を取得します（Win10/Win11 仕様、影除く）</summary>
		/// <param name="hWnd">情報を取得するウィンドウの手配（画面表示領域であること）</param>
		/// <param name="dwAttribute">9=DWMWA_EXTENDED_FRAME_BOUNDS　表示領域を取得するモード</param>
		/// <param name="rect">ウィンドウ表示領域のRECT情報</param>
		/// <param name="cbAttribute">rectのバッファサイズ</param>
		/// <returns>戻り値=0でAPI成功。エラーは0以外が戻る。</returns>
		[DllImport("dwmapi.dll", EntryPoint = "DwmGetWindowAttribute")]
		private static extern int DwmGetWindowAttribute(IntPtr hWnd, int dwAttribute, out Win32Rect rect, int cbAttribute);
		/// <summary>ウィンドウ画面表示領域を取得します</summary>
		/// <param name="hWnd">情報を取得するウィンドウの手配（画面表示領域であること）</param>
		/// <returns>非0で戻り、0はエラー。</returns>
		[DllImport("user32.dll", EntryPoint = "GetWindowDC")]
		private static extern IntPtr GetWindowDC(System.IntPtr hWnd);
		/// <summary>ウィンドウ画面表示領域を表示デバイスにブロック転送を行います。</summary>
		/// <param name="hDestDC">出力先表示デバイスのデバイスコンテキスト（DC）ハンドル</param>
		/// <param name="x">出力先表示デバイスのX座標位置</param>
		/// <param name="y">出力先表示デバイスのY座標位置</param>
		/// <param name="nWidth">出力先表示デバイスの出力幅サイズ</param>
		/// <param name="nHeight">出力先表示デバイスの出力高さサイズ</param>
		/// <param name="hSrcDC">ウィンドウ画面の表示領域（クライアント）のハンドル</param>
		/// <param name="xSrc">ウィンドウ画面の表示領域の左上の座標</param>
		/// <param name="ySrc">ウィンドウ画面の表示領域の左上の座標</param>
		/// <param name="dwRop">転送先に画像データを出力する際に他の画像とマージする時の設定、通常13369376（規定値）</param>
		/// <returns>APIは成功で非0、エラーは0で戻る</returns>
		[DllImport("gdi32.dll", EntryPoint = "BitBlt")]
		private static extern int BitBlt(IntPtr hDestDC, int x, int y, int nWidth, int nHeight, IntPtr hSrcDC, int xSrc, int ySrc, int dwRop);
		/// <summary>外部プログラムのデバイスコンテキストのデータをシステムに開放する</summary>
		/// <param name="hWnd">外部プログラムのアプリケーションハンドル</param>
		/// <param name="hdc">取得したデバイスコンテキストのデータ</param>
		/// <returns>APIは成功で1、エラーは0で戻る</returns>
		[DllImport("user32.dll", EntryPoint = "ReleaseDC")]
		private static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hdc);

		/// <summary>
		/// 外部プログラムのウィンドウ画面をイメージファイルに保存する処理。
		/// ※ウィンドウの影の部分は切り取る。
		/// </summary>
		/// <param name="window">外部プログラムのウィンドウハンドル</param>
		/// <param name="filePath">保存先のファイルパス</param>
		/// <returns>処理の成否。</returns>
		/// <remarks>処理中にエラーが起きても例外は発生させずに処理失敗で終了する。</remarks>
		public static bool SeveAppWindowImage(IntPtr window, string filePath)
		{
			// Stays false unless every step up to saving the PNG completes.
			bool ret = false;

			try
			{
				// 取得対象ウィンドウのデバイスコンテキストのデータを取得。
				IntPtr deviceContext = GetWindowDC(window);
				if (deviceContext == IntPtr.Zero)
					return false;

				// ① 現在のウィンドウ画面サイズ矩形情報を取得する
				EnvTools.Win32Rect outline;
				// The top-left of the outer rectangle is the origin of the DC returned by
				// GetWindowDC, so this rectangle is the reference for the copy offsets below.
				GetWindowRect(window, out outline);
				
				// ② ウィンドウ画面の正しい表示領域を取得（影含まず）
				EnvTools.Win32Rect cutline;
				// A nonzero result means the DWM call failed. With the fallback, x and y below
				// become 0 and the whole outer rectangle, shadow included, is copied.
				if (DwmGetWindowAttribute(window, DWMWA_EXTENDED_FRAME_BOUNDS, out cutline, Marshal.SizeOf(typeof(Win32Rect))) != 0)
				{
					// 取得失敗時は①で異常終了せずに作業を続行さす。
					cutline = outline;
				}

				// 画像イメージの容器作成。
				Bitmap bitmap = new Bitmap(cutline.right - cutline.left, cutline.bottom - cutline.top);
				System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(bitmap);

				// コピー先の描画ハンドル作成。
				IntPtr hdc = gr.GetHdc();
				// ウィンドウ表示領域（クライアント+外枠）の左上座標から表示領域（クライアント+外枠）への相対位置を求める。
				int x = cutline.left - outline.left;
				// Offsets are measured from the outer rectangle because the window DC starts
				// there. With outline.left=100 and cutline.left=107, x=7, so BitBlt starts 7
				// pixels in and skips the left shadow; y works the same way.
				int y = cutline.top - outline.top;

				// ウィンドウ画像を表示デバイスの画像に転送
				BitBlt(hdc, 0, 0, bitmap.Width, bitmap.Height, deviceContext, x, y, SRCCOPY);

				// 描画ハンドルなどのオブジェクト開放。
				// ※開放し忘れるとメモリーリーク発生する事に注意
				gr.ReleaseHdc(hdc);
				// The HDC taken from the Graphics is handed back before the Graphics is disposed,
				// and the window DC is returned with ReleaseDC. The bitmap keeps the copied pixels
				// and is saved afterwards.
				gr.Dispose();
				ReleaseDC(window, deviceContext);

				// 画像をファイルに保存。
				bitmap.Save(filePath, ImageFormat.Png);

				ret = true;
			}
			catch(Exception ex)
			{
				// Any exception in the steps above, such as an empty or negative bitmap size or a
				// failed save to filePath, is shown as a warning with its stack trace. The method
				// then returns false instead of rethrowing.
				System.Windows.MessageBox.Show($"ウィンドウ画面の画像は取得できませんでした。\n\n{ex.Message}\n\n{ex.StackTrace}",
					Services.ServiceTitle,
					MessageBoxButton.OK,
					MessageBoxImage.Warning);
			}

			return ret;
		}

		/// <summary>
		/// OS情報を取得
		/// </summary>
		/// <returns>OS情報</returns>
		/// <remarks>
		/// サポートデータ作成向け文字列を改行コード付きで取得
		/// </remarks>
		public static string GetSystemInfoText()
		{
			string work = "";
			// Captured once from the calling thread, so the regional lines below show that
			// thread's culture.
			CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;

			try
			{
				// Registry.GetValue returns the given default ("-") when the value name is
				// missing, but null when the key is missing. A null makes ToString throw, and the
				// catch then returns an empty string.
				string os = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", @"ProductName", @"-").ToString();
				string osVer = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", @"DisplayVersion", @"-").ToString();
				string osBuild = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", @"CurrentBuild", @"-").ToString();
				string osUpdate = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", @"UBR", @"").ToString();
				// ビルドバージョン取得
				if (os.IndexOf("Windows 10", 0) >= 0)
				{
					int i = 0;
					// A product name containing "Windows 10" is rewritten when CurrentBuild parses
					// to 22000 or more: "Windows 10 Pro" with build 22631 becomes "Windows 11
					// Pro". A non-numeric build leaves the name unchanged.
					if (int.TryParse(osBuild, out i) && i >= 22000)
					{
						// ビルドバージョンが 22000以上はWindows 10 でなく Windows 11 表示に切替え。
						os = os.Replace("Windows 10", "Windows 11");
					}
				}

				work += "コンピュータ名:\t" + Environment.MachineName + "\n";
				work += "OSエディション:\t"+ os + "\n";
				work += "OS表示バージョン:\t" + osVer + "\n";
				// UBR defaults to "", which drops the suffix. CurrentBuild 19045 with UBR 1234
				// prints "19045.1234".
				work += "OSビルド:\t" + osBuild + ((osUpdate.Length == 0) ? "" : ("." + osUpdate)) + "\n";
				// IntPtr.Size is the pointer size of the running process, so this prints 64 for a
				// 64-bit process and 32 for a 32-bit process, even on a 64-bit OS.
				work += "OS動作ビット:\t" + (IntPtr.Size * 8).ToString() + "\n";
				var meminfo = new Microsoft.VisualBasic.Devices.ComputerInfo();
				// TotalPhysicalMemory is in bytes and is rounded up to whole GiB: 17,000,000,000 /
				// 1,073,741,824 ≈ 15.83, shown as 16 GB.
				work += "実装メモリ:\t" + Math.Ceiling(meminfo.TotalPhysicalMemory / Math.Pow(1024, 3)).ToString() + " GB\n";
				
				// displaySetting
				Screen[] displayItems = Screen.AllScreens;
				work += "接続ディスプレイ数:\t" + displayItems.Length.ToString() + "\n";
				for (int iDisp = 0; iDisp < displayItems.Length; iDisp++)
				{
					var item = displayItems[iDisp];
					// Displays are numbered from 1 in Screen.AllScreens order. Each line gives the
					// Bounds width×height, the colour depth and the primary flag.
					work += "接続ディスプレイ" + (iDisp + 1).ToString() + ":\t" + item.Bounds.Width.ToString() + "×" + item.Bounds.Height.ToString() +
						"／PixelBits=" + item.BitsPerPixel.ToString() +
						"／Primary=" + item.Primary.ToString() + "\n";
				}
				// Scale is the horizontal DPI of a 1×1 bitmap's Graphics relative to 96, so a DpiX
				// of 144 prints 150 %.
				Graphics g = Graphics.FromImage(new Bitmap(1, 1));
				work += "表示スケール:\t" + (g.DpiX / 96f * 100f).ToString() + " %\n";

				// 地域設定情報
				work += "言語:\t" + currentCulture.DisplayName + "\n";
				work += "タイムゾーン:\t" + TimeZoneInfo.Local.DisplayName + "\n";
				work += "カレンダー:\t" + currentCulture.DateTimeFormat.NativeCalendarName + "\n";
				work += "日付 (短い形式):\t" + currentCulture.DateTimeFormat.ShortDatePattern + "\n";
				work += "日付 (長い形式):\t" + currentCulture.DateTimeFormat.LongDatePattern + "\n";
				work += "時刻 (短い形式):\t" + currentCulture.DateTimeFormat.ShortTimePattern + "\n";
				work += "時刻 (長い形式):\t" + currentCulture.DateTimeFormat.LongTimePattern + "\n";
			}
			catch
			{
				// 情報取得に失敗した場合は、ここより前で記入された情報を維持して無視。
			}

			return work;
		}

		/// <summary>
		/// Excel 情報の取得。
		/// </summary>
		/// <returns>Excel情報</returns>
		/// <remarks>
		/// サポートデータ作成向け文字列を改行コード付きで取得
		/// </remarks>
		public static string GetExcelInfoText()
		{
			// Stays null when Excel is not registered or cannot start. Every later Excel step is
			// then skipped, and the output shows "-" for name and version with 0 add-ins.
			object excelApp = null;

			// インストールされていれば、EXCEL.EXE を起動。
			// ※Officeアプリの中身勝手にEXCEL.EXEが起動している可能性があるけど、アドイン取得で期待以外の情報を
			//   取るリスクが有るので一時的に起動してのアクセスとする。
			Type type = Type.GetTypeFromProgID("Excel.Application");
			// GetTypeFromProgID returns null for an unregistered ProgID, so a machine without
			// Excel is not an error here.
			if (type != null)
			{
				try
				{
					excelApp = Activator.CreateInstance(type);
				}
				catch
				{

				}
			}

			string id = null;
			string version = null;
			string build = null;
			List<string> addins = new List<string>();
			if (excelApp != null)
			{
				// エクセル情報取得。
				try
				{
					// object excelApp => dynamic excelApp にして excelApp.Name としたい所だがコンパイルエラー。
					id = excelApp.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, excelApp, null).ToString();
				}
				catch
				{
				}
				// Each property is read in its own try, so one failed read does not lose the
				// others. Name and Version print as "-" when they stay null.
				try
				{
					version = excelApp.GetType().InvokeMember("Version", System.Reflection.BindingFlags.GetProperty, null, excelApp, null).ToString();
				}
				catch
				{
				}
				try
				{
					build = excelApp.GetType().InvokeMember("Build", System.Reflection.BindingFlags.GetProperty, null, excelApp, null).ToString();
				}
				catch
				{
				}

				// COM情報をアドイン情報として取得。
				object coms = null;
				try
				{
					// object excelApp => dynamic excelApp にして excelApp.COMAddins とし、
					// object coms => dynamic coms にして coms.Countとしたい所だがコンパイルエラー。
					coms = excelApp.GetType().InvokeMember("COMAddins", System.Reflection.BindingFlags.GetProperty, null, excelApp, null);
					// The count is read late-bound, and items are fetched with 1-based indexes,
					// hence i + 1.
					int n = (int)coms.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, coms, null);
					for (int i = 0; i < n; i++)
					{
						// object coms => dynamic coms にして coms.Item(i+1)としたい所だがコンパイルエラー。
						object com = null;
						try
						{
							com = coms.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, coms, new object[] { i + 1 });
							// Only COM add-ins whose Connect is true are listed, by Description
							// with " (COM)" appended.
							if ((bool)com.GetType().InvokeMember("Connect", System.Reflection.BindingFlags.GetProperty, null, com, null))
							{
								// 利用可能の場合は読み込む。
								// object com => dynamic com にして com.Description としたい所だがコンパイルエラー。
								string m = (string)com.GetType().InvokeMember("Description", System.Reflection.BindingFlags.GetProperty, null, com, null);

								addins.Add(m + " (COM)");
							}
						}
						catch
						{
						}
						if (com != null)
						{
							try
							{
								// Each item's wrapper is released right after use, and each
								// collection after its loop. As a result, no wrapper references
								// remain when Quit and the final release run.
								Marshal.ReleaseComObject(com);
							}
							catch
							{
							}
						}
					}
				}
				catch
				{

				}
				if (coms != null)
				{
					try
					{
						Marshal.ReleaseComObject(coms);
					}
					catch
					{
					}
				}

				// Excelアドイン情報を取得
				object xlas = null;
				try
				{
					// object excelApp => dynamic excelApp にして excelApp.Addins とし、
					// object xlas => dynamic xlas にして xlas.Countとしたい所だがコンパイルエラー。
					xlas = excelApp.GetType().InvokeMember("Addins", System.Reflection.BindingFlags.GetProperty, null, excelApp, null);
					int n = (int)xlas.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, xlas, null);
					for (int i = 0; i < n; i++)
					{
						// object xlas => dynamic xlas にして xlas.Item(i+1)としたい所だがコンパイルエラー。
						object xla = null;
						try
						{
							xla = xlas.GetType().InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, null, xlas, new object[] { i + 1 });
							// Excel add-ins are listed only when Installed is true, by Name with "
							// (Excel)" appended. A failure on one item skips that item, and the
							// loop goes on.
							if ((bool)xla.GetType().InvokeMember("Installed", System.Reflection.BindingFlags.GetProperty, null, xla, null))
							{
								// 利用可能の場合は読み込む。
								// object xla => dynamic xla にして xla.Name / xla.ProgId としたい所だがコンパイルエラー。
								string prog = (string)xla.GetType().InvokeMember("ProgId", System.Reflection.BindingFlags.GetProperty, null, xla, null);
								string name = (string)xla.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, xla, null);
								addins.Add(name + " (Excel)");
							}
						}
						catch
						{
						}
						if (xla != null)
						{
							try
							{
								Marshal.ReleaseComObject(xla);
							}
							catch
							{
							}
						}
					}
				}
				catch
				{

				}
				if (xlas != null)
				{
					try
					{
						Marshal.ReleaseComObject(xlas);
					}
					catch
					{
					}
				}

				// excel を完全に終了させる。
				try
				{
					// Excel was started by this method through CreateInstance, so it is quit here
					// before its own wrapper is released.
					excelApp.GetType().InvokeMember("Quit", System.Reflection.BindingFlags.InvokeMethod, null, excelApp, null);
				}
				catch
				{

				}
				try
				{
					Marshal.ReleaseComObject(excelApp);
				}
				catch
				{
				}
			}

			string work = "";
			work += "名称:\t" + ((string.IsNullOrEmpty(id) ? "-" : id)) + "\n";
			// Version and Build are joined with a dot, so "16.0" and "17328" print "16.0.17328".
			work += "バージョン:\t" + ((string.IsNullOrEmpty(version) ? "-" : (version + "."+ build))) + "\n";

			work += "アクティブアドイン数:\t" + addins.Count.ToString() + "\n";
			// Add-ins are numbered from 1 in the order collected: COM add-ins first, then Excel
			// add-ins.
			for (int iAdd = 0; iAdd < addins.Count; iAdd++)
			{
				work += "アクティブアドイン" + (iAdd + 1).ToString() + ":\t" + addins[iAdd] + "\n";
			}

			return work;
		}

		/// <summary>
		/// ディスプレイデバイス情報を取得
		/// </summary>
		/// <returns>ディスプレイデバイス情報</returns>
		/// <remarks>
		/// サポートデータ作成向け文字列を改行コード付きで取得
		/// </remarks>
		public static string GetDisplayAdapterInfoText()
		{
			string work = "";

			// Building and running the Win32_VideoController query is not guarded, so a WMI
			// failure here reaches the caller. Only the count and the per-property reads are
			// caught.
			System.Management.ManagementObjectSearcher searcher =
				new System.Management.ManagementObjectSearcher(new System.Management.SelectQuery("Win32_VideoController"));
			System.Management.ManagementObjectCollection moc = searcher.Get();
			int num = 0;
			try
			{
				num = moc.Count;
			}
			catch
			{
			}
			// A count of 0, including one left by a failed Count read, returns an empty string
			// with no device-count line.
			if (num != 0)
			{
				work += "デバイス数:\t" + num.ToString() + "\n";
				int ix = 1;
				foreach (System.Management.ManagementObject mo in moc)
				{
					string name = null;
					try
					{
						name = (string)mo.Properties["Name"].Value;
					}
					catch 
					{

					}
					string mfilCompatibility = null;
					try
					{
						mfilCompatibility = (string)mo.Properties["AdapterCompatibility"].Value;
					}
					catch 
					{

					}
					string driverInfoDateTxt = null;
					DateTime driverInfoDate = DateTime.MinValue;
					try
					{
						driverInfoDateTxt = (string)mo.Properties["DriverDate"].Value;
						// DriverDate is a CIM datetime string that begins with yyyyMMdd, so only
						// its first 8 characters are parsed. A null value makes Substring throw,
						// which clears the text so the line prints "-".
						DateTime.TryParseExact(driverInfoDateTxt.Substring(0, 8), "yyyyMMdd",
											CultureInfo.CurrentCulture,
											DateTimeStyles.None, out driverInfoDate);
					}
					catch 
					{
						driverInfoDateTxt = null;
					}
					Version driverVersion = null;
					try
					{
						// A null or malformed DriverVersion leaves the Version null, and the
						// concatenation below then prints nothing between the separators.
						driverVersion = new Version((string)mo.Properties["DriverVersion"].Value);
					}
					catch
					{
					}
					// Each line reads "デバイスN:\tname／vendor／driver version／driver date", with "-"
					// for a missing name, vendor or date.
					work += "デバイス" + ix.ToString() + ":\t";
					work += string.IsNullOrEmpty(name) ? "-" : name;
					work += "／" + (string.IsNullOrEmpty(mfilCompatibility) ? "-" : mfilCompatibility);
					work += "／" + driverVersion;
					work += "／" + (string.IsNullOrEmpty(driverInfoDateTxt) ? "-" : driverInfoDate.ToString("yyyy/MM/dd"));
					work += "\n";
					ix++;
				}
			}

			return work;
		}

		/// <summary>
		/// プリンター情報を取得
		/// </summary>
		/// <returns>プリンター情報</returns>
		/// <remarks>
		/// サポートデータ作成向け文字列を改行コード付きで取得
		/// </remarks>
		public static string GetPrinterInfoText()
		{
			string work = "";
			try
			{
				// The default queue comes from the local print server. Every queue of the print
				// server, sorted by FullName, is compared with it, and only the matching queue
				// gets a line.
				var dPrinter = new LocalPrintServer().DefaultPrintQueue;
				var printers = new System.Printing.PrintServer().GetPrintQueues().OrderBy(item => item.FullName);

				work += "プリンター数:\t" + printers.Count().ToString() + "\n";
				int ix = 1;
				foreach (var printer in printers)
				{
					if (printer.FullName != dPrinter.FullName)
						continue;

					work += "プリンター" + ix.ToString() + ":\t";
					work += printer.FullName;

					string size = "(用紙サイズ不明)";
					string dpix = "(X不明)";
					string dpiy = "(Y不明)";
					// Page size and resolution come from the queue's default print ticket. Any
					// value not present keeps its placeholder, and an exception while reading
					// keeps all three.
					try
					{
						System.Printing.PrintTicket pt = printer.DefaultPrintTicket;
						if (pt.PageMediaSize != null)
						{
							if (pt.PageMediaSize.PageMediaSizeName.HasValue)
							{
								size = pt.PageMediaSize.PageMediaSizeName.ToString();
							}
						}
						if (pt.PageResolution != null)
						{
							if (pt.PageResolution.X.HasValue)
							{
								dpix = pt.PageResolution.X.ToString();
							}
							if (pt.PageResolution.Y.HasValue)
							{
								dpiy = pt.PageResolution.Y.ToString();
							}
						}
					}
					catch
					{

					}
					work += "／" + size;
					// Resolution prints as X×Y, for example 600×600.
					work += "／" + dpix + "×" + dpiy;
					if (printer.FullName == dPrinter.FullName)
					{
						work += " [デフォルトプリンター]";
					}
					work += "\n";
					ix++;
				}
			}
			catch
			{
			}

			return work;
		}

		/// <summary>
		/// アプリログの末尾（最大 Constans.MaxAppLogReadLines 行）を読み込みます。
		/// </summary>
		/// <param name="appInfo">対象アプリ情報（ログのパスがフォルダなら、その中の最も新しいログファイルを読む）</param>
		/// <returns>ログ文字列。読み込めない場合は無し文字列。</returns>
		public static string ReadAppLog(AppInformation appInfo)
		{
			try
			{
				// When LogFilePath is a folder, the file with the latest last-write time is read.
				// An empty folder makes Last() throw, which ends in the catch.
				var logFilePath = Directory.Exists(appInfo.LogFilePath)
					? Directory.GetFiles(appInfo.LogFilePath).OrderBy(File.GetLastWriteTimeUtc).Last()
					: appInfo.LogFilePath;
				// An empty encoding name means UTF-8. An unknown name makes GetEncoding throw,
				// which returns NoneText.
				var encoding = string.IsNullOrEmpty(appInfo.LogTextEncodingName) ? Encoding.UTF8 : Encoding.GetEncoding(appInfo.LogTextEncodingName);
				// 対象アプリが書込み中のログも読めるように共有で開く。
				using (var reader = new StreamReader(new FileStream(logFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), encoding))
				{
					// CRLF is turned into LF before splitting, so both line-ending styles count
					// lines the same way. A file ending in a newline yields a trailing empty
					// element, and that element counts toward the limit.
					var lines = reader.ReadToEnd().Replace("\r\n", "\n").Split('\n');
					// Keeps the last MaxAppLogReadLines elements. With 120 elements and a limit of
					// 100, Skip(20) drops the oldest 20; with fewer than the limit, Math.Max gives
					// 0 and all are kept.
					return string.Join("\n", lines.Skip(Math.Max(0, lines.Length - Constans.MaxAppLogReadLines))) + "\n";
				}
			}
			catch
			{
				// Any failure, such as a missing path or a sharing or encoding error, returns
				// NoneText plus a newline instead of throwing.
				return Constans.NoneText + "\n";
			}
		}
	}
}
