/*
 * Converts images between GDI+ bitmaps and WPF bitmap sources, and reads and writes image files
 * for WPF use, through static methods on a class deriving from GraphicsUtility. GDI+ bitmaps reach
 * ribbon buttons through an HBITMAP handle that is released with the imported DeleteObject, while
 * the other conversions go through an in-memory PNG stream. Each method that builds a BitmapImage
 * loads it fully with OnLoad caching and then freezes it, so the result no longer depends on its
 * stream. Chain draws two images into one render target and re-encodes the result, and
 * BitmapSourceToFile picks an encoder from the file extension.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AlriDex.Common;

namespace AlriDex.WPF
{
    public class WPFGraphicsUtility : GraphicsUtility
    {
        #region Api

        /// <summary>
        /// イメージのリソースを解放する
        /// </summary>
        /// <param name="hObject"></param>
        /// <returns></returns>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
        #endregion
        #region Ribbonに使う静的メソッド

        #region System.Windows.Forms.BitmapからButtonの静的メソッド

        /// <summary>
        /// System.Windows.Forms.Bitmapから画像リソースに変換し、LargeImageSourceをセットする。
        /// </summary>
        /// <param name="button">画像リソースを設定するボタン</param>
        /// <param name="bitmap">ボタンの画像リソース</param>
        /// <returns>true：処理成功、false：失敗</returns>
        public static bool TrySetBitmapResourceToButton(System.Windows.Controls.Ribbon.RibbonButton button, System.Drawing.Bitmap bitmap)
        {
            // A null button or bitmap returns false before any GDI handle is created, so nothing
            // needs releasing.
            if ((button == null) || (bitmap == null)) return false;
            // GetHbitmap allocates a new GDI object owned by the caller, which the finally block
            // below frees whether or not the conversion succeeds, because the garbage collector
            // does not reclaim it.
            var handle = bitmap.GetHbitmap();
            
            try
            {
                // A zero palette handle, an empty rectangle for the whole image and the default
                // size options copy the full bitmap at its native size.
                button.LargeImageSource = Imaging.CreateBitmapSourceFromHBitmap(
                    handle, IntPtr.Zero,
                    System.Windows.Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions()
                );
            }
            catch (System.Exception) { return false; }
            finally { DeleteObject(handle); }

            return true;
        }

        /// <summary>
        /// System.Windows.Forms.Bitmapから画像リソースに変換し、LargeImageSourceをセットする。
        /// </summary>
        /// <param name="button">画像リソースを設定するボタン</param>
        /// <param name="bitmap">ボタンの画像リソース</param>
        /// <returns>true：処理成功、false：失敗</returns>
        public static bool TrySetBitmapResourceToButton(System.Windows.Controls.Ribbon.RibbonMenuButton button, System.Drawing.Bitmap bitmap)
        {
            // Same handle conversion and cleanup as the RibbonButton overload, applied to a
            // RibbonMenuButton.
            if ((button == null) || (bitmap == null)) return false;
            var handle = bitmap.GetHbitmap();

            try
            {
                button.LargeImageSource = Imaging.CreateBitmapSourceFromHBitmap(
                    handle, IntPtr.Zero,
                    System.Windows.Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions()
                );
            }
            catch (System.Exception) { return false; }
            finally { DeleteObject(handle); }

            return true;
        }

        /// <summary>
        /// System.Windows.Forms.Bitmapから画像リソースに変換し、LargeImageSourceをセットする。
        /// </summary>
        /// <param name="button">画像リソースを設定するボタン</param>
        /// <param name="bitmap">ボタンの画像リソース</param>
        /// <returns>true：処理成功、false：失敗</returns>
        public static bool TrySetBitmapResourceToButton(System.Windows.Controls.Ribbon.RibbonToggleButton button, System.Drawing.Bitmap bitmap)
        {
            // Same handle conversion and cleanup as the RibbonButton overload, applied to a
            // RibbonToggleButton.
            if ((button == null) || (bitmap == null)) return false;
            var handle = bitmap.GetHbitmap();

            try
            {
                button.LargeImageSource = Imaging.CreateBitmapSourceFromHBitmap(
                    handle, IntPtr.Zero,
                    System.Windows.Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions()
                );
            }
            catch (System.Exception) { return false; }
            finally { DeleteObject(handle); }

            return true;
        }
        #endregion

        /// <summary>
        /// System.Drawing.BitmapをSystem.Windows.Media.Imaging.BitmapImageへ変換する
        /// </summary>
        /// <param name="source"></param>
        /// <param name="act"></param>
        /// <returns></returns>
        public static BitmapImage ToBitmapImage(System.Drawing.Bitmap source, Action<BitmapImage> act = null)
        {
            var bitmap = new BitmapImage();
            // A null source yields an empty, uninitialized BitmapImage rather than null.
            if (source == null) return bitmap;

            using (var ms = new MemoryStream())
            {
                // Saving as PNG keeps transparency through the round trip.
                source.Save(ms, ImageFormat.Png);
                // Save leaves the position at the end of the stream, so it is rewound for the
                // decoder to read from the start.
                ms.Seek(0, SeekOrigin.Begin);

                bitmap.BeginInit();
                // OnLoad decodes all pixels during EndInit, which is what lets the MemoryStream be
                // disposed when the using block ends.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = ms;
                // The callback runs between BeginInit and EndInit, the only point where properties
                // such as DecodePixelWidth can still be set.
                act?.Invoke(bitmap);
                bitmap.EndInit();
                // Freeze makes the image read-only so it can be used from threads other than the
                // one that created it.
                bitmap.Freeze();
            }
            return bitmap;
        }

        /// <summary>
        /// 2つのSystem.Windows.Media.Imaging.BitmapImageを合成する。
        /// </summary>
        /// <param name="img1"></param>
        /// <param name="img2"></param>
        /// <param name="isHorizontal"></param>
        /// <returns></returns>
        public static BitmapImage Chain(BitmapImage img1, BitmapImage img2, bool isHorizontal = true)
        {
            var bitmap = new BitmapImage();
            // If either input is null, an empty BitmapImage is returned and nothing is drawn.
            if (img1 == null || img2 == null) return bitmap;

            //img1の右(縦に並べる場合は下)にimg2を描く
            var visual = new DrawingVisual();
            using (var dc = visual.RenderOpen())
            {
                // Image sizes are in device-independent units, and the render target below uses 96
                // DPI, so one unit becomes one pixel.
                dc.DrawImage(img1, new Rect(0, 0, img1.Width, img1.Height));
                // Example: horizontally, a 16x16 and a 32x24 image put the second at x=16 on a 48
                // by 24 canvas; vertically it goes at y=16 on a 32 by 40 canvas, with uncovered
                // areas left transparent.
                dc.DrawImage(img2, new Rect(isHorizontal ? img1.Width : 0, isHorizontal ? 0 : img1.Height, img2.Width, img2.Height));
            }
            // Ceiling rounds fractional sizes up so the last partial pixel row or column is not
            // cut off.
            var chained = new RenderTargetBitmap(
                (int)Math.Ceiling(isHorizontal ? img1.Width + img2.Width : Math.Max(img1.Width, img2.Width)),
                (int)Math.Ceiling(isHorizontal ? Math.Max(img1.Height, img2.Height) : img1.Height + img2.Height),
                96, 96, PixelFormats.Pbgra32);
            chained.Render(visual);
            // Encoding to PNG turns the rendered bitmap into a stream, so the result can be
            // returned as a BitmapImage like the other methods.
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(chained));

            using (var ms = new MemoryStream())
            {
                encoder.Save(ms);
                ms.Seek(0, SeekOrigin.Begin);//戻しておく
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = ms;
                bitmap.EndInit();
                bitmap.Freeze();
            }
            return bitmap;
        }

        /// <summary>
        /// ファイルからBitmapImageインスタンス生成
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="decodePixelWidth"></param>
        /// <param name="decodePixelHeight"></param>
        /// <param name="act"></param>
        /// <returns></returns>
        public static BitmapImage FileToBitmapImage(string filePath, int? decodePixelWidth = null, int? decodePixelHeight = null, Action<BitmapImage> act = null)
        {
            // Any failure to open or decode the file, such as a missing path or invalid data, is
            // caught and the method returns null.
            BitmapImage bitmapImage = null;

            try
            {
                using (FileStream stream = File.OpenRead(filePath))
                {
                    bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = stream;
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    // When only one decode size is given, the decoder keeps the aspect ratio; a
                    // width of 100 on a 400x200 file decodes to 100x50.
                    if (decodePixelWidth != null && decodePixelWidth.HasValue)
                    {
                        bitmapImage.DecodePixelWidth = decodePixelWidth.Value;
                    }
                    if (decodePixelHeight != null && decodePixelHeight.HasValue)
                    {
                        bitmapImage.DecodePixelHeight = decodePixelHeight.Value;
                    }
                    // The callback runs before EndInit, so it can still change decoding settings.
                    act?.Invoke(bitmapImage);
                    bitmapImage.EndInit();
                    bitmapImage.Freeze();
                }
            }
            catch (Exception)
            {
                bitmapImage = null;
            }

            return bitmapImage;
        }

        /// <summary>
        /// https://stackoverflow.com/questions/1824856/save-writeablebitmap-to-file より
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static WriteableBitmap LoadBitmap(string path)
        {
            // The share flags let others keep writing to, or deleting, the file while it is open
            // here.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete))// The capabilities you want
            {
                // Only the first frame is kept, converted to premultiplied 32-bit BGRA before
                // being wrapped in a WriteableBitmap.
                return new WriteableBitmap(
                    new FormatConvertedBitmap(
                        BitmapDecoder.Create(stream, BitmapCreateOptions.IgnoreImageCache, BitmapCacheOption.Default).Frames[0],
                        PixelFormats.Pbgra32, null, 0.0
                    )
                );
            }
        }

        /// <summary>
        /// System.Windows.Media.Imaging.BitmapSourceをファイルパスへ出力する
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <param name="bmpSrc"></param>
        public static void BitmapSourceToFile(string filePath, BitmapSource bmpSrc)
        {
            // A null source writes nothing and creates no file.
            if (bmpSrc == null) return;

            // The extension is lower-cased, so ".PNG" and ".png" both match.
            var ex = Path.GetExtension(filePath).ToLower();
            BitmapEncoder encoder = null;
            switch (ex)
            {
                case ".bmp":
                    encoder = new BmpBitmapEncoder();
                    break;

                case ".gif":
                    encoder = new GifBitmapEncoder();
                    break;

                // Only ".jpg" and, below, ".tif" are matched; ".jpeg" or ".tiff" fall through with
                // no encoder.
                case ".jpg":
                    encoder = new JpegBitmapEncoder();
                    break;

                case ".png":
                    encoder = new PngBitmapEncoder();
                    break;

                case ".tif":
                    encoder = new TiffBitmapEncoder();
                    break;
            }
            // An unmatched extension leaves the encoder null, and the method returns without
            // creating a file.
            if (encoder != null)
            {
                encoder.Frames.Add(BitmapFrame.Create(bmpSrc));
                // FileMode.Create overwrites any existing file at the path.
                using (FileStream oFS = new FileStream(filePath, FileMode.Create))
                {
                    encoder.Save(oFS);
                }
            }
        }
        #endregion
    }
}
