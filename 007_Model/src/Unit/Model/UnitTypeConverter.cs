/*
 * Converts values between Revit's internal units and project display units through one static
 * table that maps each UnitTypeKeys member to a Revit DisplayUnitType. Both methods follow the
 * same path: a key that is None or missing from the table passes the value back untouched. Any
 * other value is coerced to double and handed to Revit's UnitUtils. The table is shared by every
 * instance and only read after type initialisation.
 */
using System;
using System.Collections.Generic;
using Au = Autodesk.Revit.DB;

namespace AlriDex.Revit.Unit.Model
{
    public class UnitTypeConverter : IUnitTypeConverter
    {
        /// <summary>
        /// Length and Height reuse the millimeter and meter units, so ToProjectUnit(1.0, Length)
        /// turns one internal foot into 304.8. Text and Undefined have no entry and always pass
        /// through.
        /// </summary>
        private static IDictionary<UnitTypeKeys, Au.DisplayUnitType> unitTable = new Dictionary<UnitTypeKeys, Au.DisplayUnitType>
        {
            {UnitTypeKeys.None, Au.DisplayUnitType.DUT_UNDEFINED},
            {UnitTypeKeys.Meters, Au.DisplayUnitType.DUT_METERS},
            {UnitTypeKeys.Millimeters, Au.DisplayUnitType.DUT_MILLIMETERS},
            {UnitTypeKeys.Centimeters, Au.DisplayUnitType.DUT_CENTIMETERS},
            {UnitTypeKeys.Square_Meters, Au.DisplayUnitType.DUT_SQUARE_METERS},
            {UnitTypeKeys.Cubic_Meters, Au.DisplayUnitType.DUT_CUBIC_METERS},
            {UnitTypeKeys.Percentage, Au.DisplayUnitType.DUT_PERCENTAGE},
            {UnitTypeKeys.Watts, Au.DisplayUnitType.DUT_WATTS},
            {UnitTypeKeys.Kilowatts, Au.DisplayUnitType.DUT_KILOWATTS},
            {UnitTypeKeys.Pascals, Au.DisplayUnitType.DUT_PASCALS},
            {UnitTypeKeys.Kilograms, Au.DisplayUnitType.DUT_KILOGRAMS_MASS},
            {UnitTypeKeys.Tonnes, Au.DisplayUnitType.DUT_TONNES_MASS},
            {UnitTypeKeys.Celsius, Au.DisplayUnitType.DUT_CELSIUS},
            {UnitTypeKeys.Kelvin, Au.DisplayUnitType.DUT_KELVIN},
            {UnitTypeKeys.Amperes, Au.DisplayUnitType.DUT_AMPERES},
            {UnitTypeKeys.Volts, Au.DisplayUnitType.DUT_VOLTS},
            {UnitTypeKeys.Hertz, Au.DisplayUnitType.DUT_HERTZ},
            {UnitTypeKeys.Meters_Per_Second, Au.DisplayUnitType.DUT_METERS_PER_SECOND},
            {UnitTypeKeys.Cubic_Meters_Per_Hour, Au.DisplayUnitType.DUT_CUBIC_METERS_PER_HOUR},
            {UnitTypeKeys.Watts_Per_Square_Meter, Au.DisplayUnitType.DUT_WATTS_PER_SQUARE_METER},
            {UnitTypeKeys.Horsepower, Au.DisplayUnitType.DUT_HORSEPOWER},
            {UnitTypeKeys.Square_Meter_Kelvin_Per_Watt, Au.DisplayUnitType.DUT_SQUARE_METER_KELVIN_PER_WATT},
            {UnitTypeKeys.Watts_Per_Meter_Kelvin, Au.DisplayUnitType.DUT_WATTS_PER_METER_KELVIN},
            {UnitTypeKeys.Length, Au.DisplayUnitType.DUT_MILLIMETERS},
            {UnitTypeKeys.Height, Au.DisplayUnitType.DUT_METERS},
        };

        public object ToProjectUnit(object value, UnitTypeKeys unitTypeKey)
        {
            // The early return keeps the caller's original type, such as a string, while converted
            // results come back as a boxed double.
            if (unitTypeKey == UnitTypeKeys.None || unitTable.ContainsKey(unitTypeKey) == false)
            {
                return value;
            }

            double dValue;
            try
            {
                dValue = Convert.ToDouble(value);
            }
            catch
            {
                dValue = 0;
            }

            var revitDut = unitTable[unitTypeKey];
            return Au.UnitUtils.ConvertFromInternalUnits(dValue, revitDut);
        }

        public object ToRevitUnit(object value, UnitTypeKeys unitTypeKey)
        {
            if (unitTypeKey == UnitTypeKeys.None || unitTable.ContainsKey(unitTypeKey) == false)
            {
                return value;
            }

            double dValue;
            try
            {
                dValue = Convert.ToDouble(value);
            }
            catch
            {
                dValue = 0;
            }

            var revitDut = unitTable[unitTypeKey];
            // This is the inverse of ToProjectUnit, so ToRevitUnit(304.8, Length) gives 1.0
            // internal foot.
            return Au.UnitUtils.ConvertToInternalUnits(dValue, revitDut);
        }
    }
}
