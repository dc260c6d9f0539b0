/*
 * Wraps an existing C1FlexGrid to add editing and selection behavior: a custom cell factory
 * holding column and read-only callbacks, search popups and dropdowns opened from the keyboard or
 * a double-click, multi-row selection through row headers, and clearing and restoring the
 * selection as focus leaves and returns. The caller builds it with the grid, fills the public
 * properties, then calls Initialize, which copies them into a C1FlexGridCellFactry and attaches
 * every handler. The handlers share lastSelection and the two brushes saved at construction.
 * Grid_LostFocus and Grid_ItemsSourceChanged save the selection and deselect, and grid_GotFocus
 * restores it.
 */
using C1.WPF.FlexGrid;
using AlriDex.Common;
using AlriDex.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Constants = Belnedex.Brarerex.AcLoad.Common.Constant;
using Action = System.Action;
using System.Windows.Shapes;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
	public class C1FlexGridEx
	{
		/// <summary>
		/// Logger keyed to this class; it is used only for the start and end entries in Initialize.
		/// </summary>
		private log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType);

		private C1FlexGrid grid;

		/// <summary>
		/// Saved by the constructor so handlers can go back to the normal colors after the brushes
		/// were bound to RowHeaderSelectedBackground; assigning them as local values replaces that
		/// binding.
		/// </summary>
		private System.Windows.Media.Brush defaultCursorBackground;
		private System.Windows.Media.Brush defaultSelectionBackground;
		/// <summary>
		/// Written only just before the grid is deselected with Select(-1, 0); grid_GotFocus reads
		/// it to put the cursor back.
		/// </summary>
		private CellRange lastSelection;

		#region プロパティ

		public bool IsDispRowNumber { get; set; }

		public bool IsMultiRowSelect { get; set; }

		/// <summary>
		/// Property paths by row-header column index: entry i fills row-header column i in
		/// Grid_ItemsSourceChanged, and entries beyond the number of header columns are ignored.
		/// </summary>
		public List<string> RowHeaderBinding { get; set; } = new List<string>();

		public List<string> RowFormat { get; set; } = new List<string>();

		/// <summary>
		/// Columns listed here skip the IsReadOnlyCell check in Grid_BeginningEdit; the string
		/// values are not read in this class, only passed to the cell factory.
		/// </summary>
		public Dictionary<int, string> KeyCols { get; set; } = new Dictionary<int, string>();

		/// <summary>
		/// Column index to callback, invoked with row, column and the point under the editor's left
		/// edge; reached from Enter, Space or Alt+Down and from a double-click.
		/// </summary>
		public Dictionary<int, System.Action<int, int, Point>> SearchCols { get; set; } = new Dictionary<int, System.Action<int, int, Point>>();

		/// <summary>
		/// Columns excluded only from the key-triggered search; grid_DoubleClick does not consult
		/// this list.
		/// </summary>
		public List<int> EnterNoSearchCols { get; set; } = new List<int>();

		public Func<int, int, bool> IsReadOnlyRow { get; set; }

		public Func<int, int, bool> IsReadOnlyCell { get; set; }

		/// <summary>
		/// When set, setSelectBackground picks RowRange mode on focus loss if it returns true, and
		/// CellRange otherwise.
		/// </summary>
		public Func<bool> IsKeepRowSelection { get; set; }

		/// <summary>
		/// Binding source for the marquee's size: each written value is reduced by twice the offset
		/// and clamped at 0, so a size s stores s minus 2 × offset, or 0 when that is negative.
		/// </summary>
		private class MarqueeSize
		{
			private double width;

			private double height;

			public double Width {
				get {
					return width;
				}
				set {
					// Twice because the marquee's Margin uses the same offset on all four sides,
					// so both the left and right edges (or top and bottom) take it away.
					value -= Constants.GridMarqueeOffset * 2;

					if (value < 0) {
						value = 0;
					}

					width = value;
				}
			}

			public double Height {
				get {
					return height;
				}
				set {
					value -= Constants.GridMarqueeOffset * 2;

					if (value < 0) {
						value = 0;
					}

					height = value;
				}
			}
		}

		#endregion

		#region pbulic

		/// <summary>
		/// Only stores the grid and its current brushes; no handler is attached until Initialize
		/// runs.
		/// </summary>
		public C1FlexGridEx(C1FlexGrid targetGrid)
		{
			grid = targetGrid;
			defaultCursorBackground = grid.CursorBackground;
			defaultSelectionBackground = grid.SelectionBackground;
		}

		#endregion

		#region pbulic

		/// <summary>
		/// Can be called more than once: each call builds a new cell factory and re-attaches
		/// handlers without duplicating them.
		/// </summary>
		public void Initialize()
		{
			logger.Info(LogUtility.GetStartLog());

			#region カラム・行セパレーター・ドラッグ・マージ許可

			// Header columns of both header panels may merge equal cells, cannot be dragged to
			// reorder, and center their header text.
			foreach (Column Column in grid.ColumnHeaders.Columns) {
				RowCol rc = Column;
				rc.AllowMerging = true;
				rc.AllowDragging = false;
				rc.HeaderHorizontalAlignment = HorizontalAlignment.Center;
			}

			foreach (Column Column in grid.RowHeaders.Columns) {
				RowCol rc = Column;
				rc.AllowMerging = true;
				rc.AllowDragging = false;
				rc.HeaderHorizontalAlignment = HorizontalAlignment.Center;
			}

			GridPanel panel = grid.TopLeftCells;
			int topleftColumnIndex = 0;
			for (int i = 0; i < panel.Rows.Count; i++) {
				((RowCol)grid.ColumnHeaders.Rows[i]).AllowMerging = true;	//TopLeftCellsの縦にマージ許可

				//TopLeftCellsが空だと列の左端がおかしくなるので空白文字を突っ込む
				if (string.IsNullOrEmpty((panel[i, topleftColumnIndex] ?? "").ToString())) {
					panel[i, topleftColumnIndex] = " ";
				}
			}
			((RowCol)panel.Columns[topleftColumnIndex]).AllowMerging = true;	//TopLeftCellsの横にマージ許可

			#endregion

			#region 行高

			// Default row height in device-independent units.
			grid.Rows.DefaultSize = 30;

			#endregion

			#region Marquee

			// The margin insets the rectangle by the offset on every side, and the TwoWay bindings
			// push sizes written to the rectangle through MarqueeSize's setter so the rectangle
			// shrinks to match. Height and Width each get their own MarqueeSize instance.
			Rectangle marquee = grid.Marquee;
			marquee.StrokeThickness = 1;
			marquee.UseLayoutRounding = true;
			marquee.Margin = new Thickness(Constants.GridMarqueeOffset);
			Binding binding;
			binding = new Binding("Height");
			binding.Mode = BindingMode.TwoWay;
			binding.Source = new MarqueeSize();
			marquee.SetBinding(Rectangle.HeightProperty, binding);
			binding = new Binding("Width");
			binding.Mode = BindingMode.TwoWay;
			binding.Source = new MarqueeSize();
			marquee.SetBinding(Rectangle.WidthProperty, binding);

			#endregion

			// The lists and dictionaries are handed over by reference, so later changes to their
			// contents reach the factory. The delegates and the flag are copied as they are now,
			// so reassigning a property afterwards has no effect until Initialize runs again.
			C1FlexGridCellFactry cellfactry = new C1FlexGridCellFactry();
			cellfactry.TargetGrid = grid;
			cellfactry.KeyCols = this.KeyCols;
			cellfactry.SearchCols = this.SearchCols;
			cellfactry.EnterNoSearchCols = this.EnterNoSearchCols;
			cellfactry.IsReadOnlyRow = this.IsReadOnlyRow;
			cellfactry.IsReadOnlyCell = this.IsReadOnlyCell;
			cellfactry.IsDispRowNumber = this.IsDispRowNumber;
			cellfactry.RowHeaderBinding = this.RowHeaderBinding;
			cellfactry.RowFormat = this.RowFormat;
			grid.CellFactory = cellfactry;

			#region イベント再登録

			// Removing with a new delegate of the same method and target detaches an earlier
			// subscription, so repeated calls leave exactly one of each handler.
			grid.BeginningEdit -= new System.EventHandler<CellEditEventArgs>(Grid_BeginningEdit);
			grid.CellEditEnded -= new System.EventHandler<CellEditEventArgs>(Grid_CellEditEnded);
			grid.PreviewKeyDown -= new KeyEventHandler(Grid_PreviewKeyDown);
			grid.MouseLeftButtonDown -= new MouseButtonEventHandler(Grid_MouseLeftButtonDown);
			grid.PreviewMouseRightButtonDown -= new MouseButtonEventHandler(Grid_PreviewMouseRightButtonDown);
			grid.PreviewKeyUp -= new KeyEventHandler(Grid_PreviewKeyUp);
			grid.DoubleClick -= new MouseButtonEventHandler(grid_DoubleClick);
			grid.GotFocus -= new RoutedEventHandler(grid_GotFocus);
			grid.ItemsSourceChanged -= new System.EventHandler(Grid_ItemsSourceChanged);
			grid.LostFocus -= new RoutedEventHandler(Grid_LostFocus);
			grid.PrepareCellForEdit -= new System.EventHandler<CellEditEventArgs>(Grid_PrepareCellForEdit);
			grid.CellEditEnding -= new System.EventHandler<CellEditEventArgs>(Grid_CellEditEnding);
			grid.SelectionChanged -= new System.EventHandler<CellRangeEventArgs>(Grid_SelectionChanged);

			grid.BeginningEdit += new System.EventHandler<CellEditEventArgs>(Grid_BeginningEdit);
			grid.CellEditEnded += new System.EventHandler<CellEditEventArgs>(Grid_CellEditEnded);
			grid.PreviewKeyDown += new KeyEventHandler(Grid_PreviewKeyDown);
			grid.MouseLeftButtonDown += new MouseButtonEventHandler(Grid_MouseLeftButtonDown);
			grid.PreviewMouseRightButtonDown += new MouseButtonEventHandler(Grid_PreviewMouseRightButtonDown);
			grid.PreviewKeyUp += new KeyEventHandler(Grid_PreviewKeyUp);
			grid.DoubleClick += new MouseButtonEventHandler(grid_DoubleClick);
			grid.GotFocus += new RoutedEventHandler(grid_GotFocus);
			grid.ItemsSourceChanged += new System.EventHandler(Grid_ItemsSourceChanged);
			grid.LostFocus += new RoutedEventHandler(Grid_LostFocus);
			grid.PrepareCellForEdit += new System.EventHandler<CellEditEventArgs>(Grid_PrepareCellForEdit);
			grid.CellEditEnding += new System.EventHandler<CellEditEventArgs>(Grid_CellEditEnding);
			grid.SelectionChanged += new System.EventHandler<CellRangeEventArgs>(Grid_SelectionChanged);

			#endregion

			logger.Info(LogUtility.GetEndLog());
		}
		#endregion

		#region Grid

		#region プレビューキーダウン

		/// <summary>
		/// Static and driven only by sender, so it needs the grid's CellFactory to be a
		/// C1FlexGridCellFactry. It acts on Alt+Down, Enter or Space when the grid itself holds
		/// focus and the selected cell is not read-only. It then either runs the column's search
		/// callback or opens the column's dropdown.
		/// </summary>
		public static void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			C1FlexGrid targetGrid = sender as C1FlexGrid;
			if (e == null || ! targetGrid.IsFocused) return;	//グリッドが表示されていない場合はキー操作を行わない

			//コンボボックスを開く操作ならば、操作
			if (e.Key == Key.System && e.SystemKey == Key.Down && e.KeyboardDevice.Modifiers == ModifierKeys.Alt || e.Key == Key.Return || e.Key == Key.Space) { }
			else return;

			// Only the selection's top-left cell is considered.
			CellRange cell = targetGrid.Selection;
			C1FlexGridCellFactry cellfactry = targetGrid.CellFactory as C1FlexGridCellFactry;
			if (cellfactry == null) return;
			if (cellfactry.IsReadOnly(targetGrid, new CellRange(cell.Row, cell.Column))) return;

			//検索欄ウィンドウ表示
			if (cellfactry.SearchCols.ContainsKey(cell.Column) && cellfactry.EnterNoSearchCols.IndexOf(cell.Column) == -1) {
				// Editing starts only so the editor exists and its position can place the popup.
				// The edit is then finished before the callback runs, so the callback sees no
				// pending edit.
				targetGrid.StartEditing(false);
				Point point = WPFUtility.GetLeftUnderPoint(targetGrid.ActiveEditor);
				if ((targetGrid.CollectionView as IEditableCollectionView).IsEditingItem) targetGrid.FinishEditing();
				cellfactry.SearchCols[cell.Column](cell.Row, cell.Column, point);
				e.Handled = true;
			}

			//コンボボックス表示
			else if (((targetGrid.Columns[cell.Column].ValueConverter as ColumnValueConverter) != null) && ((targetGrid.Columns[cell.Column].ValueConverter as ColumnValueConverter).Values != null)) {
				//ドロップダウン開いている状態ならば、ドロップダウンを閉じたい意思が働いていると思われるので何もしない
				C1FlexComboBox combo = (((targetGrid.ActiveEditor as Border)?.Child) as C1FlexComboBox);
				if (combo != null && combo.IsDroppedDown) return;

				// After editing starts, the editor is a Border wrapping the combo box, so the
				// combo is looked up again before it is opened.
				targetGrid.StartEditing(true);
				combo = (((targetGrid.ActiveEditor as Border)?.Child) as C1FlexComboBox);
				combo.IsDroppedDown = true;
				e.Handled = true;
			}
		}

		#region プレビューキーアップ

		/// <summary>
		/// Releasing Enter on a combo-box column whose dropdown is open is marked handled, so the
		/// grid does not act on that key release.
		/// </summary>
		private void Grid_PreviewKeyUp(object sender, KeyEventArgs e)
		{
			//コンボボックスを開く操作ならば、操作
			if (e.Key == Key.Return) {
				if (((grid.Columns[grid.Selection.Column].ValueConverter as ColumnValueConverter) != null) && ((grid.Columns[grid.Selection.Column].ValueConverter as ColumnValueConverter).Values != null)) {
					//①　EnterキーでドロップダウンをOpenにする
					C1FlexComboBox combo = ((grid.ActiveEditor as Border)?.Child as C1FlexComboBox);
					if (combo != null && combo.IsDroppedDown) {
						e.Handled = true;
					}
				}
			}
		}
		#endregion

		#endregion

		#region マウスイベント

		/// <summary>左ボタンダウン</summary>
		private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			#region 行の複数選択
			// With multi-row selection off, clicks are left to the grid's default handling.
			if (!IsMultiRowSelect) return;
			HitTestInfo hitTestInfo = grid.HitTest(e);
			if (hitTestInfo == null) return;
			// A row-header click switches to ListBox mode. With at most one row selected, it
			// selects the clicked row across all columns. It then binds both selection brushes to
			// the grid's own RowHeaderSelectedBackground.
			if (hitTestInfo.CellType == CellType.RowHeader) {	//行ヘッダは行の選択扱いとする
				grid.SelectionMode = C1.WPF.FlexGrid.SelectionMode.ListBox;
				if (grid.Rows.Selected.Count <= 1) {	//選択行が1行以下ならばクリックした行を選択する
					grid.Rows[hitTestInfo.Row].Selected = true;
					grid.Select(hitTestInfo.Row, 0, hitTestInfo.Row, grid.Columns.Count - 1, false);
				}
				Binding b = new Binding("RowHeaderSelectedBackground");
				b.RelativeSource = new System.Windows.Data.RelativeSource(System.Windows.Data.RelativeSourceMode.Self);
				this.grid.SetBinding(C1FlexGrid.CursorBackgroundProperty, b);
				this.grid.SetBinding(C1FlexGrid.SelectionBackgroundProperty, b);
			} else {
				// A click on anything other than a row header returns to CellRange mode. If the
				// grid was in ListBox mode, the cursor moves to the clicked cell.
				bool oldIsMultiRowSelect = grid.SelectionMode == C1.WPF.FlexGrid.SelectionMode.ListBox;
				grid.SelectionMode = C1.WPF.FlexGrid.SelectionMode.CellRange;
				if (oldIsMultiRowSelect) {
					grid.Select(hitTestInfo.Row, hitTestInfo.Column, false);	//全選択で選ばれてるので、クリックされた場所にフォーカス移動する
				}
				grid.CursorBackground = defaultCursorBackground;		//行の複数選択のために行ヘッダの色で操作していたので、通常通りの色に修正する
				grid.SelectionBackground = defaultSelectionBackground;	//行の複数選択のために行ヘッダの色で操作していたので、通常通りの色に修正する
			}
			#endregion
		}


		#region 右ボタンダウン
		/// <summary>右ボタンダウン</summary>
		private void Grid_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			// A right-click on a row header selects that whole row and focuses the grid. If the
			// selection already spans every column and contains the clicked row, it is kept, so
			// several selected rows survive the right-click.
			HitTestInfo hitTestInfo = grid.HitTest(e);
			if (hitTestInfo == null) return;
			if (hitTestInfo.CellType != CellType.RowHeader) return;

			if (grid.Selection.ColumnSpan >= grid.Columns.Count) {	//全選択中
				if (grid.Selection.TopRow <= hitTestInfo.Row && hitTestInfo.Row <= grid.Selection.BottomRow) return;	//クリックした行が選択範囲内ならば何もしない
			}
			grid.Select(hitTestInfo.Row, 0, hitTestInfo.Row, grid.Columns.Count - 1, true);
			grid.Focus();
		}
		#endregion
		#endregion

		#region Cell編集

		/// <summary>開始時イベント</summary>
		private void Grid_BeginningEdit(object sender, CellEditEventArgs e)
		{
			// The edited cell is selected first, whatever the outcome. KeyCols columns are always
			// editable here, and when IsReadOnlyCell is null nothing is cancelled.
			grid.Select(e.Row, e.Column);
			if (KeyCols.ContainsKey(e.Column)) {
				return;
			}
			if (IsReadOnlyCell == null) {
				return;
			}
			if (IsReadOnlyCell(e.Row, e.Column) == true) {
				e.Cancel = true;
			}
		}

		/// <summary>終了時イベント</summary>
		private void Grid_CellEditEnded(object sender, CellEditEventArgs e)
		{
			//編集終了時に1行分の表示しかしてなかったので、１行分から列数分全部再表示するための処理
			grid.Invalidate(new CellRange(e.Row, 0, e.Row, grid.Columns.Count - 1));
		}

		#endregion

		#region マウスダブルクリック

		/// <summary>マウスダブルクリック</summary>
		private void grid_DoubleClick(object sender, MouseButtonEventArgs e)
		{
			// ダブルクリックしたセルの位置情報を取得
			HitTestInfo hitTestInfo = grid.HitTest(e);
			// Only data cells in a search column react. A read-only cell is ignored, and an editor
			// is started at the clicked cell only if none is active, to get the popup point.
			if (hitTestInfo.CellType == CellType.Cell && SearchCols.ContainsKey(hitTestInfo.Column)) {
				C1FlexGridCellFactry cellfactry = grid.CellFactory as C1FlexGridCellFactry;
				if (cellfactry == null) return;
				if (cellfactry.IsReadOnly(grid, new CellRange(hitTestInfo.Row, hitTestInfo.Column))) return;
				if (grid.ActiveEditor == null) grid.StartEditing(true, hitTestInfo.CellRange.Row, hitTestInfo.CellRange.Column);
				Point point = WPFUtility.GetLeftUnderPoint(grid.ActiveEditor);
				if ((grid.CollectionView as IEditableCollectionView).IsEditingItem) grid.FinishEditing();
				SearchCols[hitTestInfo.Column](hitTestInfo.Row, hitTestInfo.Column, point);
			}
		}
		#endregion

		#region Grid取得フォーカス

		/// <summary>取得フォーカス</summary>
		private void grid_GotFocus(object sender, RoutedEventArgs e)
		{
			// When the grid is focused with no selection, it selects the saved cell, or (0, 0) if
			// the saved row is -1. If that column is hidden, the cursor moves to the first visible
			// column.
			if (grid == null) return;
			if (grid.IsFocused) {
				if (grid.Selection.Row == -1) {	//前回フォーカスしてなかった場合
					if (lastSelection.Row == -1) {	//前回フォーカスしてなかった場合
						grid.Select(0, 0);
					} else {	//前回フォーカスした場合
						grid.Select(lastSelection.Row, lastSelection.Column);
					}

					if (grid.Columns[grid.Selection.Column].IsVisible == false) {
						Column col = grid.Columns.First(x => x.IsVisible == true);
						if (col != null) {
							grid.Select(grid.Selection.Row, col.Index);
						}
					}
				}
			}
			// Grid_LostFocus sets the thickness to 0, so a zero value here means focus is coming
			// back after leaving, and the IME is switched off in that case.
			if (grid.Marquee.StrokeThickness == 0 && InputMethod.Current.ImeState == InputMethodState.On) InputMethod.Current.ImeState = InputMethodState.Off;

			// In ListBox mode the row-header brushes set by the click handler are left in place;
			// otherwise the mode and brushes are refreshed for the focused state.
			if (grid.SelectionMode != C1.WPF.FlexGrid.SelectionMode.ListBox) {
				setSelectBackground(true);
			}
			grid.Marquee.StrokeThickness = 1;
		}

		#endregion

		#region Grid操作

		private void Grid_ItemsSourceChanged(object sender, EventArgs e)
		{
			// Ignored when there is no data. When unfocused and not in RowRange mode, it saves the
			// selection and deselects. It then fills the row-header cells from RowHeaderBinding.
			// For example, with two paths and one header column, only the first path is used, and
			// values that are not strings become null through the as cast.
			if ((grid == null) || (grid.ItemsSource == null)) return;
			setSelectBackground(grid.IsFocused);
			if ((grid.SelectionMode != C1.WPF.FlexGrid.SelectionMode.RowRange) && !grid.IsFocused) {
				lastSelection = grid.Selection;
				grid.Select(-1, 0);	//一旦未選択にしてからでないと、列が操作できないので。。。。
			}
			if ((RowHeaderBinding?.Count ?? 0) > 0) {
				for (int col = 0; col < grid.RowHeaders.Columns.Count; col++) {
					if (RowHeaderBinding.Count <= col) {
						break;
					}
					for (int row = 0; row < grid.RowHeaders.Rows.Count; row++) {
						grid.RowHeaders[row, col] = grid.Rows[row].DataItem.GetHierarchicalPropertyValue(RowHeaderBinding[col]) as string;
					}
					grid.RowHeaders.Columns[col].AllowMerging = true;
				}
			}
		}

		#endregion

		#region Grid_LostFocus

		/// <summary>フォーカス外れた場合</summary>
		private void Grid_LostFocus(object sender, RoutedEventArgs e)
		{
			if (grid == null) return;
			// Nothing changes while an item is being edited. Otherwise the brushes switch to the
			// unfocused state, the selection is saved and cleared unless in RowRange mode, and the
			// marquee is hidden.
			IEditableCollectionView edit = grid.CollectionView as IEditableCollectionView;    //編集していない場合にnullになる
			if (edit == null) return;
			if (edit.IsEditingItem == false) {	//編集中でない場合
				setSelectBackground(false);
				if (grid.SelectionMode != C1.WPF.FlexGrid.SelectionMode.RowRange) {
					lastSelection = grid.Selection;
					grid.Select(-1, 0);	//他のコントロールに移動した場合未選択にしてフォーカスをアピールしないようにする。
				}
				grid.Marquee.StrokeThickness = 0;
			}
		}

		#endregion

		#region Grid_PrepareCellForEdit

		/// <summary>Enter移動を対応</summary>
		private void Grid_PrepareCellForEdit(object sender, CellEditEventArgs e)
		{
			//KeyAction.MoveDownでは編集時にEnterで選択位置が移動しないので対策
			if (e.Editor == null) return;
			// Editor_PreviewKeyDown is attached when Enter is set to move down, or when the edited
			// cell is the bottom-right cell. Editor_GotFocus is attached every time and removes
			// itself on its first call.
			if (grid.KeyActionEnter == KeyAction.MoveDown) {
				e.Editor.PreviewKeyDown += new KeyEventHandler(Editor_PreviewKeyDown);
			} else if ((e.Column == (grid.Columns.Count - 1)) && (e.Row == (grid.Rows.Count - 1))) {	//最終行Enterが効かないので、特例対応。
				e.Editor.PreviewKeyDown += new KeyEventHandler(Editor_PreviewKeyDown);
			}
			e.Editor.GotFocus += new RoutedEventHandler(Editor_GotFocus);

			UIElement targetEditor = e.Editor;
			while (targetEditor != null) {
				if (targetEditor.GetType() == typeof(TextBox) || targetEditor.GetType() == typeof(C1FlexComboBox)) {
					break;
				}
				targetEditor = (targetEditor as Decorator)?.Child;
			}
		}

		/// <summary>エディタ取得フォーカス</summary>
		private void Editor_GotFocus(object sender, RoutedEventArgs e)
		{
			UIElement targetEditor = sender as UIElement;
			if (targetEditor == null) return;
			while (targetEditor != null) {
				if (targetEditor.GetType() == typeof(TextBox) || targetEditor.GetType() == typeof(C1FlexComboBox)) {
					break;
				}
				targetEditor = (targetEditor as Decorator)?.Child;
			}
			(sender as UIElement).GotFocus -= Editor_GotFocus;
		}
		#endregion

		#region Grid_CellEditEnding

		/// <summary>終了時イベント</summary>
		private void Grid_CellEditEnding(object sender, CellEditEventArgs e)
		{
			if (e.Editor == null) return;

			// A new delegate of the same method and target removes the one attached in
			// Grid_PrepareCellForEdit; removing when none was attached does nothing.
			e.Editor.PreviewKeyDown -= new KeyEventHandler(Editor_PreviewKeyDown);
			UIElement targetEditor = e.Editor;
			while (targetEditor != null) {
				if (targetEditor.GetType() == typeof(TextBox) || targetEditor.GetType() == typeof(C1FlexComboBox)) {
					break;
				}
				targetEditor = (targetEditor as Decorator)?.Child;
			}
		}
		#endregion

		/// <summary>カレンダーCellへEnter</summary>
		private void Editor_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Enter inside an attached editor ends the edit.
			if (e.Key == Key.Return) grid.FinishEditing(false);
		}

		#region Grid_SelectionChanged

		/// <summary>選択状態変更(セル部分)</summary>
		private void Grid_SelectionChanged(object sender, CellRangeEventArgs e)
		{
			// Acts only while the grid has focus. In ListBox mode it first widens the selection to
			// all columns when it covers fewer than the visible ones. It then counts visible,
			// non-null cells that parse as decimal and stops at two. For example, cells "1", "x",
			// "2.5" reach a count of 2 at the third cell and return.
			if (grid == null) return;
			if (!grid.IsFocused) return;

			#region 複数選択した場合の計算許可処理

			int selectionCount = 0;
			if (grid.SelectionMode == C1.WPF.FlexGrid.SelectionMode.ListBox) {	//複数行選択
				#region 末尾カラムまで選択済みか確認し、未選択な場合は選択
				// The span is compared with the visible column count, but the widened selection
				// runs to the last column, hidden ones included.
				if (grid.Selection.ColumnSpan < grid.Columns.ToList().FindAll(x => x.Visible).Count) {
					grid.Select(
						grid.Selection.Row,
						0,
						grid.Selection.Row2,
						grid.Columns.Count - 1,
						false);
				}
				#endregion
				#region 選択セルに計算が作用するかを確認
				foreach (Row row in grid.Rows.Selected) {
					foreach (Column col in grid.Columns) {
						if (grid[row.Index, col.Index] != null && grid.Columns[col.Index].Visible && grid.Rows[row.Index].Visible) {
							decimal dummy;
							if (decimal.TryParse(grid[row.Index, col.Index].ToString(), out dummy)) {
								selectionCount++;
							}
							if (selectionCount >= 2) { //2件目を探したので処理打ち切り
								break;
							}
						}
					}
					if (selectionCount >= 2) { //2件目を探したので処理打ち切り
						return;
					}
				}
				#endregion
			} else {
				foreach (CellRange selectCell in grid.Selection.Cells.ToList()) {
					if (grid[selectCell.Row, selectCell.Column] != null && grid.Columns[selectCell.Column].Visible && grid.Rows[selectCell.Row].Visible) {
						decimal dummy;
						if (decimal.TryParse(grid[selectCell.Row, selectCell.Column].ToString(), out dummy)) {
							selectionCount++;
						}
						if (selectionCount >= 2) { //2件目を探したので処理打ち切り
							break;
						}
					}
				}
				if (selectionCount >= 2) { //2件目を探したので処理打ち切り
					return;
				}
			}
			#endregion
		}


		#endregion


		/// <summary>
		/// When IsKeepRowSelection is set, this also chooses the mode: RowRange when unfocused and
		/// the callback returns true, CellRange otherwise, so a focused grid always lands in
		/// CellRange. The brushes are bound to RowHeaderSelectedBackground only in the unfocused
		/// RowRange case, so a kept row selection stays visible; every other case gets the saved
		/// default brushes.
		/// </summary>
		private void setSelectBackground(bool isFocused)
		{
			if (grid == null) return;
			#region 行の複数選択をキープしたまま保持するための対応コード
			if (IsKeepRowSelection != null) {
				if (!isFocused && IsKeepRowSelection()) {
					grid.SelectionMode = C1.WPF.FlexGrid.SelectionMode.RowRange;
				} else {
					//行指定以外でフォーカスされた場合に行指定を解除.... おそらくそういう要望だと思うので。
					grid.SelectionMode = C1.WPF.FlexGrid.SelectionMode.CellRange;
				}
			}
			if (!isFocused && grid.SelectionMode == C1.WPF.FlexGrid.SelectionMode.RowRange) {
				Binding b = new Binding("RowHeaderSelectedBackground");
				b.RelativeSource = new System.Windows.Data.RelativeSource(System.Windows.Data.RelativeSourceMode.Self);
				grid.SetBinding(C1FlexGrid.CursorBackgroundProperty, b);
				grid.SetBinding(C1FlexGrid.SelectionBackgroundProperty, b);
			} else {
				grid.CursorBackground = defaultCursorBackground;
				grid.SelectionBackground = defaultSelectionBackground;
			}
			#endregion
		}
		#endregion
	}
}
