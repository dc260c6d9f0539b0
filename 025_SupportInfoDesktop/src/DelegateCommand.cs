using System;
using System.Windows.Input;

namespace SupportInfoDesktop
{
	/// <summary>
	/// WPF コマンドクラス。
	/// </summary>
	internal class DelegateCommand : ICommand
	{
		// CanExecute のデリゲート。
		private Func<bool> canExecuteHandler;

		// Execute のデリゲート。
		private Action executeHandler;

		// CanExecute のデリゲート。
		private Func<object, bool> canExecuteParaHandler;

		// Execute のデリゲート。
		private Action<object> executeParaHandler;

		/// <summary>
		/// DelegateCommandクラスのインスタンスの新しいインスタンスを初期化します。
		/// </summary>
		/// <remarks>
		/// 本未定義のデリゲートパラメータには何も実行しない処理が定義されます。
		/// よって実行ボタンを押してもエラーは発生しませんが、
		/// 司令部にを個々に定義する事をオススメします。
		/// </remarks>
		public DelegateCommand()
		{ }

		/// <summary>
		/// DelegateCommandクラスのインスタンスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="canExecuteHandler">CanExecuteメソッドのデリゲート(戻り値の型指定あり)。</param>
		/// <param name="executeHandler">ExecuteExecuteメソッドのデリゲート(戻り値の型指定あり)。</param>
		public DelegateCommand(Func<bool> canExecuteHandler, Action executeHandler)
		{
			this.canExecuteHandler = canExecuteHandler;
			this.executeHandler = executeHandler;
		}

		/// <summary>
		/// DelegateCommandクラスのインスタンスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="canExecuteHandler">CanExecuteメソッドのデリゲート(戻り値の型指定なし)。</param>
		/// <param name="executeHandler">ExecuteExecuteメソッドのデリゲート(戻り値の型指定なし)。</param>
		public DelegateCommand(Func<object, bool> canExecuteHandler, Action<object> executeHandler)
		{
			this.canExecuteParaHandler = canExecuteHandler;
			this.executeParaHandler = executeHandler;
		}

		/// <summary>
		/// CanExecuteの状態が変化した場合に生じるイベント。
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			// Forwarding to CommandManager.RequerySuggested lets WPF re-query CanExecute on input
			// and focus changes, so this class needs no method of its own to raise the event.
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		/// <summary>
		/// コマンドが実行可能か判定します。
		/// </summary>
		/// <param name="parameter">Commandプロパティに設定したボタンの情報が送られてくる引数。</param>
		/// <returns>実行可能な場合はTrue。</returns>
		public bool CanExecute(object parameter)
		{
			// With no handler set (parameterless constructor), the command reports false, so bound
			// buttons stay disabled.
			bool ret = false;
			// The parameterless handler wins when set; the parameter is then ignored.
			if (canExecuteHandler != null)
			{
				ret = canExecuteHandler();
			}
			else if (canExecuteParaHandler != null)
			{
				ret = canExecuteParaHandler(parameter);
			}
			return ret;
		}

		/// <summary>
		/// コマンドを実行します。
		/// </summary>
		/// <param name="parameter">Commandプロパティに設定したボタンの情報が送られてくる引数。</param>
		public void Execute(object parameter)
		{
			// CanExecute is not checked here; calling with no handler set does nothing.
			if (executeHandler != null)
			{
				executeHandler();
			}
			else if (executeParaHandler != null)
			{
				executeParaHandler(parameter);
			}
		}
	}
}
