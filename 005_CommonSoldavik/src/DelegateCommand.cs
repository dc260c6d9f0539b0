using System;
using AlriDex.WPF;

namespace AlriDex.Common
{
    /// <summary>
    /// ボタンに紐づけ用のコマンド
    /// </summary>
    public class DelegateCommand : GenericCommand
    {
        /// <summary>
        /// ボタンに紐づけ用のコマンド
        /// </summary>
        /// <param name="canExecuteHandler">実行可能か</param>
        /// <param name="executeHandler">実行する処理</param>
        public DelegateCommand(Func<bool> canExecuteHandler, Action executeHandler)
            : base(canExecuteHandler, executeHandler)
        {
        }
    }
}
