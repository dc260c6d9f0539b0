/*
 * Writes the current Seacd data back into a Revit document and manages the dialogs around that
 * write. Convert runs the room converter and then the appliance converter inside one Revit
 * transaction while holding a named mutex. It then stores the project JSON on the Revit document
 * and commits, rolling everything back and rethrowing on any exception. ShowDialgs is the gate
 * before Convert: the user confirms the transfer and, when needed, chooses which family instances
 * to delete. SaveSeacdDocument acts only while HasSaved is set, which Convert sets just before
 * calling it and clears in its finally block.
 */
using Autodesk.Revit.DB;

using Belnedex.CommonEntity;
using Belnedex.Seacd.Logic;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Belnedex.Seacd.Revit.Plugin.Core.View;
using Belnedex.Seacd.Revit.Plugin.Core.ViewModel;
using Belnedex.Seacd.View;

using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;

using log4net;

using System;
using System.Windows;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    public static class ToRevitLogic
    {

        //##################################################################################
        // 変数宣言(Private Static)
        static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        //##################################################################################
        // 関数定義(Public Static)
        public static void Convert
        (
            Autodesk.Revit.DB.Document revitDocument,
            SefrDocument sefrDocument,
            FamilyOffset familyOffset
        )
        {
            logger.Info(LogUtilities.GetStartLog());

            using (var transaction = new Autodesk.Revit.DB.Transaction(revitDocument, StringUtilities.GetMessage(RevitMessage.トランザクション_ToRevit_開始, RevitMessage.製品名_SeACD)))
            {
                transaction.Start();
                try
                {
                    // The named mutex is taken before any Revit changes, and its handle is logged
                    // alongside any handle already stored on Application.
                    var mutexHnd = MutexTools.Lock("ToRevitDBExecute");
                    logger.DebugFormat("mutexHnd：{0}", mutexHnd);
                    logger.DebugFormat("Application.ConfirmDeleteFamilyMutexHnd：{0}", Application.ConfirmDeleteFamilyMutexHnd);

                    // A newly obtained handle is stored only when none is held, so the finally
                    // block releases whichever handle Application currently holds.
                    if (mutexHnd != null && Application.ConfirmDeleteFamilyMutexHnd == null)
                        Application.ConfirmDeleteFamilyMutexHnd = mutexHnd;

                    // Rooms are converted before appliances.
                    var roomConverters = new RoomConverter(revitDocument, sefrDocument);

                    if (roomConverters.CanExecute())
                        roomConverters.Execute();

                    var applianceConverters = new ApplianceConverter(revitDocument, sefrDocument, familyOffset);

                    if (applianceConverters.CanExecute())
                        applianceConverters.Execute();

                    // HasSaved must be true here because SaveSeacdDocument returns without saving
                    // while it is false.
                    SefrDocument.Current.HasSaved = true;
                    // Saving happens before Commit, so the JSON written onto ProjectInformation is
                    // part of the same transaction as the room and appliance changes.
                    SaveSeacdDocument();

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    ExceptionUtilities.DebugException(ex, "■■■Exception Information■■■\r\n");
                    // Rolling back undoes the converters' changes and the stored JSON together,
                    // and rethrowing leaves the reporting to the caller.
                    transaction.RollBack();
                    throw;
                }
                finally
                {
                    // HasSaved is cleared on every exit, so a later SaveSeacdDocument call outside
                    // Convert does nothing.
                    SefrDocument.Current.HasSaved = false;
                    logger.DebugFormat("Application.ConfirmDeleteFamilyMutexHnd:{0} ", Application.ConfirmDeleteFamilyMutexHnd);

                    if (Application.ConfirmDeleteFamilyMutexHnd != null)
                    {
                        // The stored handle is unlocked and cleared, so the next Convert starts
                        // with no handle held.
                        MutexTools.Unlock(Application.ConfirmDeleteFamilyMutexHnd);

                        Application.ConfirmDeleteFamilyMutexHnd = null;
                    }
                }
            }

            logger.Info(LogUtilities.GetEndLog());
        }

        public static bool ShowDialgs
        (
            Autodesk.Revit.DB.Document revitDocument,
            SefrDocument sefrDocument,
            FamilyOffset familyOffset
        )
        {
            var ret = true;

            // The confirmation dialog runs first; if it is cancelled, the delete check is skipped
            // and false is returned.
            ret = ShowConfirmToRevitView(familyOffset);

            if (ret)
            {
                var converter = new FamilyInstanceDeleter(revitDocument, sefrDocument.SeacdDocument);

                // The delete dialog appears only when the deleter reports there is something to
                // ask about; otherwise the earlier confirmation alone decides the result.
                if (converter.ShouldShowDialog())
                {
                    ret = ShowDeleteFamilyInstanceView(revitDocument, sefrDocument.SeacdDocument, converter);
                }
            }

            return ret;
        }

        static bool ShowConfirmToRevitView(FamilyOffset offet)
        {
            var viewModel = new ConfirmToRevitViewModel(offet);
            var view = new ConfirmToRevitView()
            {
                DataContext = viewModel,
                Owner = MainView.Current
            };

            view.ShowDialog();

            // Closing the window without choosing leaves DialogResult null, which counts as false.
            return view.DialogResult.GetValueOrDefault();
        }

        static bool ShowDeleteFamilyInstanceView
        (
            Autodesk.Revit.DB.Document revitDocument,
            Belnedex.Seacd.Model.Project seacdDocument,
            FamilyInstanceDeleter familyInstanceDeleter
        )
        {
            var view = new DeleteFamilyView();
            var viewModel = new DeleteFamilyViewModel(revitDocument, seacdDocument, familyInstanceDeleter);

            view.DataContext = viewModel;
            // Setting Owner keeps the modal dialog tied to the Seacd main window.
            view.Owner = MainView.Current;

            view.ShowDialog();

            return view.DialogResult.GetValueOrDefault();
        }

        static bool SaveSeacdDocument()
        {
            logger.Info(LogUtilities.GetStartLog());

            logger.DebugFormat("Project.IsCurrent:{0} ", SefrDocument.IsCurrent);

            // Both checks must pass, so outside Convert this method returns false without writing.
            if (!SefrDocument.IsCurrent)
                return false;

            if (!SefrDocument.Current.HasSaved)
                return false;

            // The save stores the JSON on the Revit document's ProjectInformation.
            var ret = ProjectFileLogic.TrySaveSeacdProjectData();

            if (ret)
                SefrDocument.Current.SeacdDocument.IsSaved = true;


            logger.Info(LogUtilities.GetEndLog());

            return ret;
        }

        public static void RedisplaySeacdView()
        {
            if (MainView.Current != null)
            {
                logger.DebugFormat("Belnedex.Seacd.View.MainView.Current.IsVisible:{0} ", MainView.Current.IsVisible);

                // A hidden main window is shown again before being brought to the front; if no
                // main view exists, nothing happens.
                if (!MainView.Current.IsVisible)
                    MainView.Current.Show();

                MainView.Current.Activate();
            }
        }
    }

}
