/*
 * Converts numbers between Revit internal units and named display units, and moves values into and
 * out of parameters based on their StorageType. A static table maps each UnitTypeKeys value to a
 * ForgeTypeId. ToProjectUnit and ToRevitUnit look the key up and call UnitUtils, and the AsDouble,
 * AsDecimal and ToMeters helpers wrap those two with ConvertUtility. GetValueFromParameter and
 * TrySetValueToParameter switch on StorageType so callers can work with a value as a plain object.
 * The shown code reads the table but never changes it.
 */
using AlriDex.Common;
using AlriDex.Revit.Model;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using UnitTypeKeys = AlriDex.Revit.Model.UnitTypeKeys;

namespace AlriDex.Revit.Logic
{
    public static partial class ParameterUtilities
    {
        /// <summary>
        /// Paired with UnitTypeKeys.None in the table. Both conversion methods return their input
        /// for None before any lookup. Some keys share a unit: AirflowSI and Cubic_Meters_Per_Hour
        /// both map to CubicMetersPerHour, so they convert the same way.
        /// </summary>
        private static ForgeTypeId undefined = new ForgeTypeId();

        /// <summary>
        /// 単位定義
        /// </summary>
        private static IDictionary<UnitTypeKeys, ForgeTypeId> unitTable = new Dictionary<UnitTypeKeys, ForgeTypeId>()
        {
        { UnitTypeKeys.None, undefined },
        {UnitTypeKeys.Meters , UnitTypeId.Meters},
        {UnitTypeKeys.Millimeters , UnitTypeId.Millimeters},
        {UnitTypeKeys.Centimeters , UnitTypeId.Centimeters},
        {UnitTypeKeys.Square_Meters ,UnitTypeId.SquareMeters},
        {UnitTypeKeys.Cubic_Meters , UnitTypeId.CubicMeters},
        {UnitTypeKeys.Percentage , UnitTypeId.Percentage},
        {UnitTypeKeys.Watts , UnitTypeId.Watts},
        {UnitTypeKeys.Kilowatts , UnitTypeId.Kilowatts},
        {UnitTypeKeys.Pascals , UnitTypeId.Pascals},
        {UnitTypeKeys.Kilograms , UnitTypeId.Kilograms},
        {UnitTypeKeys.Tonnes , UnitTypeId.Tonnes},
        {UnitTypeKeys.Celsius , UnitTypeId.Celsius},
        {UnitTypeKeys.Kelvin , UnitTypeId.Kelvin},
        {UnitTypeKeys.Amperes , UnitTypeId.Amperes},
        {UnitTypeKeys.Volts , UnitTypeId.Volts},
        {UnitTypeKeys.Hertz , UnitTypeId.Hertz},
        {UnitTypeKeys.Meters_Per_Second , UnitTypeId.MetersPerSecond},
        {UnitTypeKeys.Cubic_Meters_Per_Hour , UnitTypeId.CubicMetersPerHour},
        {UnitTypeKeys.Watts_Per_Square_Meter , UnitTypeId.WattsPerSquareMeter},
        {UnitTypeKeys.Horsepower , UnitTypeId.Horsepower},
        {UnitTypeKeys.Square_Meter_Kelvin_Per_Watt , UnitTypeId.SquareMeterKelvinsPerWatt},
        {UnitTypeKeys.Watts_Per_Meter_Kelvin , UnitTypeId.WattsPerMeterKelvin},
        {UnitTypeKeys.Angle_DEGREES , UnitTypeId.Degrees},
        {UnitTypeKeys.AirflowSI , UnitTypeId.CubicMetersPerHour},
        {UnitTypeKeys.AnalyticalModelGridCellSize , UnitTypeId.Meters},
        {UnitTypeKeys.U_VALUE , UnitTypeId.WattsPerSquareMeterKelvin},
        {UnitTypeKeys.THERMAL_CONDUCTIVITY , UnitTypeId.WattsPerMeterKelvin},
        {UnitTypeKeys.AcUnitsTemperature , UnitTypeId.Celsius},
        {UnitTypeKeys.AcUnitsRelHumidity , UnitTypeId.Percentage}
        };

        /// <summary>
        /// Revit内部単位系から指定単位系の数値に変更
        /// </summary>
        /// <param name="value">変更対象数値</param>
        /// <param name="unitTypeKey">単位キー</param>
        /// <returns></returns>
        public static object ToProjectUnit(object value, UnitTypeKeys unitTypeKey)
        {
            // For None, or a key not in the table, the input is returned exactly as given, not
            // even turned into a double. A string "12" with None stays the string "12".
            if (unitTypeKey == UnitTypeKeys.None || false == unitTable.ContainsKey(unitTypeKey))
            {
                return value;
            }

            var dVal = ConvertUtility.ToDouble(value);
            var unit = unitTable[unitTypeKey];
            // Converts from internal to display units. With the Meters key, an internal length of
            // 10.0 feet comes back as 3.048, boxed as a double.
            return UnitUtils.ConvertFromInternalUnits(dVal, unit);
        }

        /// <summary>
        /// 指定単位系から内部の単位系に変更
        /// </summary>
        /// <param name="value">変更対象数値</param>
        /// <param name="unitTypeKey">単位キー</param>
        /// <returns></returns>
        public static object ToRevitUnit(object value, UnitTypeKeys unitTypeKey)
        {
            // Uses the same pass-through rule as ToProjectUnit: None or an unmapped key returns
            // value unchanged.
            if (unitTypeKey == UnitTypeKeys.None || false == unitTable.ContainsKey(unitTypeKey))
            {
                return value;
            }

            var dVal = ConvertUtility.ToDouble(value);
            var unit = unitTable[unitTypeKey];
            // Converts from display to internal units. With the Millimeters key, 1000 becomes
            // about 3.2808 internal feet.
            return UnitUtils.ConvertToInternalUnits(dVal, unit);
        }

        /// <summary>
        /// Revit内部単位系から指定単位系の数値に変更する
        /// </summary>
        /// <param name="value">変更対象数値</param>
        /// <param name="unitTypeKeye">単位キー</param>
        /// <returns></returns>
        public static double ToProjectUnitAsDouble(object value, UnitTypeKeys unitTypeKeye)
        {
            return ConvertUtility.ToDouble(ToProjectUnit(value, unitTypeKeye));
        }

        /// <summary>
        /// Revit内部単位系からメートルの数値に変更する
        /// </summary>
        /// <param name="value">変更対象数値</param>
        /// <returns></returns>
        public static double ToMeters(object value)
        {
            // The input is taken as an internal length: 1.0 foot becomes 0.3048 metres.
            return ConvertUtility.ToDouble(ToProjectUnit(value, UnitTypeKeys.Meters));
        }

        /// <summary>
        /// Revit内部単位系からメートルの数値に変更する
        /// </summary>
        /// <param name="value">変更対象数値</param>
        /// <returns></returns>
        public static decimal ToMetersAsDecimal(object value)
        {
            return ConvertUtility.ToDecimal(ToMeters(value));
        }

        /// <summary>
        /// 指定単位系の数値をRevit内部単位系に変更する
        /// </summary>
        /// <param name="value">変更対象数値</param>
        /// <param name="unitTypeKeye">単位キー</param>
        /// <returns></returns>
        public static decimal ToRevitUnitAsDecimal(object value, UnitTypeKeys unitTypeKeye)
        {
            // The decimal comes from the converted double, so any rounding in the double has
            // already happened.
            return ConvertUtility.ToDecimal(ToRevitUnit(value, unitTypeKeye));
        }

        /// <summary>
        /// 指定単位系の数値をRevit内部単位系に変更する
        /// </summary>
        /// <param name="value">変更対象数値</param>
        /// <param name="unitTypeKeye">単位キー</param>
        /// <returns></returns>
        public static double ToRevitUnitAsDouble(object value, UnitTypeKeys unitTypeKeye)
        {
            return ConvertUtility.ToDouble(ToRevitUnit(value, unitTypeKeye));
        }

        /// <summary>
        /// 指定パラメーターから値を取得する。
        /// </summary>
        /// <param name="parameter">指定パラメータ</param>
        /// <returns>値</returns>
        public static object GetValueFromParameter(Parameter parameter)
        {
            if (null == parameter)
            {
                return null;
            }
            // Each StorageType is read with its matching accessor, and the result is boxed as an
            // int, double, string or ElementId.
            if (parameter.StorageType == StorageType.Integer)
            {
                return parameter.AsInteger();
            }
            else if (parameter.StorageType == StorageType.Double)
            {
                return parameter.AsDouble();
            }
            else if (parameter.StorageType == StorageType.String)
            {
                return parameter.AsString();
            }
            else if (parameter.StorageType == StorageType.ElementId)
            {
                return parameter.AsElementId();
            }
            // StorageType.None, or any other storage type, gives null, just as a null parameter
            // does.
            return null;
        }

        /// <summary>
        /// パラメーターへ値を設定する。
        /// パラメーターが編集可能でない場合は更新なし
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        public static bool TrySetValueToParameter(Parameter parameter, object value)
        {
            // The whole body runs inside ExceptionUtility.Try, so exceptions from conversion or
            // Set are handled there. The returned bool comes from Try and not from Parameter.Set.
            return ExceptionUtility.Try(
                () =>
                {
                    // For a null or read-only parameter the action ends without writing and
                    // without throwing.
                    if (null == parameter || parameter.IsReadOnly)
                    {
                        return;
                    }
                    if (parameter.StorageType == StorageType.Integer)
                    {
                        // The value is converted to the parameter's storage type first; for
                        // example, the string "3" for an Integer parameter goes through
                        // ConvertUtility.ToInt. The bool from Set is thrown away.
                        var t = ConvertUtility.ToInt(value);
                        parameter.Set(t);
                    }
                    else if (parameter.StorageType == StorageType.Double)
                    {
                        var t = ConvertUtility.ToDouble(value);
                        // Doubles are written as given, so value must already be in internal
                        // units.
                        parameter.Set(t);
                    }
                    else if (parameter.StorageType == StorageType.String)
                    {
                        var t = ConvertUtility.ConvertToString(value);
                        parameter.Set(t);
                    }
                    else if (parameter.StorageType == StorageType.ElementId)
                    {

                        // ElementId storage accepts only an actual ElementId. An int id is not
                        // converted, and nothing is written for it.
                        var t = value as ElementId;
                        if (t != null)
                        {
                            parameter.Set(t);
                        }
                    }
                });
        }
        /// <summary>
        /// 標準パラメータのキーを指定して取得
        /// </summary>
        public static Parameter GetParameter(Element element, BuiltInParameter key)
        {
            // Uses the same null-element guard as the other lookups: a missing element gives null.
            if (null == element)
            {
                return null;
            }
            return element.get_Parameter(key);
        }
        #region トライ

        #region 文字列

        /// <summary>
        /// パラメータから文字を取得し成否を返却（BuiltinParameter）
        /// </summary>
        public static bool TryGetStringValueFromParam(Element element, BuiltInParameter builtInParam, ref string value)
        {
            var param = GetParameter(element, builtInParam);
            if (null == param)
            {
                // When the parameter is missing, the caller's string through ref is left
                // unchanged.
                return false;
            }
            value = param.AsString();
            // Returns true once the parameter is found, even if AsString gave null.
            return true;
        }
        #endregion
        #endregion トライ
    }
}
