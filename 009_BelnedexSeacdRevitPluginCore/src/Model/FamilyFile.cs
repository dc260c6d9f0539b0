/*
 * Names a family file by folder and base name, appending .rfa to the name; FullPath joins both
 * with Path.Combine, so folder dir and name Desk give Desk.rfa under dir.
 */
using AlriDex.Common;
using System.IO;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    public class FamilyFile : IFile
    {
        private static readonly string extension = ".rfa";

        public FamilyFile(string folder, string file)
        {
            FolderPath = folder;
            Name = file + extension;
        }

        public string FolderPath { get; }

        public string Name { get; }

        public string FullPath => Path.Combine(FolderPath, Name);

        public override string ToString()
        {
            return Name;
        }
    }
}
