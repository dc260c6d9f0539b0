/*
 * Describes a generic family file entry read from a table: key, folder, file name and installation
 * type. GetOriginalFamilyPath resolves the .rfa path, preferring the configured generic family
 * directory and falling back to Application.GenericFamilyDirPath with a version-prefixed name.
 */
using AlriDex.Common;
using AlriDex.Revit.Model;
using Autodesk.Revit.DB;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using static AlriDex.Revit.Model.RevitParams;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    public class GenericFamilyFileMaster
    {
        private GenericFamilyFileMaster(string key, string folder, string file)
        {
            Key = key;
            Folder = folder;
            File = file;
        }

        public InstallationTypes InstallationType { get; private set; }

        public string Key { get; }

        public string Folder { get; }

        public string File { get; }

        public IFile GetOriginalFamilyPath()
        {
            logger.Info(LogUtilities.GetStartLog("Family file Path:"));
            // The primary path is RugGenericFamilyDirectoryPath, then Folder, then File plus .rfa;
            // System.IO.File is written in full below because the File property hides that type
            // name inside this class.
            var file = new FamilyFile(Path.Combine(Application.SefrAppConfig.RugGenericFamilyDirectoryPath, Folder), File);
            // ファイルが存在しないとき、Revit標準機能を使う
            if (!System.IO.File.Exists(file.FullPath))
            {
                // The fallback is not checked for existence; for File Desk it names "Revit " +
                // RevitVersion + " Desk.rfa".
                var path = Application.GenericFamilyDirPath;
                var fileName = "Revit " + Application.RevitVersion + " " + File;
                file = new FamilyFile(path, fileName);
            }
            logger.Info(LogUtilities.GetEndLog("Family file Path:" + file.FullPath));
            return file;
        }


        /// <summary>
        /// Reads entries 0 to 3 of each row as key, folder, file and installation type text, the
        /// last parsed with ToEnum; the private constructor makes this the only way to build an
        /// instance.
        /// </summary>
        public static IReadOnlyList<GenericFamilyFileMaster> TryLoad(IReadOnlyList<IDictionary<int, string>> table)
        {
            var result = new List<GenericFamilyFileMaster>();

            foreach (var dictionary in table)
            {
                var key = dictionary[0];
                var folder = dictionary[1];
                var file = dictionary[2];
                var item = new GenericFamilyFileMaster(key, folder, file);
                item.InstallationType = dictionary[3].ToEnum<InstallationTypes>();
                 result.Add(item);
            }
            logger.DebugFormat("GenericFamilyFileMaster:{0} ", result.Count);
            return result;
        }

        public override string ToString()
        {
            return File ?? "";
        }

        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
