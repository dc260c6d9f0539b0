using System;


namespace SupportInfoDesktop
{
	/// <summary>
	/// ページ総合テキスト表示利用の View Model クラス。
	/// </summary>
	/// <remarks>
	/// 帳票の印刷確認ウィンドウ等で指定して利用することを想定。
	/// </remarks>
	internal class GenericTextViewModel
	{
		/// <summary>ウィンドウクローズ依頼プロパティ。ウィンドウ側で初期化して入手して使う用。</summary>
		public Action CloseViewAction { get; set; }

		/// <summary>テキスト表示の文字列。</summary>
		public string Text { get; set; }
	}
}
