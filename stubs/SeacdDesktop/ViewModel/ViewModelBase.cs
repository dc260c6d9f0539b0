// 代替 (stand-in): SEACD デスクトップ本体の ViewModel 基底クラス Belnedex.Seacd.ViewModel.ViewModelBase。
using System;
using System.ComponentModel;

namespace Belnedex.Seacd.ViewModel
{
    /// <summary>
    /// ViewModel の基底クラス
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>プロパティ変更 (PropertyChanged の前に通知する)</summary>
        public event PropertyChangedEventHandler PreviewPropertyChanged;

        /// <summary>プロパティ変更</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>画面を閉じる処理</summary>
        public Action CloseViewHandler { get; set; }

        /// <summary>画面を確定して閉じる処理</summary>
        public Action EnterCloseViewHandler { get; set; }

        /// <summary>OK ボタンにフォーカスを移す処理</summary>
        public Action SetOkButtonFocusHandler { get; set; }

        /// <summary>
        /// プロパティ変更を通知する
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        public void OnPropertyChanged(string propertyName)
        {
            var e = new PropertyChangedEventArgs(propertyName);
            PreviewPropertyChanged?.Invoke(this, e);
            PropertyChanged?.Invoke(this, e);
        }

        /// <summary>
        /// バインドのやり直しを通知する (プロパティ名 "this")
        /// </summary>
        public void OnBindReset()
        {
            OnPropertyChanged("this");
        }

        /// <summary>
        /// 画面を閉じる
        /// </summary>
        public void CloseView()
        {
            CloseViewHandler?.Invoke();
        }

        /// <summary>
        /// 画面を確定して閉じる
        /// </summary>
        public void EnterCloseView()
        {
            EnterCloseViewHandler?.Invoke();
        }
    }
}
