// スタブ: Revit API (RevitAPI.dll) の Autodesk.Revit.DB.SaveOptions (ドキュメント保存の指定) の代わり。
namespace Autodesk.Revit.DB
{
    public class SaveOptions
    {
    }
}
