using System.Collections.Generic;

namespace AlriDex.Common
{
    /// <summary>
    /// コンボボックス用公開メソッド
    /// </summary>
    /// <typeparam name="TItem">アイテムの型</typeparam>
    public interface IComboBox<TItem>
    {
        /// <summary>
        /// コンボボックスのリストを取得する。
        /// </summary>
        IList<TItem> List { get; }

        /// <summary>
        /// 現在選択されているコンボボックスのアイテムを扱う。
        /// </summary>
        TItem SelectedItem { get; set; }
    }
}
