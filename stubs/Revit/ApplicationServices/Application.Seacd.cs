// スタブ: Revit API (RevitAPI.dll) の Application.OpenDocumentFile の代わり。
// ファイルを解釈する Revit 本体が無いため、ファイルのパスと名前だけを持つドキュメントを開きます。
using System.IO;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public Document OpenDocumentFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException("The file does not exist.", fileName);
            }

            var document = new Document { Application = this, PathName = fileName, Title = Path.GetFileName(fileName) };
            if (string.Equals(Path.GetExtension(fileName), ".rfa", System.StringComparison.OrdinalIgnoreCase))
            {
                document.FamilyManager = new FamilyManager();
            }

            return document;
        }
    }
}
