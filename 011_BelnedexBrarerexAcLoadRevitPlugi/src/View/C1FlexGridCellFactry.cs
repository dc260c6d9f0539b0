/*
 * Customizes how a C1 FlexGrid builds its editors, headers and data cells, using public settings
 * the owner fills in: key columns, search columns with their callbacks, per-row format strings,
 * row numbering and read-only delegates. Format text comes from a column's Tag or, if set, from
 * RowFormat for that row. getColFormat parses it into key=value pairs: Byte, Int, Dec, Min, Max
 * and Comma. CreateCellEditor uses these pairs to attach input behaviors and a numeric
 * StringFormat to the editing TextBox, and CreateCell uses them to format displayed TextBlocks.
 * IsReadOnly joins the column flag, the row flag, KeyCols, the new-row template and
 * IsReadOnlyCell; styling, checkboxes and search clicks all rely on it. TargetGrid must be set
 * before a search marker is clicked, because the click handler works on it.
 */
using C1.WPF.FlexGrid;
using Belnedex.Brarerex.AcLoad.Presentation.Behavior;
using AlriDex.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Shapes;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View.Behavior;
using Belnedex.Brarerex.AcLoad.Presentation;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Reflection;
using Belnedex.Brarerex.AcLoad.Presentation.ValueConverter;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    /// <summary>
    /// C1FlexGridのCellFactory拡張
    /// </summary>
    public class C1FlexGridCellFactry : CellFactory
    {
        /// <summary>
        /// 表示対象となるグリッドを定義する
        /// </summary>
        public C1.WPF.FlexGrid.C1FlexGrid TargetGrid { get; set; }

        /// <summary>
        /// キー項目となる列番号と列項目名称の辞書(Key：列No , Value：Bindingパス)
        /// </summary>
        public Dictionary<int, string> KeyCols { get; set; } = new Dictionary<int, string>();

        /// <summary>
        /// 検索起動項目を定義する
        /// </summary>
        public Dictionary<int, Action<int, int, Point>> SearchCols { get; set; } = new Dictionary<int, Action<int, int, Point>>();

        /// <summary>
        /// 行番号を表示する
        /// </summary>
        public bool IsDispRowNumber { get; set; }

        /// <summary>
        /// だれも入力されていない場合に検索を起動しないようにする列番号の辞書
        /// </summary>
        public List<int> EnterNoSearchCols { get; set; } = new List<int>();

        /// <summary>
        /// 行ヘッダーの内容を表すプロパティ文字列
        /// </summary>
        public List<string> RowHeaderBinding { get; set; } = new List<string>();

        /// <summary>
        /// 各行のフォーマットを定義する
        /// </summary>
        public List<string> RowFormat { get; set; } = new List<string>();

        /// <summary>
        /// 行ごとに変更不可かを返すデリゲート
        /// </summary>
        public Func<int, int, bool> IsReadOnlyRow { get; set; }

        /// <summary>
        /// セル単位で変更不可かを返すデリゲート
        /// </summary>
        public Func<int, int, bool> IsReadOnlyCell { get; set; }

        /// <summary>
        /// セル編集対象のコントロールを作成する
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="cellType"></param>
        /// <param name="rng"></param>
        /// <returns></returns>
        public override FrameworkElement CreateCellEditor(C1.WPF.FlexGrid.C1FlexGrid grid, CellType cellType, CellRange rng)
        {
            // The base editor is built first; setCellEditorSetting then only adjusts the control
            // it returned.
            var cellEditor = base.CreateCellEditor(grid, cellType, rng);

            // セル要素の編集画面は単一セルの場合のみ作成する
            if (cellType != CellType.Cell && !rng.IsSingleCell) return cellEditor;

            // セル情報から列オブジェクトを取得しフォーマット情報を設定する
            setCellEditorSetting(grid, rng, cellEditor);

            return cellEditor;
        }

        /// <summary>
        /// 列見出し要素のコントロールを作成する
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="bdr"></param>
        /// <param name="rng"></param>
        public override void CreateColumnHeaderContent(C1.WPF.FlexGrid.C1FlexGrid grid, System.Windows.Controls.Border bdr, CellRange rng)
        {
            if (grid == null || bdr == null) return;

            base.CreateColumnHeaderContent(grid, bdr, rng);

            // This only has an effect when the base method put a TextBlock directly into the
            // border.
            var tbkCol = bdr.Child as TextBlock;
            
            if (tbkCol != null)
            {
                // With BlockLineHeight every wrapped header line takes exactly 14 units, so
                // multi-line headers keep even spacing whatever the font metrics.
                tbkCol.LineHeight = 14;
                tbkCol.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            }
        }

        /// <summary>
        /// 行見出し要素のコントロールを作成する
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="bdr"></param>
        /// <param name="range"></param>
        public override void CreateRowHeaderContent(C1.WPF.FlexGrid.C1FlexGrid grid, System.Windows.Controls.Border bdr, CellRange range) 
        {
            if (grid == null || bdr == null) return;
            
            var row = grid.Rows[range.Row];
            // The new-row template keeps the base header, so it is never numbered.
            if (row is NewRowTemplate)
            {
                base.CreateRowHeaderContent(grid, bdr, range);
                return;
            }

            if (IsDispRowNumber)
            {
                // Numbers are one-based, so row index 0 shows "1".
                var tbkRowNo = new TextBlock
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Text = string.Format("{0}", range.Row + 1)
                };

                bdr.Child = tbkRowNo;
            }
            else
            {
                base.CreateRowHeaderContent(grid, bdr, range);
            }
        }

        /// <summary>
        /// データ要素のコントロールを作成する
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="cellType"></param>
        /// <param name="rng"></param>
        /// <returns></returns>
        public override FrameworkElement CreateCell(C1.WPF.FlexGrid.C1FlexGrid grid, CellType cellType, CellRange rng)
        {
            if (grid == null) return null;

            if (cellType == CellType.Cell)
            {
                // The row's read-only flag is recomputed only when the cell in column 0 is
                // created, and the delegate gets column 0. IsReadOnly and ApplyCellStyles later
                // read this flag for every cell in the row.
                if (rng.Column == 0 && IsReadOnlyRow != null)
                {
                    grid.Rows[rng.Row].IsReadOnly = IsReadOnlyRow(rng.Row, rng.Column);
                }
            }

            var cell = base.CreateCell(grid, cellType, rng);

            // Headers and multi-cell ranges are returned as the base built them.
            if (cellType != CellType.Cell || !rng.IsSingleCell) return cell;

            setCellSetting(grid, rng, cell);

            return cell;
        }

        /// <summary>
        /// セル、行ヘッダー、列ヘッダー要素のスタイルを適用する
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="cellType"></param>
        /// <param name="rng"></param>
        /// <param name="bdr"></param>
        public override void ApplyCellStyles(C1.WPF.FlexGrid.C1FlexGrid grid, CellType cellType, CellRange rng, Border bdr) 
        {
            // A disabled grid keeps its default look, so the read-only tint is not added on top of
            // it.
            if (grid == null || !grid.IsEnabled) return;

            // 行ヘッダー、列ヘッダーの背景を変更しない
            if (cellType != CellType.Cell) return;
            
            // 変更不可のセルの背景色を変更する
            if (IsReadOnly(grid, rng))
            {
                // A new brush is made on each call and set only on cells that IsReadOnly reports
                // as not editable.
                if (bdr != null) bdr.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromArgb(255, 214, 242, 245)));  // #D6F2F5
            }
        }

        /// <summary>
        /// 検索ボタン押下処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void bdrSearch_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var bdrSearch = sender as Border;
            if (bdrSearch == null) return;

            // The Tag is the CellRange stored by setCellSetting when the marker was built.
            var rng = bdrSearch.Tag as CellRange?;
            if (!rng.HasValue) return;

            // Clicks on read-only cells are ignored, so the search callback never runs for them.
            if (IsReadOnly(TargetGrid, rng.Value)) return;

            // Starting at the clicked element, this climbs two parents, from the polygon through
            // the marker border to its container. The point under that container's left side is
            // the position handed to the search callback.
            var contL = ((e.OriginalSource as FrameworkElement).Parent as FrameworkElement).Parent as UIElement;
            var pntStart = WPFUtility.GetLeftUnderPoint(contL);

            // Any edit still in progress is ended before the selection moves, so the editor does
            // not stay open on another cell.
            if ((TargetGrid.CollectionView as IEditableCollectionView).IsEditingItem) TargetGrid.FinishEditing();
            TargetGrid.Selection = rng.Value;
            TargetGrid.Focus();

            // Marking the event handled keeps the grid from also treating the press as a normal
            // cell click. The callback registered for this column then gets row, column and the
            // computed point.
            e.Handled = true;
            SearchCols[rng.Value.Column](rng.Value.Row, rng.Value.Column, pntStart);
        }

        /// <summary>
        /// 検索ボタンマウスエンター処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bdrSearch_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var bdrSearch = sender as Border;
            if (bdrSearch == null || bdrSearch.Child == null) return;

            // On hover the marker is fully opaque; the leave handler returns it to the 0.3 opacity
            // it was created with.
            bdrSearch.Child.Opacity = 1;
        }

        /// <summary>
        /// 検索ボタンマウスリーブ処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bdrSearch_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var bdrSearch = sender as Border;
            if (bdrSearch == null || bdrSearch.Child == null) return;

            bdrSearch.Child.Opacity = 0.3;
        }

        /// <summary>
        /// セルが変更不可状態か返却する
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="rng"></param>
        /// <returns></returns>
        public bool IsReadOnly(C1.WPF.FlexGrid.C1FlexGrid grid, CellRange rng)
        {
            // With no grid, every cell counts as editable.
            if (grid == null) return false;

            bool isReadOnly = false;

            var col = grid.Columns[rng.Column];
            var row = grid.Rows[rng.Row];

            // 列が読み取り専用、行が読み取り専用
            if (col.IsReadOnly || row.IsReadOnly)
            {
                // A read-only column or row wins over every other rule.
                isReadOnly = true;
            }
            else
            {
                // キー項目以外の変更不可
                if (!KeyCols.ContainsKey(col.Index))
                {
                    // Outside key columns the new-row template is never editable. Key columns stay
                    // editable there, and IsReadOnlyCell is never asked for them. Example: on the
                    // template row, a column in KeyCols gives false and any other column gives
                    // true.
                    if (row is NewRowTemplate)
                    {
                        isReadOnly = true;
                    }
                    else if (IsReadOnlyCell != null)
                    {
                        // For ordinary rows the cell delegate decides; without one, the cell is
                        // editable.
                        isReadOnly = IsReadOnlyCell(rng.Row, rng.Column);
                    }
                }
            }

            return isReadOnly;
        }

        /// <summary>
        /// セル編集画面の設定を行う
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="rng"></param>
        /// <param name="cellEditor"></param>
        private void setCellEditorSetting(C1.WPF.FlexGrid.C1FlexGrid grid, CellRange rng, FrameworkElement cellEditor)
        {
            if (grid == null || !rng.IsSingleCell || !(cellEditor is Border)) return;

            UIElement contChild = cellEditor;
            // Nested Borders are unwrapped down to the first non-Border child, which must be a
            // TextBox for any editor setup to happen.
            while (contChild is Border)
            {
                contChild = (contChild as Border).Child;
            }

            var txt = contChild as TextBox;
            if (txt == null) return;

            string fmt = "";
            if (string.IsNullOrWhiteSpace(grid.Columns[rng.Column].Format) && 
                grid.Columns[rng.Column].ValueConverter != null &&
                !SearchCols.ContainsKey(rng.Column))
            {
                // Columns shown through a ValueConverter with no Format, and that are not search
                // columns, get Cut and Delete bindings whose CanExecute handlers refuse the
                // command. These bindings are attached to the editor through SetCommand.
                var lstCmdBind = new List<CommandBinding>();
                lstCmdBind.Add(new CommandBinding(ApplicationCommands.Cut, cutCmdExecuted, cutCmdCanExecute));
                lstCmdBind.Add(new CommandBinding(ApplicationCommands.Delete, delCmdExecuted, delCmdCanExecute));

                contChild.SetCommand(lstCmdBind);
            }

            // The editor always passes false to UIElementBehavior.SetEnterCommand, whatever its
            // format.
            UIElementBehavior.SetEnterCommand(txt, false);

            fmt = grid.Columns[rng.Column]?.Tag?.ToString() ?? "";
            
            // A non-empty RowFormat entry replaces the column format for that row. A row index
            // past the end of the list keeps the column format; for example, with 3 entries, row 5
            // uses the column Tag.
            if (RowFormat.Count > rng.Row)
            {
                var rFmt = RowFormat[rng.Row] ?? "";
                if (!string.IsNullOrEmpty(rFmt))
                {
                    fmt = RowFormat[rng.Row];
                }
            }

            if (!string.IsNullOrEmpty(fmt))
            {
                var dctFmt = getColFormat(fmt);

                // Byte is checked before Int, so a format holding both gets only the length limit
                // and the StringBehavior. int.Parse throws if the value is not a number.
                if (dctFmt.ContainsKey("Byte"))
                {
                    txt.MaxLength = int.Parse(dctFmt["Byte"]);
                    Interaction.GetBehaviors(txt).Add(new StringBehavior());
                }
                else if (dctFmt.ContainsKey("Int"))
                {
                    // Example: "Int=5,Dec=2,Min=0,Max=99999" gives IntegerMaxLength 5,
                    // DecimalMaxLength 2, MinValue 0 and MaxValue 99999. Without Dec, Min or Max
                    // those settings stay at the behavior's defaults.
                    var behs = Interaction.GetBehaviors(txt);
                    var beh = new NumericBehavior();
                    beh.IntegerMaxLength = int.Parse(dctFmt["Int"]);
                    if (dctFmt.ContainsKey("Dec"))
                    {
                        beh.DecimalMaxLength = int.Parse(dctFmt["Dec"]);
                    }
                    if (dctFmt.ContainsKey("Min"))
                    {
                        beh.MinValue = decimal.Parse(dctFmt["Min"]);
                    }
                    if (dctFmt.ContainsKey("Max"))
                    {
                        beh.MaxValue = decimal.Parse(dctFmt["Max"]);
                    }

                    behs.Add(beh);
                }
            }

            // This runs last, because it only acts when a NumericBehavior was just added as the
            // last behavior.
            setBindingDecimalFormat(txt);
        }


        /// <summary>
        /// セルエディターのバインディング要素が出力フォーマットがintの場合は
        /// StringFormatN0を指定する（コンバーターのint変換が回らず遷移が起動するため。バインディング元がintの場合）
        /// </summary>
        /// <param name="txt"></param>
        private void setBindingDecimalFormat(TextBox txt)
        {
            var behs = Interaction.GetBehaviors(txt);

            if (behs == null || behs.Count <= 0) return;

            NumericBehavior numericBeh = behs[behs.Count - 1] as NumericBehavior;
            if (numericBeh == null) return;

            var textBinding = txt.GetBindingExpression(TextBox.TextProperty);
            if (textBinding == null) return;
            if (textBinding.ResolvedSourcePropertyName == null) return;

            // The new binding has only a path, so WPF resolves it against the TextBox's
            // DataContext. Only Mode, NotifyOnSourceUpdated and TargetNullValue are copied from
            // the existing binding.
            PropertyInfo propertyInfo = textBinding.ResolvedSource.GetType().GetProperty(textBinding.ResolvedSourcePropertyName);
            var binding = new Binding(textBinding.ResolvedSourcePropertyName);
            binding.Mode = textBinding.ParentBinding.Mode;
            binding.NotifyOnSourceUpdated = textBinding.ParentBinding.NotifyOnSourceUpdated;
            binding.TargetNullValue = textBinding.ParentBinding.TargetNullValue;

            // Int source properties get no StringFormat. Other types use N with the decimal
            // length, so 2 decimals shows 1234.5 as "1,234.50" (separators follow the culture).
            // Zero decimals use N0.
            if (propertyInfo.PropertyType != typeof(int))
            {
                if (numericBeh.DecimalMaxLength > 0)
                {
                    binding.StringFormat = "{0:N" + numericBeh.DecimalMaxLength.ToString() + "}";
                }
                else
                {
                    binding.StringFormat = "{0:N0}";
                }
            }

            // This replaces the editor's existing Text binding.
            txt.SetBinding(TextBox.TextProperty, binding);
        }

        /// <summary>
        /// セルの状態に応じたコントロールの状態を設定する
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="rng"></param>
        /// <param name="cellControl"></param>
        private void setCellSetting(C1.WPF.FlexGrid.C1FlexGrid grid, CellRange rng, FrameworkElement cellControl)
        {
            // Only single data cells whose root element is a Border are changed.
            if (grid == null || !rng.IsSingleCell || !(cellControl is Border)) return;

            if (SearchCols.ContainsKey(rng.Column))
            {
                // 検索対象セル
                var polSearch = new Polygon();
                // The three points make a downward triangle 7 units wide and 4 tall, used as the
                // search marker.
                var ptsSearch = new PointCollection();
                ptsSearch.Add(new Point(0, 0));
                ptsSearch.Add(new Point(7, 0));
                ptsSearch.Add(new Point(3.5, 4));
                polSearch.Name = "polSearch";
                polSearch.Points = new PointCollection(ptsSearch);
                polSearch.Fill = Brushes.Black;
                polSearch.Opacity = 0.3;
                polSearch.Margin = new Thickness(4, 0, 4, 0);
                polSearch.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                Border bdrSearch = new Border();
                bdrSearch.Name = "bdrSearch";
                bdrSearch.Child = polSearch;
                bdrSearch.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                // A Transparent background, unlike no background, lets the whole border area take
                // mouse hits, not just the triangle.
                bdrSearch.Background = Brushes.Transparent;
                // The range is kept in the Tag so the shared mouse handlers know which cell was
                // clicked.
                bdrSearch.Tag = rng;
                bdrSearch.MouseEnter += new MouseEventHandler(bdrSearch_MouseEnter);
                bdrSearch.MouseLeave += new MouseEventHandler(bdrSearch_MouseLeave);
                bdrSearch.MouseDown += new MouseButtonEventHandler(bdrSearch_MouseDown);

                if ((cellControl as Decorator).Child is Grid)
                {
                    var grd = (cellControl as Decorator).Child as Grid;
                    // If the content Grid already ends with a Border, it is taken to be an earlier
                    // marker and only its stored range is refreshed. This stops repeated calls
                    // from adding a second marker.
                    if (grd.Children.Count != 0 && grd.Children[grd.Children.Count - 1] is Border)
                    {
                        ((Border)grd.Children[grd.Children.Count - 1]).Tag = bdrSearch.Tag;
                    }
                    else
                    {
                        // Otherwise the marker goes into a new auto-sized column at the right end
                        // of the existing Grid.
                        grd.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                        bdrSearch.SetValue(Grid.ColumnProperty, grd.ColumnDefinitions.Count - 1);
                        grd.Children.Add(bdrSearch);
                    }
                }
                else if ((cellControl as Decorator).Child is TextBlock)
                {
                    // A plain TextBlock is replaced by a two-column Grid: the text fills the star
                    // column and the marker takes the auto column.
                    var grd = new Grid();
                    grd.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                    grd.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                    TextBlock tbk = new TextBlock();
                    var org = (cellControl as Decorator).Child as TextBlock;
                    // The 4-unit left margin stands in for the border padding, which is set to
                    // zero below.
                    tbk.Margin = new Thickness(4, 0, 0, 0);
                    tbk.HorizontalAlignment = org.HorizontalAlignment;
                    tbk.VerticalAlignment = org.VerticalAlignment;
                    tbk.TextAlignment = org.TextAlignment;
                    var tbkBinding = org.GetBindingExpression(TextBlock.TextProperty);
                    if (tbkBinding != null)
                    {
                        tbk.SetBinding(TextBlock.TextProperty, tbkBinding.ParentBinding);
                        // The original TextBlock's binding expression is passed in, so the numeric
                        // format is built from its resolved source and property.
                        setTextBlockBinding(grid, rng, tbk, tbkBinding);
                    }
                    tbk.SetValue(Grid.ColumnProperty, 0);
                    grd.Children.Add(tbk);
                    bdrSearch.SetValue(Grid.ColumnProperty, 1);
                    grd.Children.Add(bdrSearch);
                    (cellControl as Decorator).Child = grd;
                    ((Border)cellControl).Padding = new Thickness(0);
                }
            }

            // A checkbox in the cell is disabled exactly when IsReadOnly reports the cell as not
            // editable.
            if ((cellControl as Decorator).Child is CheckBox)
            {
                ((cellControl as Decorator).Child as CheckBox).IsEnabled = !IsReadOnly(grid, rng);
            }

            // TextBlockである場合はテキストブロックのプロパティを設定する
            var tbkOrg = ((Border)cellControl).Child as TextBlock;
            // In search columns whose TextBlock was wrapped above, the child is now a Grid, so
            // tbkOrg is null and the call returns at once.
            setTextBlockBinding(grid, rng, tbkOrg);
        }

        /// <summary>
        /// テキストブロックのバインディングを設定する
        /// </summary>
        /// <param name="rng"></param>
        /// <param name="tbk"></param>
        private void setTextBlockBinding(C1.WPF.FlexGrid.C1FlexGrid grid, CellRange rng, TextBlock tbk, System.Windows.Data.BindingExpression tbkBinding = null)
        {
            if (grid == null || !rng.IsSingleCell || tbk == null) return;

            // A null value here means no numeric format was found, and then the binding is left as
            // it is.
            int? intFraction = null;
            
            bool isComma = true;
           
            var col = grid.Columns[rng.Column];
            // The format is chosen the same way as for the editor: column Tag, replaced by a
            // non-empty RowFormat entry for the row.
            string fmt = col?.Tag?.ToString() ?? "";
           
            if (RowFormat.Count > rng.Row)
            {
                var rFmt = RowFormat[rng.Row] ?? "";
                if (!string.IsNullOrEmpty(rFmt))
                {
                    fmt = RowFormat[rng.Row];
                }
            }

            PropertyInfo propertyInfo;

            if (!string.IsNullOrEmpty(fmt))
            {
                var dctFmt = getColFormat(fmt);

                // Int alone gives 0 decimals, and Dec gives its own count.
                if (dctFmt.ContainsKey("Int") || dctFmt.ContainsKey("Dec"))
                {
                    // 自然数が無かった場合は0(小数桁数)を設定
                    if (dctFmt.ContainsKey("Dec"))
                    {
                        intFraction = Int32.Parse(dctFmt["Dec"]);
                    }
                    else
                    {
                        intFraction = 0;
                    }

                    if (dctFmt.ContainsKey("Comma"))
                    {
                        // "Comma=" (empty value) turns off digit grouping, while any non-empty
                        // value keeps it. For example, "Int=7,Dec=1,Comma=" shows 1234.56 as
                        // "1234.6", and without Comma it shows "1,234.6".
                        if (dctFmt["Comma"].Length == 0)
                        {
                            isComma = false;
                        }
                    }
                }
            }

            tbkBinding = tbkBinding ?? tbk.GetBindingExpression(TextBlock.TextProperty);
            // Nothing is changed unless the Text binding has resolved a source property.
            if (tbkBinding == null || tbkBinding.ResolvedSourcePropertyName == null) return;

            propertyInfo = tbkBinding.ResolvedSource.GetType().GetProperty(tbkBinding.ResolvedSourcePropertyName);

            if (intFraction != null)
            {
                var binding = new Binding(tbkBinding.ResolvedSourcePropertyName);
                binding.Mode = tbkBinding.ParentBinding.Mode;
                binding.NotifyOnSourceUpdated = tbkBinding.ParentBinding.NotifyOnSourceUpdated;
                // Every numerically formatted cell is right-aligned, even when its property is
                // int.
                tbk.TextAlignment = System.Windows.TextAlignment.Right;

                // Int properties keep their raw text. Other types get N (grouped) or F (ungrouped)
                // with the chosen decimal count.
                if(propertyInfo.PropertyType !=  typeof(int))
                {
                    if (isComma)
                    {
                        binding.StringFormat = "{0:N" + intFraction.ToString() + "}";
                    }
                    else
                    {
                        binding.StringFormat = "{0:F" + intFraction.ToString() + "}";
                    }
                }

                if (propertyInfo.PropertyType == typeof(string))
                {
                    // String-typed properties also go through StringDecimalConverter, while
                    // StringFormat is applied to the result.
                    binding.Converter = new StringDecimalConverter();
                }
                // This replaces the TextBlock's existing Text binding.
                tbk.SetBinding(TextBlock.TextProperty, binding);
            }
        }
        /// <summary>
        /// フォーマットのパース処理
        /// </summary>
        /// <param name="formatSource"></param>
        /// <returns>
        /// key:項目名称
        /// value:値
        /// </returns>
        private static Dictionary<string, string> getColFormat(string formatSource)
        {
            // All spaces are removed before parsing, so " Int = 5, Dec=2" gives {Int:5, Dec:2} and
            // "Comma=" gives {Comma:""}. Null or empty input gives an empty dictionary.
            string source = (formatSource ?? "").Replace(" ", "");
            if (String.IsNullOrEmpty(source)) return new Dictionary<string, string>();

            // Each comma-separated part must contain '=', or split[1] throws. A repeated key makes
            // ToDictionary throw. Text after a second '=' in a part is dropped.
            return source.Split(',').Select(part => part.Split('=')).ToDictionary(split => split[0], split => split[1]);
        }

        /// <summary>
        /// 切り取りコマンド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cutCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Refusing and handling CanExecute stops Cut from reaching the TextBox, so cutting
            // does nothing in these editors.
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// 切り取りコマンド
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        void cutCmdExecuted(object target, ExecutedRoutedEventArgs e)
        {

        }
        /// <summary>
        /// 削除コマンド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void delCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete is blocked the same way, so the Delete command does not remove text in these
            // editors.
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// 削除コマンド
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        void delCmdExecuted(object target, ExecutedRoutedEventArgs e) 
        { 
        
        }
    }
}
