/*
 * UI helpers for a Revit add-in. They put a System.Drawing bitmap on a ribbon or pulldown button
 * as its large image, check whether a ribbon tab title already exists, and select or pick elements
 * in a UIDocument. The bitmap helpers go through a GDI HBITMAP handle to a WPF BitmapSource and
 * release the handle in finally. Each selection helper has a plain version that can throw and a
 * Try version that runs it through ExceptionUtility.Try.
 */
using AlriDex.Common;
using AlriDex.WPF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Interop;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Windows;
using Binding = System.Windows.Data.Binding;

namespace AlriDex.Revit.Logic
{
    public static class RevitUIUtilities
    {
        #region 画像取得に関するメソッド

        /// <summary>
        /// 指定したビットマップをボタンの画像として貼り付けます。
        /// 指定した画像はRibbonButtonを作成した直後に使用可能になる
        /// </summary>
        /// <param name="button">RibbonButton</param>
        /// <param name="bitmap">表示したい画像</param>
        public static bool TrySetBitmapResourceToButton(Autodesk.Revit.UI.RibbonButton button, System.Drawing.Bitmap bitmap)
        {
            if (null == button || null == bitmap)
            {
                return false;
            }

            // GetHbitmap creates a new GDI handle on every call. The finally block below releases
            // it whether the conversion works or throws.
            IntPtr ip_bitmap = bitmap.GetHbitmap();
            try
            {
                // Int32Rect.Empty takes the whole image, and FromEmptyOptions keeps its pixel
                // size. Only LargeImage is set.
                button.LargeImage = Imaging.CreateBitmapSourceFromHBitmap(ip_bitmap
                      , IntPtr.Zero
                      , System.Windows.Int32Rect.Empty
                      , System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            catch (Exception)
            {
                // Any exception during conversion or assignment gives false. The finally block
                // still runs before the method returns.
                return false;
            }
            finally
            {
                // The handle is released only after the BitmapSource has been built from it, so
                // this step must stay after the conversion.
                WPFGraphicsUtility.DeleteObject(ip_bitmap);
            }
            return true;
        }

        /// <summary>
        /// 指定したビットマップをボタンの画像として貼り付けます。
        /// 指定した画像はRibbonButtonを作成した直後に使用可能になる
        /// </summary>
        /// <param name="button">RibbonButton</param>
        /// <param name="bitmap">表示したい画像</param>
        public static bool TrySetBitmapResourceToButton(PulldownButtonData button, System.Drawing.Bitmap bitmap)
        {
            if (null == button || null == bitmap)
            {
                return false;
            }
            // Same handle-then-release sequence as the RibbonButton overload, but applied to
            // PulldownButtonData before the button is created.
            IntPtr ip_bitmap = bitmap.GetHbitmap();
            try
            {
                button.LargeImage = Imaging.CreateBitmapSourceFromHBitmap(ip_bitmap
                      , IntPtr.Zero
                      , System.Windows.Int32Rect.Empty
                      , System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                WPFGraphicsUtility.DeleteObject(ip_bitmap);
            }
            return true;
        }

        #endregion 画像取得に関するメソッド

        #region リボンタブ生成

        /// <summary>
        /// 既に同名タイトルのリボンが存在するか
        /// </summary>
        /// <param name="tabTitle"></param>
        /// <returns></returns>
        public static bool HasSameTabTitle(string tabTitle)
        {
            // Walks every tab listed in ComponentManager.Ribbon.Tabs, which can include tabs this
            // add-in did not create.
            foreach (Autodesk.Windows.RibbonTab t in ComponentManager.Ribbon.Tabs)
            {
                // Uses C# string equality, which is case-sensitive: "Tools" and "tools" count as
                // different titles.
                if (t.Title == tabTitle)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion リボンタブ生成

        #region 要素選択

        /// <summary>
        /// Revit上で指定の要素を選択する
        /// プログラムから選択ができなくても落ちない
        /// </summary>
        /// <param name="revitUIDocument">選択を行う要素が属すUIDocument</param>
        /// <param name="elementids"></param>
        public static void SelectRevitElements(UIDocument revitUIDocument, ICollection<ElementId> elementids)
        {
            // Returns early for an empty collection, because First() below would throw on it.
            if (null == revitUIDocument || null == elementids || elementids.Count == 0)
            {
                return;
            }
            // Only the first element is brought into view. The next line then replaces the current
            // selection with the whole collection.
            revitUIDocument.ShowElements(elementids.First());
            revitUIDocument.Selection.SetElementIds(elementids);
        }
        public static bool TrySelectRevitElements(UIDocument revitUIDocument, ICollection<ElementId> elementIds)
        {
            // Any exception from the selection call is handled by ExceptionUtility.Try, and its
            // bool is returned.
            return ExceptionUtility.Try(() =>
            {
                RevitUIUtilities.SelectRevitElements(revitUIDocument, elementIds);
            });
        }
        public static bool TrySelectRevitElements(UIDocument revitUIDocument, ICollection<int> elementIds)
        {
            // Each int becomes an ElementId. A null collection stays null through ?., so
            // SelectRevitElements returns early.
            return RevitUIUtilities.TrySelectRevitElements(
                revitUIDocument,
                elementIds?.Select(item => new ElementId(item)).ToList());
        }

        /// <summary>
        /// Revit上で要素を選択して受理する
        /// </summary>
        /// <param name="revitUIDocument">選択を行うUIDocument</param>
        /// <param name="selectFilter">指定要素を選択するフィルタ</param>
        /// <returns>選択した要素のReferenceリスト</returns>
        public static IList<Reference> SelectionForRevitObjects(UIDocument revitUIDocument, ISelectionFilter selectFilter = null)
        {
            if (null == revitUIDocument)
            {
                return null;
            }
            // PickObjects waits while the user picks elements interactively. A null filter allows
            // any element to be picked.
            return revitUIDocument.Selection.PickObjects(ObjectType.Element, selectFilter);
        }
        public static bool TrySelectionForRevitObjects(UIDocument revitUIDocument, ISelectionFilter selectFilter = null)
        {
            return ExceptionUtility.Try(() =>
            {
                // The picked references are not returned; the caller gets only the bool from
                // ExceptionUtility.Try.
                revitUIDocument.Selection.PickObjects(ObjectType.Element, selectFilter);
            });
        }

        #endregion 要素選択
    }
}
