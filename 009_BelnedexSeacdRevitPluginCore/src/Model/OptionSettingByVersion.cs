using AlriDex.Revit.Model;
using AlriDex.Common;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// オプション設定(バージョン別用)
    /// </summary>
    public class OptionSettingByVersion : IOptionSettingKey
    {
        #region コンストラクタ

        /// <summary>
        ///  オプション設定(バージョン別用)
        /// </summary>
        /// <param name="key"></param>
        /// <param name="suffix">バージョン</param>
        /// <param name="defaultValue"></param>
        public OptionSettingByVersion(string key, string suffix, object defaultValue)
        {
            // The suffix keeps one setting stored separately per version. For example, key
            // "Offset" and suffix "v1" give "Offset_v1". A null suffix gives "Offset_".
            Key = key + "_" + suffix;
            // Name keeps the bare key, so it is the same for every version.
            Name = key;
            DefalutValue = defaultValue;
        }

        #endregion コンストラクタ

        #region プロパティ

        /// <summary>
        /// ユニークなキー
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// 名前
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 初期値（空文字もしくは整数（小数点以下1桁））
        /// </summary>
        public object DefalutValue { get; }
        #endregion
    }
}
