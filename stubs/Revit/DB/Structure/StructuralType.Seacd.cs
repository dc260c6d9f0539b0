// スタブ: Revit API (RevitAPI.dll) の列挙 Autodesk.Revit.DB.Structure.StructuralType の代わり (値は Revit と同じ)。
namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType
    {
        NonStructural = 0,
        Beam = 1,
        Brace = 2,
        Column = 3,
        Footing = 4,
        UnknownFraming = 5,
    }
}
