/*
 * Implements a WPF user control that edits room calculation conditions in six C1FlexGrid tables.
 * The constructor runs Init, which builds each grid's column and row headers, wraps the grid in
 * C1FlexGridEx with read-only rules that depend on the row's view model, and attaches converters
 * that turn enum integers into display names. Callers hand over a CalcConditionSettingViewModel
 * with SetDataContext and read it back with GetBindData. The first time the control becomes
 * visible, setCalcCondition passes the grid's view model and the wizard model's RoomDefault to
 * ReflectionUtility and redraws the grids, guarded by hasPanelShown so this happens once.
 */
using C1.WPF.FlexGrid;
using AlriDex.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    /// <summary>
    /// 室条件設定ダイアログに表示する、室条件設定のビューです。
    /// </summary>
    public partial class CalcConditionSetting : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// ロガー
        /// </summary>
        private log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType);

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public CalcConditionSetting()
        {
            logger.Info(LogUtility.GetStartLog(""));

            // Must run before Init, because Init reaches the named grids that InitializeComponent
            // creates from the XAML.
            InitializeComponent();

            // 初期化
            Init();

            // The flag starts false so that the first visible event lets setCalcCondition run.
            this.hasPanelShown = false;
            // Removing the handler before adding it keeps a single subscription, so
            // setCalcCondition is not called twice per change.
            this.IsVisibleChanged -= calcConditionSetting_IsVisibleChanged;
            this.IsVisibleChanged += calcConditionSetting_IsVisibleChanged;

            logger.Info(LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// 初期化処理です。
        /// </summary>
        public void Init()
        {
            //VsiualStudioのデザインモードならここで終わり
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                // In the designer the header setup and converters are skipped, so the grids show
                // only what the XAML declares.
                return;
            }

            logger.Info(LogUtility.GetStartLog(""));

            // ヘッダの初期化(1)
            makeHeaderCeilingTemp();
            // ヘッダの初期化(2)
            makeHeaderSHLoad();
            // ヘッダの初期化(3)
            makeHeaderDirectionCoef();
            // ヘッダの初期化(4)
            makeHeaderBlind();
            // ヘッダの初期化5
            makeHeaderWinterInnerHeat();
            // ヘッダの初期化(6)
            makeHeaderLoadValueMinus();

            // コンボの初期値
            setCmbBoxDataFix();

            logger.Info(LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// コントロールにデータをセットする。
        /// </summary>
        public void SetDataContext(ViewModel.CalcConditionSettingViewModel bindData)
        {
            // The grid rows take their data items from a list, so the single view model becomes a
            // one-row table.
            var list = new List<ViewModel.CalcConditionSettingViewModel>();
            list.Add(bindData);
            this.grdCalcCondition.DataContext = list;
        }

        /// <summary>
        /// コントロールから画面データを取得する
        /// </summary>
        public ViewModel.CalcConditionSettingViewModel GetBindData()
        {
            // If SetDataContext has not been called, or the DataContext is not that list type, the
            // as-cast gives null and FirstOrDefault throws ArgumentNullException.
            return (this.grdCalcCondition.DataContext as List<ViewModel.CalcConditionSettingViewModel>).FirstOrDefault();
        }


        /// <summary>
        /// 天井高さによる温度差補正条件のヘッダの初期化
        /// </summary>
        private void makeHeaderCeilingTemp()
        {
            var grid = this.c1grdCeilingTemp;
            //1行目：補正条件・補正係数
            var gpCol = grid.ColumnHeaders;
            int ri = 0;
            int co = 0;
            gpCol.Rows[ri].Height = gpCol.Rows[ri].ActualHeight * 1.5; //ヘッダーサイズを大きくする
            // Columns are filled from left to right with co++, so index 0 is the condition and
            // index 1 the coefficient, matching CeilingTempColItem.
            gpCol[ri, co++] = SfRConst.グリッド_タイトル_補正条件;
            gpCol[ri, co++] = SfRConst.グリッド_タイトル_補正係数Kc;

            //行ヘッダ：ラベル用（行数のみ使用）
            var gpRow = grid.RowHeaders;
            // The row header is rebuilt as one column 91 wide; its cells are not set here, only
            // one header cell per data row is needed.
            gpRow.Columns.Clear();
            gpRow.Columns.Add(new Column());
            gpRow.Columns[0].Width = new GridLength(91);
            gpRow.Columns[0].HorizontalAlignment = System.Windows.HorizontalAlignment.Center;   // これをしないと横にはみ出して表示される。

            var c1Grid = new C1FlexGridEx(grid);
            // 読み取り専用制御
            c1Grid.IsReadOnlyCell = (row, col) =>
            {
                var bindView = grid.Rows[row].DataItem as ViewModel.CalcConditionSettingViewModel;
                // Only the coefficient column depends on the row: it is editable when the
                // condition is 直接入力する and read-only for every other condition; all other columns
                // stay editable.
                if (col == (int)CeilingTempColItem.係数)
                {
                    if (bindView.CeilingTempCorrectionCondition == Belnedex.Brarerex.AcLoad6.Model.CeilingTempCorrectionConditionType.直接入力する)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            };
            c1Grid.Initialize();
        }

        /// <summary>
        /// 空調機（冷熱源事項）のヘッダの初期化
        /// </summary>
        private void makeHeaderSHLoad()
        {
            var grid = this.c1grdSHLoad;
            var gpCol = grid.ColumnHeaders;
            // A second header row is added so the table has a two-level header: load type above,
            // coefficient below.
            gpCol.Rows.Add(new C1.WPF.FlexGrid.Row());
            //1行目：冷房負荷・暖房負荷
            int row = 0;
            int col = 0;
            gpCol.Rows[row].Height = gpCol.Rows[row].ActualHeight;
            // The same title goes into three adjacent cells, so the first row reads cooling over
            // columns 0 to 2 and heating over columns 3 and 4.
            gpCol[row, col++] = SfRConst.グリッド_タイトル_冷房負荷;
            gpCol[row, col++] = SfRConst.グリッド_タイトル_冷房負荷;
            gpCol[row, col++] = SfRConst.グリッド_タイトル_冷房負荷;
            gpCol[row, col++] = SfRConst.グリッド_タイトル_暖房負荷;
            gpCol[row, col++] = SfRConst.グリッド_タイトル_暖房負荷;

            //2行目：各係数
            row = 1;
            col = 0;
            // The second row holds one coefficient title per column, and the margin and
            // intermittent-operation titles appear once under cooling and once under heating.
            gpCol.Rows[row].Height = gpCol.Rows[row].ActualHeight * 1.5; //ヘッダーサイズを大きくする
            gpCol[row, col++] = SfRConst.グリッド_タイトル_余裕係数;
            gpCol[row, col++] = SfRConst.グリッド_タイトル_間欠運転係数;
            gpCol[row, col++] = SfRConst.グリッド_タイトル_送風機負荷係数;
            gpCol[row, col++] = SfRConst.グリッド_タイトル_余裕係数;
            gpCol[row, col++] = SfRConst.グリッド_タイトル_間欠運転係数;

            //行ヘッダ：ラベル用（行数のみ使用）
            var gpRow = grid.RowHeaders;
            gpRow.Columns.Clear();
            gpRow.Columns.Add(new Column());
            gpRow.Columns[0].Width = new GridLength(91);
            gpRow.Columns[0].HorizontalAlignment = System.Windows.HorizontalAlignment.Center; //これをしないと横にはみ出して表示される。

            var c1Grid = new C1FlexGridEx(grid);
            c1Grid.Initialize();
        }

        /// <summary>
        /// 方位による温度差補正条件のヘッダの初期化
        /// </summary>
        private void makeHeaderDirectionCoef()
        {
            var grid = this.c1grdDirectionCoef;
            var gpCol = grid.ColumnHeaders;

            //1行目：方位名
            int rowCol = 0;
            int col = 0;
            // Enum.GetValues returns the direction values in ascending numeric order, so header
            // columns follow that order and the grid needs at least as many columns as
            // DirectionTypes has values.
            foreach (Belnedex.CommonEntity.Building.DirectionTypes type in Enum.GetValues(typeof(Belnedex.CommonEntity.Building.DirectionTypes)))
            {
                gpCol[rowCol, col++] = Common.Constant.DirectionTypeName(type);
            }
            gpCol.Rows[rowCol].Height = gpCol.Rows[rowCol].ActualHeight;

            //行ヘッダ：ラベル用（行数のみ使用）
            var gpRow = grid.RowHeaders;
            gpRow.Columns.Clear();
            gpRow.Columns.Add(new Column());
            gpRow.Columns[0].Width = new GridLength(91);
            gpRow.Columns[0].HorizontalAlignment = System.Windows.HorizontalAlignment.Center; //これをしないと横にはみ出して表示される。

            var c1Grid = new C1FlexGridEx(grid);
            c1Grid.Initialize();
        }

        /// <summary>
        /// ブラインドの日射熱取得量の条件指定のヘッダの初期化
        /// </summary>
        private void makeHeaderBlind()
        {
            C1FlexGrid grid = this.c1grdBlind;
            // 1行目
            GridPanel gpCol = grid.ColumnHeaders;
            int ri = 0;
            int co = 0;

            // 1列目
            gpCol.Rows[ri].Height = gpCol.Rows[ri].ActualHeight * 2; //ヘッダーサイズを大きくする
            // The first two column titles share a suffix with different time prefixes; column
            // order is At9, At9以外, 日射熱取得量, as in BlindColItem.
            gpCol[ri, co++] = "9時" + SfRConst.グリッド_タイトル_の開閉条件;

            // 2列目
            gpCol[ri, co++] = "12時、14時、16時" + SfRConst.グリッド_タイトル_の開閉条件;

            // 3列目
            gpCol[ri, co++] = SfRConst.グリッド_タイトル_開いている上限の日射熱取得量;

            // 行ヘッダ：ラベル用（行数のみ使用）
            GridPanel gpRow = grid.RowHeaders;
            gpRow.Columns.Clear();
            gpRow.Columns.Add(new Column());
            gpRow.Columns[0].Width = new GridLength(91);
            //これをしないと横にはみ出して表示される。
            gpRow.Columns[0].HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

            var c1Grid = new C1FlexGridEx(grid);

            // セルを変化させるプロパティの追加
            c1Grid.RowHeaderBinding.Add("Hedder");

            // 読み取り専用制御
            c1Grid.IsReadOnlyCell = (row, col) =>
            {
                var bindView = grid.Rows[row].DataItem as ViewModel.CalcConditionSettingViewModel;
                // The solar-gain column is editable when either open/close condition is 閉じる; for
                // example, 閉じる at 9 and any other value for the other times still makes it
                // editable, and only when neither is 閉じる does it become read-only.
                if (col == (int)BlindColItem.日射熱取得量)
                {
                    if (bindView.BlindAt9OpenCloseType == Belnedex.Brarerex.AcLoad6.Model.BlindOpenType.閉じる ||
                        bindView.BlindOtherAt9OpenCloseType == Belnedex.Brarerex.AcLoad6.Model.BlindOpenType.閉じる)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            };

            c1Grid.Initialize();
        }

        /// <summary>
        /// 冬期外気取入量負荷計算有無 の初期化
        /// </summary>
        private void makeHeaderWinterInnerHeat()
        {
            C1FlexGrid grid = this.c1grdWinterInnerHeat;
            GridPanel gpCol = grid.ColumnHeaders;
            // A second header row is added; row 0 repeats the other-internal-heat title over
            // columns 3 and 4, while row 1 splits them into equipment and other.
            gpCol.Rows.Add(new Row());

            // 1行目
            int ri = 0;
            int co = 0;

            gpCol.Rows[ri].Height = gpCol.Rows[ri].ActualHeight;
            gpCol[ri, co++] = SfRConst.グリッド_タイトル_計算;
            // The rate title and the percent unit are joined with a line break, so the header cell
            // shows two lines.
            gpCol[ri, co++] = SfRConst.グリッド_タイトル_照明負荷率 + Environment.NewLine + SfRConst.グリッド_単位_パーセント;
            gpCol[ri, co++] = SfRConst.グリッド_タイトル_人体負荷率 + Environment.NewLine + SfRConst.グリッド_単位_パーセント;
            gpCol[ri, co++] = SfRConst.グリッド_タイトル_その他の内部発熱負荷率;
            gpCol[ri, co++] = SfRConst.グリッド_タイトル_その他の内部発熱負荷率;

            //2行目
            ri = 1;
            co = 0;
            gpCol.Rows[ri].Height = gpCol.Rows[ri].ActualHeight;
            gpCol[ri, co++] = SfRConst.グリッド_タイトル_計算;
            gpCol[ri, co++] = SfRConst.グリッド_タイトル_照明負荷率 + Environment.NewLine + SfRConst.グリッド_単位_パーセント;
            gpCol[ri, co++] = SfRConst.グリッド_タイトル_人体負荷率 + Environment.NewLine + SfRConst.グリッド_単位_パーセント;
            gpCol[ri, co++] = SfRConst.グリッド_タイトル_機器 + SfRConst.グリッド_単位_パーセント;
            gpCol[ri, co++] = SfRConst.グリッド_タイトル_その他 + SfRConst.グリッド_単位_パーセント;

            //行ヘッダ：ラベル用（行数のみ使用）
            var gpRow = grid.RowHeaders;
            gpRow.Columns.Clear();
            gpRow.Columns.Add(new Column());
            gpRow.Columns[0].Width = new GridLength(91);
            //これをしないと横にはみ出して表示される。
            gpRow.Columns[0].HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

            var c1Grid = new C1FlexGridEx(grid);

            // 読み取り専用制御
            c1Grid.IsReadOnlyCell = (row, col) =>
            {
                var bindView = grid.Rows[row].DataItem as ViewModel.CalcConditionSettingViewModel;
                // Columns 1 to 4 (照明負荷率 through その他負荷率) lock when WinterInnerIsCalc is false and
                // unlock otherwise; column 0, the 計算 choice, is always editable.
                if (col >= (int)WinterInnerHeatColItem.照明負荷率 && col <= (int)WinterInnerHeatColItem.その他負荷率)
                {
                    if (bindView.WinterInnerIsCalc == false)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                return false;
            };
            c1Grid.Initialize();
        }

        /// <summary>
        /// 負荷値のマイナス判定のヘッダの初期化
        /// </summary>
        private void makeHeaderLoadValueMinus()
        {
            var grid = this.c1grdLoadValueMinus;
            //1行目：冷房負荷・暖房負荷
            var gpCol = grid.ColumnHeaders;
            int row = 0;
            int col = 0;
            gpCol.Rows[row].Height = gpCol.Rows[row].ActualHeight;
            gpCol[row, col++] = SfRConst.グリッド_タイトル_冷房負荷;
            gpCol[row, col++] = SfRConst.グリッド_タイトル_暖房負荷;

            //行ヘッダ：ラベル用（行数のみ使用）
            var gpRow = grid.RowHeaders;
            gpRow.Columns.Clear();
            gpRow.Columns.Add(new Column());
            gpRow.Columns[0].Width = new GridLength(91);
            gpRow.Columns[0].HorizontalAlignment = System.Windows.HorizontalAlignment.Center;   // これをしないと横にはみ出して表示される。

            var c1Grid = new C1FlexGridEx(grid);
            c1Grid.Initialize();
        }



        /// <summary>
        /// 具体設定値が決め打ちのコンボボックスを設定する。
        /// </summary>
        private void setCmbBoxDataFix()
        {
            // Each dictionary maps an enum's integer value to its display name; the indexer
            // assignment lets two enum names with the same value overwrite each other instead of
            // throwing.
            Dictionary<int, string> items;

            //天井高さによる温度補正条件
            items = new Dictionary<int, string>();
            foreach (Belnedex.Brarerex.AcLoad6.Model.CeilingTempCorrectionConditionType type in Enum.GetValues(typeof(Belnedex.Brarerex.AcLoad6.Model.CeilingTempCorrectionConditionType)))
            {
                items[(int)type] = Common.Constant.CeilingTempCorrectionConditionTypeName(type);
            }
            // The converter is set on the column whose index is the enum value, so these enums
            // must match the column order in the XAML.
            c1grdCeilingTemp.Columns[(int)CeilingTempColItem.条件].ValueConverter = new ColumnValueConverter(items);

            //ブラインドの日射熱取得量の条件指定のタイプ
            items = new Dictionary<int, string>();
            foreach (Belnedex.Brarerex.AcLoad6.Model.BlindOpenType type in Enum.GetValues(typeof(Belnedex.Brarerex.AcLoad6.Model.BlindOpenType)))
            {
                items[(int)type] = Common.Constant.AirconCalcTypeName(type);
            }
            // Both blind condition columns get converters built from the same dictionary instance.
            c1grdBlind.Columns[(int)BlindColItem.At9].ValueConverter = new ColumnValueConverter(items);
            c1grdBlind.Columns[(int)BlindColItem.At9以外].ValueConverter = new ColumnValueConverter(items);

            //冬期外気取入量負荷計算有無
            items = new Dictionary<int, string>();
            foreach (Belnedex.Brarerex.AcLoad6.Model.CalcType type in Enum.GetValues(typeof(Belnedex.Brarerex.AcLoad6.Model.CalcType)))
            {
                items[(int)type] = Common.Constant.OutdoorAirCalcTypeName(type);
            }
            c1grdWinterInnerHeat.Columns[(int)WinterInnerHeatColItem.計算].ValueConverter = new ColumnValueConverter(items);

            //負荷値のマイナス判定有無
            items = new Dictionary<int, string>();
            foreach (Belnedex.Brarerex.AcLoad6.Model.LoadValueMinusType type in Enum.GetValues(typeof(Belnedex.Brarerex.AcLoad6.Model.LoadValueMinusType)))
            {
                items[(int)type] = Common.Constant.LoadValueMinusTypeName(type);
            }
            // Cooling and heating use the same LoadValueMinusType names, so both columns share one
            // dictionary.
            c1grdLoadValueMinus.Columns[(int)MinusTypeColItem.冷房負荷].ValueConverter = new ColumnValueConverter(items);
            c1grdLoadValueMinus.Columns[(int)MinusTypeColItem.暖房負荷].ValueConverter = new ColumnValueConverter(items);
        }



        /// <summary>
        /// UIの表示内容を、データから生成します。
        /// </summary>
        private void setCalcCondition()
        {
            // Only the first call after construction goes further.
            if (this.hasPanelShown)
            {
                return;
            }

            // The flag is set before the DataContext checks, so if the first showing returns
            // early, later showings do not try again.
            this.hasPanelShown = true;

            if (this.DataContext == null)
            {
                return;
            }

            // The check compares exact types, so a DataContext of a derived type is treated like
            // no data.
            if (this.DataContext.GetType() != typeof(ViewModel.WizardDataViewModel))
            {
                return;
            }

            ViewModel.WizardDataViewModel bindData = this.DataContext as ViewModel.WizardDataViewModel;
            //新規作成だったら、表示を更新する必要はなし
            if (bindData.IsNewDocument == true)
            {
                // A new document has no saved conditions, so the grids keep their current values.
                return;
            }

            logger.Info(LogUtility.GetStartLog(""));

            // The null-conditional operator covers a grid DataContext that is not the expected
            // list; in that case nothing is copied or redrawn.
            var bindViewModel = (c1grdCeilingTemp.DataContext as List<ViewModel.CalcConditionSettingViewModel>)?.FirstOrDefault();
            if (bindViewModel != null)
            {
                // 室条件設定の変換前データに、設定した値を反映させる
                ReflectionUtility.OverrideDifferentValueProperty(bindData.ModelData.RoomDefault, bindViewModel);

                // All six grids are invalidated so they redraw with the view model after the
                // ReflectionUtility call.
                c1grdCeilingTemp.Invalidate();
                c1grdSHLoad.Invalidate();
                c1grdDirectionCoef.Invalidate();
                c1grdBlind.Invalidate();
                c1grdWinterInnerHeat.Invalidate();
                c1grdLoadValueMinus.Invalidate();
            }

            logger.Info(LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// 天井高さによる温度補正条件の列定義
        /// </summary>
        private enum CeilingTempColItem
        {
            /// <summary>
            /// These values are the grid column indices used by IsReadOnlyCell and
            /// setCmbBoxDataFix.
            /// </summary>
            条件 = 0,
            係数
        }

        /// <summary>
        /// ブラインドの日射熱取得量の条件指定の列定義
        /// </summary>
        private enum BlindColItem
        {
            /// <summary>
            /// Index 2 is the solar-gain column that the blind read-only rule checks.
            /// </summary>
            At9 = 0,
            At9以外,
            日射熱取得量
        }

        /// <summary>
        /// 冬期外気取入量負荷計算有無の列定義
        /// </summary>
        private enum WinterInnerHeatColItem
        {
            /// <summary>計算</summary>
            計算 = 0,
            /// <summary>照明負荷率</summary>
            照明負荷率,
            /// <summary>人体負荷率</summary>
            人体負荷率,
            /// <summary>機器負荷率</summary>
            機器負荷率,
            /// <summary>その他負荷率</summary>
            その他負荷率,
        }

        /// <summary>
        /// 負荷値がマイナスの判定の列定義
        /// </summary>
        private enum MinusTypeColItem
        {
            /// <summary>
            /// Used as column indices for the two minus-check converters.
            /// </summary>
            冷房負荷 = 0,
            暖房負荷
        }

        /// <summary>
        /// UIに表示したかどうかを記録しておくためのフラグです。
        /// </summary>
        bool hasPanelShown;

        /// <summary>
        /// 当コントロールを表示する状態になった時の処理
        /// </summary>
        private void calcConditionSetting_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - DependencyPropertyChangedEventArgs:{1}", sender, e));

            // Only the change to visible triggers the update; hiding the control does nothing.
            if ((bool)e.NewValue)
            {
                setCalcCondition();
            }

            logger.Info(LogUtility.GetEndLog("sender:{0} - DependencyPropertyChangedEventArgs:{1}", sender, e));
        }

    }
}
