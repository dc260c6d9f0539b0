extern alias Soldavik;
extern alias TelneLin;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Xunit;
using CustomParameter = Soldavik::AlriDex.Revit.CustomParameter;
using ElementKeySet = Soldavik::AlriDex.Revit.Model.ElementKeySet;
using ElementUtilities = TelneLin::AlriDex.Revit.Logic.ElementUtilities;
using GuidParameter = TelneLin::AlriDex.Revit.Model.GuidParameter;
using NameParameter = TelneLin::AlriDex.Revit.Model.NameParameter;
using ParameterValue = TelneLin::AlriDex.Revit.Model.ParameterValue;
using SharedParameterMap = TelneLin::AlriDex.Revit.Model.SharedParameterMap;
using SoldavikParameterUtilities = Soldavik::AlriDex.Revit.Logic.ParameterUtilities;
using SpaceUtilities = TelneLin::AlriDex.Revit.Logic.SpaceUtilities;
using TelneLinParameterUtilities = TelneLin::AlriDex.Revit.Logic.ParameterUtilities;

namespace AlriDex.Revit.Tests
{
    /// <summary>パラメータのキー、パラメータ表、パラメータ値の読み書き</summary>
    public class ParameterTests
    {
        private static readonly Guid sharedGuid = new Guid("0b4e3d4c-5f1a-4a57-9a55-2f5c1d9e6a01");

        private static IList<IDictionary<int, string>> table(params string[][] rows)
        {
            return rows.Select(row => (IDictionary<int, string>)row.Select((text, column) => new { text, column })
                .ToDictionary(cell => cell.column, cell => cell.text)).ToList();
        }

        private static Element elementWith(Parameter parameter)
        {
            var element = new Element();
            element.Parameters.Insert(parameter);
            return element;
        }

        [Fact]
        public void SharedParameterMap_IndexesRowsThatHaveARevitGuid()
        {
            var uid1 = Guid.NewGuid();
            var uid3 = Guid.NewGuid();
            var revit1 = Guid.NewGuid();
            var revit3 = Guid.NewGuid();
            var unit = Guid.NewGuid();
            var map = SharedParameterMap.TryLoad(table(
                new[] { uid1.ToString(), revit1.ToString(), "天井高", unit.ToString() },
                new[] { Guid.NewGuid().ToString(), "", "未使用", "" },
                new[] { uid3.ToString(), revit3.ToString(), "外気量", "" }));

            Assert.Equal(new object[] { revit1, revit3 }, map.GetSharedParameters().Select(parameter => parameter.Key));
            Assert.Equal(unit, map.TryItem(1).Parameter.UnitUid);
            Assert.Equal(uid3, map.TryItem(2).Key);
            Assert.Equal(Guid.Empty, map.TryItem(2).Parameter.UnitUid);
            Assert.Null(map.TryItem(3));
            Assert.Equal(Guid.Empty, map.ToUid(0));
        }

        [Fact]
        public void LoadParameterDinitinionTable_ParsesCategoryAndGroupByName()
        {
            var uid = Guid.NewGuid();
            var definitions = SharedParameterMap.LoadParameterDinitinionTable(table(
                new[] { uid.ToString(), "OST_MechanicalEquipment", "INVALID" },
                new[] { "", "OST_MechanicalEquipment", "INVALID" }));

            var definition = Assert.Single(definitions);
            Assert.Equal(uid, definition.Key);
            Assert.Equal(BuiltInCategory.OST_MechanicalEquipment, definition.BuiltInCategory);
            Assert.Equal(BuiltInParameterGroup.INVALID, definition.BuiltInParamterGroup);
        }

        [Theory]
        [InlineData("guid", true)]
        [InlineData("name", true)]
        [InlineData("definition", true)]
        [InlineData("other", false)]
        [InlineData("none", false)]
        public void ElementUtilities_FindsParameterByKindOfKey(string kind, bool found)
        {
            var definition = new ExternalDefinition { GUID = sharedGuid, Name = "外気量" };
            var parameter = new Parameter(definition, StorageType.Double);
            var element = elementWith(parameter);
            var keys = new Dictionary<string, object> { { "guid", sharedGuid }, { "name", "外気量" }, { "definition", definition }, { "other", 5 }, { "none", null } };

            Assert.Equal(found ? parameter : null, ElementUtilities.GetParameter(element, keys[kind]));

            parameter.IsReadOnly = true;
            Assert.Null(ElementUtilities.GetWritableParameter(element, keys[kind]));
        }

        [Fact]
        public void ParameterValue_ReadsAndWritesOnlyElementsThatHaveTheParameter()
        {
            var element = elementWith(new Parameter(new ExternalDefinition { GUID = sharedGuid, Name = "外気量" }, StorageType.Double));
            var value = new ParameterValue(Guid.NewGuid(), new GuidParameter(sharedGuid, "外気量", Guid.Empty));

            Assert.True(value.SetValue(element, "12.5"));
            Assert.Equal(12.5, value.GetValue(element));

            var other = elementWith(new Parameter(new ExternalDefinition { GUID = Guid.NewGuid(), Name = "外気量" }, StorageType.Double));
            Assert.False(value.SetValue(other, 1));
            Assert.Null(value.GetValue(other));
            Assert.Same(other.Parameters.Single(), new NameParameter("外気量", "外気量").GetRevitParameter(other));
        }

        [Theory]
        [InlineData(StorageType.Integer, "3", 3)]
        [InlineData(StorageType.Double, "1.5", 1.5)]
        [InlineData(StorageType.String, 12, "12")]
        public void TrySetValueToParameter_ConvertsToStorageType(StorageType storageType, object value, object expected)
        {
            var soldavik = new Parameter(new ExternalDefinition(), storageType);
            var telneLin = new Parameter(new ExternalDefinition(), storageType);

            Assert.True(SoldavikParameterUtilities.TrySetValueToParameter(soldavik, value));
            Assert.True(TelneLinParameterUtilities.TrySetValueToParameter(telneLin, value));

            Assert.Equal(expected, SoldavikParameterUtilities.GetValueFromParameter(soldavik));
            Assert.Equal(expected, TelneLinParameterUtilities.GetValueFromParameter(telneLin));
        }

        [Fact]
        public void TrySetValueToParameter_LeavesReadOnlyAndElementIdOfOtherTypeUnchanged()
        {
            var readOnly = new Parameter(new ExternalDefinition(), StorageType.Double) { IsReadOnly = true };
            var elementId = new Parameter(new ExternalDefinition(), StorageType.ElementId);

            Assert.True(SoldavikParameterUtilities.TrySetValueToParameter(readOnly, 2.0));
            Assert.True(TelneLinParameterUtilities.TrySetValueToParameter(elementId, 7));

            Assert.Equal(0.0, readOnly.AsDouble());
            Assert.Equal(ElementId.InvalidElementId, elementId.AsElementId());
        }

        [Theory]
        [InlineData("PAC-01", 7, true)]
        [InlineData("PAC-01", 8, false)]
        [InlineData("PAC-02", 7, false)]
        public void CustomParameter_IsValidOnlyForTheSameElement(string uniqueId, int id, bool expected)
        {
            var element = new Element { UniqueId = "PAC-01", Id = new ElementId(7) };
            var parameter = new CustomParameter { Element = new ElementKeySet(uniqueId, id) };

            Assert.Equal(expected, parameter.IsValid(element));
            Assert.False(new CustomParameter { Element = null }.IsValid(element));
        }

        [Theory]
        [InlineData(9.8425, 3.0)]
        [InlineData(0.0, 2.7)]
        public void GetCeilingHeightProperty_PrefersNamedParameterThenVolume(double namedHeightFeet, double expectedMeters)
        {
            var named = new Parameter(new ExternalDefinition { Name = "天井高_長さ" }, StorageType.Double);
            named.Set(namedHeightFeet);
            var space = new Space { Area = 100.0, Volume = 100.0 * 2.7 / 0.3048 };
            space.Parameters.Insert(named);

            var ceiling = new GuidParameter(sharedGuid, "天井高", Guid.Empty);
            Assert.Equal((decimal)expectedMeters, SpaceUtilities.GetCeilingHeightProperty(space, ceiling, "天井高_長さ"));
        }
    }
}
