/*
 * Declares one method that receives a Notification to deliver.
 */
namespace AlriDex.Common
{
    /// <summary>
    /// 通知者（Helper用）
    /// </summary>
    public interface INotificator
    {
        void Notify(Notification notification);
    }
}
