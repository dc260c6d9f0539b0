/*
 * Holds the image shown by an image window. Setting ImageFilePath loads the file into Image, and
 * IsNonImage reports a failed load. The window supplies CloseViewAction as the way to close
 * itself.
 */
using System;


using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.IO;
using System.CodeDom;

namespace SupportInfoDesktop
{
	/// <summary>
	/// イメッジ画面表示用の View Model クラス。
	/// </summary>
	internal class GenericImageViewModel
	{
		/// <summary>ウィンドウクローズ依頼プロパティ。ウィンドウ側で初期化して入手して使う用。</summary>
		public Action CloseViewAction { get; set; }

		/// <summary>表示中のイメジファイルのパス</summary>
		private string imageFilePath;
		/// <summary>表示中のイメージ</summary>
		public BitmapImage Image { get; set; }
		/// <summary>イメージ表示できない場合は true</summary>
		public bool IsNonImage { get => Image == null; }

		/// <summary>表示イメジファイルのパス。ファイル読み込み指定前に処理必要！！！</summary>
		public string ImageFilePath
		{
			get => imageFilePath;
			set
			{
				// Reloads only when the path changes, so setting the same path again keeps the
				// current Image.
				if (imageFilePath != value)
				{
					imageFilePath = value;
					Image = GetImage(imageFilePath);
				}
			}
		}

		/// <summary>
		/// イメージファイルのパスでイメージを取得
		/// </summary>
		/// <param name="filePath">イメージファイルのパス</param>
		/// <returns>BitmapImage</returns>
		/// <remarks>
		/// 参照しているファイルが開放されないように、FileStream で扱う
		/// ファイル読み込み失敗時は Nullを出力。
		/// </remarks>
		private BitmapImage GetImage(string filePath)
		{
			BitmapImage retimg = new BitmapImage();
			try
			{
				using (var fs = File.OpenRead(filePath))
				{
					// BitmapImage にビットマップ情報を設定
					retimg = new BitmapImage();
					retimg.BeginInit();
					// OnLoad makes EndInit read the whole stream into memory, so the file can be
					// closed at once and is not kept locked.
					retimg.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
					retimg.StreamSource = fs;
					retimg.EndInit();

					fs.Close();
				}
			}
			catch
			{
				// A missing or unreadable file yields null, which IsNonImage reports as true.
				retimg = null;
			}
			return retimg;
		}
	}
}
