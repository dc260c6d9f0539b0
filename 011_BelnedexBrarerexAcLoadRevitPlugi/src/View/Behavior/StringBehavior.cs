/*
 * Caps the text in an attached WPF TextBox at its MaxLength, measured as a byte count from
 * Constant.SjisEnc rather than a character count; MaxLength 0 means no limit. The composition
 * start handler sets the imeOff flag and the composition update handler clears it.
 * onPreviewTextInput uses the flag to choose isCheckText, which tests the text an input would
 * produce, or isCheckTextIme, which trims text already in the box. Pastes are always handled here:
 * the clipboard text is trimmed to fit and the default paste is cancelled.
 */
using Belnedex.Brarerex.AcLoad.Common;

using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View.Behavior
{
    /// <summary>
    /// StringBehavior
    /// </summary>
    /// <remarks>
    /// </remarks>
    public class StringBehavior : Behavior<TextBox>
    {
        log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// IMEフラグ
        /// </summary>
        bool imeOff = false;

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

            // Undoを無効
            associatedObject.IsUndoEnabled = false;

            associatedObject.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;

            // イベント追加
            TextCompositionManager.AddPreviewTextInputStartHandler(associatedObject, new TextCompositionEventHandler(onPreviewTextInputStart));
            // Handlers go through TextCompositionManager so the start and update stages of a
            // composition can be seen as well as the final input.
            TextCompositionManager.AddPreviewTextInputHandler(associatedObject, new TextCompositionEventHandler(onPreviewTextInput));
            TextCompositionManager.AddPreviewTextInputUpdateHandler(associatedObject, new TextCompositionEventHandler(onPreviewTextInputUpdate));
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

            // イベント解放
            TextCompositionManager.RemovePreviewTextInputStartHandler(associatedObject, new TextCompositionEventHandler(onPreviewTextInputStart));
            // Removal with new delegates works because delegate equality compares method and
            // target.
            TextCompositionManager.RemovePreviewTextInputHandler(associatedObject, new TextCompositionEventHandler(onPreviewTextInput));
            TextCompositionManager.RemovePreviewTextInputUpdateHandler(associatedObject, new TextCompositionEventHandler(onPreviewTextInputUpdate));
            DataObject.RemovePastingHandler(associatedObject, new DataObjectPastingEventHandler(onPasting));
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

            // While the flag is true, input is checked before insertion and cancelled whole if it
            // would exceed the limit, even when part of it would fit.
            if (imeOff)
            {
                if (!isCheckText(textBox, e.Text, ref newText))
                {
                    e.Handled = true;
                    return;
                }
            }
            else
            {
                // Otherwise the input is not cancelled; Text is rewritten with the trimmed result
                // and the caret is kept the same distance from the end.
                if (!isCheckTextIme(textBox, e.Text, ref newText))
                {
                    // IME ON時はTextcompositionイベントに依存しバイト数チェックをしていない（こちら未入力状態）から一旦文字列追加はしてバイト数ブロック前提、文字列サイズを戻す。

                    var tailSapce = textBox.Text.Length - textBox.SelectionStart;
                    // Example: "abc|de" has 2 characters after the caret, so after the rewrite the
                    // caret goes to Length - 2.
                    textBox.Text = newText;
                    textBox.SelectionStart = textBox.Text.Length - tailSapce;
                }
            }
        }

        /// <summary>
        /// PreviewTextInputStart
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onPreviewTextInputStart(object sender, TextCompositionEventArgs e)
        {
            // This runs at the start of every composition, so a keystroke that raises no update
            // reaches onPreviewTextInput with the flag true.
            if (!(sender is TextBox))
            {
                return;
            }

            // IMEのフラグOFFにする
            imeOff = true;
        }

        /// <summary>
        /// PreviewTextInputUpdate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onPreviewTextInputUpdate(object sender, TextCompositionEventArgs e)
        {
            // A composition update clears the flag, so input that ends an IME composition is
            // measured by isCheckTextIme.
            if (!(sender is TextBox))
            {
                return;
            }

            // IMEのフラグONへ変更
            imeOff = false;
        }

        /// <summary>
        /// Pasting
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks>
        /// 文字数制御も入れる
        /// </remarks>
        private void onPasting(object sender, DataObjectPastingEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            // 文字列取り出し
            string newText = e.DataObject.GetData(typeof(string)) as string;

            // \r\nの場合は削除する
            if (textBox.TextWrapping == TextWrapping.NoWrap)
            {
                // With NoWrap, line breaks are stripped so multi-line clipboard text pastes as one
                // line.
                newText = newText.Replace(Environment.NewLine, "");
            }

            if (!string.IsNullOrEmpty(newText))
            {
                string setText = "";
                // setText holds either the whole new text or, when it is over the limit, the text
                // with as much of the paste as fits; it is applied in both cases.
                var result = isCheckText(textBox, newText, ref setText);

                // Characters after the selection, used to put the caret just after the pasted
                // part. Example: "ab|c" with no selection gives 1, so the caret ends at Length -
                // 1.
                var tailSapce = textBox.Text.Length - (textBox.SelectionStart + textBox.SelectionLength);

                textBox.Text = setText;
                textBox.SelectionStart = textBox.Text.Length - tailSapce;

                // 不可の場合は入力した後、入力文字列の挿入をキャンセル
                if (!result)
                {
                    // After a trimmed paste, the caret is left after the inserted part with
                    // nothing selected.
                    textBox.SelectionLength = 0;
                }
            }

            // 既定の処理をキャンセル
            e.CancelCommand();
            e.Handled = true;
        }

        /// <summary>
        /// Check Length
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="addText"></param>
        /// <param name="newText"></param>
        private bool isCheckTextIme(TextBox textBox, string addText, ref string newText)
        {
            logger.Debug(AlriDex.Common.ReflectionUtility.GetCurrentMethodName(1));

            // 未指定は無制限
            if (textBox.MaxLength == 0)
            {
                return true;
            }

            // IME変更バージョン
            // SelectionStart,SelectionLength 使えないし、重複文字認識できないし、勝手に文字が追加されて入力順番に変更されてしまう問題対応のため弊社で無理くり対応したもの

            // 未入力状態で文字のみ考えればいいので、そのまま取得する
            newText = textBox.Text;

            // The composed text is already part of Text here, so the current text is measured as
            // it stands rather than a spliced one.
            if (Constant.SjisEnc.GetByteCount(newText) > textBox.MaxLength)
            {
                // はみ出しているので、全角限界文字数でカットする
                string prefix = textBox.Text.Substring(0, textBox.SelectionStart);

                // IMEでTempに追加文字列が入ってた場合は禁則文字列を対象限界となるポイントまで戻す（prefix側に、追加とか）
                if (textBox.Text.Substring(textBox.SelectionStart - addText.Length, addText.Length) == addText)
                    prefix = textBox.Text.Substring(0, textBox.SelectionStart - addText.Length);

                // If the characters just before the caret equal addText, they are taken as the
                // inserted text and left out of prefix, so the loop below can re-add them one by
                // one.
                string suffix = textBox.Text.Substring(textBox.SelectionStart);

                // When even the text without the addition is over the limit, cutString keeps the
                // longest leading part that fits.
                if (Constant.SjisEnc.GetByteCount(prefix + suffix) > textBox.MaxLength)
                {
                    // 追加する前の文字すら限界値を超えてたら切る
                    newText = cutString(prefix + suffix, textBox.MaxLength);
                }
                else
                {
                    // Example with MaxLength 10, prefix+suffix at 8 bytes and two added characters
                    // counting 2 bytes each: i=0 gives 8 bytes, i=1 gives 10 bytes and is kept, so
                    // one added character survives.
                    for (int i = 0; i < addText.Length; i++)
                    {
                        string str = prefix + addText.Substring(0, i) + suffix;

                        if (Constant.SjisEnc.GetByteCount(str) > textBox.MaxLength)
                        {
                            break;
                        }
                        newText = str;
                    }
                }

                // false tells onPreviewTextInput to write newText back into the box.
                return false;
            }
            return true;
        }


        /// <summary>
        /// Check Length
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="addText"></param>
        /// <param name="newText"></param>
        private bool isCheckText(TextBox textBox, string addText, ref string newText)
        {

            logger.Debug(AlriDex.Common.ReflectionUtility.GetCurrentMethodName(1));

            // 未指定は無制限
            if (textBox.MaxLength == 0)
            {
                // With no limit, the spliced text is still returned so onPasting can apply it.
                newText = textBox.Text.Substring(0, textBox.SelectionStart) + addText + textBox.Text.Substring(textBox.SelectionStart + textBox.SelectionLength);
                return true;
            }

            // MEMO 標準の最大入力文字数は以下問題、全角数えられないので、独自実装

            string prefix = textBox.Text.Substring(0, textBox.SelectionStart);
            // The selection is replaced, so selected characters do not count toward the limit.
            string suffix = textBox.Text.Substring(textBox.SelectionStart + textBox.SelectionLength);

            newText = prefix + addText + suffix;

            if (Constant.SjisEnc.GetByteCount(newText) > textBox.MaxLength)
            {
                // はみ出しているので、全角限界文字数でカットする
                for (int i = 0; i < addText.Length; i++)
                {
                    // The loop keeps the longest leading part of addText that still fits, at most
                    // one character short of all of it; at i=0 none of it is added.
                    string str = prefix + addText.Substring(0, i) + suffix;

                    if (Constant.SjisEnc.GetByteCount(str) > textBox.MaxLength)
                    {
                        break;
                    }
                    newText = str;
                }
                return false;
            }
            return true;
        }


        /// <summary>
        /// Returns the longest leading substring of value whose byte count is at most maxLength,
        /// trying lengths from longest to shortest. It returns "" if not even the first character
        /// fits or value is empty. Example: "abcd" with maxLength 2 and one byte per character
        /// gives "ab".
        /// </summary>
        string cutString(string value, int maxLength)
        {
            for (int i = value.Length; i > 0; i--)
            {
                string temp = value.Substring(0, i);
                if (Constant.SjisEnc.GetByteCount(temp) <= maxLength)
                {
                    return temp;
                }
            }
            return "";
        }

    }


}
