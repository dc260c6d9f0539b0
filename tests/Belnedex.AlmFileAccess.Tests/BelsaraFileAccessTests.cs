using System;
using System.IO;
using System.Linq;
using System.Text;
using Belnedex.AlmFileAccess;
using Xunit;

namespace Belnedex.AlmFileAccess.Tests
{
    public class BelsaraFileAccessTests : IDisposable
    {
        private readonly string _dir;

        public BelsaraFileAccessTests()
        {
            // .NET では Shift_JIS をコードページプロバイダから得る (BelsaraFileAccess の静的初期化より前に登録する)
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            _dir = Path.Combine(Path.GetTempPath(), "belsara-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private static DaoField AddField(DaoTable table, string name, DaoDataTypes type, int size = 0)
        {
            var field = new DaoField(name) { DataType = type, Size = size, Attributes = 2 };
            table.Fields.Add(field);
            return field;
        }

        private static DaoDatabase CreateDatabase()
        {
            var db = new DaoDatabase();
            var info = new DaoTable(AlmConstants.Alm_TableNames.Information);
            var appName = AddField(info, "AppName", DaoDataTypes.dbText, 50);
            var version = AddField(info, "Version", DaoDataTypes.dbText, 50);
            var name = AddField(info, "Name", DaoDataTypes.dbText, 50);
            var infoRow = new DaoRow();
            info.Rows.Add(infoRow);
            infoRow.SetValue(appName, "ALM");
            infoRow.SetValue(version, "3.1");
            infoRow.SetValue(name, "本社ビル");
            db.Tables.Add(info);

            var room = new DaoTable(AlmConstants.Alm_TableNames.室);
            var code = AddField(room, "室番号", DaoDataTypes.dbLong);
            var text = AddField(room, "室名", DaoDataTypes.dbText, 255);
            var memo = AddField(room, "備考", DaoDataTypes.dbMemo);
            var area = AddField(room, "面積", DaoDataTypes.dbDouble);
            var ratio = AddField(room, "比率", DaoDataTypes.dbSingle);
            var floor = AddField(room, "階", DaoDataTypes.dbInteger);
            var kind = AddField(room, "種別", DaoDataTypes.dbByte);
            var aircon = AddField(room, "空調", DaoDataTypes.dbBoolean);
            var date = AddField(room, "更新日", DaoDataTypes.dbDate);
            var sub = new DaoIndex("室名順");
            sub.Fields.Add(new DaoIndexField("室名") { Descending = true });
            room.Indexes.Add(sub);
            var primary = new DaoIndex("PrimaryKey") { Primary = true };
            primary.Fields.Add(new DaoIndexField("室番号"));
            room.Indexes.Add(primary);

            var row1 = new DaoRow();
            room.Rows.Add(row1);
            row1.SetValue(code, 101);
            row1.SetValue(text, "事務室（南）");
            row1.SetValue(memo, new string('床', 300));
            row1.SetValue(area, 123.45);
            row1.SetValue(ratio, 0.5f);
            row1.SetValue(floor, 3);
            row1.SetValue(kind, 200);
            row1.SetValue(aircon, true);
            row1.SetValue(date, "2024/04/01 10:30:00");
            // 値が 0・空・False は「空」として、null は null として書かれる
            var row2 = new DaoRow();
            room.Rows.Add(row2);
            row2.SetValue(code, 0);
            row2.SetValue(text, "");
            row2.SetValueNothing(memo);
            row2.SetValue(area, 0.0);
            row2.SetValue(aircon, false);
            row2.SetValue(date, "2024/04/02");
            db.Tables.Add(room);
            return db;
        }

        [Fact]
        public void Save_ThenLoad_KeepsTablesFieldsIndexesAndJapaneseText()
        {
            var path = Path.Combine(_dir, "物件.belsara");

            Assert.True(BelsaraFileAccess.Save(CreateDatabase(), path));

            string appName = null, version = null, name = null;
            bool readOnly = true;
            Assert.True(BelsaraFileAccess.GetHeader(path, ref appName, ref version, ref name, ref readOnly));
            Assert.Equal(new[] { "ALM", "3.1", "本社ビル" }, new[] { appName, version, name });
            Assert.False(readOnly);

            var loaded = BelsaraFileAccess.Load(path);
            Assert.NotNull(loaded);
            Assert.Equal(new[] { "Information", "室" }, loaded.Tables.Select(t => t.Name));
            var room = loaded.Tables["室"];
            Assert.Equal(
                new[] { "室番号:dbLong", "室名:dbText", "備考:dbMemo", "面積:dbDouble", "比率:dbSingle", "階:dbInteger", "種別:dbByte", "空調:dbBoolean", "更新日:dbDate" },
                room.Fields.Select(f => f.Name + ":" + f.DataType));
            Assert.Equal(255, room.Fields["室名"].Size);
            Assert.Equal(2, room.Fields["室名"].Attributes);
            // 主キーのインデックスは先頭に書かれ、読み込み時は先頭が主キーになる
            Assert.Equal(new[] { "PrimaryKey", "室名順" }, room.Indexes.Select(i => i.Name));
            Assert.True(room.Indexes["PrimaryKey"].Primary);
            Assert.False(room.Indexes["室名順"].Primary);
            Assert.True(room.Indexes["室名順"].Fields["室名"].Descending);

            var row1 = room.Rows[0];
            Assert.Equal(101, row1.GetValueInteger("室番号"));
            Assert.Equal("事務室（南）", row1.GetValueString("室名"));
            Assert.Equal(new string('床', 300), row1.GetValueString("備考"));
            Assert.Equal(123.45, row1.GetValueDouble("面積"));
            Assert.Equal(0.5f, row1.GetValueSingle("比率"));
            Assert.Equal(3, row1.GetValueShort("階"));
            Assert.Equal(200, row1.GetValueByte("種別"));
            Assert.True(row1.GetValueBoolean("空調"));
            Assert.Equal(new DateTime(2024, 4, 1, 10, 30, 0), DateTime.Parse(row1.GetValueString("更新日")));

            var row2 = room.Rows[1];
            Assert.Equal(0, row2.GetValue("室番号"));
            Assert.Equal("", row2.GetValue("室名"));
            Assert.Null(row2.GetValue("備考"));
            Assert.Equal(0.0, row2.GetValue("面積"));
            Assert.Null(row2.GetValue("比率"));
            Assert.Equal(false, row2.GetValue("空調"));
            Assert.Equal(new DateTime(2024, 4, 2), DateTime.Parse(row2.GetValueString("更新日")));
        }

        [Fact]
        public void Save_ThenLoad_KeepsIndexNamedLikePrimaryKeyOfEarlierTable()
        {
            var db = CreateDatabase();
            var equipment = new DaoTable("機器");
            AddField(equipment, "室番号", DaoDataTypes.dbLong);
            // 主キーの無いテーブルの、前のテーブルの主キーと同じ名前のインデックス
            var byRoom = new DaoIndex("PrimaryKey");
            byRoom.Fields.Add(new DaoIndexField("室番号"));
            equipment.Indexes.Add(byRoom);
            var row = new DaoRow();
            equipment.Rows.Add(row);
            row.SetValue(equipment.Fields["室番号"], 101);
            db.Tables.Add(equipment);
            var path = Path.Combine(_dir, "機器.belsara");

            Assert.True(BelsaraFileAccess.Save(db, path));

            var loaded = BelsaraFileAccess.Load(path);
            Assert.NotNull(loaded);
            Assert.Equal(new[] { "PrimaryKey" }, loaded.Tables["機器"].Indexes.Select(i => i.Name));
            Assert.Equal(101, loaded.Tables["機器"].Rows[0].GetValueInteger("室番号"));
        }

        [Fact]
        public void Save_UnsupportedFieldType_ReturnsFalseAndRemovesFile()
        {
            var db = CreateDatabase();
            var room = db.Tables["室"];
            var price = AddField(room, "単価", DaoDataTypes.dbCurrency);
            room.Rows[0].SetValue(price, 1000);
            var path = Path.Combine(_dir, "bad.belsara");

            Assert.False(BelsaraFileAccess.Save(db, path));
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void Save_FailingOverAnExistingFile_KeepsThatFile()
        {
            var path = Path.Combine(_dir, "物件.belsara");
            Assert.True(BelsaraFileAccess.Save(CreateDatabase(), path));
            var db = CreateDatabase();
            var room = db.Tables["室"];
            room.Rows[0].SetValue(AddField(room, "単価", DaoDataTypes.dbCurrency), 1000);

            Assert.False(BelsaraFileAccess.Save(db, path));

            var loaded = BelsaraFileAccess.Load(path);
            Assert.NotNull(loaded);
            Assert.Equal("事務室（南）", loaded.Tables["室"].Rows[0].GetValueString("室名"));
        }

        [Fact]
        public void Load_MissingOrTruncatedFile_ReturnsNull()
        {
            var path = Path.Combine(_dir, "cut.belsara");
            Assert.True(BelsaraFileAccess.Save(CreateDatabase(), path));
            var bytes = File.ReadAllBytes(path);
            File.WriteAllBytes(path, bytes.Take(bytes.Length / 2).ToArray());

            Assert.Null(BelsaraFileAccess.Load(path));
            Assert.Null(BelsaraFileAccess.Load(Path.Combine(_dir, "none.belsara")));
        }
    }
}
