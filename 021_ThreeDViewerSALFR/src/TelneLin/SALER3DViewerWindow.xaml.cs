using AlriDex.SurfaceModel;
using Teigha.GraphicsSystem;
using System;
using System.Drawing;
using System.Windows.Input;
using Belnedex.Win.Drawing;
using System.Windows.Media;
using Belnedex.CommonEntity.Building;
using System.Collections.Generic;
using System.ComponentModel;
using Teigha.DatabaseServices;
using System.Windows;
using AlriDex.ThreeDViewer.Command;
using System.Windows.Threading;
using System.Linq;
using AlriDex.ThreeDViewer.SALFR.TelneLin.Model;
using Teigha.Geometry;
using System.Windows.Forms;
using System.Threading.Tasks;
using Point = System.Drawing.Point;
using View = Teigha.GraphicsSystem.View;
using Cursors = System.Windows.Forms.Cursors;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using KeyEventHandler = System.Windows.Forms.KeyEventHandler;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using MouseEventHandler = System.Windows.Forms.MouseEventHandler;
using Region = Teigha.DatabaseServices.Region;
using Surface = AlriDex.SurfaceModel.Surface;
using BuildingStorey = AlriDex.SurfaceModel.BuildingStorey;

namespace AlriDex.ThreeDViewer.SALFR.TelneLin
{
    /// <summary>
    /// 3Dビューア画面
    /// </summary>
    public partial class SALER3DViewerWindow : Window
    {
        #region フィールド

        private const double ZoomRate = 0.1;            // ズーム変化率
        private const double MinimunRate = 0.1;         // ズーム下限率
        private const double MaximumRate = 20.0;        // ズーム上限率
        private const double ViewCubeSize = 4.0;        // 立軸の大きさ

        private double baseLength;

        private TeighaServices teighaService;           // TeighaService
        private DrawingPage page;                       // 描画部品
        private Document document;                      // Documentデータ
        private Belnedex.Brarerex.AcLoad6.Model.AlmDocument almDocument;

        private ThreeDViewDrawer filter;                 // フィールタ
        private Dictionary<ComponentTypes, System.Drawing.Color> colorDict;  // 色形式

        //クリック操作用フィールド
        private ViewTools.MouseMode mouseMode;  //選択操作中 or マウス操作中 or 指定無し
        private Point startSelPoint;            //選択操作の始まりの位置
        private MouseButtons mouseDownButton;   //マウスをダウンしたボタン
        private ObjectIdCollection mouseDownIds;//マウスダウン時の図形のObjectId
        // 選択枠リスト
        private List<SelectFrame> selectFrames;// Entity 選択枠
        private List<SelectFrame> mouseHoverFrame;// Entity 選択枠
        private ObjectIdCollection mouseMoveIds;//マウス移動時の図形のObjectId

        private SALFR3DViewerVM viewModel;    // ビューモデル
        private bool isClose;                           // close判定

        private System.Windows.Forms.Cursor preCursol;

        //パンの強調カーソル
        private readonly System.Windows.Forms.Cursor DollyCursol = Cursors.NoMove2D;

        private bool allowOrbit = true;                 // 回転操作の許可
        private bool allowDolly = true;                 // ドリー操作の許可
        #endregion

        #region 列挙体

        /// <summary>
        /// 立体エラーの種類
        /// </summary>
        public enum ErrorInfo
        {
            None = 0,
            NotCreateRegion = 1,
            NotTriangulate = 2,
            isDuplication = 3,
            GlError = NotCreateRegion,
            SurfaceNull = NotTriangulate,
            OverlaSurface = isDuplication,
        }

        #endregion

        #region プロパティ

        /// <summary>""
        /// ビューパラメータを
        /// </summary>
        public ViewParameters ViewParameters
        {
            get
            {
                return GetViewParameters();
            }
        }

        /// <summary>
        /// 立体エラーの収集
        /// </summary>
        public Dictionary<string, ErrorInfo> ErrorIdDic
        {
            get
            {
                if (filter == null)
                {
                    return null;
                }
                return filter.ErrorIdDic;
            }
        }

        private Dictionary<ObjectId, string> ObjectDic
        {
            get
            {
                if (filter != null)
                {
                    return filter.ObjectDic;
                }
                return null;
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 3Dビューア初期化
        /// </summary>
        /// <param name="doc"></param>
        public SALER3DViewerWindow(Document doc, Belnedex.Brarerex.AcLoad6.Model.AlmDocument almDoc, Dictionary<ComponentTypes, System.Drawing.Color> colorDic, ViewParameters viewParam = null)
        {
            InitializeComponent();

            teighaService = new TeighaServices();

            document = doc;
            almDocument = almDoc;
            colorDict = colorDic;

            viewModel = new SALFR3DViewerVM(document);
            DataContext = viewModel;

            // 表示領域
            page = new DrawingPage();
            page.Dock = DockStyle.Fill;

            // FormsHost
            _panel.Controls.Add(page);

            // 端子モジュールデータを取得する。
            page.LoadModuleType = DrawingPage.LoadModuleTypeKeys.Both;

            page.InitializeDatabase();

            page.OrbTracker.AxisMode = OrbitTracker.Axis.All;
            page.IsSetTarget = true;

            AddHandler();

            // 描画
            Write(true);

            if (viewParam != null)
            {
                SetViewParameters(viewParam);
            }
            else{
                page.TargetLocation = filter.ChangeViewAndGetTarget();
            }


            page.HelperDevice.OnSize(new System.Drawing.Size((int)Width, (int)Height));

            // モデルツリー内のコマンド用のバインディング
            // ChangeThreeDViewModeCommand
            CommandBindings.Add(new CommandBinding(SALFR3DViewerVM.ChangeThreeDViewModeCommand, ChangeViewMode, changeViewMode_CanExecute));
            CommandBindings.Add(new CommandBinding(SALFR3DViewerVM.ChangeTwoDViewModeCommand,  ChangeViewMode, changeViewMode_CanExecute));
            CommandBindings.Add(new CommandBinding(SALFR3DViewerVM.ChangeResetViewModeCommand, ChangeViewMode, changeViewMode_CanExecute));
            CommandBindings.Add(new CommandBinding(SALFR3DViewerVM.ChangeSelectInfoViewModeCommand, ChangeViewMode, changeViewMode_CanExecute)); // 20150129
            CommandBindings.Add(new CommandBinding(SALFR3DViewerVM.ChangeViewParametersCommand, ChangeViewParameters, changeViewMode_CanExecute));
            System.Windows.Interop.ComponentDispatcher.ThreadIdle += OnLoadedIdle;
            SelectedChangedHandle();
        }


        /// <summary>
        /// 画面の読み込み時の描画枠の初期化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoadedIdle(object sender, EventArgs e)
        {
            System.Windows.Interop.ComponentDispatcher.ThreadIdle -= OnLoadedIdle;

            if (page == null)
            {
                return;
            }

            var defaultZoom = ViewTools.GetZoom(page);
            page.ZoomFactor = ZoomRate;
            page.MinZoom = defaultZoom * ZoomRate;
            page.MaxZoom = defaultZoom * MaximumRate;
        }

        /// <summary>
        /// AppWindowManagerのSelectedChangedイベントを登録する。
        /// </summary>
        public async void SelectedChangedHandle()
        {
            await Task.Run(() => { while (Belnedex.Brarerex.AcLoad.Presentation.AppWindowManager.Get("") == null) ; });
            Belnedex.Brarerex.AcLoad.Presentation.AppWindowManager.Get("").SelectedChanged += SelectedChanged;
        }

        /// <summary>
        /// ビューパラメーターから表示状態を作る
        /// </summary>
        /// <param name="viewParam"></param>
        private void SetViewParameters(ViewParameters viewParam)
        {

            if (viewParam == null)
            {
                return;
            }
            viewModel.IsShowUpperSurface = viewParam.isShowUpperSurface;
            viewModel.IsShowLowerSurface = viewParam.isShowLowerSurface;
            viewModel.IsShowPelimeterSurface = viewParam.isShowPelimeterSurface;
            viewModel.IsThreeD = viewParam.isThreeD;

            foreach (BuildingStorey level in viewModel.LevelItems)
            {
                if (level.Id == viewParam.selectedLevelId)
                {
                    viewModel.SelectedLevel = level;
                }
            }

            foreach (Space space in viewModel.SpaceItems)
            {
                if (space.Id == viewParam.selectedSpaceId)
                {
                    viewModel.SelectedSpace = space;
                }
            }

            if (page == null)
            {
                return;
            }

            using (View vw = page.HelperDevice.ActiveView)
            {
                Point3d position = new Point3d(viewParam.ViewPositionX, viewParam.ViewPositionY, viewParam.ViewPositionZ);
                Point3d target = new Point3d(viewParam.ViewTargetX, viewParam.ViewTargetY, viewParam.ViewTargetZ);
                Vector3d upVector = new Vector3d(viewParam.ViewUpVectorX, viewParam.ViewUpVectorY, viewParam.ViewUpVectorZ);

                vw.SetView(position, target, upVector, viewParam.ViewFieldWidth, viewParam.ViewFieldHeight,
                    viewParam.IsPerspective ? Projection.Perspective : Projection.Parallel);
            }
        }

        /// <summary>
        /// ビューパラメーターの取得
        /// </summary>
        /// <returns>ビューパラメーター</returns>
        private ViewParameters GetViewParameters()
        {
            ViewParameters newParam = new ViewParameters();
            newParam.isShowUpperSurface = viewModel.IsShowUpperSurface;
            newParam.isShowLowerSurface = viewModel.IsShowLowerSurface;
            newParam.isShowPelimeterSurface = viewModel.IsShowPelimeterSurface;
            newParam.isThreeD = viewModel.IsThreeD;

            BuildingStorey selectedLevel = viewModel.SelectedLevel as BuildingStorey;
            if (selectedLevel != null && selectedLevel.Name != "(すべて)")
            {
                newParam.selectedLevelId = selectedLevel.Id;
            }

            Space selectedSpace = viewModel.SelectedSpace as Space;
            if (selectedSpace != null && selectedSpace.Name != "(すべて)")
            {
                newParam.selectedSpaceId = selectedSpace.Id;
            }

            using (View vw = page.HelperDevice.ActiveView)
            {
                newParam.ViewPositionX = vw.Position.X;
                newParam.ViewPositionY = vw.Position.Y;
                newParam.ViewPositionZ = vw.Position.Z;
                newParam.ViewTargetX = vw.Target.X;
                newParam.ViewTargetY = vw.Target.Y;
                newParam.ViewTargetZ = vw.Target.Z;
                newParam.ViewUpVectorX = vw.UpVector.X;
                newParam.ViewUpVectorY = vw.UpVector.Y;
                newParam.ViewUpVectorZ = vw.UpVector.Z;
                newParam.ViewFieldWidth = vw.FieldWidth;
                newParam.ViewFieldHeight = vw.FieldHeight;
                newParam.IsPerspective = vw.IsPerspective;
            }
            return newParam;
        }

        #endregion

        #region 画面上イベント・ハンドル

        /// <summary>
        /// Windowのロードが完了したときのイベント
        /// 他のサムネイルを選択されるのを防止した。20150129
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // サムネイルとモデルの色のイベント処理
            var method = SALFR3DViewerVM.ChangeSelectInfoViewModeCommand;
            method.Execute(null);  // コマンド発行
        }


        /// <summary>
        /// 画面終了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(isClose == false)
            {
                e.Cancel = true;
                this.Hide();
                return;
            }

            CommandBindings.Clear();

            Belnedex.Brarerex.AcLoad.Presentation.AppWindowManager.Get("").SelectedChanged -= SelectedChanged ;

            if (selectFrames != null)
            {
                RemoveSelection(ref selectFrames);
            }
            if (mouseHoverFrame != null)
            {
                RemoveSelection(ref mouseHoverFrame);
            }
            filter = null;
            if (page != null)
            {
                RemoveHandler();
                page.Close();
                _panel.Controls.Remove(page);
                page = null;
            }
            if (teighaService != null)
            {
                teighaService.Dispose();
                teighaService = null;
            }
        }

        #endregion

        #region メニューのイベント・ハンドラ

        /// <summary>
        /// 立軸ビュー再描画
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeViewParameters(object sender, RoutedEventArgs e)
        {
            if (filter == null)
            {
                return;
            }
            RemoveSelection(ref selectFrames);

            BuildingStorey targetBuilding = viewModel.SelectedLevel as BuildingStorey;
            if (targetBuilding != null)
            {
                if (targetBuilding.Name == "(すべて)")
                {
                    targetBuilding = null;
                }
            }
            Space targetSpace = viewModel.SelectedSpace as Space;
            if (targetSpace != null)
            {
                if (targetSpace.Name == "(すべて)")
                {
                    targetSpace = null;
                }
            }
            if ((filter.BuildingStoreyId == null && targetBuilding == null)
                || (targetBuilding != null
                && filter.BuildingStoreyId == targetBuilding.Id))
            {
                if ((filter.SpaceId == null && targetSpace == null)
                    || (targetSpace != null
                    && filter.SpaceId == targetSpace.Id))
                {
                    if (filter.IsShowUpperSurface == viewModel.IsShowUpperSurface
                        && filter.IsShowLowerSurface == viewModel.IsShowLowerSurface
                        && filter.IsShowPelimeterSurface == viewModel.IsShowPelimeterSurface
                        && filter.IsShowShadeSurface == viewModel.IsShowShadeSurface
                        && filter.IsShowAllSurface == viewModel.IsShowAllSurface
                        )
                    {
                        return;
                    }
                }
            }

            if (targetBuilding == null)
            {
                filter.BuildingStoreyId = null;
            }
            else
            {
                filter.BuildingStoreyId = targetBuilding.Id;
            }
            if (targetSpace == null)
            {
                filter.SpaceId = null;
            }
            else
            {
                filter.SpaceId = targetSpace.Id;
            }

            filter.IsShowUpperSurface = viewModel.IsShowUpperSurface;
            filter.IsShowLowerSurface = viewModel.IsShowLowerSurface;
            filter.IsShowPelimeterSurface = viewModel.IsShowPelimeterSurface;
            filter.IsShowShadeSurface = viewModel.IsShowShadeSurface;
            filter.IsShowAllSurface = viewModel.IsShowAllSurface;

            page.TargetLocation = filter.ChangeViewAndGetTarget();
            page.IsSetTarget = true;
            UpdateView();
        }

        /// <summary>
        /// 三軸/平面　表示の反映
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ChangeViewMode(object sender, RoutedEventArgs e)
        {
            if (filter == null)
            {
                return;
            }

            filter.DeleteViewCube();

            if (viewModel.IsThreeD == true)
            {
                ViewTools.SetView(page, 0.0, 45.0, 45.0, Vector3d.ZAxis);
                ViewTools.ZoomFitPage(page, 0.8);
            }
            else if (viewModel.IsTwoD == true)
            {
                ViewTools.SetView(page, 0.0, 90.0, 0.0, Vector3d.YAxis);
                // 描画が2Dの時の表示枠がやや、大きめに取るようにする
                ViewTools.ZoomFitPage(page, 1.2);
            }

            using (View vw = page.HelperDevice.ActiveView)
            {
                var pnt = vw.GetNumPixelsInUnitSquare(Point3d.Origin);
                filter.ViewCubeScale = ViewCubeSize / pnt.X;
            }

            filter.AddViewCube();
            filter.SetViewCube(GetRightTopPoint());

            UpdateView();
        }

        /// <summary>
        /// 画面の実行確認イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void changeViewMode_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// 再描画
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DrawingPage_Paint(object sender, PaintEventArgs e)
        {
            ViewTools.Paint(page);
        }

        /// <summary>
        /// ウィンドウのリサイズ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DrawingPage_Resize(object sender, EventArgs e)
        {
            ViewTools.Resize(page);

            if (filter == null)
            {
                return;
            }
            using (View vw = page.HelperDevice.ActiveView)
            {
                var pnt = vw.GetNumPixelsInUnitSquare(Point3d.Origin);
                filter.ViewCubeScale = ViewCubeSize / pnt.X;
            }
            // 図形挙動関数の呼び出し
            filter.SetViewCube(GetRightTopPoint());
            page.Invalidate();
        }

        /// <summary>
        /// マウスホイールの動きで移動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DrawingPage_MouseWheel(object sender, MouseEventArgs e)
        {
            if (filter == null)
            {
                return;
            }
            ViewTools.Zoom(page, e.Location, e.Delta);

            using (View vw = page.HelperDevice.ActiveView)
            {
                var pnt = vw.GetNumPixelsInUnitSquare(Point3d.Origin);
                filter.ViewCubeScale = ViewCubeSize / pnt.X;
            }

            filter.SetViewCube(GetRightTopPoint());
            page.Invalidate();
        }

        /// <summary>
        /// キープレスで描画操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DrawingPage_KeyDown(object sender, KeyEventArgs e)
        {
            ViewTools.KeyDown(page, e.KeyCode);
            page.Invalidate();
        }

        /// <summary>
        /// マウスダウンで描画操作の確立
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DrawingPage_MouseDown(object sender, MouseEventArgs e)
        {
            if (mouseMode != ViewTools.MouseMode.None)
            {
                return;
            }

            if (e.Button == MouseButtons.Left)
            {
                //図形の上を選択しているかの確認
                mouseDownIds = GetSelectedObjectIds(page, e.Location);
                //　描画制御の登録
                SetRotationRate(e.Location);

                if ((System.Windows.Forms.Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                {
                    if (allowDolly == true)
                    {
                        preCursol = page.Cursor;
                        page.Cursor = DollyCursol;
                        mouseMode = Belnedex.Win.Drawing.ViewTools.MouseMode.Dolly;
                        startSelPoint = e.Location;
                        mouseDownButton = e.Button;
                    }
                }
                else
                {
                    if (allowOrbit == true)
                    {
                        mouseMode = Belnedex.Win.Drawing.ViewTools.MouseMode.Orbit;
                        ViewTools.StartOrbit(page, e.Location);
                        mouseDownButton = e.Button;
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                return;
            }
            else if (e.Button == MouseButtons.Middle) // ドリー
            {
                if (allowDolly == true)
                {
                    preCursol = page.Cursor;
                    page.Cursor = DollyCursol;
                    mouseMode = Belnedex.Win.Drawing.ViewTools.MouseMode.Dolly;
                    startSelPoint = e.Location;
                    mouseDownButton = e.Button;
                }
            }
        }

        /// <summary>
        /// マウス移動で描画操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DrawingPage_MouseMove(object sender, MouseEventArgs e)
        {
            switch (mouseMode)
            {
                case ViewTools.MouseMode.Orbit:
                    ViewTools.Orbiting(page, e.Location);
                    mouseDownIds = null;

                    if (filter != null)
                        filter.SetViewCube(GetRightTopPoint());

                    break;

                case ViewTools.MouseMode.Dolly:
                    ViewTools.Dolly(page, startSelPoint, e.Location);
                    startSelPoint = e.Location;
                    mouseDownIds = null;

                    if (filter != null)
                        filter.SetViewCube(GetRightTopPoint());

                    break;

                case ViewTools.MouseMode.None: // ハイライト
                    if (mouseDownIds == null)
                    {
                        //コリジョン
                        ObjectIdCollection moveIds = GetSelectedObjectIds(page, e.Location);

                        bool isSame = false;
                        if (mouseMoveIds != null && moveIds != null && mouseMoveIds.Count == moveIds.Count)
                        {
                            isSame = true;

                            foreach (ObjectId id in moveIds)
                            {
                                if (!mouseMoveIds.Contains(id))
                                {
                                    isSame = false;

                                    break;
                                }
                            }
                        }

                        if (!isSame)
                        {
                            RemoveSelection(ref mouseHoverFrame); // ハイライト状態のものを削除

                            if (moveIds != null && moveIds.Count > 0)
                            {
                                UpdateSelection(moveIds, ref mouseHoverFrame, true);

                                //次回ハイライトとAppWindowManager.Selectの比較用
                                mouseMoveIds = moveIds;
                            }
                            else
                            {
                                mouseMoveIds = null;
                            }
                        }
                    }
                    break;
            }

            page.Invalidate();
        }

        /// <summary>
        /// マウスアップで操作終了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DrawingPage_MouseUp(object sender, MouseEventArgs e)
        {
            //マウスダウンしたボタンのマウスアップ
            if (e.Button == mouseDownButton)
            {
                switch (mouseMode)
                {
                    case ViewTools.MouseMode.Orbit:
                        ViewTools.Orbitied(page);
                        break;

                    case ViewTools.MouseMode.Dolly:
                        page.Cursor = preCursol;
                        break;
                }
                this.mouseMode = ViewTools.MouseMode.None;
                this.mouseDownButton = MouseButtons.None;
            }

            if (page != null)
            {
                if (mouseDownIds == null)
                {
                    return;
                }

                ObjectIdCollection itemIds = null;
                if (e.Button == MouseButtons.Left) // 左マウスクリック
                {
                    // マウスアップ時の　ObjectId 取得
                    itemIds = GetSelectedObjectIds(page, e.Location);
                }

                //選択を削除
                RemoveSelection(ref selectFrames);

                if (itemIds != null)
                {
                    bool isEqual = false;
                    if (mouseMoveIds != null && mouseMoveIds.Count == itemIds.Count)
                    {
                        isEqual = true;

                        foreach (ObjectId downId in itemIds)
                        {
                            if (!mouseMoveIds.Contains(downId))
                            {
                                isEqual = false;

                                break;
                            }
                        }

                        if (isEqual)
                        {
                            foreach (ObjectId id in mouseMoveIds)
                            {
                                if (!itemIds.Contains(id))
                                {
                                    isEqual = false;

                                    break;
                                }
                            }
                        }
                    }

                    if (isEqual == true)
                    {
                        if (ShowView(mouseDownIds) == false) // 立軸のサイコロ部の判定
                        {
                            UpdateSelection(mouseDownIds, ref selectFrames , false);

                            if (this.chkIsSelectStructure.IsChecked == true)
                            {
                                List<string> selectSurfaceIds = new List<string>();
                                for (int i = 0; i < mouseDownIds.Count; i++)
                                {
                                    if (this.ObjectDic.ContainsKey(mouseDownIds[i]))
                                    {
                                        string surfaceId = this.ObjectDic[mouseDownIds[i]];
                                        
                                        if(!selectSurfaceIds.Contains(surfaceId)){
                                            selectSurfaceIds.Add(surfaceId);                                        
                                        }
                                    }
                                }
                                SelectedItem(selectSurfaceIds);
                            }
                        }
                    }
                    mouseDownIds = null;
                }
            }

            //何かの描画操作が終わった場合には立軸の配置を帰る
            if (filter != null)
                filter.SetViewCube(GetRightTopPoint());

            page.Invalidate();
        }

        #endregion

        #region 図形の描画関数群

        /// <summary>
        /// ウィンドウを閉じる
        /// </summary>
        public void Close()
        {
            isClose = true;
            base.Close();
        }

        /// <summary>
        /// データベースの初期化
        /// </summary>
        /// <returns></returns>
        private bool Write(bool isLine)
        {
            page.InitializeDatabase();

            page.Database.LineWeightDisplay = true;

            // 3Dビューア データの設定
            filter = new ThreeDViewDrawer();

            // 図面データの登録
            bool isErrorCheked = filter.FillDatabase(page.Database, document, almDocument, colorDict, isLine);

            // 描画
            page.Database.UpdateExt(true);

            if (page != null)
            {
                ViewTools.ChangeActiveViewMode(page, RenderMode.GouraudShaded);
            }

            // ズームフィット
            ViewTools.ZoomFitPage(page, 1.0);

            ShowFront();

            page.Invalidate();

            return isErrorCheked;
        }

       

        private void SetRotationRate(System.Drawing.Point location)
        {
            // 右上で回転レート落とす
            if (location.Y < 100 
                && location.X > page.Width - 100) 
            {
                page.OrbTracker.RotationRate = 0.5;
            }
            else
            {
                page.OrbTracker.RotationRate = 2.0;
            }
        }

        /// <summary>
        /// ハンドルの登録
        /// </summary>
        private void AddHandler()
        {
            page.KeyDown += new KeyEventHandler(this.DrawingPage_KeyDown);
            page.MouseDown += new MouseEventHandler(this.DrawingPage_MouseDown);
            page.MouseMove += new MouseEventHandler(this.DrawingPage_MouseMove);
            page.MouseUp += new MouseEventHandler(this.DrawingPage_MouseUp);
            page.MouseWheel += new MouseEventHandler(this.DrawingPage_MouseWheel);
            page.Paint += new PaintEventHandler(this.DrawingPage_Paint);
            page.Resize += new EventHandler(this.DrawingPage_Resize);
        }

        /// <summary>
        /// ハンドルのはがし
        /// </summary>
        private void RemoveHandler()
        {
            page.KeyDown -= new KeyEventHandler(this.DrawingPage_KeyDown);
            page.MouseDown -= new MouseEventHandler(this.DrawingPage_MouseDown);
            page.MouseMove -= new MouseEventHandler(this.DrawingPage_MouseMove);
            page.MouseUp -= new MouseEventHandler(this.DrawingPage_MouseUp);
            page.MouseWheel -= new MouseEventHandler(this.DrawingPage_MouseWheel);
            page.Paint -= new PaintEventHandler(this.DrawingPage_Paint);
            page.Resize -= new EventHandler(this.DrawingPage_Resize);
        }

        /// <summary>
        /// 立軸の配置
        /// </summary>
        /// <returns></returns>
        private Point3d GetRightTopPoint()
        {
            return GetRightTopPoint(GetModelMinToMaxLength()/2.0);
        }

       
        /// <summary>
        /// 立軸の表示位置
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        private Point3d GetRightTopPoint(double offset)
        {
            Point3d pt = new Point3d();
            double xMargin = 60.0;
            double yMargin = 60.0;

            // 立軸の描画位置の座標系算出
            pt = EntityTools.ToEyeToWorld(page,
                                (int)(page.HelperDevice.ActiveView.Viewport.MaxPoint.X - xMargin),
                                (int)(page.HelperDevice.ActiveView.Viewport.MaxPoint.Y + yMargin));

            return OffsetToCamera(pt, offset);
        }

        /// <summary>
        /// カメラ座標の取得
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private Point3d OffsetToCamera(Point3d pt, double value)
        {
            using (View vw = page.HelperDevice.ActiveView)
            {
                Point3d position = vw.Position;
                Point3d target = vw.Target; // カメラ座標の最大縮尺の取得、
                Vector3d cameraNormal = position.GetAsVector() - target.GetAsVector();

                pt += cameraNormal / cameraNormal.Length * value;
            }
            return pt;
        }

        /// <summary>
        /// 図形の最大長
        /// </summary>
        /// <returns></returns>
        private double GetModelMinToMaxLength()
        {
            if (filter != null)
            {
                Extents3d? extents = this.filter.Extents;
            }
            else
            {
                return 0;
            }
            return this.filter.Extents.MinPoint.GetVectorTo(this.filter.Extents.MaxPoint).Length;
        }
        
        /// <summary>
        /// Entity選択融除
        /// </summary>
        /// <param name="selectFrames">選択されたObjectId配列</param>
        private void RemoveSelection(ref List<SelectFrame> selectFrames)
        {
            if (selectFrames != null)
            {
                using (View vw = page.HelperDevice.ActiveView)
                {
                    foreach (SelectFrame frame in selectFrames)
                    {
                        vw.Erase(frame);
                    }
                    selectFrames.Clear();
                    selectFrames = null;
                }
                UpdateView();
            }
        }

        /// <summary>
        /// Entity選択
        /// </summary>
        /// <param name="selected">選択されたObjectId配列</param>
        private void UpdateSelection(ObjectIdCollection selected, ref List<SelectFrame> selectFrames, bool isTemp)
        {
            if (selectFrames == null)
            {
                selectFrames = new List<SelectFrame>();
            }
            SelectFrame selectFrame = new SelectFrame(document, ObjectDic, selected, isTemp);
            using (View vw = page.HelperDevice.ActiveView)
            {
                selectFrame.Add(vw);
            }

            selectFrames.Add(selectFrame);

            UpdateView();
        }

        /// <summary>
        /// EntityのIdからSurfaceのIdを取得する
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private string GetSurfaceIdFromEntity(ObjectId id)
        {
            string result = "";
            if (ObjectDic != null
                && ObjectDic.ContainsKey(id))
            {
                result = ObjectDic[id];
            }
            return result;
        }

        /// <summary>
        /// SurfaceのIdからEntityのObjectIdの取得
        /// </summary>
        /// <param name="surfaceId">面のId</param>
        /// <returns></returns>
        private ObjectIdCollection GetEntitiesFromId(string surfaceId)
        {
            ObjectIdCollection ids = new ObjectIdCollection();
            if (ObjectDic == null)
            {
                return ids;
            }

            foreach (ObjectId id in ObjectDic.Keys)
            {
                if (ObjectDic[id] != surfaceId)
                {
                    continue;
                }

                using (Entity item = id.GetObject(OpenMode.ForRead) as Entity)
                using (LayerTableRecord layer = item.LayerId.GetObject(OpenMode.ForRead) as LayerTableRecord)
                {
                    if (!layer.IsFrozen)
                    {
                        ids.Add(id);
                    }
                }
            }

            return ids;
        }

        /// <summary>
        /// ビューの更新
        /// </summary>
        private void UpdateView()
        {
            page.HelperDevice.Invalidate();
            page.HelperDevice.Update();
        }

        /// <summary>
        /// 立軸変更
        /// </summary>
        /// <param name="xAngle"></param>
        /// <param name="yAngle"></param>
        /// <param name="zAngle"></param>
        /// <param name="up"></param>
        private void ShowView(double xAngle, double yAngle, double zAngle, Vector3d up)
        {
            filter.DeleteViewCube();
            ViewTools.SetView(page, xAngle, yAngle, zAngle, up);

            using (View vw = page.HelperDevice.ActiveView)
            {
                var pnt = vw.GetNumPixelsInUnitSquare(Point3d.Origin);
                filter.ViewCubeScale = ViewCubeSize / pnt.X;
            }
            filter.AddViewCube();
            filter.SetViewCube(GetRightTopPoint());
            page.Invalidate();
        }

        /// <summary>
        /// 右平面表示
        /// </summary>
        private void ShowRight()
        {
            ShowView(0.0, 0.0, 180.0, Vector3d.ZAxis);
        }

        /// <summary>
        /// 背面表示
        /// </summary>
        private void ShowBack()
        {
            ShowView(0.0, 0.0, -90.0, Vector3d.ZAxis);
        }

        /// <summary>
        /// 上平面表示
        /// </summary>
        private void ShowUp()
        {
            ShowView(0.0, 90.0, 0.0, Vector3d.YAxis);
        }

        /// <summary>
        /// 左平面表示
        /// </summary>
        private void ShowLeft()
        {
            ShowView(0.0, 0.0, 0.0, Vector3d.ZAxis);
        }

        /// <summary>
        /// 正面表示
        /// </summary>
        private void ShowFront()
        {
            ShowView(0.0, 0.0, 90.0, Vector3d.ZAxis);
        }

        /// <summary>
        /// 底面表示
        /// </summary>
        private void ShowBottom()
        {
            ShowView(0.0, -90.0, 0.0, Vector3d.YAxis);
        }


        /// <summary>
        /// 立軸判定
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private bool ShowView(ObjectIdCollection ids)
        {
            bool isTouch = false;
            if (ids.Count > 0)
            {
                ObjectId id = ids[0];

                using (Entity item = id.GetObject(OpenMode.ForRead) as Entity)
                {
                    if (item.GetType() == typeof(BlockReference))
                    {
                        BlockReference breferance = (BlockReference)item;

                        if (breferance.AttributeCollection.Count > 0)
                        {
                            using (var id2 = breferance.AttributeCollection[0].GetObject(OpenMode.ForRead) as AttributeReference)
                            {
                                switch (ThreeDViewDrawer.GetViewCubeType(id2.Tag))
                                {
                                    case ThreeDViewDrawer.ViewCubeDirectionKeys.上:
                                        ShowUp();
                                        isTouch = true;
                                        break;
                                    case ThreeDViewDrawer.ViewCubeDirectionKeys.下:
                                        ShowBottom();
                                        isTouch = true;
                                        break;
                                    case ThreeDViewDrawer.ViewCubeDirectionKeys.右:
                                        ShowRight();
                                        isTouch = true;
                                        break;
                                    case ThreeDViewDrawer.ViewCubeDirectionKeys.左:
                                        ShowLeft();
                                        isTouch = true;
                                        break;
                                    case ThreeDViewDrawer.ViewCubeDirectionKeys.後:
                                        ShowBack();
                                        isTouch = true;
                                        break;
                                    case ThreeDViewDrawer.ViewCubeDirectionKeys.前:
                                        ShowFront();
                                        isTouch = true;
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            return isTouch;
        }

        #region ジオメトリ関数

        ///<summary>
        ///ピック位置から選択エレメントのObjectIdsを取得する
        /// </summary>
        ///<param name="page">描画パネル</param>
        /// <param name="location">マウスポインター(左クリックの位置)</param>
        private ObjectIdCollection GetSelectedObjectIds(DrawingPage page, Point location)
        {
            //座標指定で図形を絞る。（3dを使用のためマージンを加算
            ObjectIdCollection selected = EntityTools.HitTestEntities(page, location, 3);

            Point3d mouseLocation = EntityTools.ToEyeToWorld(page, location.X, location.Y);//　ワールド座標でのマウスカーソルの位置
            //　ビュー座標
            Vector3d vectorX = Vector3d.XAxis; // 画面横方向
            Vector3d vectorY = Vector3d.YAxis;// 画面縦方向
            Vector3d vectorZ = Vector3d.ZAxis;// 奥行き方向
            GetAppearanceVector(ref vectorX, ref vectorY, ref vectorZ);

            // 立軸の前にある仮の平面
            Plane viewFrontPlane = new Plane(GetRightTopPoint((GetModelMinToMaxLength() / 2.0) + (ViewCubeSize * filter.ViewCubeScale)), -vectorZ);

            // マウスカーソルからの線と平面の交点
            Point3d viewFrontPlaneOnMousePoint = Point3d.Origin;
            if (IsExistAndGetViewFrontPlaneOnMousePoint(mouseLocation, vectorZ, viewFrontPlane, ref viewFrontPlaneOnMousePoint) == false)
            {
                return null;
            }
            Line3d mouseLineZ = new Line3d(viewFrontPlaneOnMousePoint, viewFrontPlaneOnMousePoint - vectorZ);

            //画面のXYZの端点算出
            Rectangle3d rectangleX, rectangleY;
            GetRectangleMouse(vectorX, vectorY, vectorZ, viewFrontPlaneOnMousePoint, out rectangleX, out rectangleY);

            // どの図形とどの当たるか
            ObjectId selectId = ObjectId.Null;//　一番手前の図形
            double distance = double.MaxValue ;//　一番近い図形との距離
            foreach (ObjectId id in selected) //　1室が多いので
            {
                if (id.IsErased)
                {
                    continue;
                }

                using (Entity item = id.GetObject(OpenMode.ForRead) as Entity)
                using (LayerTableRecord layer = item.LayerId.GetObject(OpenMode.ForRead) as LayerTableRecord)
                {
                    if (layer.IsFrozen)
                    {
                        continue;
                    }
                    List<Plane> entityPlaneList;
                    List<Point3dCollection> entityPointList;
                    GetPlaneListAndPointListFromEntity(item, out entityPlaneList, out entityPointList);
                    if (IsExistCloseEntityFromPlane(viewFrontPlaneOnMousePoint, mouseLineZ, entityPlaneList, ref distance))
                    {
                        selectId = item.Id;
                    }

                    foreach (var plane in entityPlaneList)
                    {
                        if (plane != null)
                        {
                            plane.Dispose();
                        }
                    }
                    entityPlaneList.Clear();

                    if (IsExistCloseEntityFromPointList(viewFrontPlaneOnMousePoint, rectangleX, rectangleY, entityPointList, ref distance))
                    {
                        selectId = item.Id;
                    }
                }
            }
            mouseLineZ.Dispose(); // 部品のを開放

            ObjectIdCollection result = null;
            if (selectId != ObjectId.Null)
            {
                result = new ObjectIdCollection();
                string surfaceId = GetSurfaceIdFromEntity(selectId);
                if (surfaceId.Length == 0)
                {
                    result.Add(selectId);
                }
                else
                {
                    result = GetEntitiesFromId(surfaceId);
                }
            }
            selected.Dispose();// 部品のを開放
            return result;
        }

        // X,Y,Z　方向の表示の線を距離算出用に登録
        private void GetRectangleMouse(Vector3d vectorX, Vector3d vectorY, Vector3d vectorZ, Point3d viewFromtPlaneOnMousePoint, out Rectangle3d rectangleX, out Rectangle3d rectangleY)
        {
            // マウスカーソルの当たり判定の大きさ
            double size = 100.0;

            // 画面の大きさ
            double distance = 0.0;
            using (var vw = page.HelperDevice.ActiveView)
            {
                distance = viewFromtPlaneOnMousePoint.GetVectorTo(vw.Target).Length;
            }
            // マウスカーソルを通る範囲
            Point3d upperPoint = viewFromtPlaneOnMousePoint - vectorZ * distance * 2.0;
            rectangleX = new Rectangle3d(viewFromtPlaneOnMousePoint - vectorX * size, viewFromtPlaneOnMousePoint + vectorX * size,
                upperPoint - vectorX * size, upperPoint + vectorX * size);
            rectangleY = new Rectangle3d(viewFromtPlaneOnMousePoint - vectorY * size, viewFromtPlaneOnMousePoint + vectorY * size,
                upperPoint - vectorY * size, upperPoint + vectorY * size);
        }

        // マウスの座標を移動させた平面（カメラから離れた位置）
        private bool IsExistAndGetViewFrontPlaneOnMousePoint(Point3d worldMouseLocation, Vector3d vectorZ, Plane viewFrontPlane, ref Point3d viewFrontPlaneOnMousePoint)
        {
            //マウスカーソルの先を見た線
            Line3d mouseLineZ = new Line3d(worldMouseLocation, worldMouseLocation + vectorZ);

            // マウスカーソルの線と平面の交点取得 (Target.Zが0なので X座標 Y座標がwoeldMouseLocationの値と変わらないはず)
            Point3d[] result = mouseLineZ.IntersectWith(viewFrontPlane);
            if (result == null)
            {
                return false;
            }
            foreach (Point3d pt in result)
            {
                viewFrontPlaneOnMousePoint = pt;

                break;
            }
            if (viewFrontPlaneOnMousePoint == Point3d.Origin)
            {
                return false;
            }

            return true;
        }

        // View座標系でのX,Y,Z方向を取得
        private void GetAppearanceVector(ref Vector3d vectorX, ref Vector3d vectorY, ref Vector3d vectorZ)
        {
            vectorX = Vector3d.XAxis;
            vectorY = Vector3d.YAxis;
            vectorZ = Vector3d.ZAxis;
            using (View vw = page.HelperDevice.ActiveView)
            using (AbstractViewPE pe = new AbstractViewPE(vw))
            {
                vectorX = vectorX.TransformBy(pe.EyeToWorld);
                vectorY = vectorY.TransformBy(pe.EyeToWorld);
                vectorZ = vectorZ.TransformBy(pe.EyeToWorld);
            }
        }

        // エンティティをPlaneのリストかPointのリストで取得
        private void GetPlaneListAndPointListFromEntity(Entity item, out List<Plane> planeList, out List<Point3dCollection> pointList)
        {
            planeList = new List<Plane>();
            pointList = new List<Point3dCollection>();
            if (item.GetType() == typeof(BlockReference))
            {
                BlockReference breferance = (BlockReference)item;

                planeList.Add(new Plane(breferance.Position, breferance.Normal));
            }
            else if (item.GetType() == typeof(PolyFaceMesh))
            {
                PolyFaceMesh pfmesh = (PolyFaceMesh)item;

                using (Point3dCollection pts = new Point3dCollection())
                {
                    foreach (ObjectId id in pfmesh)
                    {

                        using (DBObject dbObj = id.GetObject(OpenMode.ForRead))
                        {
                            PolyFaceMeshVertex vertex = dbObj as PolyFaceMeshVertex;
                            if (vertex != null)
                            {
                                pts.Add(vertex.Position); // 図面に番号をつけて代入
                            }
                        }
                    }
                    if (pts.Count > 2)
                    {
                        planeList.Add(new Plane(pts[0], pts[1], pts[2]));
                    }
                }
            }
            else if (item.GetType() == typeof(Region))
            {
                Region region = (Region)item;

                planeList.Add(region.GetPlane());
            }
            else if (item.GetType() == typeof(Polyline3d))
            {
                Polyline3d p3 = (Polyline3d)item;
                Point3dCollection pts = new Point3dCollection();
                foreach (ObjectId id in p3)
                {
                    using (PolylineVertex3d pline = id.GetObject(OpenMode.ForRead) as PolylineVertex3d)
                    {
                        if (pline != null)
                        {
                            pts.Add(pline.Position);
                        }
                    }
                }
                pointList.Add(pts);
            }
        }

        // 面からの有無
        private bool IsExistCloseEntityFromPlane(Point3d distancePoint1, Line3d mouseLine, List<Plane> planeList, ref double distance)
        {
            if (planeList == null || planeList.Count == 0)
            {
                return false;
            }

            bool result = false;
            foreach (var checkPlane in planeList)
            {
                if (checkPlane == null)
                {
                    continue;
                }
                Point3d[] resultPt = checkPlane.IntersectWith(mouseLine);
                if (resultPt == null)
                {
                    continue;
                }

                foreach (Point3d pt in resultPt)
                {
                    double currentDistance = pt.DistanceTo(distancePoint1);
                    if (distance > currentDistance)
                    {
                        distance = currentDistance;
                        result = true;
                    }
                }
            }
            return result;
        }

        // ポイント距離から有無
        private bool IsExistCloseEntityFromPointList(Point3d distancePoint1, Rectangle3d rectangleX, Rectangle3d rectangleY, List<Point3dCollection> pointList, ref double distance)
        {
            if (pointList == null || pointList.Count == 0)
            {
                return false;
            }

            bool result = false;
            foreach (var pts in pointList)
            {
                for (int i = 0; i <= pts.Count - 1; i++)
                {
                    Point3d pt = pts[i];
                    Point3d nextPt = Point3d.Origin;
                    if (i == pts.Count - 1)
                    {
                        nextPt = pts[0];
                    }
                    else
                    {
                        nextPt = pts[i + 1];
                    }

                    if (isExistAndGetDistance(distancePoint1, rectangleX, pt, nextPt, ref distance))
                    {
                        result = true;
                    }
                    if (isExistAndGetDistance(distancePoint1, rectangleY, pt, nextPt, ref distance))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        // 交点があるか、距離の算出
        private bool isExistAndGetDistance(Point3d distancePoint1, Rectangle3d rectangle, Point3d pt, Point3d nextPt, ref double distance)
        {
            bool result = false;
            // マウスカーソルで出来た長方形上に線分が入っているか
            foreach (var rectanglePoint in CalcTools.GetRectangleIntersectPoint(rectangle.LowerLeft, rectangle.LowerRight, rectangle.UpperRight, rectangle.UpperLeft, pt, nextPt))
            {
                double currentDistance = rectanglePoint.DistanceTo(distancePoint1);
                if (distance > currentDistance)
                {
                    distance = currentDistance;
                    result = true;
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// 選択状態の復帰(命名法則に当てはめると SelectedItemID)
        /// </summary>
        /// <param name="ids">Entityのid配列</param>
        void SelectedItem(List<string> ids)
        {
            var mgr = Belnedex.Brarerex.AcLoad.Presentation.AppWindowManager.Get("");

            // 20150218 RevitId lib.
            if(0 < ids.Count ) 
            {
                this.viewModel.SelectItemRevitId = ids[0];
            }

            List<Belnedex.CommonEntity.EntityBase> entities = new List<Belnedex.CommonEntity.EntityBase>();
            foreach (string id in ids)
            {
                Belnedex.CommonEntity.EntityBase entity = ConvertSurfaceToCommonEntity(id);
                if (!entities.Contains(entity))
                {
                    entities.Add(entity);
                }
            }
            mgr.Select(
                this, 
                new Belnedex.CommonEntity.EntityEventArgs(entities));
        }

        /// <summary>
        /// 外部からの選択状態の復帰
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void SelectedChanged(object sender, Belnedex.CommonEntity.EntityEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            if (e.EntityList == null)
            {
                return;
            }
            if (this.chkIsSelectStructure.IsChecked != true)
            {
                return;
            }

            RemoveSelection(ref selectFrames);

            foreach (Belnedex.CommonEntity.EntityBase entity in e.EntityList)
            {
                List<string> surfaceList = ConvertCommonEntityToSurface(entity);
                if (surfaceList != null)
                {
                    foreach (string surfaceId in surfaceList)
                    {
                        UpdateSelection(this.GetEntitiesFromId(surfaceId), ref selectFrames, false);
                    }
                }
            }
        }

        /// <summary>
        /// SALFR拡張から取得したSurfaceのIdからCommonEntityへ変換
        /// </summary>
        /// <param name="surfaceId">SALFR拡張から取得したSurfaceのId</param>
        /// <returns>CommonEntity</returns>
        private Belnedex.CommonEntity.EntityBase ConvertSurfaceToCommonEntity(string surfaceId)
        {
            Belnedex.CommonEntity.EntityBase result = null;
            string cadObjectId = null;
            string roomStructurRevitUID = null;

            //どの面かのチェック(天井、床、外周) or それ以外の図形
            if (document.AllSurfaces.Any(item => item.Id == surfaceId))
            {
                Surface surfaceModel = document.AllSurfaces.FirstOrDefault(item => item.Id == surfaceId);

                if (string.IsNullOrEmpty(surfaceModel.SpaceIdRef1))
                {
                    return null;
                }

                Space spaceModel = document.Spaces.FirstOrDefault(item => item.Id == surfaceModel.SpaceIdRef1);

                if (spaceModel == null)
                {
                    return null;
                }
                // 片方の室が該当面を持っていなかった場合 
                if (spaceModel.SurfaceIds.Any(spSurfaceId => surfaceId == spSurfaceId) == false)
                {
                    // もう一つの室を探してみる
                    if (!string.IsNullOrEmpty(surfaceModel.SpaceIdRef2))
                    {
                        Space space2Model = document.Spaces.FirstOrDefault(item => item.Id == surfaceModel.SpaceIdRef2);

                        if (space2Model != null && space2Model.SurfaceIds.Any(spSurfaceId => surfaceId == spSurfaceId))
                        {
                            spaceModel = space2Model;
                        }
                    }
                }
                
                cadObjectId = spaceModel.CadObjectId;
                roomStructurRevitUID = surfaceModel.CadObjectId;

            }
            else
            {
                //どの開口かのチェック
                // どの図形かのチェック
                Surface surfaceModel = document.AllSurfaces.FirstOrDefault(su => su.Openings.Any(opening => opening.Id == surfaceId));

                if (surfaceModel != null)
                {
                    Opening opening = surfaceModel.Openings.FirstOrDefault(item => item.Id == surfaceId);
                    if(opening == null || string.IsNullOrEmpty(surfaceModel.SpaceIdRef1))
                    {
                        return null;
                    }
                      
                    Space space = document.Spaces.FirstOrDefault(item => item.Id == surfaceModel.SpaceIdRef1);

                    if (space == null)
                    {
                        return null;
                    }
                    cadObjectId = space.CadObjectId;
                    roomStructurRevitUID = opening.CadObjectId;
                }
            }

            if (cadObjectId == null
                || roomStructurRevitUID == null)
            {
                return null;
            }

            
            foreach (Belnedex.Brarerex.AcLoad6.Model.Entity.Room room in this.almDocument.Rooms)
            {
                if (room.RevitUID == cadObjectId)
                {
                    var targetRoomDC = (Belnedex.Brarerex.AcLoad.Presentation.AppWindowManager.Get("")).BM.PageData.RoomRegist.Room.RoomItemSource.Find
                        (x => x.ID == room.ID);
                    if (targetRoomDC == null)
                    {
                        break;
                    }
                    result = targetRoomDC.StructureItemsSource.Find(x => x.RevitUID == roomStructurRevitUID);
                    break;
                }
            }
            return result;
            
        }

        /// <summary>
        /// CommonEntityからSALFR拡張のSurfaceのIdの取得
        /// </summary>
        /// <param name="entity">CommonEntity</param>
        /// <returns>SALFR拡張から取得したSurfaceのId</returns>
        private List<string> ConvertCommonEntityToSurface(Belnedex.CommonEntity.EntityBase entity)
        {
            List<string> result = new List<string>();

            if (entity.GetType() == typeof(Belnedex.Brarerex.AcLoad.Presentation.Content.RoomRegist.RoomDc))
            {
                string targetSpaceUID = (entity as Belnedex.Brarerex.AcLoad.Presentation.Content.RoomRegist.RoomDc).RevitUID;

                foreach (var space in document.Spaces)
                {
                    if (space.CadObjectId == targetSpaceUID)
                    {
                        foreach (string spaceSurfaceId in space.SurfaceIds)
                        {
                            result.Add(spaceSurfaceId);
                        }
                    }
                }
            }
            else if (entity.GetType() == typeof(Belnedex.Brarerex.AcLoad.Presentation.Content.RoomRegist.StructureDc))
            {
                Belnedex.Brarerex.AcLoad.Presentation.Content.RoomRegist.StructureDc structure =
                    (entity as Belnedex.Brarerex.AcLoad.Presentation.Content.RoomRegist.StructureDc);

                Belnedex.Brarerex.AcLoad6.Model.Entity.Room room =
                    this.almDocument.Rooms.Find(x => x.ID == structure.RoomID);

                if (room == null)
                {
                    return null;
                }

                string targetSpaceUID = room.RevitUID;

                string structurRevitUID = structure.RevitUID;

                // SALFR拡張のSpace
                foreach (var space in document.Spaces)
                {
                    // 対象室の面
                    if (space.CadObjectId == targetSpaceUID)
                    {
                        // 対象室の面IDの取得
                        foreach (string spaceSurfaceId in space.SurfaceIds)
                        {
                            // 対象室の全面
                            Surface surface = document.AllSurfaces.FirstOrDefault(item => item.Id == spaceSurfaceId);
                            if (surface != null)
                            {
                                // 面のなかの開口
                                foreach (var opening in surface.Openings)
                                {
                                    // 当たり判定
                                    if (opening.CadObjectId == structurRevitUID)
                                    {
                                        result.Add(opening.Id);
                                        break;
                                    }
                                }

                                if (result.Count <= 0)
                                {
                                    if (surface.CadObjectId == structurRevitUID)
                                    {
                                        result.Add(spaceSurfaceId);
                                        break;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }

                    if (result.Count > 0)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        #endregion
    }
}
