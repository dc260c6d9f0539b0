namespace AlriDex.Common
{
    /// <summary>
    /// メッセージ通知を行うオブジェクトを定義します。
    /// </summary>
    public interface INotificator
    {
        /// <summary>
        /// プロセス通知を行います。
        /// </summary>
        /// <param name="notification">通知情報</param>
        void Notify(Notification notification);
    }
}
