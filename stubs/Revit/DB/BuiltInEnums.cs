// スタブ: Revit API (RevitAPI.dll) の列挙 BuiltInCategory, BuiltInParameter, BuiltInParameterGroup の代わり (値は Revit と同じ)。
namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_MechanicalEquipment = -2001140,
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
    }

    public enum BuiltInParameterGroup
    {
        INVALID = -1,
    }
}
