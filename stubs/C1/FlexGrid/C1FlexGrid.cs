// スタブ: ComponentOne FlexGrid for WPF の C1.WPF.FlexGrid.C1FlexGrid (表形式のグリッド) の代わり。
// 行・列・選択・編集・見出しのデータを持ち、セルの要素は CellFactory が作る。描画は持たない。
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace C1.WPF.FlexGrid
{
    /// <summary>表形式のグリッド</summary>
    public class C1FlexGrid : Control
    {
        #region 依存関係プロパティ

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(C1FlexGrid),
            new PropertyMetadata(null, (d, e) => ((C1FlexGrid)d).OnItemsSourceChanged()));

        public static readonly DependencyProperty CursorBackgroundProperty = RegisterBrush(nameof(CursorBackground));
        public static readonly DependencyProperty SelectionBackgroundProperty = RegisterBrush(nameof(SelectionBackground));
        public static readonly DependencyProperty ColumnHeaderBackgroundProperty = RegisterBrush(nameof(ColumnHeaderBackground));
        public static readonly DependencyProperty ColumnHeaderForegroundProperty = RegisterBrush(nameof(ColumnHeaderForeground));
        public static readonly DependencyProperty RowHeaderBackgroundProperty = RegisterBrush(nameof(RowHeaderBackground));
        public static readonly DependencyProperty RowHeaderForegroundProperty = RegisterBrush(nameof(RowHeaderForeground));
        public static readonly DependencyProperty RowHeaderSelectedBackgroundProperty = RegisterBrush(nameof(RowHeaderSelectedBackground));
        public static readonly DependencyProperty TopLeftCellBackgroundProperty = RegisterBrush(nameof(TopLeftCellBackground));
        public static readonly DependencyProperty GridLinesBrushProperty = RegisterBrush(nameof(GridLinesBrush));
        public static readonly DependencyProperty HeaderGridLinesBrushProperty = RegisterBrush(nameof(HeaderGridLinesBrush));

        private static DependencyProperty RegisterBrush(string name)
        {
            return DependencyProperty.Register(name, typeof(Brush), typeof(C1FlexGrid), new PropertyMetadata(null));
        }

        #endregion

        private CellRange selection = new CellRange(-1, -1);
        private CellFactory cellFactory = new CellFactory();

        public C1FlexGrid()
        {
            Rows = new RowCollection { Grid = this };
            Columns = new ColumnCollection { Grid = this };
            var headerRows = new RowCollection { Grid = this };
            headerRows.Add(new Row());
            var headerColumns = new ColumnCollection { Grid = this };
            headerColumns.Add(new Column());
            Cells = new GridPanel(this, CellType.Cell, Rows, Columns);
            ColumnHeaders = new GridPanel(this, CellType.ColumnHeader, headerRows, Columns);
            RowHeaders = new GridPanel(this, CellType.RowHeader, Rows, headerColumns);
            TopLeftCells = new GridPanel(this, CellType.TopLeft, headerRows, headerColumns);
            Marquee = new Rectangle();
        }

        #region 事象

        public event EventHandler<CellEditEventArgs> BeginningEdit;
        public event EventHandler<CellEditEventArgs> PrepareCellForEdit;
        public event EventHandler<CellEditEventArgs> CellEditEnding;
        public event EventHandler<CellEditEventArgs> CellEditEnded;
        public event EventHandler<CellRangeEventArgs> SelectionChanged;
        public event EventHandler ItemsSourceChanged;
        public event MouseButtonEventHandler DoubleClick;

        #endregion

        #region プロパティ

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>ItemsSource のビュー</summary>
        public ICollectionView CollectionView { get; private set; }

        /// <summary>ItemsSource の項目の型</summary>
        public Type ItemType { get; private set; }

        /// <summary>ItemsSource 設定時に項目のプロパティから列を作るか</summary>
        public bool AutoGenerateColumns { get; set; } = true;

        public RowCollection Rows { get; }
        public ColumnCollection Columns { get; }
        public GridPanel Cells { get; }
        public GridPanel ColumnHeaders { get; }
        public GridPanel RowHeaders { get; }
        public GridPanel TopLeftCells { get; }

        /// <summary>選択範囲を囲む枠</summary>
        public Rectangle Marquee { get; }

        public SelectionMode SelectionMode { get; set; } = SelectionMode.CellRange;

        public KeyAction KeyActionEnter { get; set; } = KeyAction.MoveDown;

        public CellFactory CellFactory
        {
            get { return cellFactory; }
            set { cellFactory = value ?? new CellFactory(); Invalidate(); }
        }

        /// <summary>編集中のコントロール (編集中でなければ null)</summary>
        public FrameworkElement ActiveEditor { get; private set; }

        /// <summary>編集中のセル</summary>
        public CellRange EditRange { get; private set; } = new CellRange(-1, -1);

        public CellRange Selection
        {
            get { return selection; }
            set
            {
                selection = value;
                SelectionChanged?.Invoke(this, new CellRangeEventArgs(Cells, value));
            }
        }

        public Brush CursorBackground { get { return (Brush)GetValue(CursorBackgroundProperty); } set { SetValue(CursorBackgroundProperty, value); } }
        public Brush SelectionBackground { get { return (Brush)GetValue(SelectionBackgroundProperty); } set { SetValue(SelectionBackgroundProperty, value); } }
        public Brush ColumnHeaderBackground { get { return (Brush)GetValue(ColumnHeaderBackgroundProperty); } set { SetValue(ColumnHeaderBackgroundProperty, value); } }
        public Brush ColumnHeaderForeground { get { return (Brush)GetValue(ColumnHeaderForegroundProperty); } set { SetValue(ColumnHeaderForegroundProperty, value); } }
        public Brush RowHeaderBackground { get { return (Brush)GetValue(RowHeaderBackgroundProperty); } set { SetValue(RowHeaderBackgroundProperty, value); } }
        public Brush RowHeaderForeground { get { return (Brush)GetValue(RowHeaderForegroundProperty); } set { SetValue(RowHeaderForegroundProperty, value); } }
        public Brush RowHeaderSelectedBackground { get { return (Brush)GetValue(RowHeaderSelectedBackgroundProperty); } set { SetValue(RowHeaderSelectedBackgroundProperty, value); } }
        public Brush TopLeftCellBackground { get { return (Brush)GetValue(TopLeftCellBackgroundProperty); } set { SetValue(TopLeftCellBackgroundProperty, value); } }
        public Brush GridLinesBrush { get { return (Brush)GetValue(GridLinesBrushProperty); } set { SetValue(GridLinesBrushProperty, value); } }
        public Brush HeaderGridLinesBrush { get { return (Brush)GetValue(HeaderGridLinesBrushProperty); } set { SetValue(HeaderGridLinesBrushProperty, value); } }

        /// <summary>セルの値 (データ連結時は列の Binding が指す項目のプロパティ)</summary>
        public object this[int row, int column]
        {
            get
            {
                if (row < 0 || row >= Rows.Count || column < 0 || column >= Columns.Count) return null;
                var r = Rows[row];
                var prop = GetBoundProperty(r, Columns[column], out var owner);
                return prop != null ? prop.GetValue(owner) : r.GetUnboundValue(column);
            }
            set
            {
                if (row < 0 || row >= Rows.Count || column < 0 || column >= Columns.Count) return;
                var r = Rows[row];
                var prop = GetBoundProperty(r, Columns[column], out var owner);
                if (prop != null)
                {
                    if (prop.CanWrite) prop.SetValue(owner, ChangeType(value, prop.PropertyType));
                }
                else
                {
                    r.SetUnboundValue(column, value);
                }
                Invalidate();
            }
        }

        #endregion

        #region 選択

        public void Select(int row, int column)
        {
            Select(new CellRange(row, column), true);
        }

        public void Select(int row, int column, bool scrollIntoView)
        {
            Select(new CellRange(row, column), scrollIntoView);
        }

        public void Select(int row, int column, int row2, int column2, bool scrollIntoView)
        {
            Select(new CellRange(row, column, row2, column2), scrollIntoView);
        }

        public void Select(CellRange rng, bool scrollIntoView)
        {
            Selection = rng;
        }

        #endregion

        #region 編集

        public bool StartEditing(bool fullEdit)
        {
            return StartEditing(fullEdit, Selection.Row, Selection.Column);
        }

        public bool StartEditing(bool fullEdit, int row, int column)
        {
            if (row < 0 || row >= Rows.Count || column < 0 || column >= Columns.Count) return false;
            if (ActiveEditor != null && !FinishEditing()) return false;

            var rng = new CellRange(row, column);
            var begin = new CellEditEventArgs(Cells, rng, null);
            BeginningEdit?.Invoke(this, begin);
            if (begin.Cancel || Columns[column].IsReadOnly || Rows[row].IsReadOnly) return false;

            var editor = CellFactory.CreateCellEditor(this, CellType.Cell, rng);
            if (editor == null) return false;
            var item = Rows[row].DataItem;
            if (item != null && CollectionView is IEditableCollectionView editable) editable.EditItem(item);

            EditRange = rng;
            ActiveEditor = editor;
            PrepareCellForEdit?.Invoke(this, new CellEditEventArgs(Cells, rng, editor));
            return true;
        }

        public bool FinishEditing()
        {
            return FinishEditing(false);
        }

        public bool FinishEditing(bool cancel)
        {
            if (ActiveEditor == null) return true;

            var rng = EditRange;
            var editor = ActiveEditor;
            var ending = new CellEditEventArgs(Cells, rng, editor) { Cancel = cancel };
            CellEditEnding?.Invoke(this, ending);

            if (!ending.Cancel)
            {
                var text = FindEditorText(editor);
                if (text != null && (Columns[rng.Column].Binding == null || Rows[rng.Row].DataItem == null))
                {
                    this[rng.Row, rng.Column] = text;
                }
            }

            if (CollectionView is IEditableCollectionView editable && editable.IsEditingItem)
            {
                if (ending.Cancel) editable.CancelEdit();
                else editable.CommitEdit();
            }

            ActiveEditor = null;
            EditRange = new CellRange(-1, -1);
            CellEditEnded?.Invoke(this, new CellEditEventArgs(Cells, rng, editor) { Cancel = ending.Cancel });
            Invalidate(new CellRange(rng.Row, 0, rng.Row, Columns.Count - 1));
            return true;
        }

        private static string FindEditorText(UIElement editor)
        {
            while (editor is Decorator decorator)
            {
                editor = decorator.Child;
            }
            return (editor as TextBox)?.Text;
        }

        #endregion

        #region 位置・再表示

        /// <summary>マウス位置のセルを求めます。</summary>
        public HitTestInfo HitTest(MouseEventArgs e)
        {
            return HitTest(e.GetPosition(this));
        }

        /// <summary>位置のセルを求めます (行・列の大きさを足し上げる)。</summary>
        public HitTestInfo HitTest(Point point)
        {
            var headerWidth = RowHeaders.Columns.Where(c => c.Visible).Sum(c => c.ActualWidth);
            var headerHeight = ColumnHeaders.Rows.Where(r => r.Visible).Sum(r => r.ActualHeight);

            var column = Find(Columns.Cast<RowCol>(), point.X - headerWidth, c => ((Column)c).ActualWidth);
            var row = Find(Rows.Cast<RowCol>(), point.Y - headerHeight, r => ((Row)r).ActualHeight);

            CellType cellType;
            if (point.X < headerWidth && point.Y < headerHeight) cellType = CellType.TopLeft;
            else if (point.X < headerWidth) cellType = CellType.RowHeader;
            else if (point.Y < headerHeight) cellType = CellType.ColumnHeader;
            else if (row > -1 && column > -1) cellType = CellType.Cell;
            else cellType = CellType.None;

            return new HitTestInfo(cellType, row, column, point);
        }

        private static int Find(System.Collections.Generic.IEnumerable<RowCol> items, double offset, Func<RowCol, double> size)
        {
            if (offset < 0) return -1;
            foreach (var item in items.Where(i => i.Visible))
            {
                var s = size(item);
                if (offset < s) return item.Index;
                offset -= s;
            }
            return -1;
        }

        public void Invalidate()
        {
            InvalidateVisual();
        }

        public void Invalidate(CellRange rng)
        {
            InvalidateVisual();
        }

        #endregion

        #region 内部処理

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            DoubleClick?.Invoke(this, e);
        }

        private void OnItemsSourceChanged()
        {
            var source = ItemsSource;
            CollectionView = source != null ? CollectionViewSource.GetDefaultView(source) : null;
            ItemType = GetItemType(source);

            Rows.Clear();
            if (source != null)
            {
                if (AutoGenerateColumns && Columns.Count == 0 && ItemType != null)
                {
                    foreach (var prop in ItemType.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0))
                    {
                        Columns.Add(new Column { ColumnName = prop.Name, Header = prop.Name, Binding = new Binding(prop.Name), DataType = prop.PropertyType });
                    }
                }
                foreach (var item in (IEnumerable)CollectionView ?? source)
                {
                    Rows.Add(new Row(item));
                }
            }

            ItemsSourceChanged?.Invoke(this, EventArgs.Empty);
        }

        private static Type GetItemType(IEnumerable source)
        {
            if (source == null) return null;
            var enumerable = source.GetType().GetInterfaces().Concat(new[] { source.GetType() })
                .FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IEnumerable<>));
            if (enumerable != null) return enumerable.GetGenericArguments()[0];
            return source.Cast<object>().FirstOrDefault()?.GetType();
        }

        /// <summary>列の Binding のパス (a.b.c) をたどって、行の項目のプロパティを返します。</summary>
        private static PropertyInfo GetBoundProperty(Row row, Column column, out object owner)
        {
            owner = row.DataItem;
            var path = column.Binding?.Path?.Path;
            if (owner == null || string.IsNullOrEmpty(path)) return null;

            var names = path.Split('.');
            PropertyInfo prop = null;
            for (var i = 0; i < names.Length; i++)
            {
                prop = owner.GetType().GetProperty(names[i]);
                if (prop == null) return null;
                if (i < names.Length - 1)
                {
                    owner = prop.GetValue(owner);
                    if (owner == null) return null;
                }
            }
            return prop;
        }

        private static object ChangeType(object value, Type type)
        {
            if (value == null) return null;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value)) return value;
            if (value is string s && string.IsNullOrEmpty(s) && target != typeof(string)) return null;
            if (target.IsEnum) return Enum.Parse(target, value.ToString());
            return Convert.ChangeType(value, target);
        }

        #endregion
    }
}
