/*
 * Collects unit types keyed by their enum value and loaded from an embedded workbook, with a
 * shared undefined entry added first.
 */
using AlriDex.Revit.Model;
using AlriDex.Revit.Unit.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using System;
using System.Linq;
using System.Reflection;
using AlriDex.Common;
using log4net;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    public class UnitTypeCollection : GenericKeyedCollection<UnitTypeKeys, UnitType>
    {
        public UnitTypeCollection()
            : base()
        {
        }

        /// <summary>
        /// Searches by Uid, not by the enum key, and returns the undefined entry, whose Uid is
        /// Guid.Empty, when nothing matches; a Guid.Empty lookup therefore also finds it.
        /// </summary>
        public new UnitType TryItem(Guid uid)
        {
            if (!this.Any(item => item.Uid == uid))
            {
                return undefinedType;
            }
            return this.FirstOrDefault(item => item.Uid == uid);
        }

        #region 生成

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="assembly">アセンブリ</param>
        public static UnitTypeCollection TryLoad(Assembly assembly)
        {
            var result = new UnitTypeCollection();
            var items = C1XLBookTools.LoadEmbeddedBook(assembly, embeddedUnitTypeName);
            var table = items.FirstOrDefault().Value;

            // Added before the rows so a freshly loaded collection holds the fallback that TryItem
            // returns; entries 1 to 3 of each row give enum key, Guid and name, and entry 0 is
            // unread.
            result.Add(undefinedType);
            foreach (var dictionary in table)
            {
                var key = dictionary[1].ToEnum<UnitTypeKeys>();
                var uid = dictionary[2].ToGuid();
                var name = dictionary[3];
                var unitType = new UnitType(key, uid, name);
                result.Add(unitType);
            }
            return result;
        }

        #endregion

        private static readonly string embeddedUnitTypeName = ".Resources.Parameter.UnitTypeList.dat";

        private static UnitType undefinedType = new UnitType(UnitTypeKeys.Undefined, Guid.Empty, "");
    }
}
