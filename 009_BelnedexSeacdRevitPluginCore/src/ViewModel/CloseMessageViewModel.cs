using Belnedex.Seacd.ViewModel;
using AlriDex.Common;
using System.Windows;
using System.Windows.Input;

namespace Belnedex.Seacd.Revit.Plugin.Core.ViewModel
{
    /// <summary>
    /// ウィンドウを閉じる際のメッセージ画面のViewModel
    /// </summary>
    public class CloseMessageViewModel : ViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CloseMessageViewModel()
        {
            SaveCommand = new DelegateCommand(() => true, () => Close(MessageBoxResult.Yes));
            CloseCommand = new DelegateCommand(() => true, () => Close(MessageBoxResult.No));
            CancelCommand = new DelegateCommand(() => true, () => Close(MessageBoxResult.Cancel));
        }

        /// <summary>
        /// 選ばれた結果 (Yes: Revitへ保存して閉じる, No: 保存せずに閉じる, Cancel: 閉じない)
        /// </summary>
        public MessageBoxResult MessageResult { get; private set; } = MessageBoxResult.Cancel;

        /// <summary>「保存」ボタン</summary>
        public ICommand SaveCommand { get; }

        /// <summary>「閉じる」ボタン</summary>
        public ICommand CloseCommand { get; }

        /// <summary>「キャンセル」ボタン</summary>
        public ICommand CancelCommand { get; }

        private void Close(MessageBoxResult result)
        {
            MessageResult = result;

            if (result == MessageBoxResult.Cancel)
            {
                CloseView();
            }
            else
            {
                EnterCloseView();
            }
        }
    }
}
