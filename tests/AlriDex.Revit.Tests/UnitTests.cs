extern alias Soldavik;
extern alias TelneLin;
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Xunit;
using SoldavikParameterUtilities = Soldavik::AlriDex.Revit.Logic.ParameterUtilities;
using SoldavikUnitTypeKeys = Soldavik::AlriDex.Revit.Unit.Model.UnitTypeKeys;
using SpecTypeKeys = Soldavik::AlriDex.Revit.Unit.Model.SpecTypeKeys;
using TelneLinParameterUtilities = TelneLin::AlriDex.Revit.Logic.ParameterUtilities;
using TelneLinUnitTypeKeys = TelneLin::AlriDex.Revit.Model.UnitTypeKeys;
using UnitTypeCollection = TelneLin::AlriDex.Revit.Model.UnitTypeCollection;

namespace AlriDex.Revit.Tests
{
    /// <summary>単位の換算 (内部単位はフィート系) と単位タイプ表</summary>
    public class UnitTests
    {
        [Fact]
        public void UnitTypeCollection_LoadsEveryUnitKeyFromEmbeddedWorkbook()
        {
            var units = UnitTypeCollection.Load();

            foreach (TelneLinUnitTypeKeys key in Enum.GetValues(typeof(TelneLinUnitTypeKeys)))
            {
                Assert.True(units.Contains(key), key.ToString());
                Assert.Same(units[key], units.TryItem(units[key].Uid));
            }

            Assert.Equal(units.Count, units.Select(unit => unit.Uid).Distinct().Count());
            Assert.Equal(TelneLinUnitTypeKeys.None, units.TryItem(Guid.NewGuid()).Key);
        }

        [Theory]
        [InlineData(SoldavikUnitTypeKeys.Length, 3048.0, 10.0)]
        [InlineData(SoldavikUnitTypeKeys.Height, 3.048, 10.0)]
        [InlineData(SoldavikUnitTypeKeys.Square_Meters, 0.09290304, 1.0)]
        [InlineData(SoldavikUnitTypeKeys.Celsius, 26.0, 299.15)]
        public void Soldavik_ConvertsBetweenProjectAndRevitUnits(SoldavikUnitTypeKeys key, double projectValue, double revitValue)
        {
            Assert.Equal(revitValue, SoldavikParameterUtilities.ToRevitUnitAsDouble(projectValue, key), 9);
            Assert.Equal(projectValue, SoldavikParameterUtilities.ToProjectUnitAsDouble(revitValue, key), 9);
        }

        [Theory]
        [InlineData(TelneLinUnitTypeKeys.Millimeters, 3048.0, 10.0)]
        [InlineData(TelneLinUnitTypeKeys.AcUnitsTemperature, 26.0, 299.15)]
        [InlineData(TelneLinUnitTypeKeys.AcUnitsRelHumidity, 60.0, 0.6)]
        [InlineData(TelneLinUnitTypeKeys.Angle_DEGREES, 180.0, Math.PI)]
        public void TelneLin_ConvertsBetweenProjectAndRevitUnits(TelneLinUnitTypeKeys key, double projectValue, double revitValue)
        {
            Assert.Equal(revitValue, TelneLinParameterUtilities.ToRevitUnitAsDouble(projectValue, key), 9);
            Assert.Equal(projectValue, TelneLinParameterUtilities.ToProjectUnitAsDouble(revitValue, key), 9);
        }

        [Fact]
        public void ToMetersAsDecimal_ConvertsFeet()
        {
            Assert.Equal(3.048M, SoldavikParameterUtilities.ToMetersAsDecimal(10.0));
            Assert.Equal(3.048M, TelneLinParameterUtilities.ToMetersAsDecimal(10.0));
        }

        [Fact]
        public void EveryNumericUnitKey_HasARevitUnit()
        {
            foreach (TelneLinUnitTypeKeys key in Enum.GetValues(typeof(TelneLinUnitTypeKeys)))
            {
                Assert.True(key == TelneLinUnitTypeKeys.None || TelneLinParameterUtilities.ToRevitUnit(1, key) is double, key.ToString());
            }

            var textKeys = new[] { SoldavikUnitTypeKeys.None, SoldavikUnitTypeKeys.Text, SoldavikUnitTypeKeys.Undefined };
            foreach (SoldavikUnitTypeKeys key in Enum.GetValues(typeof(SoldavikUnitTypeKeys)))
            {
                Assert.True(textKeys.Contains(key) || SoldavikParameterUtilities.ToRevitUnit(1, key) is double, key.ToString());
            }
        }

        [Theory]
        [InlineData(SoldavikUnitTypeKeys.None)]
        [InlineData(SoldavikUnitTypeKeys.Text)]
        [InlineData(SoldavikUnitTypeKeys.Undefined)]
        public void Soldavik_KeepsValueOfUnitWithoutRevitUnit(SoldavikUnitTypeKeys key)
        {
            var value = "PAC-01";
            Assert.Same(value, SoldavikParameterUtilities.ToProjectUnit(value, key));
            Assert.Same(value, SoldavikParameterUtilities.ToRevitUnit(value, key));
        }

        [Fact]
        public void NotANumber_ConvertsAsZero()
        {
            Assert.Equal(0.0, SoldavikParameterUtilities.ToRevitUnit("abc", SoldavikUnitTypeKeys.Meters));
            Assert.Equal(0.0, TelneLinParameterUtilities.ToRevitUnit("abc", TelneLinUnitTypeKeys.Meters));
            Assert.Equal("abc", TelneLinParameterUtilities.ToRevitUnit("abc", TelneLinUnitTypeKeys.None));
        }

        [Theory]
        [InlineData(UnitType.UT_Length, SpecTypeKeys.Length)]
        [InlineData(UnitType.UT_Area, SpecTypeKeys.Area)]
        [InlineData(UnitType.UT_Volume, SpecTypeKeys.Volume)]
        [InlineData(UnitType.UT_Undefined, SpecTypeKeys.Text)]
        [InlineData((UnitType)99, SpecTypeKeys.Text)]
        public void ToSpecTypeKey_MapsDefinitionUnitType(UnitType unitType, SpecTypeKeys expected)
        {
            Assert.Equal(expected, SoldavikParameterUtilities.ToSpecTypeKey(new ExternalDefinition { UnitType = unitType }));
        }
    }
}
