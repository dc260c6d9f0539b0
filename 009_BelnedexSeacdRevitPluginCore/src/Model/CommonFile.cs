/*
 * Pairs a folder and a file name as an IFile. FullPath combines them with Path.Combine on each
 * read, and ToString shows only the name.
 */
using System.IO;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    public class CommonFile : IFile
    {
        public CommonFile(string folder, string file)
        {
            FolderPath = folder;
            Name = file;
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
