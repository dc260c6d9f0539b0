using System;
using System.Linq;
using AlriDex.Revit.Unit.Model;
using Autodesk.Revit.DB;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Xunit;
using static AlriDex.Revit.Model.RevitParams;

namespace Belnedex.Seacd.Revit.Tests
{
    /// <summary>マスタ: 埋め込みリソースのパラメータ・ファミリの対応表と、同梱の共有パラメータ ファイルの読み込み</summary>
    public class MasterTests
    {
        private static ParameterMapMaster load()
        {
            Assert.True(SefrMaster.Load());
            return SefrMaster.Current.ParameterMap;
        }

        [Theory]
        [InlineData(SefrConstants.ParameterKeys.天井高, "天井高", UnitTypeKeys.Millimeters)]
        [InlineData(SefrConstants.ParameterKeys.CeilingHeight, "天井高", UnitTypeKeys.Millimeters)]
        [InlineData(SefrConstants.ParameterKeys.室名, "名前", UnitTypeKeys.Text)]
        [InlineData(SefrConstants.ParameterKeys.風量_給気, "給気量", UnitTypeKeys.Cubic_Meters_Per_Hour)]
        [InlineData(SefrConstants.ParameterKeys.冷房SH時刻A12時, "室内負荷_冷房SH_9時", UnitTypeKeys.Watts)]
        [InlineData(SefrConstants.ParameterKeys.人数, "人数", UnitTypeKeys.Undefined)]
        public void Load_MapsEverySpaceParameterKeyToARevitParameterAndUnit(SefrConstants.ParameterKeys key, string parameterName, UnitTypeKeys unit)
        {
            var map = load();

            Assert.All(Enum.GetValues(typeof(SefrConstants.ParameterKeys)).Cast<SefrConstants.ParameterKeys>(),
                item => Assert.True(map.ParameterKeyCollection.Contains(item), item.ToString()));
            Assert.All(Enum.GetValues(typeof(SefrConstants.FamilyParameterKeys)).Cast<SefrConstants.FamilyParameterKeys>(),
                item => Assert.True(map.FamilyParameterKeyCollection.Contains(item), item.ToString()));
            Assert.Equal(parameterName, map.ParameterKeyCollection.TryItem(key).ToString());
            Assert.Equal(unit, map.ParameterKeyCollection.TryItem(key).UnitUid.ToUnitTypeKey());
        }

        [Fact]
        public void SharedParameterFile_HoldsTheSharedParametersOfTheSpacesAndTheAddedFamilyParameters()
        {
            var map = load();

            // Revit が読む共有パラメータ ファイル (SharedParameterUtilities.GetDefinitionFile と同じ手順。あちらはメッセージ表示に WPF を使う)
            var application = new Autodesk.Revit.DB.Document().Application;
            application.SharedParametersFilename = map.SharedParameterFilePath;
            var file = application.OpenSharedParameterFile();

            var spaceParameters = map.ParameterKeyCollection.Where(item => item.RevitKey is Guid).ToList();
            Assert.NotEmpty(spaceParameters);
            var definitions = file.Groups.SelectMany(group => group.Definitions.OfType<ExternalDefinition>()).ToList();
            Assert.All(spaceParameters, item => Assert.Contains(definitions, definition => definition.GUID == item.Uid && definition.Name == item.ToString()));
            Assert.All(spaceParameters, item => Assert.Contains(item.Definition.BuiltInCategory, new[] { BuiltInCategory.OST_MEPSpaces, BuiltInCategory.OST_ProjectInformation }));

            // 汎用ファミリの生成時に機器追加パラメータ グループから追加するパラメータ
            var addGroup = file.Groups.Single(group => group.Name == SefrConstants.AddApplianceParameterGroup).Definitions.OfType<ExternalDefinition>().Select(definition => definition.GUID).ToList();
            var addUids = map.GetAddParameterUids(ModelConstants.ApplianceCategoryCodes.VentFan3000).ToList();
            Assert.Contains(map.FamilyParameterKeyCollection[SefrConstants.FamilyParameterKeys.IsSupply].Uid, addUids);
            Assert.All(addUids, uid => Assert.Contains(uid, addGroup));
            Assert.DoesNotContain(map.FamilyParameterKeyCollection[SefrConstants.FamilyParameterKeys.IsSupply].Uid, map.GetAddParameterUids(ModelConstants.ApplianceCategoryCodes.ACPackage_Indoor1100));
        }

        [Theory]
        [InlineData("AcOutdoor", "汎用室外機.rfa", InstallationTypes.床置)]
        [InlineData("AcIndoor", "汎用室内機.rfa", InstallationTypes.天吊)]
        [InlineData("V", "汎用送風機.rfa", InstallationTypes.天吊)]
        public void FamilyMap_GivesTheGenericFamilyFileOfEachApplianceGroup(string groupKey, string file, InstallationTypes installationType)
        {
            load();

            var genericFamilyMap = SefrMaster.Current.FamilyMap.GenericFamilyMapCollection.TryItem("ISP");
            var groupMap = genericFamilyMap.FamilyApplianceMapCollection.FirstOrDefault().First(item => item.GroupKey == groupKey);
            var familyFile = SefrMaster.Current.FamilyMap.GetRugFamilyFileMap(groupMap.FamilyFileKey);

            Assert.Equal(file, familyFile.File);
            Assert.Equal(installationType, familyFile.InstallationType);
            Assert.Empty(SefrMaster.Current.FamilyMap.MakerFamilyMapCollection);
        }
    }
}
