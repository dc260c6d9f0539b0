using System.Collections.Generic;

namespace AlriDex.Common
{
    /// <summary>
    /// Stretching Configulator コンボボックスを表現するインターフェースです。
    /// </summary>
    /// <typeparam name="TItem"></typeparam>
    public interface IComboBox<TItem>
    {
        /// <summary>
        /// 選択が可能な項目リスト
        /// </summary>
        IList<TItem> List { get; }

        /// <summary>
        /// コンボボックスで現在選択されている項目を取得または設定します。
        /// </summary>
        TItem SelectedItem { get; set; }
    }
}
