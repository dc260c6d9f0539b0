using System;

namespace AlriDex.Common
{
    /// <summary>
    /// 通知タイプ。
    /// </summary>
    [Flags]
    public enum NotificationType
    {
        /// <summary>
        /// なし。
        /// </summary>
        None      = 0x00000001,
        /// <summary>
        /// Info。
        /// </summary>
        Info      = 0x00000002,
        /// <summary>
        /// Warn。
        /// </summary>
        Warn      = 0x00000004,
        /// <summary>
        /// Error。
        /// </summary>
        Error     = 0x00000008,
        /// <summary>
        /// Help。
        /// </summary>
        Help      = 0x00000010,
        /// <summary>
        /// 進行状況。
        /// </summary>
        Progress  = 0x00000020
    }
}
