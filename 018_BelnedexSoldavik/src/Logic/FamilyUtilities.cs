/*
 * Static helpers that gather families, types and instances from a Revit document, mostly limited
 * to mechanical equipment, and that load families and duplicate types. A null document gives an
 * empty list instead of a query. Loading and duplicating change the model, so they need an open
 * Revit transaction.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using AlriDex.Common;
using AlriDex.Revit.Model;

namespace AlriDex.Revit.Logic
{
	public static class FamilyUtilities
	{
		public static IList<Family> GetFamilies(this Document revitDocument)
		{
			if (revitDocument == null)
			{
				return new List<Family>();
			}
			return new FilteredElementCollector(revitDocument)
				.WherePasses(new ElementClassFilter(typeof(Family)))
				.Cast<Family>()
				.Where(item => item.FamilyCategory.Name == "機械設備")
				.ToList();
		}

		public static bool TryLoadFamily(this Document revitDocument, string filePath, out Family family)
		{
			// Name and parameter conflicts during loading are settled by FamilyLoadOptionsImpl.
			return revitDocument.LoadFamily(filePath, new FamilyLoadOptionsImpl(), out family);
		}

		public static IList<FamilySymbol> GetFamilySymbols(Document revitDocument)
		{
			if (revitDocument == null)
			{
				return new List<FamilySymbol>();
			}

			return new FilteredElementCollector(revitDocument)
				.WherePasses(new ElementClassFilter(typeof(FamilySymbol)))
				.WherePasses(new ElementCategoryFilter(BuiltInCategory.OST_MechanicalEquipment))
				.Cast<FamilySymbol>()
				.Where(symbol => symbol.Category.Name == "機械設備")
				.ToList();
		}

		public static bool TryDuplicateFamilyTypes(string familyTypeName, FamilySymbol sourceSymbol, out FamilySymbol familySymbol)
		{
			FamilySymbol resultSymbol = null;

			var isSucceeded = ExceptionUtilities.Try(() =>
			{
				resultSymbol = sourceSymbol.Duplicate(familyTypeName) as FamilySymbol;
				if (resultSymbol == null)
				{
					return false;
				}
				return true;
			});

			// The out value is what the lambda assigned. It stays null if Duplicate threw before
			// assigning, or if the copy was not a FamilySymbol.
			familySymbol = resultSymbol;
			return isSucceeded;
		}

		public static IList<FamilyInstance> GetFamilyInstances(Document revitDocument)
		{
			if (revitDocument == null)
			{
				return new List<FamilyInstance>();
			}

			var collector = new FilteredElementCollector(revitDocument);
			var classFilter = new ElementClassFilter(typeof(FamilyInstance));
			var categoryFilter = new ElementCategoryFilter(BuiltInCategory.OST_MechanicalEquipment);

			// Unlike GetFamilySymbols, instances are filtered only by class and built-in category,
			// with no display-name check.
			var instances = collector
				.WherePasses(new LogicalAndFilter(classFilter, categoryFilter))
				.Cast<FamilyInstance>()
				.ToList();

			return instances;
		}
	}
}
