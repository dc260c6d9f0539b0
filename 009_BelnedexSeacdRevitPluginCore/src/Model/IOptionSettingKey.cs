/*
 * Declares a setting key made of a key string, a display name and a default value.
 */
using AlriDex.Common;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// 設定情報キー
    /// </summary>
    public interface IOptionSettingKey
    {
        string Key { get; }
        string Name { get; }
        object DefalutValue { get; }
    }
}
