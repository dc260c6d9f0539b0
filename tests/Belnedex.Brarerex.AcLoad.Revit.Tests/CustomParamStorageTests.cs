using Autodesk.Revit.DB;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.CustomParams;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using Xunit;

namespace Belnedex.Brarerex.AcLoad.Revit.Tests
{
    /// <summary>
    /// プロジェクト情報の拡張ストレージに JSON で保存するデータ
    /// </summary>
    public class CustomParamStorageTests
    {
        [Fact]
        public void SavedDataIsReadBackUnderItsKeyAndClearedAgain()
        {
            var document = new Document();
            var storage = new CustomParamStorage();
            var data = new SpaceUpdateItem { CadObjectId = "space-1", IsNew = true, IsStructureAreaUpdate = true };

            using (var transaction = new Transaction(document, "save"))
            {
                transaction.Start();
                Assert.True(storage.TrySetData(CustomParamStorage.SystemReferenceKey.Brarerex, document.ProjectInformation, data));
                transaction.Commit();
            }

            Assert.True(storage.IsExistsData(CustomParamStorage.SystemReferenceKey.Brarerex, document.ProjectInformation));
            Assert.False(storage.IsExistsData(CustomParamStorage.SystemReferenceKey.Seacd, document.ProjectInformation));

            var read = new SpaceUpdateItem();
            Assert.True(new CustomParamStorage().TryGetData(CustomParamStorage.SystemReferenceKey.Brarerex, document.ProjectInformation, ref read));
            Assert.Equal("space-1", read.CadObjectId);
            Assert.True(read.IsNew);
            Assert.True(read.IsStructureAreaUpdate);
            Assert.False(read.IsDeleted);

            using (var transaction = new Transaction(document, "clear"))
            {
                transaction.Start();
                Assert.True(storage.TryClearData(CustomParamStorage.SystemReferenceKey.Brarerex, document.ProjectInformation));
                transaction.Commit();
            }

            Assert.False(storage.IsExistsData(CustomParamStorage.SystemReferenceKey.Brarerex, document.ProjectInformation));
        }

        [Fact]
        public void NothingIsReadFromADocumentWithoutData()
        {
            var document = new Document();
            var read = new SpaceUpdateItem();

            Assert.False(new CustomParamStorage().TryGetData(CustomParamStorage.SystemReferenceKey.Brarerex, document.ProjectInformation, ref read));
            Assert.Null(read.CadObjectId);
        }

        [Fact]
        public void ClearingADocumentWithoutDataSucceeds()
        {
            var document = new Document();
            var storage = new CustomParamStorage();

            using (var transaction = new Transaction(document, "clear"))
            {
                transaction.Start();
                Assert.True(storage.TryClearData(CustomParamStorage.SystemReferenceKey.Brarerex, document.ProjectInformation));
                transaction.Commit();
            }

            Assert.False(storage.IsExistsData(CustomParamStorage.SystemReferenceKey.Brarerex, document.ProjectInformation));
        }
    }
}
