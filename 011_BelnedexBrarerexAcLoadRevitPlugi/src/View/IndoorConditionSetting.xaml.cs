/*
 * Builds a WPF panel of six C1 FlexGrids (indoor conditions, then lighting, human,
 * other-equipment, draft and outdoor-air loads), each showing the single
 * IndoorConditionSettingViewModel that SetDataContext wraps in a one-element list. The constructor
 * reads master and user data from the document manager, and Init then writes multi-row column
 * headers, per-grid IsReadOnlyCell callbacks, and value converters that map integer IDs to display
 * names drawn from both data sources. The callbacks read checkbox states and the row's view model
 * each time they run, so the checkbox handlers do nothing but invalidate grid row 0 to refresh the
 * cells. The first time the panel becomes visible, setIndoorCondition passes the open document's
 * RoomDefault and the bound view model to ReflectionUtility and redraws every grid, and the
 * hasPanelShown flag stops any later run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C1.WPF.FlexGrid;
using Belnedex.Brarerex.AcLoad.Common;
using Belnedex.Brarerex.AcLoad.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.ViewModel;
using Belnedex.Brarerex.AcLoad6.Model;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using AlriDex.Common;
using log4net;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Belnedex.Brarerex.AcLoad.Presentation.Content.RoomRegist;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    /// <summary>
    /// IndoorConditionSetting.xaml の相互作用ロジック
    /// </summary>
    public partial class IndoorConditionSetting : UserControl
    {
        /// <summary>
        /// Built-in master lists (indoor conditions, lighting, human heat, office machines) whose
        /// entries come first in each reference-room combo; set once in the constructor before Init
        /// reads them.
        /// </summary>
        private AlmMaster brarerexMasterData;
        /// <summary>
        /// User-defined lists appended after the master entries in each combo, so on equal IDs a
        /// user entry replaces the master one in the dictionary.
        /// </summary>
        private AlmUserMaster brarerexUserMaster;

        /// <summary>ログ出力用クラス</summary>
        private readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().ReflectedType);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IndoorConditionSetting()
        {
            // In the designer the constructor stops before InitializeComponent, so no grid, data
            // source or event handler is set up there.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return; //Design時は何もしない
            }
            logger.Info(LogUtility.GetStartLog());

            // InitializeComponent must run first, because every later step uses the named grids
            // and checkboxes it creates.
            this.InitializeComponent();

            // The master and user data must be stored before Init, because the setCmbBoxData
            // methods read both fields to build their dictionaries.
            var document = SfRUtils.GetDocumentManager();
            this.brarerexMasterData = document.MasterData;
            this.brarerexUserMaster = document.UserData;

            this.Init();

            // Cleared here so the first IsVisibleChanged with a true value runs setIndoorCondition
            // once.
            this.hasPanelShown = false;
            // Removing the handler before adding it leaves exactly one subscription on this
            // instance.
            IsVisibleChanged -= indoorConditionSetting_IsVisibleChanged;
            IsVisibleChanged += indoorConditionSetting_IsVisibleChanged;

            logger.Info(LogUtility.GetEndLog());
        }

        /// <summary>
        /// 初期処理
        /// </summary>
        public void Init()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return; //Design時は何もしない
            }
            logger.Info(LogUtility.GetStartLog());

            // Header rows are added on every call: one each to the indoor-condition, light and
            // other grids, two each to the draft and outdoor-air grids, and none to the human
            // grid. Calling Init a second time therefore grows those headers again. The combo
            // converters below replace the earlier ones by assignment.
            this.makeHeaderIndoorCondition();
            this.makeHeaderLight();
            this.makeHeaderHuman();
            this.makeHeaderOther();
            this.makeHeaderDraft();
            this.makeHeaderOutdoorAir();

            //コンボボックスのデータ設定
            this.setCmbBoxDataFix();
            this.setCmbBoxDataIndoorCondition();
            this.setCmbBoxDataLight();
            this.setCmbBoxDataHuman();
            this.setCmbBoxDataOther();
            logger.Info(LogUtility.GetEndLog());
        }

        /// <summary>
        /// データバインド 
        /// </summary>
        /// <param name="bindData"></param>
        public void SetDataContext(IndoorConditionSettingViewModel bindData)
        {
            // The grids bind to a collection, so the single view model becomes the only data row
            // (row 0). This is why the checkbox handlers invalidate row 0 alone.
            List<IndoorConditionSettingViewModel> lst = new List<IndoorConditionSettingViewModel>();
            lst.Add(bindData);
            this.grdIndoorCondition.DataContext = lst;
        }

        /// <summary>
        /// データバインド データ取得 
        /// </summary>
        public IndoorConditionSettingViewModel GetBindData()
        {
            // Reverses SetDataContext by returning the first list element, or null when the list
            // is empty.
            return (this.grdIndoorCondition.DataContext as  List<IndoorConditionSettingViewModel>).FirstOrDefault();
        }

        /// <summary>
        /// IsVisibleChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void indoorConditionSetting_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - DependencyPropertyChangedEventArgs:{1}", sender, e));
            // e.NewValue is boxed as a bool for IsVisibleChanged, so the cast holds. Only a change
            // to visible reaches setIndoorCondition, and that method returns at once after its
            // first run.
            if ((bool)e.NewValue)
            {
                this.setIndoorCondition();
            }

            logger.Info(LogUtility.GetEndLog("sender:{0} - DependencyPropertyChangedEventArgs:{1}", sender, e));
        }

        /// <summary>
        /// ヘッダの作成(室内条件設定グリッド)
        /// </summary>
        private void makeHeaderIndoorCondition()
        {
            // Column header row 0 carries the group captions and row 1 the per-column captions.
            // The code writes rows 0 and 1 after adding only one row, so it relies on the panel
            // already holding one header row.
            var c1grd = c1grdIndoorCondition;
            var headerPanel = c1grd.ColumnHeaders;

            //1行目のタイトル設定
            headerPanel.Rows.Add(new Row());
            var idx = 0;
            var colIdx = 0;
            // Row 0 keeps its current height. Row 1 is doubled for the two- and three-line
            // captions joined with Environment.NewLine.
            headerPanel.Rows[idx].Height = headerPanel.Rows[idx].ActualHeight; //ヘッダの高さ
            // Repeating the same caption in adjacent cells groups the columns: column 0 is the
            // reference room, columns 1–4 are summer and columns 5–8 are winter, matching
            // IndoorConditionColItem.
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_参照室名;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_夏期;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_夏期;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_夏期;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_夏期;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_冬期;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_冬期;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_冬期;
            headerPanel[idx, colIdx] = SfRConst.グリッド_タイトル_冬期;


            //2行目の設定
            idx = 1;
            colIdx = 0;
            headerPanel.Rows[idx].Height = headerPanel.Rows[idx].ActualHeight * 2; //ヘッダの高さ
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_参照室名;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_乾球温度 + Environment.NewLine + SfRConst.グリッド_単位_度;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_相対湿度 + Environment.NewLine + SfRConst.グリッド_単位_パーセント;
            // The absolute-humidity unit is split across two caption lines, so this cell has three
            // lines in all.
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_絶対湿度 + Environment.NewLine + "[kg" + Environment.NewLine + "/kg(DA)]";
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_比エンタルピー;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_乾球温度 + Environment.NewLine + SfRConst.グリッド_単位_度;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_相対湿度 + Environment.NewLine + SfRConst.グリッド_単位_パーセント;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_絶対湿度 + Environment.NewLine + "[kg" + Environment.NewLine + "/kg(DA)]";
            headerPanel[idx, colIdx] = SfRConst.グリッド_タイトル_比エンタルピー;

            //行ヘッダーの設定
            var rowHeaderPanel = c1grd.RowHeaders;
            // Replaces any existing row-header columns with a single centered column 91 units
            // wide. The same block is repeated in every grid's header method.
            rowHeaderPanel.Columns.Clear();
            rowHeaderPanel.Columns.Add(new Column());
            rowHeaderPanel.Columns[0].Width = new GridLength(91);
            rowHeaderPanel.Columns[0].HorizontalAlignment = HorizontalAlignment.Center;

            // The callback receives a grid row and column index and returns a bool that
            // C1FlexGridEx uses as IsReadOnlyCell; Initialize is called on the new wrapper at
            // once.
            new C1FlexGridEx(c1grd){
                IsReadOnlyCell = (row, col) =>
                {
                    var viewModel = c1grd.Rows[row].DataItem as IndoorConditionSettingViewModel;
                    switch (col)
                    {
                        // The reference-room column and the humidity and enthalpy columns always
                        // return false.
                        case (int)IndoorConditionColItem.参照室名:
                        case (int)IndoorConditionColItem.夏期_相対温度:
                        case (int)IndoorConditionColItem.夏期_絶対温度:
                        case (int)IndoorConditionColItem.夏期_比エンタルピー:
                        case (int)IndoorConditionColItem.冬期_相対温度:
                        case (int)IndoorConditionColItem.冬期_絶対温度:
                        case (int)IndoorConditionColItem.冬期_比エンタルピー:
                            return false;
                        // Both dry-bulb columns return true only while
                        // chkUseZoneSettingIndoorCondition is checked (IsChecked == true, so an
                        // indeterminate null counts as unchecked). setReadOnlyCellIndoorCondition
                        // redraws row 0 so a change in the checkbox shows at once.
                        case (int)IndoorConditionColItem.夏期_乾球温度:
                        case (int)IndoorConditionColItem.冬期_乾球温度:
                            if (this.chkUseZoneSettingIndoorCondition.IsChecked == true)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        default:
                            return false;
                    }
                },
            }.Initialize();
        }

        /// <summary>
        /// ヘッダの作成(機器別発熱顕熱負荷計算表 - 照明陽極負荷グリッド)
        /// </summary>
        private void makeHeaderLight()
        {
            var c1grd = c1grdLight;
            var headerPanel = c1grd.ColumnHeaders;

            //1行目のタイトル設定
            headerPanel.Rows.Add(new Row());
            var idx = 0;
            var colIdx = 0;
            // Row 0 groups column 0 as the reference room, columns 1–2 as "from power
            // consumption", 3–7 as "from design illuminance" and 8–9 as lighting load, matching
            // LightingLoadColItem.
            headerPanel.Rows[idx].Height = headerPanel.Rows[idx].ActualHeight; //ヘッダの高さ
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_参照室名;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_消費電力より算出;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_消費電力より算出;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_設計照度より算出;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_設計照度より算出;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_設計照度より算出;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_設計照度より算出;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_設計照度より算出;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_照明負荷;
            headerPanel[idx, colIdx] = SfRConst.グリッド_タイトル_照明負荷;

            //2行目の設定
            idx = 1;
            colIdx = 0;
            // Row 1 holds the per-column captions with units; column 8 shows only a per-area unit
            // and column 9 only a per-room unit.
            headerPanel.Rows[idx].Height = headerPanel.Rows[idx].ActualHeight * 2; //ヘッダの高さ
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_参照室名;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_一台当たりの消費電力 + Environment.NewLine + "[w]";
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_台数 + Environment.NewLine + "[台]";
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_形式;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_設計照度 + Environment.NewLine + "[lx]";
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_消費電力 + Environment.NewLine + SfRConst.グリッド_単位_W_m2;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_補正照度 + Environment.NewLine + "[lx]";
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_補正;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_単位_W_m2;
            headerPanel[idx, colIdx] = SfRConst.グリッド_単位_W_室;

            //行ヘッダーの設定
            var rowHeaderPanel = c1grd.RowHeaders;
            rowHeaderPanel.Columns.Clear();
            rowHeaderPanel.Columns.Add(new Column());
            rowHeaderPanel.Columns[0].Width = new GridLength(91);
            rowHeaderPanel.Columns[0].HorizontalAlignment = HorizontalAlignment.Center;

            new C1FlexGridEx(c1grd)
            {
                // All branches depend on LightingLoadRoomID of the row's view model, which is the
                // value picked in the reference-room combo (0 for direct input,
                // Constant.RoomLightShohi for power-consumption input, otherwise a list item ID).
                IsReadOnlyCell = (row, col) =>
                {
                    var viewModel = c1grd.Rows[row].DataItem as IndoorConditionSettingViewModel;
                    switch (col)
                    {
                        // The design-illuminance value and its power column return true whatever
                        // ID is selected.
                        case (int)LightingLoadColItem.設計照度より算出_設計照度:
                        case (int)LightingLoadColItem.設計照度より算出_消費電力:
                            return true;
                        // The per-unit power and unit-count columns return false only when the
                        // power-consumption entry (Constant.RoomLightShohi) is selected. For ID 0
                        // or any list item they return true.
                        case (int)LightingLoadColItem.消費電力より算出_消費電力:
                        case (int)LightingLoadColItem.消費電力より算出_台数:
                            if (viewModel.LightingLoadRoomID == Constant.RoomLightShohi)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        // The type, corrected illuminance and correction columns return false for
                        // a list item (ID neither 0 nor RoomLightShohi). For example, ID 0 returns
                        // true here, and so does RoomLightShohi.
                        case (int)LightingLoadColItem.設計照度より算出_形式:
                        case (int)LightingLoadColItem.設計照度より算出_補正照度:
                        case (int)LightingLoadColItem.設計照度より算出_補正:
                            if (viewModel.LightingLoadRoomID != 0
                                && viewModel.LightingLoadRoomID != Constant.RoomLightShohi)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        // The two load columns return false only for direct input (ID 0). So with
                        // ID 0, columns 1–7 return true and columns 8–9 return false.
                        case (int)LightingLoadColItem.照明負荷_m3:
                        case (int)LightingLoadColItem.照明負荷_室:
                            if (viewModel.LightingLoadRoomID == 0)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        default:
                            return false;
                    }
                },
            }.Initialize();
        }

        /// <summary>
        /// ヘッダの作成(機器別発熱顕熱負荷計算表 - 人体発熱顕熱負荷グリッド)
        /// </summary>
        private void makeHeaderHuman()
        {
            var c1grd = c1grdHuman;
            var headerPanel = c1grd.ColumnHeaders;

            //1行目のタイトル設定
            var idx = 0;
            var colIdx = 0;
            // This grid keeps the panel's existing single header row and writes no group captions,
            // only one caption row made 1.5 times its current height.
            headerPanel.Rows[idx].Height = headerPanel.Rows[idx].ActualHeight * 1.5; //ヘッダの高さ
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_参照室名;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_人員密度 + Environment.NewLine + SfRConst.グリッド_単位_人_m2;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_人員 + Environment.NewLine + SfRConst.グリッド_単位_人_室;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_潜熱LH + Environment.NewLine + SfRConst.グリッド_単位_W_人;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_顕熱SH + Environment.NewLine + SfRConst.グリッド_単位_W_人;

            //行ヘッダーの設定
            var rowHeaderPanel = c1grd.RowHeaders;
            rowHeaderPanel.Columns.Clear();
            rowHeaderPanel.Columns.Add(new Column());
            rowHeaderPanel.Columns[0].Width = new GridLength(91);
            rowHeaderPanel.Columns[0].HorizontalAlignment = HorizontalAlignment.Center;

            new C1FlexGridEx(c1grd)
            {
                IsReadOnlyCell = (row, col) =>
                {
                    var viewModel = c1grd.Rows[row].DataItem as IndoorConditionSettingViewModel;
                    switch (col)
                    {
                        // The density and head-count columns return false only when
                        // HumanLoadRoomID is 0 (direct input). All other columns, including the
                        // heat columns, always return false.
                        case (int)HumanLoadColItem.人員密度:
                        case (int)HumanLoadColItem.人員:
                            if (viewModel.HumanLoadRoomID == 0)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        default:
                            return false;
                    }
                },
            }.Initialize();
        }

        /// <summary>
        /// ヘッダの作成(機器別発熱顕熱負荷計算表 - その他負荷グリッド)
        /// </summary>
        private void makeHeaderOther()
        {
            var c1grd = c1grdOther;
            var headerPanel = c1grd.ColumnHeaders;

            //1行目のタイトル設定
            headerPanel.Rows.Add(new Row());
            var idx = 0;
            var colIdx = 0;
            // Row 0 groups the columns as office/OA equipment (0–2), copiers and large office
            // machines (3–4), and other (5–6).
            headerPanel.Rows[idx].Height = headerPanel.Rows[idx].ActualHeight; //ヘッダの高さ
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_事務機器_OA機器;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_事務機器_OA機器;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_事務機器_OA機器;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_複写機_大形事務機器;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_複写機_大形事務機器;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_その他;
            headerPanel[idx, colIdx] = SfRConst.グリッド_タイトル_その他;

            //2行目の設定
            idx = 1;
            colIdx = 0;
            headerPanel.Rows[idx].Height = headerPanel.Rows[idx].ActualHeight * 1.5; //ヘッダの高さ
            // In row 1, column 0 is the reference room, columns 1–2 are the OA equipment per-area
            // power and load factor, columns 3–4 are per-room power and load factor, and columns
            // 5–6 are latent and sensible heat per room.
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_参照室名;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_消費電力 + Environment.NewLine + SfRConst.グリッド_単位_W_m2;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_負荷率;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_消費電力 + Environment.NewLine + SfRConst.グリッド_単位_W_室;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_負荷率;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_潜熱 + Environment.NewLine + SfRConst.グリッド_単位_W_室;
            headerPanel[idx, colIdx] = SfRConst.グリッド_タイトル_顕熱 + Environment.NewLine + SfRConst.グリッド_単位_W_室;

            //行ヘッダーの設定
            var rowHeaderPanel = c1grd.RowHeaders;
            rowHeaderPanel.Columns.Clear();
            rowHeaderPanel.Columns.Add(new Column());
            rowHeaderPanel.Columns[0].Width = new GridLength(91);
            rowHeaderPanel.Columns[0].HorizontalAlignment = HorizontalAlignment.Center;

            new C1FlexGridEx(c1grd)
            {
                IsReadOnlyCell = (row, col) =>
                {
                    var viewModel = c1grd.Rows[row].DataItem as IndoorConditionSettingViewModel;
                    switch (col)
                    {
                        // Only the power column depends on the selection: it returns false for
                        // direct input (OtherLoadRoomID 0) and true otherwise. Every other column
                        // returns false.
                        case (int)OtherLoadColItem.消費電力:
                            if (viewModel.OtherLoadRoomID == 0)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        default:
                            return false;
                    }
                },
            }.Initialize();
        }

        /// <summary>
        /// ヘッダの作成(機器別発熱顕熱負荷計算表 - すきま風負荷グリッド)
        /// </summary>
        private void makeHeaderDraft()
        {
            var c1grd = c1grdDraft;
            var headerPanel = c1grd.ColumnHeaders;

            //1行目のタイトル設定
            headerPanel.Rows.Add(new Row());
            // Two rows are added, giving three header rows. Row 0 is the window-sash group
            // caption, and rows 1 and 2 repeat the method and airflow captions over the same two
            // columns.
            headerPanel.Rows.Add(new Row());
            var idx = 0;
            var colIdx = 0;
            headerPanel.Rows[idx].Height = headerPanel.Rows[idx].ActualHeight; //ヘッダの高さ
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_窓サッシ;
            headerPanel[idx, colIdx] = SfRConst.グリッド_タイトル_窓サッシ;

            //2行目の設定
            idx = 1;
            colIdx = 0;
            headerPanel.Rows[idx].Height = headerPanel.Rows[idx].ActualHeight; //ヘッダの高さ
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_計算;
            headerPanel[idx, colIdx] = SfRConst.グリッド_タイトル_風量 + Environment.NewLine + SfRConst.グリッド_単位_m3_h;

            //3行目の設定
            idx = 2;
            colIdx = 0;
            // The bottom header row is 1.5 times its current height, while the two rows above keep
            // theirs.
            headerPanel.Rows[idx].Height = headerPanel.Rows[idx].ActualHeight * 1.5; //ヘッダの高さ
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_計算;
            headerPanel[idx, colIdx] = SfRConst.グリッド_タイトル_風量 + Environment.NewLine + SfRConst.グリッド_単位_m3_h;

            //行ヘッダーの設定
            var rowHeaderPanel = c1grd.RowHeaders;
            rowHeaderPanel.Columns.Clear();
            rowHeaderPanel.Columns.Add(new Column());
            rowHeaderPanel.Columns[0].Width = new GridLength(91);
            rowHeaderPanel.Columns[0].HorizontalAlignment = HorizontalAlignment.Center;

            new C1FlexGridEx(c1grd)
            {
                IsReadOnlyCell = (row, col) =>
                {
                    switch (col)
                    {
                        // Both draft columns return true unconditionally, and no other column
                        // index is used in this grid.
                        case (int)DraftLoadColItem.計算:
                        case (int)DraftLoadColItem.風量:
                            return true;
                        default:
                            return false;
                    }
                },
            }.Initialize();
        }

        /// <summary>
        /// ヘッダの作成(機器別発熱顕熱負荷計算表 - 外気量・換気熱量負荷グリッド)
        /// </summary>
        private void makeHeaderOutdoorAir()
        {
            var c1grd = c1grdOutdoorAir;
            var headerPanel = c1grd.ColumnHeaders;

            //1行目のタイトル設定
            headerPanel.Rows.Add(new Row());
            // Three header rows: row 0 groups columns 0–1 as outdoor air volume and 2–4 as total
            // heat exchanger.
            headerPanel.Rows.Add(new Row());
            var idx = 0;
            var colIdx = 0;
            headerPanel.Rows[idx].Height = headerPanel.Rows[idx].ActualHeight; //ヘッダの高さ
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_外気量;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_外気量;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_全熱交換器;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_全熱交換器;
            headerPanel[idx, colIdx] = SfRConst.グリッド_タイトル_全熱交換器;

            //2行目の設定
            idx = 1;
            colIdx = 0;
            headerPanel.Rows[idx].Height = headerPanel.Rows[idx].ActualHeight; //ヘッダの高さ
            // Rows 1 and 2 repeat the first three captions, while columns 3–4 show the efficiency
            // caption in row 1 and summer and winter in row 2.
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_一人当り + Environment.NewLine + SfRConst.グリッド_単位_m3_h_人;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_室当り + Environment.NewLine + SfRConst.グリッド_単位_m3_h;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_計算;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_熱交換効率 + SfRConst.グリッド_単位_パーセント;
            headerPanel[idx, colIdx] = SfRConst.グリッド_タイトル_熱交換効率 + SfRConst.グリッド_単位_パーセント;

            //3行目の設定
            idx = 2;
            colIdx = 0;
            headerPanel.Rows[idx].Height = headerPanel.Rows[idx].ActualHeight; //ヘッダの高さ
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_一人当り + Environment.NewLine + SfRConst.グリッド_単位_m3_h_人;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_室当り + Environment.NewLine + SfRConst.グリッド_単位_m3_h;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_計算;
            headerPanel[idx, colIdx++] = SfRConst.グリッド_タイトル_夏期;
            headerPanel[idx, colIdx] = SfRConst.グリッド_タイトル_冬期;

            //行ヘッダーの設定
            var rowHeaderPanel = c1grd.RowHeaders;
            rowHeaderPanel.Columns.Clear();
            rowHeaderPanel.Columns.Add(new Column());
            rowHeaderPanel.Columns[0].Width = new GridLength(91);
            rowHeaderPanel.Columns[0].HorizontalAlignment = HorizontalAlignment.Center;

            new C1FlexGridEx(c1grd)
            {
                IsReadOnlyCell = (row, col) =>
                {
                    var bindData = c1grd.Rows[row].DataItem as IndoorConditionSettingViewModel;
                    switch (col)
                    {
                        // Per-person and per-room air volume return true only while
                        // chkUseZoneSettingOutdoorAir is checked; setReadOnlyCellOutdoorAir
                        // redraws row 0 when the checkbox changes.
                        case (int)OutdoorAirLoadColItem.外気量_人:
                        case (int)OutdoorAirLoadColItem.外気量_室:
                            if (chkUseZoneSettingOutdoorAir.IsChecked == true)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        case (int)OutdoorAirLoadColItem.計算:
                            return false;
                        // The summer and winter efficiency columns follow the view model's
                        // OutdoorAirIsCalc flag. For example, with OutdoorAirIsCalc true they
                        // return false, and with it false they return true.
                        case (int)OutdoorAirLoadColItem.夏期:
                        case (int)OutdoorAirLoadColItem.冬期:
                            return !bindData.OutdoorAirIsCalc;
                        default:
                            return false;
                    }
                },
            }.Initialize();
        }

        /// <summary>
        /// 固定リストのコンボボックスデータを設定
        /// </summary>
        private void setCmbBoxDataFix()
        {
            //照明負荷行の種別プルダウン
            var dict = new Dictionary<int, string>();

            // One dictionary entry per LightingLoadType value, keyed by its integer value. The
            // indexer lets a repeated integer overwrite rather than throw.
            foreach (LightingLoadType enumType in Enum.GetValues(typeof(LightingLoadType)))
            {
                dict[(int)enumType] = Constant.LightFormTypeName(enumType);
            }
            // The converter maps the integer stored in the lighting type column to its display
            // name.
            c1grdLight.Columns[(int)LightingLoadColItem.設計照度より算出_形式].ValueConverter = new ColumnValueConverter(dict);

            //外気量の計算方式
            var dict3 = new Dictionary<int, string>();

            // The same enum-to-name mapping is built for CalcType and used in the outdoor-air
            // method column.
            foreach (CalcType enumType in Enum.GetValues(typeof(CalcType)))
            {
                dict3[(int)enumType] = Constant.OutdoorAirCalcTypeName(enumType);
            }
            c1grdOutdoorAir.Columns[(int)OutdoorAirLoadColItem.計算].ValueConverter = new ColumnValueConverter(dict3);
        }

        /// <summary>
        /// 室内条件設定グリッドのコンボボックスデータを設定
        /// </summary>
        private void setCmbBoxDataIndoorCondition()
        {
            // ID 0 is reserved for direct input, and it matches the "ID == 0" checks in the
            // IsReadOnlyCell callbacks of the load grids.
            var dict = new Dictionary<int, string>
            {
                {0, Constant.DirectInput}
            };

            var allItems = new List<IndoorCondition>();
            // User entries are appended to the list returned by CopyInstance, not to
            // brarerexMasterData.IndoorConditions itself, and master entries come before user
            // entries.
            allItems = ReflectionUtility.CopyInstance<List<IndoorCondition>>(this.brarerexMasterData.IndoorConditions, true);
            allItems.AddRange(this.brarerexUserMaster.IndoorConditions);

            foreach (var item in allItems)
            {
                // Entries without a name are skipped, so their IDs get no combo entry.
                if (item.Name == null) { continue; }

                // Keyed by ID through the indexer, so a later entry with the same ID (a user item
                // matching a master ID, or any item with ID 0) replaces the earlier label.
                // getCmbBoxName only changes the label text.
                dict[item.ID] = getCmbBoxName(dict, item.Name);
            }
            // The converter on the reference-room column maps the stored ID to its label.
            c1grdIndoorCondition.Columns[(int)IndoorConditionColItem.参照室名].ValueConverter = new ColumnValueConverter(dict);
        }

        /// <summary>
        /// 機器別発熱顕熱負荷計算表 照明負荷グリッドのコンボボックスデータを設定
        /// </summary>
        private void setCmbBoxDataLight()
        {
            // Besides direct input (0), the lighting combo has the power-consumption entry under
            // Constant.RoomLightShohi, which the lighting IsReadOnlyCell callback tests for.
            var dict = new Dictionary<int, string>
            {
                {0, Constant.DirectInput},
                {Constant.RoomLightShohi, Constant.PowerConsumptionInput}
            };

            var allItems = new List<LightingPowerConsumption>();
            allItems = ReflectionUtility.CopyInstance<List<LightingPowerConsumption>>(this.brarerexMasterData.LightingPowerConsumptions, true);
            allItems.AddRange(this.brarerexUserMaster.LightingPowerConsumptions);
            foreach (var item in allItems)
            {
                if (item.Name == null) { continue; }

                dict[item.ID] = getCmbBoxName(dict, item.Name);
            }
            // The lighting grid's reference-room column gets the combined dictionary. A list item
            // whose ID equals RoomLightShohi or 0 would replace that fixed entry.
            c1grdLight.Columns[(int)LightingLoadColItem.参照室名].ValueConverter = new ColumnValueConverter(dict);
        }

        /// <summary>
        /// 機器別発熱顕熱負荷計算表 人体発熱顕熱負荷グリッドのコンボボックスデータを設定
        /// </summary>
        private void setCmbBoxDataHuman()
        {
            var dict = new Dictionary<int, string>
            {
                {0, Constant.DirectInput}
            };

            // Same merge as for indoor conditions: master human-heat entries first, then user
            // entries, with nameless items skipped and IDs keyed into the dictionary.
            var allItems = new List<HumanCalorificValue>();
            allItems = ReflectionUtility.CopyInstance<List<HumanCalorificValue>>(this.brarerexMasterData.HumanCalorificValues, true);
            allItems.AddRange(this.brarerexUserMaster.HumanCalorificValues);
            foreach (var item in allItems)
            {
                if (item.Name == null) { continue; }

                dict[item.ID] = getCmbBoxName(dict, item.Name);
            }
            c1grdHuman.Columns[(int)HumanLoadColItem.参照室名].ValueConverter = new ColumnValueConverter(dict);
        }

        /// <summary>
        /// 機器別発熱顕熱負荷計算表 その他負荷グリッドのコンボボックスデータを設定
        /// </summary>
        private void setCmbBoxDataOther()
        {
            var dict = new Dictionary<int, string>
            {
                {0, Constant.DirectInput}
            };

            // Same merge for office-machine power entries, used by the other-load grid's
            // reference-room column.
            var allItems = new List<OfficeMachinePowerConsumption>();
            allItems = ReflectionUtility.CopyInstance<List<OfficeMachinePowerConsumption>>(this.brarerexMasterData.OfficeMachinePowerConsumptions, true);
            allItems.AddRange(this.brarerexUserMaster.OfficeMachinePowerConsumptions);
            foreach (var item in allItems)
            {
                if (item.Name == null) { continue; }

                dict[item.ID] = getCmbBoxName(dict, item.Name);
            }
            c1grdOther.Columns[(int)OtherLoadColItem.参照室名].ValueConverter = new ColumnValueConverter(dict);
        }

        /// <summary>
        /// 室内条件プルダウンの設定
        /// </summary>
        private bool hasPanelShown;
        private void setIndoorCondition()
        {
            // hasPanelShown is set to true before any check below, so only the first visible event
            // gets here. If the DataContext is not ready at that moment, later shows do not try
            // again.
            if (this.hasPanelShown)
            {
                return;
            }

            //パネル表示してからデータバインドしているので、遅延実行する処理
            this.hasPanelShown = true;

            // The control's own DataContext must be a WizardDataViewModel. GetType is compared
            // exactly, so a subclass instance also makes the method return.
            if (this.DataContext == null)
            {
                return;
            }

            if (this.DataContext.GetType() != typeof(WizardDataViewModel))
            {
                return;
            }

            var vm = (WizardDataViewModel)this.DataContext;

            // A new document returns here, leaving the bound view model unchanged.
            if (vm.IsNewDocument)
            {
                return;
            }

            logger.Info(LogUtility.GetStartLog());

            // The bound row is read from the list in c1grdIndoorCondition.DataContext, and an
            // empty list skips the update.
            var viewModel = (c1grdIndoorCondition.DataContext as List<IndoorConditionSettingViewModel>).FirstOrDefault();
            if (viewModel != null)
            {
                // The document's RoomDefault and the bound view model are passed to
                // ReflectionUtility.OverrideDifferentValueProperty. All six grids are then
                // invalidated, since they all show this view model.
                ReflectionUtility.OverrideDifferentValueProperty(vm.ModelData.RoomDefault, viewModel);
                this.c1grdIndoorCondition.Invalidate();
                this.c1grdLight.Invalidate();
                this.c1grdHuman.Invalidate();
                this.c1grdOther.Invalidate();
                this.c1grdDraft.Invalidate();
                this.c1grdOutdoorAir.Invalidate();
            }

            logger.Info(LogUtility.GetEndLog());
        }

        /// <summary>
        /// Returns name unchanged unless RoomRegist.isExistName reports it for dct. In that case a
        /// U+0003 character is appended, again and again until the check fails. For example, if
        /// "Office" is reported present once, the result is "Office" followed by one U+0003.
        /// </summary>
        private static string getCmbBoxName(Dictionary<int, string> dct, string name)
        {
            string retName = name;
            // The loop ends only when the name with the added suffix characters is no longer
            // reported as present.
            while (RoomRegist.isExistName(dct, retName))
            {
                retName += "\u0003";
            }

            return retName;
        }


        /// <summary>
        /// 室内条件プルタイトン抑止の処理
        /// チェックボックスが押下されたらグリッドを更新する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void setReadOnlyCellIndoorCondition(object sender, RoutedEventArgs e)
        {
            // Checkbox handler: the dry-bulb callback reads the checkbox when the cell is
            // evaluated, so redrawing row 0 across every column brings the cells up to date. No
            // data changes.
            var c1grd = c1grdIndoorCondition;

            //カラム自体を「Disable」にしてReadOnly見せる
            c1grd.Invalidate(new CellRange(0, 0, 0, c1grd.Columns.Count - 1));
        }

        ///  <summary>
        ///  外気量の計算方式
        /// チェックボックスが押下されたらグリッドを更新する
        ///  </summary>
        ///  <param name="sender"></param>
        ///  <param name="e"></param>
        private void setReadOnlyCellOutdoorAir(object sender, RoutedEventArgs e)
        {
            // Same approach for the outdoor-air grid, whose per-person and per-room callback reads
            // chkUseZoneSettingOutdoorAir.
            var c1grd = c1grdOutdoorAir;

            //カラム自体を「Disable」にしてReadOnly見せる
            c1grd.Invalidate(new CellRange(0, 0, 0, c1grd.Columns.Count - 1));
        }

        /// <summary>
        /// 「標準室内条件を使用する」チェック時の画面操作対応
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void setEnabledIndoorSetting(object sender, RoutedEventArgs e)
        {
            // The settings grid is enabled only while rdoDirect is checked. GetValueOrDefault
            // turns an indeterminate null into false, which disables it.
            this.indoorConditionSettingGrid.IsEnabled = this.rdoDirect.IsChecked.GetValueOrDefault();
        }

        /// <summary>
        /// すきま風負荷グリッドの列
        /// </summary>
        private enum DraftLoadColItem : int
        {
            /// <summary>
            /// Values are column indices in the draft grid and must match the caption order written
            /// in makeHeaderDraft.
            /// </summary>
            計算 = 0,
            風量 = 1,
        }

        /// <summary>
        /// 人体発熱顕熱負荷グリッドの列
        /// </summary>
        private enum HumanLoadColItem : int
        {
            /// <summary>
            /// Column indices of the human grid, used for the converter on column 0 and in its
            /// IsReadOnlyCell switch.
            /// </summary>
            参照室名 = 0,
            人員密度 = 1,
            人員 = 2,
            顕熱SH = 3,
            潜熱LH = 4,
        }

        /// <summary>
        /// 室内条件設定グリッドの列
        /// </summary>
        private enum IndoorConditionColItem : int
        {
            /// <summary>
            /// Column indices used in the indoor-condition IsReadOnlyCell switch and converter: 0
            /// is the reference room, 1–4 are summer and 5–8 are winter, matching the header
            /// captions.
            /// </summary>
            参照室名 = 0,
            夏期_乾球温度 = 1,
            夏期_相対温度 = 2,
            夏期_絶対温度 = 3,
            夏期_比エンタルピー = 4,
            冬期_乾球温度 = 5,
            冬期_相対温度 = 6,
            冬期_絶対温度 = 7,
            冬期_比エンタルピー = 8,
        }

        /// <summary>
        /// 照明負荷グリッドの列
        /// </summary>
        private enum LightingLoadColItem : int
        {
            /// <summary>
            /// Column indices of the lighting grid: 1–2 are from power consumption, 3–7 from design
            /// illuminance and 8–9 are load, matching makeHeaderLight and the combo column at 0.
            /// </summary>
            参照室名 = 0,
            消費電力より算出_消費電力 = 1,
            消費電力より算出_台数 = 2,
            設計照度より算出_形式 = 3,
            設計照度より算出_設計照度 = 4,
            設計照度より算出_消費電力 = 5,
            設計照度より算出_補正照度 = 6,
            設計照度より算出_補正 = 7,
            照明負荷_m3 = 8,
            照明負荷_室 = 9,
        }

        /// <summary>
        /// その他負荷グリッドの列
        /// </summary>
        private enum OtherLoadColItem : int
        {
            /// <summary>
            /// Column 0 carries the office-machine combo converter, and column 1 is the only column
            /// with a conditional IsReadOnlyCell result.
            /// </summary>
            参照室名 = 0,
            消費電力 = 1,
        }

        /// <summary>
        /// 外気量・換気熱量負荷グリッドの列
        /// </summary>
        private enum OutdoorAirLoadColItem : int
        {
            /// <summary>
            /// Column indices of the outdoor-air grid: 2 carries the CalcType converter, and 3–4
            /// follow OutdoorAirIsCalc in IsReadOnlyCell.
            /// </summary>
            外気量_人 = 0,
            外気量_室 = 1,
            計算 = 2,
            夏期 = 3,
            冬期 = 4,
        }
    }
}
