// 代替 (stand-in): ODA Teigha (Drawings .NET) の Teigha.GraphicsSystem 名前空間 (GS モジュールによる画面描画)。
// 呼び出されているメンバーのみ。描画はネイティブの GS モジュール (WinGDI.txv 等) が行うため、
// この代替ではデバイスを作れず、描画を行うメンバーは NotSupportedException を送出する。
using System;
using Teigha.DatabaseServices;
using Teigha.Runtime;

namespace Teigha.GraphicsSystem
{
    /// <summary>描画モード。</summary>
    public enum RenderMode
    {
        Optimized2D = 0,
        GouraudShaded = 4,
    }

    /// <summary>再描画の範囲。</summary>
    public enum InvalidationHint
    {
        kInvalidateAll = 5,
    }

    /// <summary>GS モジュール。</summary>
    public class GsModule : RXModule
    {
        internal GsModule()
        {
        }

        /// <summary>描画デバイスを作成する。</summary>
        public Device CreateDevice()
        {
            throw new NotSupportedException("描画デバイスは Teigha の GS モジュールが必要。");
        }
    }

    /// <summary>描画デバイス。</summary>
    public class Device : RXObject
    {
        private readonly Dictionary _properties = new Dictionary();

        internal Device()
        {
        }

        /// <summary>デバイスのプロパティを取得する。</summary>
        public Dictionary Properties
        {
            get { return _properties; }
        }
    }

    /// <summary>描画モデル。</summary>
    public class Model : RXObject
    {
        internal Model()
        {
        }

        /// <summary>再描画を要求する。</summary>
        public void Invalidate(InvalidationHint hint)
        {
            throw new NotSupportedException("描画は Teigha の GS モジュールが必要。");
        }
    }

    /// <summary>ビュー。</summary>
    public partial class View : RXObject
    {
        internal View()
        {
        }

        /// <summary>描画モード。</summary>
        public RenderMode Mode { get; set; }
    }

    /// <summary>図面データベースの描画コンテキスト。</summary>
    public class ContextForDbDatabase : RXObject
    {
        public ContextForDbDatabase(Database database)
        {
            Database = database;
        }

        public Database Database { get; }

        /// <summary>背景色。</summary>
        public System.Drawing.Color PaletteBackground { get; set; }

        /// <summary>GS モデルを使うかどうか。</summary>
        public bool UseGsModel { get; set; }
    }

    /// <summary>レイアウトを描画するデバイス。</summary>
    public partial class LayoutHelperDevice : Device
    {
        private readonly View _activeView = new View();
        private readonly Model _model = new Model();

        internal LayoutHelperDevice()
        {
        }

        /// <summary>指定のレイアウトのビューを作成する。</summary>
        public static LayoutHelperDevice SetupLayoutViews(ObjectId layoutId, Device device, ContextForDbDatabase context)
        {
            throw new NotSupportedException("レイアウトの描画は Teigha の GS モジュールが必要。");
        }

        /// <summary>現在のレイアウトのビューを作成する。</summary>
        public static LayoutHelperDevice SetupActiveLayoutViews(Device device, ContextForDbDatabase context)
        {
            throw new NotSupportedException("レイアウトの描画は Teigha の GS モジュールが必要。");
        }

        /// <summary>論理パレット。</summary>
        public System.Drawing.Color[] LogicalPalette { get; private set; }

        /// <summary>論理パレットを設定する。</summary>
        public void SetLogicalPalette(System.Drawing.Color[] palette)
        {
            LogicalPalette = palette;
        }

        /// <summary>背景色。</summary>
        public System.Drawing.Color BackgroundColor { get; set; }

        /// <summary>現在のビュー。</summary>
        public View ActiveView
        {
            get { return _activeView; }
        }

        /// <summary>描画モデル。</summary>
        public Model Model
        {
            get { return _model; }
        }
    }
}
