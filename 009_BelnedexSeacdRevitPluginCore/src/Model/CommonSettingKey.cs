using AlriDex.Revit.Model;
using AlriDex.Common;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// 共通利用オプション設定キー
    /// </summary>
    public class CommonSettingKey : IOptionSettingKey
    {
        #region コンストラクタ

        /// <summary>
        /// オプション設定キー
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        public CommonSettingKey(string key, object defaultValue)
        {
            // Key and Name are always the same string here, unlike OptionSettingByVersion, whose
            // Key carries a version suffix.
            Key = key;
            Name = key;
            // Stored as given, with no check against the empty-string or one-decimal format named
            // above.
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
