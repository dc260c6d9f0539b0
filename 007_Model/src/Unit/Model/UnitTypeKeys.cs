/*
 * Lists the unit keys the converter looks up; members without a table entry convert as no-ops.
 */
namespace AlriDex.Revit.Unit.Model
{
    public enum UnitTypeKeys
    {
        None,
        Meters,
        Millimeters,
        Centimeters,
        Square_Meters,
        Cubic_Meters,
        Percentage,
        Watts,
        Kilowatts,
        Pascals,
        Kilograms,
        Tonnes,
        Celsius,
        Kelvin,
        Amperes,
        Volts,
        Hertz,
        Meters_Per_Second,
        Cubic_Meters_Per_Hour,
        Watts_Per_Square_Meter,
        Horsepower,
        Square_Meter_Kelvin_Per_Watt,
        Watts_Per_Meter_Kelvin,
        Length,
        Height,
        Text,
        Undefined,
        /// <summary>
        /// This alias has the same numeric value as Watts_Per_Square_Meter, so both convert alike
        /// and ToString may print either name.
        /// </summary>
        単位面積当たりの発熱量 = Watts_Per_Square_Meter,
    }
}
