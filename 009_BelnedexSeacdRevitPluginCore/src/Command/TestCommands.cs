/*
 * Exposes the diagnostic actions as ICommand properties, each paired with a condition: a current
 * SEACD document for most, and loaded master data for the Rug family check. The class also owns
 * the Revit external event used by the extended-storage test. CreateExternalEvent must run before
 * Dispose, because both properties stay null until then. The two helpers build an appliance
 * selection for a maker, catalog and group, then pick its first matching spec.
 */
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Autodesk.Revit.UI;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Logic;
using log4net;
using System.Reflection;
using AlriDex.Common;

namespace Belnedex.Seacd.Revit.Plugin.Core.Command
{
    public static class TestCommands
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The DelegateCommand receives a bool lambda and the method to run, so these commands
        /// depend on static state that is read when the lambda is evaluated.
        /// </summary>
        public static ICommand ExtendedStorageTestCommand { get; set; } = new DelegateCommand(() => SefrDocument.IsCurrent, ExtendedStorageTest.Execute);
        public static ICommand MakerRugFileTest { get; set; } = new DelegateCommand(() => MasterData.Current != null, Belnedex.Seacd.Revit.Plugin.Core.Command.MakerRugFileTest.Execute);
        public static ICommand MasterDataCheck { get; set; } = new DelegateCommand(() => SefrDocument.IsCurrent, Belnedex.Seacd.Revit.Plugin.Core.Command.MasterDataCheck.MasterDataCheckExecute);
        public static ICommand ParameterCheck { get; set; } = new DelegateCommand(() => SefrDocument.IsCurrent, Belnedex.Seacd.Revit.Plugin.Core.Command.ParameterCheck.ParameterCheckExecute);

        /// <summary>
        /// A new dictionary is built on every call, keyed by display labels. Only the
        /// extended-storage and Rug family commands are listed.
        /// </summary>
        public static Dictionary<string, ICommand> TestCommandList()
        {
            return new Dictionary<string, ICommand>()
            {
                {"拡張ストレージチェック",ExtendedStorageTestCommand },
                {"Rugファミリチェック",MakerRugFileTest }
            };
        }

        public static ExtendedStorageExternalEvent ExtendedStorageExternalEventHandler { get; private set; }
        public static ExternalEvent ExtendedStorageExternalEvent { get; private set; }

        /// <summary>
        /// 外部イベント用のハンドラを登録
        /// </summary>
        public static void CreateExternalEvent()
        {
            ExtendedStorageExternalEventHandler = new ExtendedStorageExternalEvent();
            // ExternalEvent.Create ties the handler to an event that Revit runs in its API context
            // once the event is raised.
            ExtendedStorageExternalEvent = ExternalEvent.Create(ExtendedStorageExternalEventHandler);
        }

        public static void Dispose()
        {
            ExtendedStorageExternalEvent.Dispose();
        }

        /// <summary>
        /// The maker and catalog are looked up by Uid with FirstOrDefault, so both must exist;
        /// otherwise the null result is dereferenced on the next access.
        /// </summary>
        public static ApplianceSelectionInfo GetSelectionInfo(Guid makerUid,Guid catarogUid,string groupKey)
        {
            var made = MasterData.Current.ApplianceMakerContainer.Items.Where(item => item.Uid == makerUid).FirstOrDefault();
            var catalog = made.Catalogs.Where(item => item.Uid == catarogUid).FirstOrDefault();
            var selectionInfo = ApplianceSelectionInfo.CreateItem(catalog, groupKey);
            // The instance returned by the document's appliance container replaces the freshly
            // created one, so callers receive whatever the container keeps.
            selectionInfo = SefrDocument.Current.SeacdDocument.ApplianceContainer.AddSelectionInfo(selectionInfo);
            return selectionInfo;
        }

        public static ApplianceInfo GetApplianceInfo(ApplianceSelectionInfo selectionInfo)
        {
            var applianceInfo = new ApplianceInfo();
            applianceInfo.SelectionInfo = selectionInfo;

            // Specs are narrowed by catalog, group and the building's power supply frequency. The
            // first one is used, and an empty result yields a blank spec with Count set to 0.
            var outdoorChargeList = ApplianceSelectionLogic.GetApplianceSpecs(selectionInfo.MakerCatalog,
                    selectionInfo.Group, SefrDocument.Current.SeacdDocument.BuildingInfo.PowerSupplyFrequency);

            if(outdoorChargeList.Any())
            {
                applianceInfo.Spec = outdoorChargeList.First();
            }
            else
            {
                applianceInfo.Spec = new ApplianceSpec();
                applianceInfo.Count = 0;
            }
            return applianceInfo;
        }
    }
}
