using System;
using AlriDex.Revit.Model;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Xunit;

namespace Belnedex.Seacd.Revit.Tests
{
    /// <summary>Revit 要素の拡張ストレージに保存する SeACD のデータ (室の Uid や JSON)</summary>
    public class CustomParameterTests
    {
        [Fact]
        public void StringEntity_BelongsOnlyToTheElementItWasSavedOnAndCanBeDeleted()
        {
            var roomUid = Guid.NewGuid();
            var space = new Space { UniqueId = "space-1", Id = new ElementId(101) };

            CustomParameterUtilities.SetStringEntity(space, roomUid.ToString());

            Assert.Equal(roomUid, CustomParameterUtilities.GetEntitiyUid(space));

            // Revit は要素を複写すると拡張ストレージも写すが、写しは別の要素なので室とは結び付かない
            var copy = new Space { UniqueId = "space-2", Id = new ElementId(102) };
            copy.SetEntity(space.GetEntity(Schema.Lookup(new Guid(RevitParams.スキーマGUID))));
            Assert.Equal(string.Empty, CustomParameterUtilities.GetEntityStringKey(copy));
            Assert.Equal(Guid.Empty, CustomParameterUtilities.GetEntitiyUid(copy));

            Assert.True(CustomParameterStorage.TryDeleteCustomParameter(space));
            Assert.Equal(Guid.Empty, CustomParameterUtilities.GetEntitiyUid(space));
        }
    }
}
