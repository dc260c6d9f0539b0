/*
 * Enumerates kinds of measured specification, such as length, area, volume, flow and HVAC
 * quantities, plus text.
 */
namespace AlriDex.Revit.Unit.Model
{
    public enum SpecTypeKeys
    {
        None,
        Length,
        Area,
        Volume,
        Text,
        DischargePerTime,
        AirflowPerTime,
        HVAC_AIRFLOW,
        HVAC_AREA,
        HVAC_VELOCITY,
    }
}
