/*
 * Keeps a string-only snapshot of an exception (type name, message and stack trace) so it can be
 * serialized and printed in a report. Assigning the write-only Exception property copies those
 * three values, or clears them when given null. Its IgnoreDataMember attribute keeps it out of
 * serialization, so only the strings are stored.
 */
using System;
using System.Runtime.Serialization;

namespace SupportInfo
{
    /// <summary>
    /// 例外情報
    /// </summary>
    public class ExceptionInfo
    {
        /// <summary>
        /// エラー種類名称
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 呼出履歴
        /// </summary>
        public string StackTrace { get; set; }

        /// <summary>
        /// 例外情報をセット
        /// </summary>
        [IgnoreDataMember]
        public Exception Exception
        {
            set
            {
                if (value != null)
                {
                    // FullName includes the namespace, for example
                    // System.IO.FileNotFoundException.
                    TypeName = value.GetType().FullName;
                    Message = value.Message;
                    StackTrace = value.StackTrace;
                }
                else
                {
                    Clear();
                }

            }
        }

        /// <summary>
        /// 情報の削除
        /// </summary>
        public void Clear()
        {
            TypeName = null;
            Message = null;
            StackTrace = null;
        }

        /// <summary>
        /// レポート文字列に変換
        /// </summary>
        /// <returns></returns>
        public string ToReport()
        {
            string report = "";
            report += "エラー種類:\t" + (string.IsNullOrEmpty(TypeName) ? "-" : TypeName) + "\n";
            report += "エラーメッセージ:\t" + (string.IsNullOrEmpty(Message) ? "-" : Message) + "\n";
            // A stack trace can span several lines, so it starts on a new line after the label;
            // when it is absent, a tab and "-" keep the single-line layout used by the other
            // fields.
            report += "エラー呼出履歴:" + (string.IsNullOrEmpty(StackTrace) ? "\t-" : "\n" + StackTrace) + "\n";
            return report;
        }
    }
}
