/*
 * Holds the unit types read from an embedded workbook, keyed by UnitTypeKeys, plus one shared
 * placeholder entry that lookups by GUID return when nothing matches.
 */
using System;
using System.Linq;
using AlriDex.Common;
using XlsxCreatorFw;

namespace AlriDex.Revit.Model
{
    public class UnitTypeCollection : GenericKeyedCollection<UnitTypeKeys, UnitType>
    {
        public UnitTypeCollection()
        {
        }

        public UnitType TryItem(Guid uid)
        {
            // An unmatched GUID gives the placeholder, with key None, an empty GUID and an empty
            // name, so this never returns null.
            if (!this.Any(item => item.Uid == uid))
            {
                return undefinedType;
            }
            return this.FirstOrDefault(item => item.Uid == uid);
        }

        public static UnitTypeCollection Load()
        {
            UnitTypeCollection retCollection = new UnitTypeCollection();
            var thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            var values = XlsxCreatorUtilities.TryLoadSheet(
                embeddedUnitTypeName, thisAssembly, 0);

            // Added first, so the placeholder is also reachable by UnitTypeKeys.None.
            retCollection.Add(undefinedType);

            foreach (var value in values)
            {
                // Column 0 is not read; columns 1 to 3 hold the enum name, the GUID and the
                // display name.
                UnitTypeKeys key = ConvertUtility.ToEnum<UnitTypeKeys>(value[1]);
                Guid uid = new Guid(value[2]);
                string name = value[3];

                UnitType unitType = new UnitType(key, uid, name);
                retCollection.Add(unitType);
            }
            return retCollection;
        }

        private static readonly string embeddedUnitTypeName = ".Resources.Excel.UnitType.xlsx";

        private static UnitType undefinedType = new UnitType(UnitTypeKeys.None, Guid.Empty, "");
    }
}
