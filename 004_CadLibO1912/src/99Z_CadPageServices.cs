/*
 * Manages one process-wide GDI memory device context with a bitmap selected into it, shared
 * through static fields. CreateCommonSurface builds the context for a requested size and reuses it
 * while the size stays the same; a different size tears down the old context first. Disposing any
 * instance releases that shared surface, even when other code still holds CommonSurfaceDc.
 * CreateShapeExtension makes picture frames into CadPageShape and leaves every other shape type to
 * the standard factory.
 */
namespace Belnedex.CadDrawing
{

    using System;
    using System.Drawing;
    using Gdi32 = Belnedex.DrawingObjects.Gdi32;


    /// <summary>ドローン図面ページサービス。</summary>
    /// <remarks>GUIと代替テキスト出力を行う為のコードを保持する。</remarks>
    public sealed class CadPageServices : IDisposable
    {
        /// <summary>IDisposable の実装。</summary>
        private bool _isDisposed;

        /// <summary>コンストラクタ。</summary>
        public CadPageServices()
        {
            _isDisposed = false;
        }

        /// <summary>リソースを開放する。</summary>
        private void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                // The surface is static, so disposing this instance releases it for every user.
                DisposeCommonSurface();
                _isDisposed = true;
            }
        }

        /// <summary>リソースを開放する。</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>共通メモリデバイスコンテキストの大きさを取得する。</summary>
        public static System.Drawing.Size CommonSurfaceSize
        {
            get { return _commonSurfaceSize; }
        }

        /// <summary>共通メモリデバイスコンテキストのハンドルを取得する。</summary>
        public static IntPtr CommonSurfaceDc
        {
            get { return _commonSurfaceDc; }
        }

        /// <summary>共通メモリデバイスコンテキストの大きさ。</summary>
        private static System.Drawing.Size _commonSurfaceSize = new System.Drawing.Size();

        /// <summary>共通メモリデバイスコンテキストのビットマップ。</summary>
        private static IntPtr _commonSurfaceBmp = IntPtr.Zero;

        /// <summary>共通メモリデバイスコンテキストのビットマップ。</summary>
        private static IntPtr _commonSurfaceBmpPre = IntPtr.Zero;

        /// <summary>共通メモリデバイスコンテキストのハンドル。</summary>
        private static IntPtr _commonSurfaceDc = IntPtr.Zero;

        /// <summary>共通メモリデバイスコンテキストを作成する。</summary>
        /// <remarks>すでに作成されている場合はすでに作成されているデバイスコンテキストを使用する。異なる場合は作り直す。</remarks>
        /// <param name="surfaceSize">大きさ。</param>
        public static void CreateCommonSurface(Size surfaceSize)
        {
            // A size equal to the stored one skips all work; since the stored size starts empty, a
            // request for an empty size creates nothing.
            if (surfaceSize != _commonSurfaceSize)
            {
                // 既存の共通メモリデバイスコンテキストを削除して、再度作成する
                DisposeCommonSurface();
                // The managed Bitmap only serves GetHbitmap, which returns a separate GDI bitmap
                // handle, so the Bitmap can be disposed at once and the handle is freed later with
                // DeleteObject.
                using (var bmp = new Bitmap(surfaceSize.Width, surfaceSize.Height))
                {
                    _commonSurfaceBmp = bmp.GetHbitmap();
                }
                // With a zero handle the memory DC is made compatible with the current screen.
                _commonSurfaceDc = Gdi32.CreateCompatibleDC(IntPtr.Zero);
                // The bitmap displaced by SelectObject is kept so it can be put back before the DC
                // is deleted.
                _commonSurfaceBmpPre = Gdi32.SelectObject(_commonSurfaceDc, _commonSurfaceBmp);
                _commonSurfaceSize = surfaceSize;
            }
        }

        /// <summary>共通メモリデバイスコンテキストを削除する。</summary>
        private static void DisposeCommonSurface()
        {
            if (_commonSurfaceDc != IntPtr.Zero)
            {
                // Reselecting the original bitmap first releases the shared bitmap from the DC,
                // which must happen before that bitmap is deleted; hence DC then bitmap.
                Gdi32.SelectObject(_commonSurfaceDc, _commonSurfaceBmpPre);
                Gdi32.DeleteDC(_commonSurfaceDc);
                Gdi32.DeleteObject(_commonSurfaceBmp);
                _commonSurfaceBmp = IntPtr.Zero;
                _commonSurfaceBmpPre = IntPtr.Zero;
                _commonSurfaceDc = IntPtr.Zero;
                // Resetting the size to empty makes the next request for any non-empty size build
                // a new surface.
                _commonSurfaceSize = new Size();
            }
        }

        /// <summary>ページ要素を作成する。</summary>
        /// <remarks>標準外の図形も作成する可能性がある。</remarks>
        public static Belnedex.DrawingObjects.SdoShape CreateShapeExtension(Belnedex.DrawingObjects.SdoShapeCollection shapes, Belnedex.DrawingObjects.SdoShapeTypes shapeType, int key, int layerKey)
        {
            Belnedex.DrawingObjects.SdoShape shape = null;
            // Only picture frames get a CadPageShape, with white passed as its color; every other
            // type goes to the standard creator with the same arguments.
            if (shapeType == Belnedex.DrawingObjects.SdoShapeTypes.ShapeTypePictureFrame)  // ピクチャ枠の場合は、ドローン図面用の図形にする
            {
                shape = new CadPageShape(shapes, key, layerKey, System.Drawing.Color.White);
            }
            else        // 上記以外は図形コレクションにまかせる
            {
                shape = Belnedex.DrawingObjects.SdoShapeCollection.CreateShapeStandard(shapes, shapeType, key, layerKey);
            }
            return shape;
        }
    }

}
