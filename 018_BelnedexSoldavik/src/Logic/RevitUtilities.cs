/*
 * Revit document queries plus a helper that copies an element's id pair onto an entity. A null
 * document gives an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Belnedex.CommonEntity;

namespace AlriDex.Revit.Logic
{
	public static class RevitUtilities
	{
		public static void SyncId(this Element source, EntityBase dest)
		{
			if (source == null || dest == null)
			{
				return;
			}

			// Both the integer id and the UniqueId are copied, so CustomParameter.IsValid-style
			// checks can compare both later.
			dest.RevitID = source.Id.IntegerValue;
			dest.RevitUID = source.UniqueId;
		}

		public static IList<Level> GetOrderedLevels(Document revitDocument)
		{
			if (revitDocument == null)
			{
				return new List<Level>();
			}

			return new FilteredElementCollector(revitDocument)
				.OfClass(typeof(Level))
				.ToElements()
				.Cast<Level>()
				.OrderBy(l => l.Elevation)
				.ToList();
		}

		public static IList<Autodesk.Revit.DB.Mechanical.Space> GetSpaces(Autodesk.Revit.DB.Document revitDocument)
		{
			if (revitDocument == null)
			{
				return new List<Space>();
			}

			var f = new SpaceFilter();
			return new FilteredElementCollector(revitDocument)
				.WherePasses(f)
				.Cast<Space>()
				.Where(space => space.Location != null)
				.ToList();
		}
	}
}
