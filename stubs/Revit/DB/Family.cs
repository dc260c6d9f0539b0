// スタブ: Revit API (RevitAPI.dll) のファミリと要素型 (ElementType, FamilySymbol, Family, FamilyInstance, Level,
// IFamilyLoadOptions, FamilySource) の代わり。
namespace Autodesk.Revit.DB
{
    public class ElementType : Element
    {
        public string FamilyName { get; set; }

        /// <summary>名前を変えた複製を作り、同じドキュメントに加えます。</summary>
        public ElementType Duplicate(string name)
        {
            var copy = (ElementType)CloneWithParameters();
            copy.Name = name;
            copy.Document = Document;
            return copy;
        }
    }

    public partial class FamilySymbol : ElementType
    {
    }

    public partial class Family : Element
    {
        public Category FamilyCategory { get; set; }
    }

    public partial class FamilyInstance : Element
    {
    }

    public class Level : Element
    {
        public double Elevation { get; set; }
    }

    public enum FamilySource
    {
        Project,
        Family,
    }

    public interface IFamilyLoadOptions
    {
        bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues);

        bool OnSharedFamilyFound(Family sharedFamily, bool familyInUse, out FamilySource source, out bool overwriteParameterValues);
    }
}
