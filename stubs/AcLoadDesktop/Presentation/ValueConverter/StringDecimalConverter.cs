// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Presentation.ValueConverter) の StringDecimalConverter (数の文字列を数として書式に通す) の代わり。
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belnedex.Brarerex.AcLoad.Presentation.ValueConverter
{
    /// <summary>文字列の数を decimal にして表示し、入力は文字列に戻す</summary>
    public class StringDecimalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            decimal number;
            return value is string text && decimal.TryParse(text, NumberStyles.Number, culture, out number) ? number : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            decimal number;
            return value is string text && decimal.TryParse(text, NumberStyles.Number, culture, out number)
                ? number.ToString(CultureInfo.InvariantCulture)
                : value;
        }
    }
}
