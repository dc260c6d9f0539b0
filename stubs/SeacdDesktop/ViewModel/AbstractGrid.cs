// 代替 (stand-in): SEACD デスクトップ本体の表 (GcSpreadGrid) 用 ViewModel 基底クラス Belnedex.Seacd.ViewModel.AbstractGrid<T> と列定義。
using System;
using System.Collections.Generic;

namespace Belnedex.Seacd.ViewModel
{
    /// <summary>
    /// 表の ViewModel の基底クラス
    /// </summary>
    /// <typeparam name="T">行の型</typeparam>
    public abstract class AbstractGrid<T> where T : class
    {
        /// <summary>行データ (派生クラスが作る)</summary>
        protected IList<T> rowItemList;

        /// <summary>列定義</summary>
        private GridColInfo gridColInfo;

        /// <summary>行データ</summary>
        public abstract IList<T> RowItems { get; }

        /// <summary>行数</summary>
        public int RowCount { get { return RowItems.Count; } }

        /// <summary>セルの表示状態</summary>
        public ICellView CellView { get; set; }

        /// <summary>列定義 (最初に使うときに InitDic で作る)</summary>
        public GridColInfo GridColInfo
        {
            get
            {
                if (gridColInfo == null)
                {
                    gridColInfo = new GridColInfo();
                    InitDic();
                }
                return gridColInfo;
            }
        }

        /// <summary>
        /// 行データを取得する (範囲外は null)
        /// </summary>
        /// <param name="row">行番号</param>
        public T GetRowItem(int row)
        {
            return (row >= 0 && row < RowItems.Count) ? RowItems[row] : null;
        }

        /// <summary>
        /// セルの値を取得する
        /// </summary>
        public object GetItemValue(int row, int col)
        {
            var item = GetRowItem(row);
            GridValueColInfo colInfo;
            if (item == null || !GridColInfo.Dictionary.TryGetValue(col, out colInfo)) return null;
            return colInfo.GetValue(item);
        }

        /// <summary>
        /// セルの値を設定する
        /// </summary>
        public void SetItemValue(int row, int col, object value)
        {
            var item = GetRowItem(row);
            GridValueColInfo colInfo;
            if (item == null || !GridColInfo.Dictionary.TryGetValue(col, out colInfo)) return;
            colInfo.SetValue(item, value);
            RedrawRow();
        }

        /// <summary>表を再描画する</summary>
        public abstract void Redraw();

        /// <summary>行を再描画する</summary>
        public abstract void RedrawRow();

        /// <summary>列定義を作る</summary>
        protected abstract void InitDic();
    }

    /// <summary>
    /// セルの表示状態
    /// </summary>
    public interface ICellView
    {
        /// <summary>セルをロックするか否か (null は列の設定に従う)</summary>
        bool? IsLocked(int row, int col);

        /// <summary>セルの値を表示するか否か</summary>
        bool IsValueVisible(int row, int col);
    }

    /// <summary>
    /// 表の列定義
    /// </summary>
    public class GridColInfo
    {
        /// <summary>列番号ごとの列定義</summary>
        public Dictionary<int, GridValueColInfo> Dictionary { get; } = new Dictionary<int, GridValueColInfo>();
    }

    /// <summary>
    /// 行データのプロパティを表示する列の定義
    /// </summary>
    public class GridValueColInfo
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        /// <param name="type">行データの型</param>
        public GridValueColInfo(string propertyName, Type type)
        {
            PropertyName = propertyName;
            Type = type;
        }

        /// <summary>プロパティ名</summary>
        public string PropertyName { get; }

        /// <summary>行データの型</summary>
        public Type Type { get; }

        /// <summary>
        /// 行データから値を取得する
        /// </summary>
        public object GetValue(object item)
        {
            return item.GetType().GetProperty(PropertyName)?.GetValue(item);
        }

        /// <summary>
        /// 行データに値を設定する
        /// </summary>
        public void SetValue(object item, object value)
        {
            var property = item.GetType().GetProperty(PropertyName);
            if (property != null && property.CanWrite) property.SetValue(item, value);
        }
    }
}
