using System;
using System.Collections.Generic;
using System.Linq;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Xunit;

namespace Belnedex.Seacd.Revit.Tests
{
    /// <summary>汎用ファミリの機器グループ表 (カタログ別にまとめた、グループとファミリファイルの対応)</summary>
    public class FamilyMapTests
    {
        private static readonly Guid catalogA = new Guid("5a0f6f7e-1d43-4c2a-8f0b-1b2c3d4e5f60");

        private static readonly Guid catalogB = new Guid("5a0f6f7e-1d43-4c2a-8f0b-1b2c3d4e5f61");

        private static IList<IDictionary<int, string>> table(params string[][] rows)
        {
            return rows.Select(row => (IDictionary<int, string>)row.Select((text, column) => new { text, column })
                .ToDictionary(cell => cell.column, cell => cell.text)).ToList();
        }

        private static readonly IList<IDictionary<int, string>> rows = table(
            new[] { "ISP", catalogA.ToString(), "PAC-1", "Outdoor" },
            new[] { "ISP", catalogB.ToString(), "VENT-1", "Fan" },
            new[] { "ISP", catalogA.ToString(), "PAC-2", "Indoor" });

        [Fact]
        public void ToMasterList_GroupsTheRowsByCatalog()
        {
            var collection = GenericFamilyApplianceGroupMap.ToMasterList("ISP", rows.ToList());

            Assert.Equal(2, collection.Count);
            Assert.Equal(new[] { "PAC-1", "PAC-2" }, collection.TryItem(catalogA).Select(map => map.GroupKey));
            Assert.Equal(new[] { "Outdoor", "Indoor" }, collection.TryItem(catalogA).Select(map => map.FamilyFileKey));
            Assert.Equal("Fan", collection.TryItem(catalogB).Single().FamilyFileKey);
            Assert.Empty(collection.TryItem(Guid.NewGuid()));
        }

        [Fact]
        public void TryLoad_JoinsSeveralSheetsAndKeepsRowsWithoutCatalogUnderAnEmptyKey()
        {
            var collection = GenericFamilyApplianceGroupMapCollection.TryLoad("ISP", new[]
            {
                rows,
                table(new[] { "ISP", "", "GENERAL", "General" }),
            });

            Assert.Equal(3, collection.Count);
            Assert.Equal("General", collection.TryItem(Guid.Empty).Single().FamilyFileKey);
            Assert.Equal("ISP, Indoor, PAC-2", collection.TryItem(catalogA).Last().ToString());
        }
    }
}
