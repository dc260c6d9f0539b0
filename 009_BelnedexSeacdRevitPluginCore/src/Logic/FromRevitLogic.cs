/*
 * Transfers data from a Revit document into a SefrDocument by running four converters in a fixed
 * order: levels, building information, spaces, then families. Each converter decides for itself
 * whether to run. The level and building converters decide from the application's start type, and
 * the space and family converters decide from their own state. No transaction is opened here, so
 * the converters only read the Revit side.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Belnedex.CommonEntity;
using Belnedex.Seacd.Logic;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Command;
using static Belnedex.Seacd.Revit.Plugin.Core.Logic.ExternalEvents;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Belnedex.Seacd.Revit.Plugin.Core.View;
using Belnedex.Seacd.Revit.Plugin.Core.ViewModel;
using Belnedex.Seacd.View;
using Belnedex.Seacd.ViewModel;

using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;

using log4net;

using Microsoft.Win32;

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using ElementIdSet = System.Collections.Generic.ISet<Autodesk.Revit.DB.ElementId>;
using TaskDialog = Autodesk.Revit.UI.TaskDialog;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    public static class FromRevitLogic
    {
        
        //##################################################################################
        // 変数宣言(Private Static)
        static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        //##################################################################################
        // 関数定義(Public Static)
        public static void Convert
        (
            Autodesk.Revit.DB.Document revitDocument,
            SefrDocument sefrDocument
        )
        {
            logger.Info(LogUtilities.GetStartLog());

            // Levels are converted first, so later converters can rely on the level data already
            // being in the SefrDocument.
            var levelConverter = new LevelConverter(revitDocument, sefrDocument);
            // The level and building converters are gated on Root.Current.StartParam.StartType, so
            // whether they run depends on how the application was started.
            if (levelConverter.CanExecute(Root.Current.StartParam.StartType))
                levelConverter.Execute();

            var buildingConverter = new BuildingInfoConverter(revitDocument, sefrDocument);
            if (buildingConverter.CanExecute(Root.Current.StartParam.StartType))
                buildingConverter.Execute();

            var spaceConverter = new SpaceConverter(revitDocument, sefrDocument);
            // The space and family converters take no start type, so their CanExecute depends only
            // on the documents they were built with.
            if (spaceConverter.CanExecute())
                spaceConverter.Execute();

            var familyConverter = new FamilyConverter(revitDocument, sefrDocument);
            if (familyConverter.CanExecute())
                familyConverter.Execute();

            logger.Info(LogUtilities.GetEndLog());
        }
    }

}
