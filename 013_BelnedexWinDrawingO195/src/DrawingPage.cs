using System;
using System.Drawing;
using System.Windows.Forms;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.GraphicsSystem;
using Teigha.Runtime;

namespace Belnedex.Win.Drawing
{
    /// <summary>
    /// Teigha の図面データベースを GS モジュールで表示する描画部品
    /// </summary>
    public class DrawingPage : Control
    {
        #region 列挙体

        /// <summary>
        /// 読み込む GS モジュールの種類
        /// </summary>
        public enum LoadModuleTypeKeys
        {
            /// <summary>GDI (WinGDI.txv)</summary>
            WinGDI = 0,
            /// <summary>OpenGL (WinOpenGL.txv)</summary>
            WinOpenGL = 1,
            /// <summary>OpenGL を読み込み、読み込めなければ GDI</summary>
            Both = 2,
        }

        #endregion

        #region フィールド

        private const string WinGDIModuleName = "WinGDI.txv";
        private const string WinOpenGLModuleName = "WinOpenGL.txv";

        private GsModule graphicsModule;            // GS モジュール
        private Graphics graphics;                  // 描画先のグラフィックス
        private IntPtr hdc = IntPtr.Zero;           // 描画先のデバイスコンテキスト
        private readonly OrbitTracker orbTracker = new OrbitTracker();

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 描画部品の初期化
        /// </summary>
        public DrawingPage()
        {
            // 背景は GS モジュールが描くので、WinForms には消させない
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.Opaque | ControlStyles.Selectable, true);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 読み込む GS モジュールの種類
        /// </summary>
        public LoadModuleTypeKeys LoadModuleType { get; set; } = LoadModuleTypeKeys.WinGDI;

        /// <summary>
        /// 表示する図面データベース
        /// </summary>
        public Database Database { get; private set; }

        /// <summary>
        /// 図面を描画するデバイス
        /// </summary>
        public LayoutHelperDevice HelperDevice { get; private set; }

        /// <summary>
        /// 回転操作
        /// </summary>
        public OrbitTracker OrbTracker
        {
            get { return orbTracker; }
        }

        /// <summary>
        /// ホイール 1 回のズーム変化率
        /// </summary>
        public double ZoomFactor { get; set; } = 0.1;

        /// <summary>
        /// ズームの上限 (%、0 は制限なし)
        /// </summary>
        public double MaxZoom { get; set; }

        /// <summary>
        /// ズームの下限 (%、0 は制限なし)
        /// </summary>
        public double MinZoom { get; set; }

        /// <summary>
        /// 画面の解像度 (dpi)
        /// </summary>
        public double DisplayDpi
        {
            get
            {
                using (Graphics g = CreateGraphics())
                {
                    return g.DpiX;
                }
            }
        }

        /// <summary>
        /// 回転の中心に TargetLocation を使うかどうか
        /// </summary>
        public bool IsSetTarget { get; set; }

        /// <summary>
        /// 回転の中心
        /// </summary>
        public Point3d TargetLocation { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// 空の図面データベースを作成し、この部品に描画するデバイスを用意する
        /// </summary>
        public void InitializeDatabase()
        {
            // 前の図面とデバイスを破棄する
            Close();

            Database = new Database(true, true);

            if (graphicsModule == null)
            {
                graphicsModule = LoadModule();
            }
            graphics = Graphics.FromHwnd(Handle);

            using (Device device = graphicsModule.CreateDevice())
            {
                // デバイスのプロパティを設定する
                using (Dictionary props = device.Properties)
                {
                    if (props.Contains("WindowHWND"))
                    {
                        props.AtPut("WindowHWND", new RxVariant(Handle));
                    }
                    if (props.Contains("WindowHDC"))
                    {
                        hdc = graphics.GetHdc();
                        props.AtPut("WindowHDC", new RxVariant(hdc));
                    }
                    if (props.Contains("DoubleBufferEnabled"))
                    {
                        props.AtPut("DoubleBufferEnabled", new RxVariant(true));
                    }
                }

                // 現在のレイアウト (モデル空間) を描画するビューを作成する
                using (ContextForDbDatabase ctx = new ContextForDbDatabase(Database))
                {
                    ctx.UseGsModel = true;
                    HelperDevice = LayoutHelperDevice.SetupActiveLayoutViews(device, ctx);
                }
            }
            HelperDevice.OnSize(Size);
        }

        /// <summary>
        /// 図面とデバイスを破棄する
        /// </summary>
        public void Close()
        {
            orbTracker.Reset();
            if (HelperDevice != null)
            {
                HelperDevice.Dispose();
                HelperDevice = null;
            }
            if (graphics != null)
            {
                if (hdc != IntPtr.Zero)
                {
                    graphics.ReleaseHdc(hdc);
                    hdc = IntPtr.Zero;
                }
                graphics.Dispose();
                graphics = null;
            }
            if (Database != null)
            {
                Database.Dispose();
                Database = null;
            }
        }

        /// <summary>
        /// 部品の破棄
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
                if (graphicsModule != null)
                {
                    graphicsModule.Dispose();
                    graphicsModule = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// マウスダウンでフォーカスを取り、キーとホイールを受け取る
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// GS モジュールの読み込み
        /// </summary>
        /// <returns></returns>
        private GsModule LoadModule()
        {
            switch (LoadModuleType)
            {
                case LoadModuleTypeKeys.WinOpenGL:
                    return (GsModule)SystemObjects.DynamicLinker.LoadModule(WinOpenGLModuleName, false, true);
                case LoadModuleTypeKeys.Both:
                    try
                    {
                        return (GsModule)SystemObjects.DynamicLinker.LoadModule(WinOpenGLModuleName, false, true);
                    }
                    catch (System.Exception)
                    {
                        return (GsModule)SystemObjects.DynamicLinker.LoadModule(WinGDIModuleName, false, true);
                    }
                default:
                    return (GsModule)SystemObjects.DynamicLinker.LoadModule(WinGDIModuleName, false, true);
            }
        }

        #endregion
    }
}
