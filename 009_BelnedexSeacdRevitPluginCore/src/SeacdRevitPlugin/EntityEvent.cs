using Belnedex.CommonEntity;

namespace Belnedex.Seacd.SeacdRevitPlugin
{
    /// <summary>
    /// エンティティの変更を通知するイベントハンドラです。
    /// </summary>
    public delegate void EntityEventHandler(object sender, EntityEventArgs e);

    /// <summary>
    /// エンティティのListの変更を通知するイベントハンドラです。
    /// </summary>
    public delegate void EntityListEventHandler(object sender, EntityListEventArgs e);
}
