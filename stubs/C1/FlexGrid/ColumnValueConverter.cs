// スタブ: ComponentOne FlexGrid for WPF の C1.WPF.FlexGrid.ColumnValueConverter (列の値と表示文字列の対応・ドロップダウンの選択肢) の代わり。
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace C1.WPF.FlexGrid
{
    /// <summary>列の値 (キー) を表示文字列に、表示文字列を値に変換する</summary>
    public class ColumnValueConverter : IValueConverter
    {
        private readonly IDictionary dictionary;

        /// <summary>キーと表示文字列の対応から作ります。</summary>
        public ColumnValueConverter(IDictionary dictionary)
        {
            this.dictionary = dictionary;
            Values = dictionary.Values;
        }

        /// <summary>選択肢 (表示文字列)</summary>
        public ICollection Values { get; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return null;
            foreach (DictionaryEntry entry in dictionary)
            {
                if (Equals(entry.Key, value) || Equals(System.Convert.ToString(entry.Key, culture), System.Convert.ToString(value is Enum ? (object)System.Convert.ToInt32(value) : value, culture)))
                    return entry.Value;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var entry = dictionary.Cast<DictionaryEntry>().FirstOrDefault(e => Equals(e.Value, value));
            if (entry.Key == null) return value;
            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (type.IsEnum) return Enum.ToObject(type, entry.Key);
            if (type == typeof(bool)) return System.Convert.ToInt32(entry.Key) != 0;
            return type.IsInstanceOfType(entry.Key) ? entry.Key : System.Convert.ChangeType(entry.Key, type, culture);
        }
    }
}
