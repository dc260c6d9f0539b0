/*
 * Lets the user edit the list that maps Revit families and component types to user-defined names,
 * kept as JSON in the folder named by an option setting. Execute reads that file into the
 * userMapping field, copies its rows into a StructureUserMappingViewModel padded with blank rows
 * up to 100, and shows the dialog modally. If the dialog is accepted, the edited rows are copied
 * back, incomplete rows are dropped, and the result overwrites the same file. Revit checks
 * availability separately, through IsCommandAvailable, before running the command.
 */
using Autodesk.Revit.UI;
using log4net;
using System.Reflection;
using AlriDex.Common;
using Autodesk.Revit.Attributes;
using Belnedex.Brarerex.AcLoad.Revit.Addon.Core.ViewModel;
using Autodesk.Revit.DB;
using AlriDex.Revit.Model;
using Belnedex.Brarerex.AcLoad.Revit.UserMapping.ViewModel;
using System.IO;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core;
using Belnedex.Brarerex.AcLoad.Main;
using Autodesk.Revit.UI.Selection;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic;
using System.Collections.Generic;
using System.Windows;
using Belnedex.Brarerex.AcLoad.Revit.UserMapping.Presentation.Content;
using Belnedex.Brarerex.AcLoad.Revit.UserMapping.Model;
using System.Web.Script.Serialization;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Command
{
    [Transaction(TransactionMode.Manual)]
    public class UserStructureMappingCommand : IExternalCommand, IExternalCommandAvailability
    {

        /// <summary>
        /// Holds the mapping read from disk; Execute replaces its row list with the dialog's rows
        /// before saving.
        /// </summary>
        Belnedex.Brarerex.AcLoad.Revit.UserMapping.Model.UserMapping userMapping;

        /// <summary>
        /// The command is disabled without an active document or while the main window is visible;
        /// otherwise the license check decides.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData?.ActiveUIDocument == null)
                return false;
            if (Root.CurrentMainWindow != null && Root.CurrentMainWindow.IsVisible)
                return false;
            return Plugin.Core.Application.IsLicensed();
        }

        private static log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        ViewModel.OptionViewViewModel optionVm = null;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            string saveDataPath;
            JavaScriptSerializer Jss = new JavaScriptSerializer();
            logger.Info(LogUtility.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            ExceptionUtility.Try(() =>
            {
                // This is the same folder and file name as saveDataPath below, so the command
                // writes back to the file it read.
                var fq = Path.Combine(Plugin.Core.Application.SfrConfig.OptionSettings[RevitParams.UserStructureDataFilePath_TXT], Plugin.Core.Application.UserMappingFileName);
                SfRUtils.NotExsistsCopyUserMaster(fq, Plugin.Core.Application.UserMappingFileName);
                using (var sw = new StreamReader(fq))
                {
                    var str = sw.ReadToEnd();
                    userMapping = Jss.Deserialize<Belnedex.Brarerex.AcLoad.Revit.UserMapping.Model.UserMapping>(str);
                }
            });
            logger.DebugFormat("vm:{0} ", optionVm);
            // Falls back to an empty mapping when nothing was deserialized, so the copying below
            // still has an object to read.
            if (userMapping == null)
                userMapping = new Belnedex.Brarerex.AcLoad.Revit.UserMapping.Model.UserMapping();
            //UI描画
            var dlg = new Belnedex.Brarerex.AcLoad.Revit.UserMapping.Presentation.Content.StructureUserMappingWindow();
            SfRUtils.FrontView(dlg);
            //バインディング
            var inputData = Plugin.Core.Application.SfrConfig.OptionSettings[RevitParams.UserStructureDataFilePath_TXT];
            var directrory = Path.GetDirectoryName(SfRApp.Assembly.Location);
            var editFilePath = Path.Combine(directrory, Plugin.Core.Application.UserStructureEditFileName);
            var vm = new StructureUserMappingViewModel(inputData, editFilePath);
            // Rows are copied field by field into new objects, so the view model does not hold the
            // loaded instances.
            foreach (var mapping in userMapping.StructureMappings)
            {
                var userMap = new Belnedex.Brarerex.AcLoad.Revit.UserMapping.Model.StructureUserMapping();
                userMap.RevitFamilyName = mapping.RevitFamilyName;
                userMap.RevitFamilyType = mapping.RevitFamilyType;
                userMap.UserMappingName = mapping.UserMappingName;
                vm.StructureMappings.Add(userMap);
            }
            // The family name choices come from the structure detail items in the active
            // document's schema storage.
            var schemaStrage = SfRUtils.GetBrarerexExSchemaStrage(commandData.Application.ActiveUIDocument.Document);
            vm.FamilyNames = SelectFamilyNames.Exec(schemaStrage.StructureDetailItems);

            //デフォルトリストの作成(100)
            var setDefaultListCount = userMapping.StructureMappings.Count;
            for (; setDefaultListCount < 100; setDefaultListCount++)
            {
                var def = new Belnedex.Brarerex.AcLoad.Revit.UserMapping.Model.StructureUserMapping();
                vm.StructureMappings.Add(def);
            }
            dlg.SetBinding(vm);
            // Only a false result counts as cancel and leaves the file untouched; a true or null
            // result goes on to save.
            if (dlg.ShowDialog() == false)
            {
                return Result.Succeeded;
            }
            // The list is rebuilt from the view model, blank padding rows included, and those rows
            // are trimmed just before serialization.
            userMapping.StructureMappings = new List<Belnedex.Brarerex.AcLoad.Revit.UserMapping.Model.StructureUserMapping>();
            foreach (var mapping in vm.StructureMappings)
            {
                var userMap = new Belnedex.Brarerex.AcLoad.Revit.UserMapping.Model.StructureUserMapping();
                userMap.RevitFamilyName = mapping.RevitFamilyName;
                userMap.RevitFamilyType = mapping.RevitFamilyType;
                userMap.UserMappingName = mapping.UserMappingName;
                userMapping.StructureMappings.Add(userMap);
            }
            saveDataPath = Path.Combine(Plugin.Core.Application.SfrConfig.OptionSettings[RevitParams.UserStructureDataFilePath_TXT], Plugin.Core.Application.UserMappingFileName);
            ExceptionUtility.Try(() =>
            {
                // A row is kept only if it has a family name, a user name and a type other than
                // the enum's default, which drops untouched padding rows.
                userMapping.StructureMappings.RemoveAll(x => string.IsNullOrEmpty(x.RevitFamilyName) || x.RevitFamilyType == default(Belnedex.CommonEntity.Building.ComponentTypes) || string.IsNullOrEmpty(x.UserMappingName) );
                var str = Jss.Serialize(userMapping);
                // Passing false for append makes the writer replace the file's contents rather
                // than add to them.
                using (var sw = new StreamWriter(saveDataPath, false))
                {
                    sw.WriteLine(str);
                }
            });
            logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            return Result.Succeeded;
        }
    }
}
