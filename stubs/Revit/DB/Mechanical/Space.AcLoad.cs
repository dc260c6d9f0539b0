// スタブ: Revit API (RevitAPI.dll) の Autodesk.Revit.DB.Mechanical.Space の AcLoad 側が使うメンバーと ConditionType, Zone の代わり。
namespace Autodesk.Revit.DB.Mechanical
{
    public enum ConditionType
    {
        Heated,
        Cooled,
        HeatedAndCooled,
        Unconditioned,
        Vented,
        NaturallyVentedOnly,
        NoOfConditionTypes,
    }

    public partial class Space
    {
        public string Number { get; set; }

        public ConditionType ConditionType { get; set; }

        public double DesignCoolingLoad { get; set; }

        public double DesignHeatingLoad { get; set; }

        public double OutdoorAirPerPerson { get; set; }

        public double OutdoorAirflow { get; set; }

        public Zone Zone { get; set; }
    }

    public class Zone : Element
    {
        public Phase Phase { get; set; }

        public double CoolingSetPoint { get; set; }

        public double HeatingSetPoint { get; set; }

        public double DehumidificationSetPoint { get; set; }

        public double HumidificationSetPoint { get; set; }
    }
}
