using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.ViewModel
{
    /// <summary>
    /// ViewModelの基底クラス(プロパティ変更通知)
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// プロパティ変更通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// プロパティの変更を通知する。
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
