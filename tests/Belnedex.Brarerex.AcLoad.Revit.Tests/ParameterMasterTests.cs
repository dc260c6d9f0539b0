using System;
using System.Linq;
using AlriDex.Revit.Model;
using Autodesk.Revit.DB;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Parameter;
using Xunit;
using static Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.SfRConst;

namespace Belnedex.Brarerex.AcLoad.Revit.Tests
{
    /// <summary>
    /// パラメータマスター: 埋め込みの共有パラメータ対応表 (SfrParameterMaster.xlsx) とアドインフォルダの共有パラメータファイル
    /// </summary>
    public class ParameterMasterTests
    {
        private readonly ParameterMaster master;

        public ParameterMasterTests()
        {
            Assert.True(SfrParameterMaster.TryLoad());
            master = SfrParameterMaster.Current.ParameterMaster;
        }

        [Fact]
        public void EveryParameterKeyOfTheCodeHasARowAndOldRowsAreOtherParameters()
        {
            var current = Enum.GetValues(typeof(GuidParameterKeys)).Cast<GuidParameterKeys>().Where(key => key != GuidParameterKeys.None)
                .Select(key => master.SharedParameterMap.TryItem((int)key)).ToList();
            var old = Enum.GetValues(typeof(OldGuidParameterKeys)).Cast<OldGuidParameterKeys>().Where(key => key != OldGuidParameterKeys.None)
                .Select(key => master.OldSharedParameterMap.TryItem((int)key)).ToList();

            Assert.All(current, Assert.NotNull);
            Assert.All(old, Assert.NotNull);
            Assert.Empty(old.Select(value => value.Key).Intersect(current.Select(value => value.Key)));
            Assert.Equal(SfRConst.天井高_パラメータ名, master.SharedParameterMap.TryItem((int)GuidParameterKeys.天井高_長さ).Parameter.Name);
            Assert.Equal(new Guid(SfRConst.負荷_パラメータGuid_時刻別冷房SH), master.SharedParameterMap.TryItem((int)GuidParameterKeys.室内負荷_時刻別冷房SH).Key);
            Assert.Equal(SfRConst.負荷_パラメータ_冷房外気負荷16時, master.SharedParameterMap.TryItem((int)GuidParameterKeys.外気負荷_冷房_16時).Parameter.Name);
        }

        [Theory]
        [InlineData(GuidParameterKeys.天井高_長さ, UnitTypeKeys.Meters)]
        [InlineData(GuidParameterKeys.人数, UnitTypeKeys.None)]
        [InlineData(GuidParameterKeys.人体顕熱, UnitTypeKeys.Watts)]
        [InlineData(GuidParameterKeys.単位面積OA負荷, UnitTypeKeys.Watts_Per_Square_Meter)]
        [InlineData(GuidParameterKeys.設計用暖房温度, UnitTypeKeys.AcUnitsTemperature)]
        [InlineData(GuidParameterKeys.設計用冷房湿度, UnitTypeKeys.AcUnitsRelHumidity)]
        [InlineData(GuidParameterKeys.外気量, UnitTypeKeys.AirflowSI)]
        [InlineData(GuidParameterKeys.室内負荷_冷房TH, UnitTypeKeys.Watts)]
        [InlineData(GuidParameterKeys.室内負荷_時刻別冷房LH, UnitTypeKeys.None)]
        [InlineData(GuidParameterKeys.ClimateWinter_FinishDay, UnitTypeKeys.Angle_DEGREES)]
        public void ParameterCarriesTheUnitItIsConvertedWith(GuidParameterKeys key, UnitTypeKeys unit)
        {
            var parameter = master.SharedParameterMap.TryItem((int)key).Parameter;

            Assert.Equal(unit, SfRUtils.ToUnitTypeKey(parameter.UnitUid));
        }

        [Fact]
        public void SharedParameterFileDefinesEveryParameterWithItsCategoryAndGroup()
        {
            var document = new Document();
            document.Application.SharedParametersFilename = master.SharedParameterFilePath;
            var parameters = master.SharedParameterMap.GetSharedParameters().Join(master.Definitions,
                param => (Guid)param.Key, def => def.Key,
                (param, def) => new SharedParameter((Guid)param.Key, param.Name, def.BuiltInCategory, def.BuiltInParamterGroup)).ToList();

            var definitions = document.Application.OpenSharedParameterFile().Groups
                .SelectMany(group => group.Definitions.OfType<ExternalDefinition>()).ToList();

            Assert.Equal(Enum.GetValues(typeof(GuidParameterKeys)).Length - 1, parameters.Count);
            Assert.Equal(parameters.Select(param => param.Uid), definitions.Select(def => def.GUID));
            Assert.Equal(parameters.Select(param => param.Name), definitions.Select(def => def.Name));
            Assert.All(parameters, param => Assert.Equal(BuiltInCategory.OST_MEPSpaces, param.Category));
            Assert.All(parameters, param => Assert.NotEqual(BuiltInParameterGroup.INVALID, param.Group));
        }
    }
}
