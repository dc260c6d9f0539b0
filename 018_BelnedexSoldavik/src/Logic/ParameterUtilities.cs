/*
 * Converts between Revit parameter data and plain values. It maps Revit unit types to spec keys,
 * runs unit conversions through one shared converter, and reads or writes a Parameter by switching
 * on its StorageType. Numeric helpers pass the converter's object result through ConvertUtilities
 * to get a double or decimal.
 */
using System;
using System.Collections.Generic;
using AlriDex.Common;
using AlriDex.Revit.Model;
using AlriDex.Revit.Unit.Model;

namespace AlriDex.Revit.Logic
{
	public static class ParameterUtilities
	{
		private static IUnitTypeConverter unitTypeConverter = new UnitTypeConverter();
		/// <summary>
		/// This table is public and mutable, so entries added at runtime change what ToSpecTypeKey
		/// returns.
		/// </summary>
		public static IDictionary<Autodesk.Revit.DB.UnitType, SpecTypeKeys> specTypeTable = new Dictionary<Autodesk.Revit.DB.UnitType, SpecTypeKeys>
		{
			{ Autodesk.Revit.DB.UnitType.UT_Undefined, SpecTypeKeys.Text },
			{ Autodesk.Revit.DB.UnitType.UT_Length, SpecTypeKeys.Length },
			{Autodesk.Revit.DB.UnitType.UT_Area, SpecTypeKeys.Area },
			{ Autodesk.Revit.DB.UnitType.UT_Volume,SpecTypeKeys.Volume }
		};

		/// <summary>
		/// Looks up the definition's UnitType in specTypeTable. UT_Area gives Area, and any
		/// unmapped type, such as UT_Angle, falls back to Text.
		/// </summary>
		public static SpecTypeKeys ToSpecTypeKey(this Autodesk.Revit.DB.Definition definition)
		{
			if (specTypeTable.ContainsKey(definition.UnitType))
			{
				return specTypeTable[definition.UnitType];
			}

			return SpecTypeKeys.Text;
		}

		public static object ToProjectUnit(this object value, UnitTypeKeys unitTypeKey)
		{
			return unitTypeConverter.ToProjectUnit(value, unitTypeKey);
		}

		public static object ToRevitUnit(this object value, UnitTypeKeys unitTypeKey)
		{
			return unitTypeConverter.ToRevitUnit(value, unitTypeKey);
		}

		public static double ToProjectUnitAsDouble(object value, UnitTypeKeys unitTypeKeye)
		{
			return ConvertUtilities.ToDouble(unitTypeConverter.ToProjectUnit(value, unitTypeKeye));
		}

		public static double ToMeters(object value)
		{
			return ConvertUtilities.ToDouble(unitTypeConverter.ToProjectUnit(value, UnitTypeKeys.Meters));
		}

		public static decimal ToMetersAsDecimal(object value)
		{
			// The value is converted to a double in meters first and only then to decimal, so it
			// keeps double precision, not full decimal precision.
			return ConvertUtilities.ToDecimal(ToMeters(value));
		}

		public static decimal ToRevitUnitAsDecimal(object value, UnitTypeKeys unitTypeKeye)
		{
			return ConvertUtilities.ToDecimal(unitTypeConverter.ToRevitUnit(value, unitTypeKeye));
		}

		public static double ToRevitUnitAsDouble(object value, UnitTypeKeys unitTypeKeye)
		{
			return ConvertUtilities.ToDouble(unitTypeConverter.ToRevitUnit(value, unitTypeKeye));
		}

		/// <summary>
		/// The result is boxed by storage type: int, double, string or ElementId. It is null for a
		/// null parameter or a StorageType.None parameter.
		/// </summary>
		public static object GetValueFromParameter(this Autodesk.Revit.DB.Parameter parameter)
		{
			if (parameter == null)
			{
				return null;
			}

			if (parameter.StorageType == Autodesk.Revit.DB.StorageType.Integer)
			{
				return parameter.AsInteger();
			}

			if (parameter.StorageType == Autodesk.Revit.DB.StorageType.Double)
			{
				return parameter.AsDouble();
			}

			if (parameter.StorageType == Autodesk.Revit.DB.StorageType.String)
			{
				return parameter.AsString();
			}

			if (parameter.StorageType == Autodesk.Revit.DB.StorageType.ElementId)
			{
				return parameter.AsElementId();
			}

			return null;
		}

		/// <summary>
		/// Everything runs inside ExceptionUtilities.Try, so a failing conversion or Set is caught
		/// there instead of reaching the caller.
		/// </summary>
		public static bool TrySetValueToParameter(Autodesk.Revit.DB.Parameter parameter, object value)
		{
			return ExceptionUtilities.Try(() =>
			{
				// A null or read-only parameter leaves the lambda without writing, so this case
				// raises no exception.
				if (parameter == null || parameter.IsReadOnly)
				{
					return;
				}

				if (parameter.StorageType == Autodesk.Revit.DB.StorageType.Integer)
				{
					var intValue = ConvertUtilities.ToInt(value);
					parameter.Set(intValue);
					return;
				}

				if (parameter.StorageType == Autodesk.Revit.DB.StorageType.Double)
				{
					var doubleValue = ConvertUtilities.ToDouble(value);
					parameter.Set(doubleValue);
					return;
				}

				if (parameter.StorageType == Autodesk.Revit.DB.StorageType.String)
				{
					var stringValue = ConvertUtilities.ConvertToString(value);
					parameter.Set(stringValue);
					return;
				}

				if (parameter.StorageType == Autodesk.Revit.DB.StorageType.ElementId)
				{
					// Only a real ElementId is written. Any other value, such as an int id, is
					// skipped without error.
					var elementId = value as Autodesk.Revit.DB.ElementId;
					if (elementId != null)
					{
						parameter.Set(elementId);
					}

					return;
				}
			});
		}
	}
}
