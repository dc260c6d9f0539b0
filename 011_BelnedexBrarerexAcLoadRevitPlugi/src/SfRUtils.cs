/*
 * Helpers that connect a Revit add-in to a building load model (AlmDocument), a surface model and
 * a set of WPF windows. AnalysisSurfaceModel reads the open Revit document into an
 * AlriDex.SurfaceModel.Document inside a transaction, and application_ProgressChanged can cancel
 * that run while it is working. GetBrarerexExSchemaStrage and SaveBrarerexExStorage read and write
 * the add-in's data on the project information element. SaveBrarerexFile and GetDocumentManager
 * write the load document to a file that SetBrarerexData loads into the main window. The wizard,
 * the 3D viewer and the message windows are all attached to the Revit main window through
 * FrontView. The static CancelAnalysis flag is shared between the caller and the progress handler.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using AlriDex.Common;
using AlriDex.Geometory;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using AlriDex.SurfaceModel;
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;
using Belnedex.Brarerex.AcLoad;
using Belnedex.Brarerex.AcLoad.Common;
using Belnedex.Brarerex.AcLoad.Model;
using Belnedex.Brarerex.AcLoad.Presentation;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.CustomParams;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.SurfaceAnalyzer;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Parameter;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View;
using Belnedex.Brarerex.AcLoad6.Model;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using AlriDex.ThreeDViewer.SALFR.TelneLin;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core
{
    [Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData)]
    public static class SfRUtils
    {
        /// <summary>
        /// Alpha channel used for every FromArgb entry below; 255 makes those colours fully opaque.
        /// </summary>
        private const int alpha = 255;

        /// <summary>
        /// Colour for each component type, passed unchanged to the 3D viewer window. Several types
        /// share the RGB triple 165, 42, 42, so they draw alike. ComponentTypes.VirtualEnergy,
        /// which WallTypeName does name, has no entry here.
        /// </summary>
        private static Dictionary<ComponentTypes, System.Drawing.Color> colorDict = new Dictionary<ComponentTypes, System.Drawing.Color>
        {
            { ComponentTypes.None, System.Drawing.Color.FromArgb(alpha, 064, 064, 064) },

            { ComponentTypes.SINGLE_GLASS, System.Drawing.Color.Cyan },
            { ComponentTypes.Open, System.Drawing.Color.LightCyan },

            { ComponentTypes.WALL, System.Drawing.Color.FromArgb(alpha, 000, 100, 000) },

            // 内壁只
            { ComponentTypes.WALLINSIDE, System.Drawing.Color.FromArgb(alpha, 154, 205, 50) },

            // 天井・床
            { ComponentTypes.SingleSlabCeiling, System.Drawing.Color.FromArgb(alpha, 165, 042, 042) },
            { ComponentTypes.GROUND, System.Drawing.Color.FromArgb(alpha, 165, 042, 042) },
            { ComponentTypes.SINGLE_PILOTI, System.Drawing.Color.FromArgb(alpha, 165, 042, 042) },

            // 屋根
            { ComponentTypes.ROOF, System.Drawing.Color.FromArgb(alpha, 148, 0, 207) },

            // 土間床
            { ComponentTypes.UNDERGROUND, System.Drawing.Color.FromArgb(alpha, 165, 042, 042) },

            // 地中壁
            { ComponentTypes.SoilWall, System.Drawing.Color.FromArgb(alpha, 165, 042, 042) },

            //遮蔽
            { ComponentTypes.SOLAR_ONLY, System.Drawing.Color.DarkGray },
        };
        /// <summary>
        /// Set by the caller to ask for a running analysis to stop. application_ProgressChanged
        /// reads it and resets it to false once it has called Cancel. Because it is static, a
        /// request made before an analysis starts stays pending until a progress event that can be
        /// cancelled arrives.
        /// </summary>
        public static bool CancelAnalysis { get; set; } = false;

        /// <summary>
        /// Returns true when the design district's ETD rows include at least one LowRise or Others
        /// wall row with a value at 09, 12, 14 or 16. For example, a single LowRise row with only
        /// At12 set gives true, and Others rows that have only other hours set give false. Either
        /// master being null, or an unknown district, gives false.
        /// </summary>
        public static bool IsAllETD(AlmMaster brarerexMaster, AlmUserMaster brarerexUserMaster, int designDistrictId)
        {
            if (brarerexMaster == null || brarerexUserMaster == null)
            {
                return false;
            }

            DesignDistrict designDistrict = null;
            // The system master is searched first, and the user master is searched only when the
            // system master has no district with this ID, so a system entry hides a user entry
            // that has the same ID.
            if (brarerexMaster.DesignDistricts.Any(x => x.ID == designDistrictId))
            {
                designDistrict = brarerexMaster.DesignDistricts.Find(x => x.ID == designDistrictId);
            }
            else if (brarerexUserMaster.DesignDistricts.Any(x => x.ID == designDistrictId))
            {
                designDistrict = brarerexUserMaster.DesignDistricts.Find(x => x.ID == designDistrictId);
            }

            if (designDistrict == null)
            {
                return false;
            }
            List<Etd> etdList = null;
            // The ETD rows come from one source only. If the system master has any row for the
            // district, user rows for it are ignored.
            if (brarerexMaster.Etds.Any(x => x.DistrictID == designDistrict.EtdDistrictID))
            {
                etdList = brarerexMaster.Etds.FindAll(x => x.DistrictID == designDistrict.EtdDistrictID);
            }
            else if (brarerexUserMaster.Etds.Any(x => x.DistrictID == designDistrict.EtdDistrictID))
            {
                etdList = brarerexUserMaster.Etds.FindAll(x => x.DistrictID == designDistrict.EtdDistrictID);
            }

            if (etdList == null)
            {
                return false;
            }

            // All four hour columns are nullable. A row counts only when it has at least one of
            // them and is of one of the two wall types.
            return etdList.Any(x => (x.WallType == ETDWallType.LowRise || x.WallType == ETDWallType.Others) && (x.At09.HasValue || x.At12.HasValue || x.At14.HasValue || x.At16.HasValue));
        }

        /// <summary>
        /// Collects the messages registered in the exception manager for a group and shows them in
        /// a modal detail window together with the log file path. The same content is also written
        /// to the logger as an error. Nothing is shown or logged when no messages exist or when the
        /// title is not one of the five known groups.
        /// </summary>
        public static void ShowExceptionManagerMessage(ILog logger, string groupName = "", ExceptionManager exceptionManager = null)
        {
            // メッセージ群名称
            var msgTitle = groupName;
            // An empty group name falls back to the group that the exception manager currently
            // has.
            if (string.IsNullOrEmpty(msgTitle))
            {
                msgTitle = ExceptionManager.CurrentGroupName;
            }

            var exMessages = string.Empty;

            // 件名
            if (msgTitle == SfRConst.Wizard_タイトル_モデル解析中)
            {
                // 解析時は、解析メッセージ群名称（@@階）で登録されているエラーも表示
                exMessages += GetErrorContinerName(msgTitle, SfRConst.ExceptionGroup_Prefix_階, exceptionManager, "{0}\r\n");
            }
            // The unprefixed group's messages follow any prefixed floor messages, separated by a
            // blank line when both are present.
            var msg = GetErrorContinerName(msgTitle, "", exceptionManager, "{0}\r\n");
            if (!string.IsNullOrEmpty(msg))
            {
                exMessages += string.IsNullOrEmpty(exMessages) ? "" : "\r\n";
                exMessages += msg;
            }

            if (string.IsNullOrEmpty(exMessages))
            {
                return;
            }

            // 説明
            string message;
            // Each known title maps to its own explanation text. Any other title returns here, so
            // messages for unknown groups are never displayed or logged.
            if (msgTitle == SfRConst.Wizard_タイトル_フェーズ設定)
            {
                message = SfRConst.メッセージ_ExceptionManager_計算対象のフェーズ;
            }
            else if (msgTitle == SfRConst.Wizard_タイトル_室の取り込み設定)
            {
                message = SfRConst.メッセージ_ExceptionManager_室の取り込み設定;
            }
            else if (msgTitle == SfRConst.Wizard_タイトル_モデル解析中)
            {
                message = SfRConst.メッセージ_ExceptionManager_モデル解析結果;
            }
            else if (msgTitle == SfRConst.ExceptionGroup_STABRO連携)
            {
                message = SfRConst.メッセージ_ExceptionManager_STABROデータ連携;
            }
            else if (msgTitle == SfRConst.ExceptionGroup_Revit連携)
            {
                message = SfRConst.メッセージ_ExceptionManager_Revitデータ連携;
            }
            else
            {
                return;
            }

            // The log file path goes into Content and the joined messages go into Tag, so the
            // detail window can show both.
            var logContent = GetLogFile(logger);

            Notification notification = new Notification();
            notification.Title = Application.Title + " - " + msgTitle;
            notification.Message = message;
            notification.Tag = exMessages;
            notification.Content = logContent.ToString();

            logger.ErrorFormat("タイトル：{0}\r\n説明：\r\n{1}\r\n詳細：\r\n{2}\r\nログ：{3}", msgTitle, message, exMessages, logContent.ToString());

            ShowMessageDetailWindow(notification);
        }

        /// <summary>
        /// Returns the path of the root logger's appender named "RollingFileAppender_Size". It
        /// returns "" when the repository is missing or not configured, or when the root cannot be
        /// reached, and null when no appender with that name is a FileAppender.
        /// </summary>
        public static string GetLogFile(ILog logger)
        {
            if (logger?.Logger?.Repository == null
                || !logger.Logger.Repository.Configured)
            {
                return "";
            }
            var hierarchy = logger.Logger.Repository as Hierarchy;
            var root = hierarchy?.Root;
            if (root == null)
            {
                return "";
            }
            // GetAppender looks the appender up by name, and the cast with "as" yields null for an
            // appender of another kind.
            var RFAppender = root.GetAppender("RollingFileAppender_Size") as FileAppender;

            return RFAppender?.File;
        }

        /// <summary>
        /// Joins the distinct message keys of every exception container whose GroupName equals the
        /// prefix followed by the group, each formatted with format. For example, with a prefix
        /// "P", a group "G" and keys k1, k1, k2, only containers named "PG" match and the result is
        /// "k1\r\nk2\r\n". It returns an empty string when no exception manager is available or no
        /// key matches.
        /// </summary>
        public static string GetErrorContinerName(string groupName = "", string prefixGroupName = "", ExceptionManager exceptionManager = null, string format = "{0}\r\n")
        {
            var exMgr = exceptionManager;
            if (exMgr == null)
            {
                // A null argument falls back to the current exception manager, so callers may omit
                // it.
                exMgr = ExceptionManager.CurrentExceptionManager;
            }
            if (exMgr == null)
            {
                return string.Empty;
            }

            var group = groupName;
            if (string.IsNullOrEmpty(group))
            {
                group = ExceptionManager.CurrentGroupName;
            }
            // Null keys are dropped, and Distinct removes repeated keys using their own equality,
            // so a message registered twice appears once.
            var msgs = exMgr?.ExceptionContainers?.Where(ec => ec.GroupName == prefixGroupName + group)
                .SelectMany(ec => ec.Exceptions).Select(ec => ec.Key).Where(obj => obj != null).Distinct();
            if (msgs == null)
            {
                return string.Empty;
            }

            string exMessages = string.Empty;
            foreach (var msg in msgs)
            {
                exMessages += string.Format(format, msg.ToString());
            }

            return exMessages;
        }

        /// <summary>
        /// Makes a window that has no owner yet a child of the Revit main window, found within the
        /// same process, and activates it. Windows that already have an owner are left unchanged.
        /// The callers here call it before Show or ShowDialog, because the owner has to be set
        /// before a window is shown.
        /// </summary>
        public static void FrontView(Window view)
        {
            if (view?.Owner == null)
            {
                //同一プロセス内のWindow検索用バージョン
                WindowHandleSearch.MainWindowHandle.SetAsOwner(view);
                view.Activate();
            }
        }

        /// <summary>
        /// BRAREREX ウィザードを起動する。
        /// </summary>
        /// <param name="modelData"></param>
        /// <param name="isNewData"></param>
        /// <returns>失敗した場合false</returns>
        public static bool ShowWindowWizard(BrarerexExSchemaStrage modelData, bool isNewData)
        {
            // With no model data there is nothing to edit, so the wizard is not opened.
            if (modelData == null)
            {
                return false;
            }

            // The last argument isNewData is passed twice, once for each of two constructor
            // parameters.
            var dialog = new WizardDialog(Application.RvtUIDocument.Document, modelData, modelData.NewSurfaceModelDocument, isNewData, isNewData);

            // モード ： 親ウィンドウがrevit で Modal
            FrontView(dialog);
            // The wizard is handed a non-null SurfaceModelDocument, using an empty one when none
            // was stored yet.
            if (modelData.SurfaceModelDocument == null)
            {
                modelData.SurfaceModelDocument = new AlriDex.SurfaceModel.Document();
            }
            dialog.ModelData = modelData;
            dialog.ModelData.UpdateNotLinkingStructureNames();

            // Blocks until the wizard closes. The return value is true only when the dialog result
            // is true.
            return dialog.ShowDialog().Value;
        }

        /// <summary>
        /// 3Dビューワーウィンドウを表示する。
        /// </summary>
        /// <param name="modelData"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public static SALER3DViewerWindow ShowWindow3DViewer(BrarerexExSchemaStrage modelData, Window owner = null)
        {
            // Returns null instead of opening a window when there is no load document, no surface
            // model, or a surface model without any surfaces.
            if (modelData == null || modelData.AlmDocument == null)
            {
                return null;
            }
            if (modelData.SurfaceModelDocument == null && modelData.NewSurfaceModelDocument == null)
            {
                return null;
            }

            // The stored SurfaceModelDocument takes priority, and NewSurfaceModelDocument is used
            // only when it is null.
            var surfaceModelDoc = modelData.SurfaceModelDocument;
            if (surfaceModelDoc == null)
            {
                surfaceModelDoc = modelData.NewSurfaceModelDocument;
            }

            if (!surfaceModelDoc.AllSurfaces.Any())
            {
                return null;
            }
            var dialog = new SALER3DViewerWindow(surfaceModelDoc, modelData.AlmDocument, colorDict, null);
            if (dialog == null)
            {
                return null;
            }

            FrontView(dialog);
            // Show is modeless and returns at once. The caller keeps the returned window so it can
            // later pass it to ErrorLog3DViewer and CloseWindow3DViewer.
            dialog.Show();

            return dialog;
        }

        /// <summary>
        /// Writes the viewer's recorded drawing errors to the debug log, grouped by error kind with
        /// a heading for each, and then clears the viewer's error dictionary so a later call does
        /// not log the same entries again. An empty dictionary logs nothing, not even the heading.
        /// modelData must not be null.
        /// </summary>
        public static void ErrorLog3DViewer(BrarerexExSchemaStrage modelData, SALER3DViewerWindow dialog, log4net.ILog logger)
        {
            if (dialog == null || (dialog?.ErrorIdDic != null && dialog?.ErrorIdDic.Count() == 0))
            {
                return;
            }

            // The same choice between surface models as in ShowWindow3DViewer, so the error IDs
            // are resolved against the model the viewer drew.
            var surfaceModelDoc = modelData.SurfaceModelDocument;
            if (surfaceModelDoc == null)
            {
                surfaceModelDoc = modelData.NewSurfaceModelDocument;
            }


            logger.Debug("■3DViewer Error");

            // Each ErrorInfo kind is filtered separately so that its entries are logged under
            // their own title.
            var dic = dialog?.ErrorIdDic.Where(err => err.Value == SALER3DViewerWindow.ErrorInfo.GlError).ToList();
            Output3DViewerErrorLog(surfaceModelDoc, dic, logger, "領域が作成できない頂点コレクションでした。");

            dic = dialog?.ErrorIdDic.Where(err => err.Value == SALER3DViewerWindow.ErrorInfo.SurfaceNull).ToList();
            Output3DViewerErrorLog(surfaceModelDoc, dic, logger, "頂点コレクションから3D表示用の形状が取得できませんでした。");

            dic = dialog?.ErrorIdDic.Where(err => err.Value == SALER3DViewerWindow.ErrorInfo.OverlaSurface).ToList();
            Output3DViewerErrorLog(surfaceModelDoc, dic, logger, "同一端点が存在しました。");

            dialog?.ErrorIdDic.Clear();
        }

        /// <summary>
        /// Logs one line per error key together with the name of the first space whose SurfaceIds
        /// contains that key. The space name is left blank when no space owns the ID. Every space
        /// is scanned once for each error. The title is logged only when at least one error exists.
        /// </summary>
        public static void Output3DViewerErrorLog(AlriDex.SurfaceModel.Document doc, IList<KeyValuePair<string, SALER3DViewerWindow.ErrorInfo>> errorInfos, ILog logger, string errorTitle = "")
        {
            if (doc == null || errorInfos == null || !errorInfos.Any())
            {
                return;
            }

            if (!string.IsNullOrEmpty(errorTitle) && logger != null)
            {
                logger.Debug(errorTitle);
            }

            foreach (var error in errorInfos)
            {
                var space = doc.Spaces.FirstOrDefault(sp =>
                    sp.SurfaceIds.Any(suId => suId == error.Key));

                if (logger != null)
                {
                    logger.Debug("ID：" + error.Key + " スペース名：" + space?.Name);
                }
            }
        }

        /// <summary>
        /// 3Dビューワーウィンドウをクローズする。
        /// </summary>
        /// <param name="window"></param>
        public static void CloseWindow3DViewer(SALER3DViewerWindow window)
        {
            if (window == null)
            {
                return;
            }

            // The window's appearance is saved before Close, while the window is still open.
            PresentationUtility.SaveToAppearanceInfo(window, "");
            window.Close();
            // Setting the parameter to null affects only this local copy, so the caller's
            // reference is left unchanged.
            window = null;
        }

        /// <summary>
        /// BRAREREX ウィンドウにデータを設定する。
        /// </summary>
        /// <param name="brarerexModelData"></param>
        /// <param name="brarerexMainWindow"></param>
        /// <param name="isNewDocument"></param>
        public static void SetBrarerexData(BrarerexExSchemaStrage brarerexModelData, Belnedex.Brarerex.AcLoad.Main.MainWindow brarerexMainWindow, bool isNewDocument)
        {
            // ウィンドウにSTABROデータを設定
            brarerexMainWindow.CommandLineFilePath = SaveBrarerexFile(brarerexModelData.AlmDocument);
            // The load document is first written to a file, and that file is then loaded into the
            // main window. SetPage receives whether the load succeeded.
            bool success = false;
            success = brarerexMainWindow.FileLoad(brarerexMainWindow.CommandLineFilePath);
            brarerexMainWindow.SetPage(success, brarerexMainWindow.CommandLineFilePath);
            if (brarerexModelData != null)
            {
                // These five collections from the model data overwrite the ones that were just
                // loaded from the file.
                brarerexMainWindow.BM.DocData.BuildingInfo = brarerexModelData.AlmDocument.BuildingInfo;
                brarerexMainWindow.BM.DocData.Rooms = brarerexModelData.AlmDocument.Rooms;
                brarerexMainWindow.BM.DocData.RoomStructures = brarerexModelData.AlmDocument.RoomStructures;
                brarerexMainWindow.BM.DocData.StructureMaterials = brarerexModelData.AlmDocument.StructureMaterials;
                brarerexMainWindow.BM.DocData.Structures = brarerexModelData.AlmDocument.Structures;
            }
            // The model data now refers to the window's document object, so later edits in the
            // window can be seen through brarerexModelData.
            brarerexModelData.AlmDocument = brarerexMainWindow.BM.DocData;
        }

        /// <summary>
        /// Shows a message in a modal detail window. Width and height are applied only when
        /// positive, so the default 0 keeps the window's own size.
        /// </summary>
        public static void ShowMessageDetailWindow(Notification message, int width = 0, int height = 0)
        {
            var window = new MessageDetailWindow(message);
            if (height > 0)
            {
                window.Height = height;
            }
            if (width > 0)
            {
                window.Width = width;
            }

            FrontView(window);
            window.ShowDialog();
        }
        /// <summary>
        /// Revit ドキュメントから格納済みの情報を取得。格納していない場合はデフォルト値を設定。
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <returns></returns>
        public static BrarerexExSchemaStrage GetBrarerexExSchemaStrage(Autodesk.Revit.DB.Document revitDocument)
        {
            // A fresh instance is filled by TryGetData when stored data exists. Otherwise it keeps
            // its defaults and is completed in the else branch.
            var brarerexModelData = new BrarerexExSchemaStrage();
            var paramStorage = new CustomParamStorage();
            if (paramStorage.TryGetData(CustomParamStorage.SystemReferenceKey.Brarerex, revitDocument?.ProjectInformation, ref brarerexModelData))
            {
                if (brarerexModelData.NewSurfaceModelDocument != null)
                {
                    // When a newer surface model was stored, it replaces the current one on load.
                    brarerexModelData.SurfaceModelDocument = brarerexModelData.NewSurfaceModelDocument;
                }
                // The phase list is read again from the Revit document on every load, and the
                // stored PhaseText is kept.
                brarerexModelData.AnalyzeArgs.PhaseList = JpSurfaceAnalyzer.GetPhaseNameList(revitDocument);
            }
            else
            {
                brarerexModelData.RoomDefault.SetDefaultData();

                brarerexModelData.AnalyzeArgs.PhaseList = JpSurfaceAnalyzer.GetPhaseNameList(revitDocument);
                // With no stored data, the first phase is preselected. FirstOrDefault yields null
                // when the document has no phases.
                brarerexModelData.AnalyzeArgs.PhaseText = brarerexModelData.AnalyzeArgs.PhaseList.FirstOrDefault();
            }
            return brarerexModelData;
        }

        /// <summary>
        /// Stores the model data on the project information element and returns the result of
        /// TrySetData. A null document gives false.
        /// </summary>
        public static bool SaveBrarerexExStorage(Autodesk.Revit.DB.Document revitDocument, BrarerexExSchemaStrage modelData)
        {
            if (revitDocument == null)
            {
                return false;
            }

            CustomParamStorage storage = new CustomParamStorage();
            return storage.TrySetData(CustomParamStorage.SystemReferenceKey.Brarerex, revitDocument.ProjectInformation, modelData);
        }

        /// <summary>
        /// BrarerexExSchemaStrageにAlmDocumentを格納する。
        /// </summary>
        /// <param name="targetModelData"></param>
        public static void SetBrarerexExStrageForAlmDocument(ref BrarerexExSchemaStrage targetModelData, AlmDocument sourceDocument)
        {
            // Links each detail item to the structure in sourceDocument whose RevitUID equals the
            // item's Guid. Update is reset to None for every item, including items that find no
            // match, and unmatched items otherwise keep their name, type and materials.
            foreach (var detailItem in targetModelData.StructureDetailItems)
            {
                detailItem.Update = StructureDetailItem.UpdateType.None;

                // 建物情報のIdを紐付け
                var revitUid = GetStructureRevitUid(detailItem);

                var sourceStructure = sourceDocument.Structures.Find(x => x.RevitUID == revitUid);
                if (sourceStructure != null)
                {
                    detailItem.BrarerexName = sourceStructure.Name;
                    detailItem.ComponentType = sourceStructure.StructureKind;
                    // Single glass items keep their existing material list. For all other kinds,
                    // the list is rebuilt from the structure's materials.
                    if (sourceStructure.StructureKind != ComponentTypes.SINGLE_GLASS)
                    {
                        // 建物情報に措定された部位を取得
                        var structureMaterials = sourceDocument.StructureMaterials.FindAll(x => x.WallID == sourceStructure.ID);
                        // Materials are added in ViewOrder order, so the list follows the layer
                        // order defined in the load document.
                        IOrderedEnumerable<StructureMaterial> loopResult = structureMaterials.OrderBy(item => item.ViewOrder);

                        detailItem.Materials.Clear();
                        foreach (StructureMaterial structureMaterial in loopResult)
                        {
                            var material = new AlriDex.SurfaceModel.Material();
                            material.Name = structureMaterial.Name;
                            // A null thickness becomes 0, and the value is divided by 1000, so a
                            // thickness of 150 is stored as 0.15.
                            material.Thickness = (double)(structureMaterial.Thickness ?? 0) / 1000;

                            detailItem.Materials.Add(material);
                        }
                    }
                }
            }

            // The source document is attached after the loop, so the detail items and AlmDocument
            // match.
            targetModelData.AlmDocument = sourceDocument;
        }

        /// <summary>
        /// Revit から surfaceModelを作成する。
        /// </summary>
        /// <param name="rvtDocument"></param>
        public static AlriDex.SurfaceModel.Document AnalysisSurfaceModel(Autodesk.Revit.DB.Document rvtDocument, AnalyzeArgs args)
        {
            // A null Revit document yields an empty surface model rather than null, and so does a
            // cancelled analysis below.
            if (rvtDocument == null)
            {
                return new AlriDex.SurfaceModel.Document();
            }

            AlriDex.SurfaceModel.Document doc = null;
            // ComputeVolumes is enabled in its own committed transaction, so the setting is
            // already in place when the analysis transaction starts. Any failure rolls back and is
            // rethrown to the caller.
            using (Transaction txn = new Transaction(rvtDocument, "Enable ComputeVolumes"))
            {
                try
                {
                    txn.Start();
                    var areaVolumeSettings = AreaVolumeSettings.GetAreaVolumeSettings(rvtDocument);
                    areaVolumeSettings.ComputeVolumes = true;
                    txn.Commit();
                }
                catch (Exception)
                {
                    txn.RollBack();
                    throw;
                }
            }
            using (Transaction txn = new Transaction(rvtDocument, "AnalysisSurfaceModel"))
            {
                try
                {
                    //キャンセル用
                    rvtDocument.Application.ProgressChanged += application_ProgressChanged;

                    txn.Start();

                    FailureHandlingOptions failOpt = txn.GetFailureHandlingOptions();
                    // RoomWarningSwallower removes the failure messages raised during the
                    // analysis, so the commit is not held up by them.
                    failOpt.SetFailuresPreprocessor(new RoomWarningSwallower());
                    txn.SetFailureHandlingOptions(failOpt);

                    var jpSurfaceAnalyzer = new JpSurfaceAnalyzer();

                    //ストップウォッチ計測
                    DevelopmentUtility.WatchElapsedMilliseconds(() =>
                    {
                        //解析開始
                        doc = jpSurfaceAnalyzer.Analyze(rvtDocument, args);
                    });

                    txn.Commit();
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    //キャンセルでここにくる
                    //解析途中のトランザクションは破棄。
                    txn.RollBack();
                }
                finally
                {
                    rvtDocument.Application.ProgressChanged -= application_ProgressChanged;
                }
            }

            if (doc == null)
            {
                //キャンセルとか用の処理
                return new AlriDex.SurfaceModel.Document();
            }

            // Post-processing of the surface model runs after the transaction has ended and uses
            // the same args as the analysis.
            Logic.ModelAnalyze.RootAnalyzer.ExecAnalyze(doc, args);

            return doc;
        }

        /// <summary>
        /// Progress handler attached only during AnalysisSurfaceModel. DoEvents processes pending
        /// window messages before and after the check, so input that sets CancelAnalysis can be
        /// handled while Revit is busy.
        /// </summary>
        private static void application_ProgressChanged(object sender, Autodesk.Revit.DB.Events.ProgressChangedEventArgs e)
        {
            System.Windows.Forms.Application.DoEvents();

            bool bCancellable = e.Cancellable;
            // Cancellation is requested only on events that report themselves as cancellable.
            // Otherwise the flag stays set until such an event arrives.
            if (CancelAnalysis && bCancellable)
            {
                ExceptionUtility.Try(() =>
                {
                    // Cancel is called before the flag is reset, so if Cancel throws, the reset is
                    // skipped and the flag remains set for the next event.
                    e.Cancel();
                    CancelAnalysis = false;
                });
            }

            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// アドインのAppDataルートパスに指定したAlmDocumentを保存する。
        /// </summary>
        /// <param name="brarerexDoc"></param>
        /// <returns>保存したファイルパス</returns>
        public static string SaveBrarerexFile(AlmDocument brarerexDoc)
        {
            if (brarerexDoc == null)
            {
                return "";
            }

            // The add-in's data directory is created on first use, because the save below writes
            // into it.
            if (!Directory.Exists(Application.AppDataRootDirPath))
            {
                Directory.CreateDirectory(Application.AppDataRootDirPath);
            }
            // ファイル名を揃える為、STABROファイルと同じルールに

            string saveFilePath = Path.Combine(Application.AppDataRootDirPath, Path.GetFileNameWithoutExtension(Application.RvtDocument.PathName) + SfRConst.StandardApp_拡張子);

            // The path is returned whether or not the save succeeded. The caller uses it to load
            // the file back.
            TrySaveBrarerexFile(brarerexDoc, saveFilePath);

            return saveFilePath;
        }

        /// <summary>
        /// Builds a new document manager on each call, which loads master and user data each time,
        /// then replaces its document data and saves it to filePath. A null document returns false
        /// without touching the file.
        /// </summary>
        public static bool TrySaveBrarerexFile(AlmDocument brarerexDoc, string filePath)
        {
            if (brarerexDoc == null)
            {
                return false;
            }

            var brarerexManager = GetDocumentManager();
            brarerexManager.DocData = brarerexDoc;

            return brarerexManager.SaveDocumentData(filePath);
        }

        /// <summary>
        /// Creates a document manager with master and user data loaded from the add-in's own
        /// directories. The two Constant paths are global and are read by the library during
        /// loading, so they are swapped in only around the two Load calls and then restored.
        /// </summary>
        public static DocumentManager GetDocumentManager()
        {
            // ※ STABROのユーザデータディレクトリパスや、各プロパティの設定をStabroライブラリクラス内部で利用していたりと、
            //   　Stabroライブラリ作者も使用例が特にない状態なので、値をStabroライブラリのパスを借りる基となっている
            //     STABRO本体アプリの値一時的に差し替えて使用する

            var buffAppPath = Constant.AppPath;
            var buffAppUserDataPath = Constant.AppUserDataPath;

            Constant.AppPath = Application.AssemblyDirPath;
            Constant.AppUserDataPath = Application.AppDataRootDirPath;

            var documentManager = new DocumentManager("");
            // Both loads have to run between the swap and the restore, because they read the paths
            // that were swapped in.
            documentManager.LoadMasterData(); // マスタデータ
            documentManager.LoadUserData();   // ユーザーデータ

            // 元の値に戻す
            Constant.AppPath = buffAppPath;
            Constant.AppUserDataPath = buffAppUserDataPath;

            // Called after the paths are restored. It fills DocData with an empty string as input.
            documentManager.JsonToDocumentData("", false);

            return documentManager;
        }

        /// <summary>
        /// Returns the system master's design districts followed by the user data's. Entries with
        /// the same ID are kept twice, and every call loads the data again through
        /// GetDocumentManager.
        /// </summary>
        public static List<DesignDistrict> GetDesignDistrictList()
        {
            List<DesignDistrict> designDistrictList = new List<DesignDistrict>();
            var brarerexMng = GetDocumentManager();
            foreach (var item in brarerexMng.MasterData.DesignDistricts)
            {
                designDistrictList.Add(item);
            }
            foreach (var item in brarerexMng.UserData.DesignDistricts)
            {
                designDistrictList.Add(item);
            }
            return designDistrictList;
        }

        /// <summary>
        /// 壁種別 -> 表示名
        /// </summary>
        /// <param name="structure"></param>
        /// <returns></returns>
        public static string WallTypeName(ComponentTypes structure)
        {
            // Maps each component type to its display name. None and any type not listed return an
            // empty string.
            switch (structure)
            {
                case ComponentTypes.SINGLE_GLASS:
                    return SfRConst.ComponentTypeName_窓ガラス;

                case ComponentTypes.WALL:
                    return SfRConst.ComponentTypeName_外壁;

                case ComponentTypes.ROOF:
                    return SfRConst.ComponentTypeName_屋根;

                case ComponentTypes.SINGLE_PILOTI:
                    return SfRConst.ComponentTypeName_ピロティ床;

                case ComponentTypes.WALLINSIDE:
                    return SfRConst.ComponentTypeName_内壁;

                case ComponentTypes.GROUND:
                    return SfRConst.ComponentTypeName_天井_床;

                case ComponentTypes.SoilWall:
                    return SfRConst.ComponentTypeName_地中壁;

                case ComponentTypes.UNDERGROUND:
                    return SfRConst.ComponentTypeName_土間床;

                case ComponentTypes.Open:
                    return SfRConst.ComponentTypeName_ドア;

                case ComponentTypes.VirtualEnergy:
                    return SfRConst.ComponentTypeName_仮想境界;

                case ComponentTypes.SingleSlabCeiling:
                    return SfRConst.ComponentTypeName_単体天井;

                case ComponentTypes.SOLAR_ONLY:
                    return SfRConst.ComponentTypeName_遮へい体;

                case ComponentTypes.None:
                default:
                    return "";
            }
        }

        /// <summary>
        /// Revit SurfaceType を 壁等の種別に。
        /// </summary>
        /// <param name="revitSurfaceType"></param>
        /// <returns></returns>
        public static ComponentTypes RevitSurfaceTypeToSuffixCode(gbXMLSurfaceType revitSurfaceType)
        {
            // Several gbXML surface types share one component type. For example, Ceiling,
            // UndergroundCeiling and InteriorFloor all become GROUND, and RaisedFloor and
            // SlabOnGrade both become SINGLE_PILOTI. Any type not listed becomes None.
            switch (revitSurfaceType)
            {
                case gbXMLSurfaceType.Ceiling:
                case gbXMLSurfaceType.UndergroundCeiling:
                case gbXMLSurfaceType.InteriorFloor:
                    // 天井・床
                    return ComponentTypes.GROUND;
                case gbXMLSurfaceType.ExteriorWall:
                    // 外壁
                    return ComponentTypes.WALL;

                case gbXMLSurfaceType.InteriorWall:
                    //内壁
                    return ComponentTypes.WALLINSIDE;

                case gbXMLSurfaceType.RaisedFloor:
                case gbXMLSurfaceType.SlabOnGrade:
                    // ピロティ床
                    return ComponentTypes.SINGLE_PILOTI;

                case gbXMLSurfaceType.Roof:
                    // 屋根
                    return ComponentTypes.ROOF;

                case gbXMLSurfaceType.UndergroundSlab:
                    // 土間床
                    return ComponentTypes.UNDERGROUND;

                case gbXMLSurfaceType.UndergroundWall:
                    // 地中壁
                    return ComponentTypes.SoilWall;

                case gbXMLSurfaceType.Shade:
                    // 遮蔽
                    return ComponentTypes.SOLAR_ONLY;

                default:

                    return ComponentTypes.None;
            }
        }

        /// <summary>
        /// 指定された照明区画種類に応じた照明の消費電力密度を取得する
        /// </summary>
        /// <param name="lightingPow">取得対象の照明消費電力</param>
        /// <param name="lightingLoadType">取得対象の照明区画</param>
        /// <returns>指定された照明区画種類に応じた照明の消費電力密度</returns>
        public static decimal? GetPowerConsumption(LightingPowerConsumption lightingPow, LightingLoadType? lightingLoadType)
        {
            // Returns the power density field that matches the lighting type. It returns null when
            // the source is null, the type is null, or the type is not one of the five listed.
            if (lightingPow == null)
            {
                return null;
            }

            if (lightingLoadType.HasValue)
            {
                switch (lightingLoadType.Value)
                {
                    case LightingLoadType.FLUORESCENT_UNDER_OPEN:
                        return lightingPow.FluorescentUnderOpenPowerConsumption;
                    case LightingLoadType.FLUORESCENT_LOUVER:
                        return lightingPow.FluorescentLouverPowerConsumption;
                    case LightingLoadType.FLUORESCENT_ACRYLIC_COVER:
                        return lightingPow.FluorescentAcrylicCoverPowerConsumption;
                    case LightingLoadType.LED_UNDER_OPEN:
                        return lightingPow.LedUnderOpenPowerConsumption;
                    case LightingLoadType.LED_LOUVER:
                        return lightingPow.LedLouverPowerConsumption;

                    default:
                        break;
                }
            }

            return null;
        }

        /// <summary>
        /// 空間の面積を取得する。
        /// </summary>
        /// <param name="space"></param>
        /// <returns>0以下の場合は取得失敗</returns>
        public static double GetArea(Autodesk.Revit.DB.Mechanical.Space space)
        {
            decimal result = 0;

            if (space == null)
            {
                return (double)result;
            }

            // The boolean result of TryGetAreaWallCenter is not checked. If it leaves result
            // unchanged, the value stays 0, and the caller treats a value of 0 or below as a
            // failure.
            SpaceUtilities.TryGetAreaWallCenter(space, ref result);

            // 0以下も返す
            return (double)result;
        }

        /// <summary>
        /// 空間の空調コンディションに対する文字列を返却する。
        /// </summary>
        /// <param name="space"></param>
        /// <returns></returns>
        public static string GetConditiontimeToString(Autodesk.Revit.DB.Mechanical.Space space)
        {
            if (space == null)
            {
                return "";
            }
            // Returns the enum member's name as text. Any condition not listed, including
            // Unconditioned itself, returns "Unconditioned".
            switch (space.ConditionType)
            {
                case Autodesk.Revit.DB.Mechanical.ConditionType.HeatedAndCooled:
                    return "HeatedAndCooled";
                case Autodesk.Revit.DB.Mechanical.ConditionType.Cooled:
                    return "Cooled";
                case Autodesk.Revit.DB.Mechanical.ConditionType.Heated:
                    return "Heated";
                case Autodesk.Revit.DB.Mechanical.ConditionType.Vented:
                    return "Vented";
                case Autodesk.Revit.DB.Mechanical.ConditionType.NaturallyVentedOnly:
                    return "NaturallyVentedOnly";
                default: return "Unconditioned";
            }
        }

        public static AirconCalcType GetAirconCalcType(AlriDex.SurfaceModel.Space.RoomACCondition acCondition)
        {
            // Only Cooled and Heated select a calculation type. Every other condition, listed or
            // not, maps to None.
            switch (acCondition)
            {
                case AlriDex.SurfaceModel.Space.RoomACCondition.Cooled:
                    return AirconCalcType.Cooling;

                case AlriDex.SurfaceModel.Space.RoomACCondition.Heated:
                    return AirconCalcType.Hitting;

                case AlriDex.SurfaceModel.Space.RoomACCondition.Unconditioned:
                    return AirconCalcType.None;

                default:
                    return AirconCalcType.None;
            }
        }

        /// <summary>
        /// ユーザーが自由に登録したパラメータには値が設定されていないタイプの場合があるので、UIDから判定し
        /// RevitAPI で使う ForgeTypeId ベースのキー値に変換する。
        /// </summary>
        /// <param name="unitUid"></param>
        /// <returns></returns>
        public static UnitTypeKeys ToUnitTypeKey(Guid unitUid)
        {
            // Resolves the key from the unit GUID through the current parameter master's unit type
            // collection instead of from the parameter's own type.
            var key = SfrParameterMaster.Current.UnitTypeCollection.TryItem(unitUid).Key;
            return key;
        }

        public static string GetImageFullPath(string fileName)
        {
            var baseUri = new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().FullName.Split(",".ToCharArray()).First() + ";component", UriKind.Absolute);

            return string.Format("{0}/Presentation/Image/{1}", baseUri.AbsoluteUri, fileName);
        }

        /// <summary>
        /// アドインの初回実行時は、アドイン群ディレクトリ配下にあるUserMaster.xmlを
        /// Revit本体モジュール群ディレクトリ配下にコピーする
        /// </summary>
        /// <param name="path"></param>
        public static void NotExsistsCopyUserMaster(string path, string fileName)
        {
            // An existing file is left unchanged, so user edits survive later runs. Only a missing
            // file is created from the bundled copy.
            if (File.Exists(path))
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (!string.IsNullOrEmpty(fileName))
            {
                File.Copy(Path.Combine(Application.AssemblyDirPath, CommonParams.DirectoryResources, fileName), path);
            }
            var f = File.GetAttributes(path);
            // The ReadOnly flag is cleared and the other attributes are kept, so the copied file
            // can be written later.
            File.SetAttributes(path, f & ~FileAttributes.ReadOnly);
        }

        /// <summary>
        /// 指定したUserDataファイルを読み込む
        /// </summary>
        /// <param name="userDataPath"></param>
        /// <returns></returns>
        public static AlmUserMaster LoadSfRUserData(string userDataPath)
        {
            // Both limits are raised to int.MaxValue so that large or deeply nested user data
            // files are not rejected by the serializer's default limits.
            var serializer = new JavaScriptSerializer();
            serializer.MaxJsonLength = int.MaxValue;
            serializer.RecursionLimit = int.MaxValue;

            AlmUserMaster userMaster = null;

            // A missing file returns null rather than an empty master, so callers must handle
            // null.
            if (File.Exists(userDataPath))
            {
                using (var sr = new StreamReader(userDataPath))
                {
                    var jsonString = sr.ReadToEnd();
                    userMaster = serializer.Deserialize<AlmUserMaster>(jsonString);
                }
            }

            return userMaster;
        }

        /// <summary>
        /// The space's CadObjectId serves as its Revit UID. A null space gives null.
        /// </summary>
        public static string GetRoomRevitUid(AlriDex.SurfaceModel.Space space)
        {
            return space?.CadObjectId;
        }

        /// <summary>
        /// The detail item's Guid serves as its Revit UID. SetBrarerexExStrageForAlmDocument
        /// compares it with each structure's RevitUID.
        /// </summary>
        public static string GetStructureRevitUid(StructureDetailItem detailItem)
        {
            return detailItem?.Guid;
        }

        /// <summary>
        /// Builds a three-point loop in which every point has the same Z, so its plane is
        /// horizontal at height Z. For Z = 3, the points are (0,10,3), (10,10,3) and (10,0,3).
        /// PreparePlaneInfo is called before the loop is returned.
        /// </summary>
        public static PolyLoop CreateCuttingPlaneFromZ(double Z)
        {
            PolyLoop base00 = new PolyLoop();
            base00.Add(new CartesianPoint(0.0, 10.0, Z));
            base00.Add(new CartesianPoint(10.0, 10.0, Z));
            base00.Add(new CartesianPoint(10, 0.0, Z));

            base00.PreparePlaneInfo();

            return base00;
        }
        /// <summary>
        /// Opens the URL with the system's default handler while showing a wait cursor. It returns
        /// true only when Process.Start does not throw.
        /// </summary>
        public static bool OpenUrl(string url, string title)
        {
            bool Results = false;

            System.Windows.Input.Cursor cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            try
            {
                System.Diagnostics.Process.Start(url);

                Results = true;
            }
            catch (Exception e)
            {
                AlriDex.Common.ExceptionUtility.DebugException(e, "■■■Exception Information■■■\r\n");
                // The earlier cursor is restored before the message box appears, so the box is not
                // shown with the wait cursor. It is restored again after the try block on both
                // paths.
                Mouse.OverrideCursor = cursor;
                AlriDex.Common.MessageBoxUtility.MessageBox(
                    "'" + url + "' は見つかりませんでした。\n\n"
                    + e.Message,
                    title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);
            }

            Mouse.OverrideCursor = cursor;

            return Results;
        }

        /// <summary>
        /// Failure preprocessor used in the analysis transaction. Every branch, including the final
        /// else, calls DeleteWarning, so each failure message reported here is removed whatever its
        /// ID. Processing then continues.
        /// </summary>
        public class RoomWarningSwallower : IFailuresPreprocessor
        {
            public Autodesk.Revit.DB.FailureProcessingResult PreprocessFailures(Autodesk.Revit.DB.FailuresAccessor failuresAccessor)
            {
                if (failuresAccessor == null)
                {
                    return Autodesk.Revit.DB.FailureProcessingResult.Continue;
                }

                foreach (Autodesk.Revit.DB.FailureMessageAccessor failureMessageAccessor in failuresAccessor.GetFailureMessages())
                {
                    Autodesk.Revit.DB.FailureDefinitionId id = failureMessageAccessor.GetFailureDefinitionId();

                    // IDs are compared through their string forms. The same
                    // NoRoofsSpacesBoundingWarn ID is tested twice, and the later test is reached
                    // only when the first does not match.
                    if (id.ToString().Equals(Autodesk.Revit.DB.BuiltInFailures.EnergyAnalysisFailures.RoomNotUpperBoundedByElement.ToString()))
                    {
                        failuresAccessor.DeleteWarning(failureMessageAccessor);
                    }
                    else if (id.ToString().Equals(Autodesk.Revit.DB.BuiltInFailures.EnergyAnalysisFailures.NoRoofsSpacesBoundingWarn.ToString()))
                    {
                        failuresAccessor.DeleteWarning(failureMessageAccessor);
                    }
                    else if (id.ToString().Equals(Autodesk.Revit.DB.BuiltInFailures.EnergyAnalysisFailures.NoSpaces.ToString()))
                    {
                        failuresAccessor.DeleteWarning(failureMessageAccessor);
                    }
                    else if (id.ToString().Equals(Autodesk.Revit.DB.BuiltInFailures.EnergyAnalysisFailures.NoSpacesWarn.ToString()))
                    {
                        failuresAccessor.DeleteWarning(failureMessageAccessor);
                    }
                    else if (id.ToString().Equals(Autodesk.Revit.DB.BuiltInFailures.EnergyAnalysisFailures.NoSpaceBoundingElements.ToString()))
                    {
                        failuresAccessor.DeleteWarning(failureMessageAccessor);
                    }
                    else if (id.ToString().Equals(Autodesk.Revit.DB.BuiltInFailures.EnergyAnalysisFailures.NoSpaceBoundingElementsWarn.ToString()))
                    {
                        failuresAccessor.DeleteWarning(failureMessageAccessor);
                    }
                    else if (id.ToString().Equals(Autodesk.Revit.DB.BuiltInFailures.EnergyAnalysisFailures.UndefinedSpaces.ToString()))
                    {
                        failuresAccessor.DeleteWarning(failureMessageAccessor);
                    }
                    else if (id.ToString().Equals(Autodesk.Revit.DB.BuiltInFailures.EnergyAnalysisFailures.NoRoofsSpacesBoundingWarn.ToString()))
                    {
                        failuresAccessor.DeleteWarning(failureMessageAccessor);
                    }
                    else
                    {
                        failuresAccessor.DeleteWarning(failureMessageAccessor);
                    }
                }
                return Autodesk.Revit.DB.FailureProcessingResult.Continue;
            }

        }
    }

}
