/*
 * Restricts an attached WPF TextBox to numeric entry and clamps its value when focus leaves. Typed
 * characters and pasted text both go through isCheckText. It builds the text that would result and
 * accepts it only if it parses as a decimal, has at most one leading minus and fits the integer
 * and decimal digit limits. Pasted text is first reduced to digits, '-' and, when decimals are
 * allowed, '.' by validateValue. On focus, grouping commas are stripped and the IME is switched
 * off; on losing focus, checkValue clamps to MinValue/MaxValue and pushes the result to the
 * binding.
 */
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View.Behavior
{
    /// <summary>
    /// TextBoxBehavior
    /// </summary>
    /// <remarks>
    /// </remarks>
    public class NumericBehavior : Behavior<TextBox>
    {
        log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 整数最大桁数プロパティ
        /// </summary>
        public static readonly DependencyProperty IntegerMaxLengthProperty =
            DependencyProperty.Register(
                "IntegerMaxLength",
                typeof(int?),
                typeof(NumericBehavior),
                new PropertyMetadata(null));

        /// <summary>
        /// 整数最大桁数
        /// </summary>
        public int? IntegerMaxLength
        {
            // Null, or a value of 0 or less, leaves the number of integer digits unlimited; the
            // minus sign is never counted as a digit.
            get { return (int?)this.GetValue(IntegerMaxLengthProperty); }
            set { this.SetValue(IntegerMaxLengthProperty, value); }
        }

        /// <summary>
        /// 小数以下最大桁数プロパティ
        /// </summary>
        public static readonly DependencyProperty DecimalMaxLengthProperty =
            DependencyProperty.Register(
                "DecimalMaxLength",
                typeof(int),
                typeof(NumericBehavior),
                new PropertyMetadata(0));

        /// <summary>
        /// 小数以下最大桁数
        /// </summary>
        public int DecimalMaxLength
        {
            // The default of 0 means no decimal point may be typed or pasted; any other value caps
            // the digits after the point.
            get { return (int)this.GetValue(DecimalMaxLengthProperty); }
            set { this.SetValue(DecimalMaxLengthProperty, value); }
        }

        /// <summary>
        /// 最少値プロパティ
        /// </summary>
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register(
                "MinValue",
                typeof(decimal?),
                typeof(NumericBehavior),
                new PropertyMetadata(null));

        /// <summary>
        /// 最少値
        /// </summary>
        public decimal? MinValue
        {
            // Null disables the lower clamp in checkValue; a value of 0 or more also blocks typing
            // a minus sign in isCheckText.
            get { return (decimal?)this.GetValue(MinValueProperty); }
            set { this.SetValue(MinValueProperty, value); }
        }

        /// <summary>
        /// 最大値プロパティ
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register(
                "MaxValue",
                typeof(decimal?),
                typeof(NumericBehavior),
                new PropertyMetadata(null));

        /// <summary>
        /// 最大値
        /// </summary>
        public decimal? MaxValue
        {
            // Null disables the upper clamp that checkValue applies when focus is lost.
            get { return (decimal?)this.GetValue(MaxValueProperty); }
            set { this.SetValue(MaxValueProperty, value); }
        }

        /// <summary>
        /// フォーカス時のテキスト
        /// </summary>
        private string previewText;

        /// <summary>
        /// プロパティのアタッチ
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            var associatedObject = this.AssociatedObject;
            if (associatedObject == null)
            {
                return;
            }

            // TextBox初期設定
            associatedObject.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;

            // イベント登録
            associatedObject.GotFocus += new RoutedEventHandler(onGotFocus);
            associatedObject.LostFocus += new RoutedEventHandler(onLostFocus);
            associatedObject.PreviewKeyDown += new KeyEventHandler(onPreviewKeyDown);
            associatedObject.PreviewTextInput += new TextCompositionEventHandler(onPreviewTextInput);
            // Pasted text does not arrive through PreviewTextInput, so it is intercepted here;
            // onPasting always cancels the default paste and inserts its own checked result.
            DataObject.AddPastingHandler(associatedObject, new DataObjectPastingEventHandler(onPasting));
        }

        /// <summary>
        /// プロパティのデタッチ
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            var associatedObject = this.AssociatedObject;
            if (associatedObject == null)
            {
                return;
            }

            // イベント開放
            associatedObject.GotFocus -= new RoutedEventHandler(onGotFocus);
            // Removal with a fresh delegate works because delegates compare equal when they wrap
            // the same method on the same instance.
            associatedObject.LostFocus -= new RoutedEventHandler(onLostFocus);
            associatedObject.PreviewKeyDown -= new KeyEventHandler(onPreviewKeyDown);
            associatedObject.PreviewTextInput -= new TextCompositionEventHandler(onPreviewTextInput);
            DataObject.RemovePastingHandler(associatedObject, new DataObjectPastingEventHandler(onPasting));
        }

        /// <summary>
        /// GotFocus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onGotFocus(object sender, RoutedEventArgs e)
        {
            // Strips grouping commas so the user edits raw digits ("1,234" becomes "1234"), and
            // turns the IME off so keystrokes reach onPreviewTextInput as direct text; the text
            // before stripping is kept in previewText.
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            // リセット用テキスト退避
            previewText = textBox.Text;

            // カンマを外す
            if (textBox.Text != null)
                textBox.Text = textBox.Text.Replace(",", "");

            // IME OFF
            InputMethod.Current.ImeState = InputMethodState.Off;
        }

        /// <summary>
        /// LostFocus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onLostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }
            // Range clamping happens only here, so out-of-range values can be typed while editing;
            // isCheckText checks only the format and the digit counts.
            checkValue(textBox);
        }

        /// <summary>
        /// PreviewKeyDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks>
        /// 特殊なキー入力をキャンセル
        /// </remarks>
        private void onPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox))
            {
                return;
            }

            // スペース入力を無効
            if (e.Key == Key.Space)
            {
                // Space is cancelled at the key stage so it is never inserted.
                e.Handled = true;
            }

            // IME入力を無効
            if (e.Key == Key.ImeProcessed)
            {
                // Keys that the IME would process are cancelled, matching the IME-off state set on
                // focus.
                e.Handled = true;
            }
        }

        /// <summary>
        /// PreviewTextInput
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            string newText = "";
            var result = isCheckText(textBox, e.Text, ref newText);

            // Rejected input is cancelled; accepted input is left to the TextBox to insert, so the
            // newText built by isCheckText is not applied here.
            e.Handled = !result;
        }

        /// <summary>
        /// Pasting
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks>
        /// テキストペースト判定、「,」及び文字を削除して処理
        /// </remarks>
        private void onPasting(object sender, DataObjectPastingEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            // 文字列取り出して検証(正規処理)
            string newText = e.DataObject.GetData(typeof(string)) as string;
            // Example with DecimalMaxLength 2: "1,234.5" reduces to "1234.5"; with
            // DecimalMaxLength 0 the point is dropped too, giving "12345".
            newText = validateValue(newText);

            if (!string.IsNullOrEmpty(newText))
            {
                string setText = "";
                if (isCheckText(textBox, newText, ref setText))
                {
                    // tailSapce counts the characters after the selection so the caret can be put
                    // just after the pasted text. Example: "12|34" with no selection gives 2;
                    // pasting "5" yields "12534" and the caret lands at 5 - 2 = 3.
                    var tailSapce = textBox.Text.Length - (textBox.SelectionStart + textBox.SelectionLength);

                    textBox.Text = setText;
                    textBox.SelectionStart = textBox.Text.Length - tailSapce;
                }
            }

            // 既定の処理をキャンセル
            e.CancelCommand();
            // The default paste is cancelled even when the text was rejected or empty, so
            // clipboard text is inserted only through the path above.
            e.Handled = true;
        }

        /// <summary>
        /// Validate
        /// </summary>
        /// <param name="text"></param>
        private string validateValue(string text)
        {
            string newText = "";

            // Each character is kept or dropped on its own, so the result can still hold a
            // misplaced minus or several points; isCheckText then rejects those.
            foreach (char c in text)
            {
                if (Regex.Match(c.ToString(), @"^[-0-9]$").Success)
                {
                    newText += c.ToString();
                }
                //小数点入力許可
                else if (c == '.' && DecimalMaxLength != 0)
                {
                    newText += c.ToString();
                }
            }

            return newText;
        }

        /// <summary>
        /// Check Input Text
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="addText"></param>
        /// <param name="newText"></param>
        private bool isCheckText(TextBox textBox, string addText, ref string newText)
        {
            // These single-character checks match only when addText is exactly that character;
            // pasted strings reach them already filtered.
            if (addText == ",")
                return false;

            // 少数点は小数点の桁数チェックして対応
            if (DecimalMaxLength == 0 && addText == ".")
                return false;

            // マイナス記号入力のチェック
            if (MinValue != null)
            {
                if (MinValue.Value >= 0 && addText == "-")
                    return false;
            }

            // Builds the text the box would hold, with the selection replaced by addText. Example:
            // "10" with the caret at 1 and "5" typed gives "150".
            newText = textBox.Text.Substring(0, textBox.SelectionStart) +
                addText +
                textBox.Text.Substring(textBox.SelectionStart + textBox.SelectionLength);

            // マイナス記号だけの場合チェックOK扱いにする
            if (newText == "-")
                return true;

            // マイナス記号は先頭のみ使える
            if (newText.Length >= 1 && newText.Substring(1).IndexOf("-") >= 0)
                return false;

            // 数値形式であること
            decimal val;
            // A lone "-" was accepted above so a negative number can be started; any other text
            // must parse as a decimal under the current culture.
            if (!decimal.TryParse(newText, out val))
                return false;

            // 整数以下と少数以下とで桁数認識が変わるので分ける
            string[] arraystr = newText.Split('.');

            // 整数桁数超え
            var integerMaxLength = this.IntegerMaxLength;
            if (integerMaxLength != null && integerMaxLength > 0)
            {
                // Example with IntegerMaxLength 3: "-1234.5" splits to "-1234", which has 4 digits
                // without the sign, so it is rejected.
                if (arraystr[0].Replace("-", "").Length > integerMaxLength)
                    return false;
            }

            // 少数以下が桁数超え
            int decimalMaxLength = this.DecimalMaxLength;

            // 小数点がある場合のみチェック
            if (arraystr.Length >= 2)
            {
                // Example with DecimalMaxLength 2: "1.234" has 3 decimal digits and is rejected,
                // while "1.23" passes.
                if (arraystr[1].Length > decimalMaxLength)
                    return false;
            }

            logger.Debug(AlriDex.Common.ReflectionUtility.GetCurrentMethodName(1));


            return true;
        }

        /// <summary>
        /// Check
        /// </summary>
        private void checkValue(TextBox textBox)
        {
            decimal setValue;
            // Text that does not parse, such as an empty box or a lone "-", is left as is and not
            // pushed to the binding.
            if (!decimal.TryParse(textBox.Text, out setValue))
                return;

            // 値チェック
            var minValue = this.MinValue;
            var maxValue = this.MaxValue;
            // Example with MinValue 0 and MaxValue 100: "150" becomes 100, "-5" becomes 0 and "42"
            // stays.
            if (minValue != null && setValue < minValue.Value)
            {
                setValue = minValue.Value;
            }
            else if (maxValue != null && setValue > maxValue.Value)
            {
                setValue = maxValue.Value;
            }

            // 変更された場合のみ反映
            var newText = setValue.ToString();
            // setValue.ToString() also normalises formatting, so "007" is rewritten as "7" even
            // when it is in range; unchanged text skips both the write and the source update.
            if (textBox.Text != newText)
            {
                textBox.Text = newText;

                var binding = textBox.GetBindingExpression(TextBox.TextProperty);

                // The source is updated explicitly after the programmatic Text change so the bound
                // value carries the clamped number.
                if (binding != null)
                    binding.UpdateSource();
            }

            logger.Debug(AlriDex.Common.ReflectionUtility.GetCurrentMethodName(1));
        }

    }

}
