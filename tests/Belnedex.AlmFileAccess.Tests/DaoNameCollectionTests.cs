using Belnedex.AlmFileAccess;
using Xunit;

namespace Belnedex.AlmFileAccess.Tests
{
    public class DaoNameCollectionTests
    {
        [Fact]
        public void FieldAddedAfterFirstLookUp_IsFoundByNameInAnyCase()
        {
            var table = new DaoTable("室");
            var code = new DaoField("Code") { DataType = DaoDataTypes.dbLong };
            table.Fields.Add(code);
            var row = new DaoRow();
            table.Rows.Add(row);
            row.SetValue(code, 7);              // ここで並び順が引かれる

            var name = new DaoField("Name") { DataType = DaoDataTypes.dbText };
            table.Fields.Add(name);
            row.SetValue(name, "会議室");

            Assert.Equal(1, name.IndexOf());
            Assert.Same(name, table.Fields.TryItem("NAME"));
            Assert.Equal("会議室", row.GetValueString("name"));
            Assert.Equal(7, row.GetValueInteger("CODE"));
        }
    }
}
