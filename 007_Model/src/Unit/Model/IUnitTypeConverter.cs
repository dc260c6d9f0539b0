/*
 * Converts boxed values between Revit internal units and project units by key.
 */
namespace AlriDex.Revit.Unit.Model
{
    public interface IUnitTypeConverter
    {
        object ToProjectUnit(object value, UnitTypeKeys unitTypeKey);

        object ToRevitUnit(object value, UnitTypeKeys unitTypeKey);
    }
}
