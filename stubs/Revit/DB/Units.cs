// スタブ: Revit API (RevitAPI.dll) の単位 (UnitType, DisplayUnitType, ForgeTypeId, UnitTypeId, UnitUtils) の代わり。
// 内部単位は Revit と同じ (長さ フィート, 質量 kg, 時間 秒, 温度 K) で換算します。
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum UnitType
    {
        UT_Undefined = -2,
        UT_Length = 0,
        UT_Area = 1,
        UT_Volume = 2,
    }

    public enum DisplayUnitType
    {
        DUT_UNDEFINED = -2,
        DUT_METERS,
        DUT_CENTIMETERS,
        DUT_MILLIMETERS,
        DUT_SQUARE_METERS,
        DUT_CUBIC_METERS,
        DUT_PERCENTAGE,
        DUT_WATTS,
        DUT_KILOWATTS,
        DUT_PASCALS,
        DUT_KILOGRAMS_MASS,
        DUT_TONNES_MASS,
        DUT_CELSIUS,
        DUT_KELVIN,
        DUT_AMPERES,
        DUT_VOLTS,
        DUT_HERTZ,
        DUT_METERS_PER_SECOND,
        DUT_CUBIC_METERS_PER_HOUR,
        DUT_WATTS_PER_SQUARE_METER,
        DUT_HORSEPOWER,
        DUT_SQUARE_METER_KELVIN_PER_WATT,
        DUT_WATTS_PER_METER_KELVIN,
    }

    public class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        public ForgeTypeId()
            : this(string.Empty)
        {
        }

        public ForgeTypeId(string typeId)
        {
            TypeId = typeId;
        }

        public string TypeId { get; }

        public bool Equals(ForgeTypeId other) => other is object && other.TypeId == TypeId;

        public override bool Equals(object obj) => Equals(obj as ForgeTypeId);

        public override int GetHashCode() => TypeId.GetHashCode();
    }

    public static class UnitTypeId
    {
        public static ForgeTypeId Meters => unit("meters");
        public static ForgeTypeId Millimeters => unit("millimeters");
        public static ForgeTypeId Centimeters => unit("centimeters");
        public static ForgeTypeId SquareMeters => unit("squareMeters");
        public static ForgeTypeId CubicMeters => unit("cubicMeters");
        public static ForgeTypeId Percentage => unit("percentage");
        public static ForgeTypeId Watts => unit("watts");
        public static ForgeTypeId Kilowatts => unit("kilowatts");
        public static ForgeTypeId Pascals => unit("pascals");
        public static ForgeTypeId Kilograms => unit("kilograms");
        public static ForgeTypeId Tonnes => unit("tonnes");
        public static ForgeTypeId Celsius => unit("celsius");
        public static ForgeTypeId Kelvin => unit("kelvin");
        public static ForgeTypeId Amperes => unit("amperes");
        public static ForgeTypeId Volts => unit("volts");
        public static ForgeTypeId Hertz => unit("hertz");
        public static ForgeTypeId MetersPerSecond => unit("metersPerSecond");
        public static ForgeTypeId CubicMetersPerHour => unit("cubicMetersPerHour");
        public static ForgeTypeId WattsPerSquareMeter => unit("wattsPerSquareMeter");
        public static ForgeTypeId Horsepower => unit("horsepower");
        public static ForgeTypeId SquareMeterKelvinsPerWatt => unit("squareMeterKelvinsPerWatt");
        public static ForgeTypeId WattsPerMeterKelvin => unit("wattsPerMeterKelvin");
        public static ForgeTypeId WattsPerSquareMeterKelvin => unit("wattsPerSquareMeterKelvin");
        public static ForgeTypeId Degrees => unit("degrees");

        private static ForgeTypeId unit(string name) => new ForgeTypeId("autodesk.unit.unit:" + name + "-1.0.1");
    }

    public static class UnitUtils
    {
        private const double Foot = 0.3048;

        /// <summary>1 単位あたりの内部単位量と原点のずれ (摂氏のみ)</summary>
        private static readonly IDictionary<string, Tuple<double, double>> factors = new Dictionary<string, Tuple<double, double>>
        {
            { "meters", Tuple.Create(1 / Foot, 0.0) },
            { "millimeters", Tuple.Create(0.001 / Foot, 0.0) },
            { "centimeters", Tuple.Create(0.01 / Foot, 0.0) },
            { "squareMeters", Tuple.Create(1 / (Foot * Foot), 0.0) },
            { "cubicMeters", Tuple.Create(1 / (Foot * Foot * Foot), 0.0) },
            { "percentage", Tuple.Create(0.01, 0.0) },
            { "watts", Tuple.Create(1 / (Foot * Foot), 0.0) },
            { "kilowatts", Tuple.Create(1000 / (Foot * Foot), 0.0) },
            { "pascals", Tuple.Create(Foot, 0.0) },
            { "kilograms", Tuple.Create(1.0, 0.0) },
            { "tonnes", Tuple.Create(1000.0, 0.0) },
            { "celsius", Tuple.Create(1.0, 273.15) },
            { "kelvin", Tuple.Create(1.0, 0.0) },
            { "amperes", Tuple.Create(1.0, 0.0) },
            { "volts", Tuple.Create(1 / (Foot * Foot), 0.0) },
            { "hertz", Tuple.Create(1.0, 0.0) },
            { "metersPerSecond", Tuple.Create(1 / Foot, 0.0) },
            { "cubicMetersPerHour", Tuple.Create(1 / (Foot * Foot * Foot) / 3600, 0.0) },
            { "wattsPerSquareMeter", Tuple.Create(1.0, 0.0) },
            { "horsepower", Tuple.Create(745.69987158227022 / (Foot * Foot), 0.0) },
            { "squareMeterKelvinsPerWatt", Tuple.Create(1.0, 0.0) },
            { "wattsPerMeterKelvin", Tuple.Create(1 / Foot, 0.0) },
            { "wattsPerSquareMeterKelvin", Tuple.Create(1.0, 0.0) },
            { "degrees", Tuple.Create(Math.PI / 180, 0.0) },
        };

        public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId)
        {
            var factor = factorOf(unitTypeId.TypeId);
            return (value - factor.Item2) / factor.Item1;
        }

        public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId)
        {
            var factor = factorOf(unitTypeId.TypeId);
            return value * factor.Item1 + factor.Item2;
        }

        public static double ConvertFromInternalUnits(double value, DisplayUnitType displayUnit)
        {
            return ConvertFromInternalUnits(value, toUnitTypeId(displayUnit));
        }

        public static double ConvertToInternalUnits(double value, DisplayUnitType displayUnit)
        {
            return ConvertToInternalUnits(value, toUnitTypeId(displayUnit));
        }

        private static Tuple<double, double> factorOf(string typeId)
        {
            var name = typeId.Replace("autodesk.unit.unit:", string.Empty).Replace("-1.0.1", string.Empty);
            if (!factors.ContainsKey(name))
            {
                throw new ArgumentException("The unit is not a valid unit.", nameof(typeId));
            }

            return factors[name];
        }

        private static ForgeTypeId toUnitTypeId(DisplayUnitType displayUnit)
        {
            switch (displayUnit)
            {
                case DisplayUnitType.DUT_METERS: return UnitTypeId.Meters;
                case DisplayUnitType.DUT_MILLIMETERS: return UnitTypeId.Millimeters;
                case DisplayUnitType.DUT_CENTIMETERS: return UnitTypeId.Centimeters;
                case DisplayUnitType.DUT_SQUARE_METERS: return UnitTypeId.SquareMeters;
                case DisplayUnitType.DUT_CUBIC_METERS: return UnitTypeId.CubicMeters;
                case DisplayUnitType.DUT_PERCENTAGE: return UnitTypeId.Percentage;
                case DisplayUnitType.DUT_WATTS: return UnitTypeId.Watts;
                case DisplayUnitType.DUT_KILOWATTS: return UnitTypeId.Kilowatts;
                case DisplayUnitType.DUT_PASCALS: return UnitTypeId.Pascals;
                case DisplayUnitType.DUT_KILOGRAMS_MASS: return UnitTypeId.Kilograms;
                case DisplayUnitType.DUT_TONNES_MASS: return UnitTypeId.Tonnes;
                case DisplayUnitType.DUT_CELSIUS: return UnitTypeId.Celsius;
                case DisplayUnitType.DUT_KELVIN: return UnitTypeId.Kelvin;
                case DisplayUnitType.DUT_AMPERES: return UnitTypeId.Amperes;
                case DisplayUnitType.DUT_VOLTS: return UnitTypeId.Volts;
                case DisplayUnitType.DUT_HERTZ: return UnitTypeId.Hertz;
                case DisplayUnitType.DUT_METERS_PER_SECOND: return UnitTypeId.MetersPerSecond;
                case DisplayUnitType.DUT_CUBIC_METERS_PER_HOUR: return UnitTypeId.CubicMetersPerHour;
                case DisplayUnitType.DUT_WATTS_PER_SQUARE_METER: return UnitTypeId.WattsPerSquareMeter;
                case DisplayUnitType.DUT_HORSEPOWER: return UnitTypeId.Horsepower;
                case DisplayUnitType.DUT_SQUARE_METER_KELVIN_PER_WATT: return UnitTypeId.SquareMeterKelvinsPerWatt;
                case DisplayUnitType.DUT_WATTS_PER_METER_KELVIN: return UnitTypeId.WattsPerMeterKelvin;
                default: return new ForgeTypeId();
            }
        }
    }
}
