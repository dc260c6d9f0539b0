/*
 * Ribbon and selection helpers for the Revit UI. The two bitmap overloads turn a GDI+ Bitmap into
 * a WPF ImageSource for a button's large image and release the native handle afterwards. The other
 * methods find ribbon tabs by title and show, select or let the user pick elements in a
 * UIDocument.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using AlriDex.Common;
using AlriDex.WPF;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace AlriDex.Revit.Logic
{
	public static class RevitUIUtilities
	{
		public static bool TrySetBitmapResourceToButton(RibbonButton button, Bitmap bitmap)
		{
			if (button == null || bitmap == null)
			{
				return false;
			}

			// GetHbitmap allocates a GDI handle that the garbage collector does not free. The
			// finally block below deletes it on both success and failure.
			var hBitmap = bitmap.GetHbitmap();
			try
			{
				button.LargeImage = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				WPFGraphicsUtility.DeleteObject(hBitmap);
			}

			return true;
		}

		/// <summary>
		/// Same steps as the RibbonButton overload, for a pulldown button that is still being
		/// defined.
		/// </summary>
		public static bool TrySetBitmapResourceToButton(PulldownButtonData button, Bitmap bitmap)
		{
			if (button == null || bitmap == null)
			{
				return false;
			}

			var hBitmap = bitmap.GetHbitmap();
			try
			{
				button.LargeImage = (ImageSource)Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				WPFGraphicsUtility.DeleteObject(hBitmap);
			}

			return true;
		}

		/// <summary>
		/// Compares each tab title in the Autodesk.Windows ribbon for exact, case-sensitive
		/// equality.
		/// </summary>
		public static bool HasSameTabTitle(string tabTitle)
		{
			foreach (var tab in Autodesk.Windows.ComponentManager.Ribbon.Tabs)
			{
				if (tab.Title == tabTitle)
				{
					return true;
				}
			}

			return false;
		}

		public static void SelectRevitElements(UIDocument revitUIDocument, ICollection<Autodesk.Revit.DB.ElementId> elementids)
		{
			if (revitUIDocument == null || elementids == null || !elementids.Any())
			{
				return;
			}

			// The view is brought to the first id only, then the whole collection is selected. An
			// empty collection returns early because First would throw.
			revitUIDocument.ShowElements(elementids.First());
			revitUIDocument.Selection.SetElementIds(elementids);
		}

		public static bool TrySelectRevitElements(UIDocument revitUIDocument, ICollection<Autodesk.Revit.DB.ElementId> elementIds)
		{
			return ExceptionUtilities.Try(() => { SelectRevitElements(revitUIDocument, elementIds); });
		}

		public static IList<Autodesk.Revit.DB.Reference> SelectionForRevitObjects(UIDocument revitUIDocument, ISelectionFilter selectFilter = null)
		{
			if (revitUIDocument == null)
			{
				return null;
			}

			// PickObjects blocks until the user finishes picking. It throws
			// OperationCanceledException if the user cancels.
			return revitUIDocument.Selection.PickObjects(ObjectType.Element, selectFilter);
		}

		public static bool TrySelectionForRevitObjects(UIDocument revitUIDocument, ISelectionFilter selectFilter = null)
		{
			// The picked references are thrown away. Only whether picking finished without an
			// exception is reported.
			return ExceptionUtilities.Try(() => { revitUIDocument.Selection.PickObjects(ObjectType.Element, selectFilter); });
		}
	}
}
