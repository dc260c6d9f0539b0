using System;

namespace AlriDex.Common
{
    /// <summary>
    /// 処理状態を列挙します。
    /// </summary>
    [Flags]
    public enum NotificationType
    {
        /// <summary>
        /// メール送信無しログ
        /// </summary>
        None = 0x01,
        /// <summary>
        /// 情報ログ
        /// </summary>
        Info = 0x02,
        /// <summary>
        /// 警告ログ
        /// </summary>
        Warn = 0x04,
        /// <summary>
        /// エラーログ
        /// </summary>
        Error = 0x08,
        /// <summary>
        /// Every value is a separate bit, so types can be combined; None is 0x01, not zero.
        /// </summary>
        Help = 0x10,
        Progress = 0x20,
    }
}
