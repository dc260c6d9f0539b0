/*
 * Sets up GDI drawing of one layout of a database onto a window. The constructor loads the
 * graphics module, creates a device from it, passes the window handle and device context to the
 * device, builds a layout helper from a database context, and then sets the palette, the
 * background, a 2D render mode and a full invalidation. Dispose releases helper, device and
 * module, the reverse of the order they were created in. If any step in the constructor throws,
 * whatever was created so far is disposed and the exception is rethrown.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Teigha.DatabaseServices;
using Teigha.GraphicsInterface;
using Teigha.GraphicsSystem;
using Teigha.Runtime;


namespace Belnedex.CadDrawing
{
  internal class GraphicsPage : IDisposable
  {

    // フィールド
    private LayoutHelperDevice _layoutHelper;

    private Device _graphichsDevice;

    private GsModule _graphicsModule;

    private bool _isDisposed;

    // コンストラクタ
    public GraphicsPage(Database database, ObjectId layoutId, Color[] logicalPalette, Color backgroundColor, IntPtr windowHWND, IntPtr windowHDC)
    {
      this._layoutHelper = null;
      this._graphichsDevice = null;
      this._graphicsModule = null;
      this._isDisposed = false;
      try
      {
        // グラフィックスデバイスのメンバを破棄する（念のため）
        if (this._layoutHelper != null)
        {
          this._layoutHelper.Dispose();
          this._layoutHelper = null;
        }
        if (this._graphichsDevice != null)
        {
          this._graphichsDevice.Dispose();
          this._graphichsDevice = null;
        }
        // グラフィックモジュールがロードされていないのならば、ここでロードする
        if (this._graphicsModule == null)
        {
          this._graphicsModule = (GsModule) SystemObjects.DynamicLinker.LoadModule("WinGDI.txv", false, true);
        }

        // グラフィックスデバイスを作成する
        this._graphichsDevice = this._graphicsModule.CreateDevice();

        // デバイスのプロパティを設定する
        using (Dictionary dictionary = this._graphichsDevice.Properties)
        {
          // ウィンドウHWNDが指定されている場合、ここでそれを設定する
          if (windowHWND != IntPtr.Zero)
          {
            // Each device property is set only when the handle is non-zero and the device's
            // property dictionary has that key, so a device lacking a key is left as it is.
            if (dictionary.Contains("WindowHWND"))
            {
              dictionary.AtPut("WindowHWND", new RxVariant((IntPtr) windowHWND));
            }
          }
          // ウィンドウのデバイスコンテキストハンドルが指定されている場合、ここでそれを設定する
          if (windowHDC != IntPtr.Zero)
          {
            if (dictionary.Contains("WindowHDC"))
            {
              dictionary.AtPut("WindowHDC", new RxVariant((IntPtr) windowHDC));
            }
          }
          // テキストの描画を GDI 関数で行うようにプロパティを設定する
          if (dictionary.Contains("UseTextOut"))
          {
            // UseTextOut is turned on so that text is drawn with GDI functions.
            dictionary.AtPut("UseTextOut", new RxVariant(true));
          }
        }

        // コンテキストを作成する
        ContextForDbDatabase data = new ContextForDbDatabase(database);
        data.PaletteBackground = backgroundColor;
        data.UseGsModel = true;

        // グラフィックスデバイスに描画レイアウトを設定する
        if (layoutId.IsValid)
        {
          // A valid layout id selects that layout; otherwise the database's active layout is used.
          this._layoutHelper = LayoutHelperDevice.SetupLayoutViews(layoutId, this._graphichsDevice, data);
        }
        else
        {
          this._layoutHelper = LayoutHelperDevice.SetupActiveLayoutViews(this._graphichsDevice, data);
        }
        // The context is disposed once the views are set up; the layout helper is what the object
        // keeps.
        data.Dispose();

        // パレットと背景色を設定する
        this._layoutHelper.SetLogicalPalette(logicalPalette);
        this._layoutHelper.BackgroundColor = backgroundColor;

        // ビューモードを指定する
        this._layoutHelper.ActiveView.Mode = Teigha.GraphicsSystem.RenderMode.Optimized2D;
        // Invalidating everything makes the first draw regenerate the whole model.
        this._layoutHelper.Model.Invalidate(InvalidationHint.kInvalidateAll);
      }
      catch (System.Exception exception)
      {
        ProjectData.SetProjectError(exception);
        ProjectData.ClearProjectError();
        // Disposing here releases the partly built members before the exception is rethrown; a
        // bare throw keeps the original stack trace.
        this.Dispose(true);
        throw;
      }
    }

    // メソッド
    protected virtual void Dispose(bool disposing)
    {
      // The flag makes repeated Dispose calls do nothing.
      if (!this._isDisposed)
      {
        // メンバを破棄する
        if (this._layoutHelper != null)
        {
          this._layoutHelper.Dispose();
          this._layoutHelper = null;
        }
        if (this._graphichsDevice != null)
        {
          this._graphichsDevice.Dispose();
          this._graphichsDevice = null;
        }
        if (this._graphicsModule != null)
        {
          this._graphicsModule.Dispose();
          this._graphicsModule = null;
        }
        // 終了正常
        this._isDisposed = true;
      }
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    // プロパティ
    public LayoutHelperDevice LayoutHelper
    {
      get
      {
        // Returns null after Dispose.
        return this._layoutHelper;
      }
    }

  }

}
