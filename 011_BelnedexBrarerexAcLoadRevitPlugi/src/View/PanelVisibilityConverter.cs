using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    /// <summary>
    /// ウィザードの表示中のパネル(Panels)が ConverterParameter のパネルと同じ場合だけ表示する
    /// </summary>
    public class PanelVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// 表示中のパネルから表示状態へ変換する。
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 逆変換は行わない。
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
