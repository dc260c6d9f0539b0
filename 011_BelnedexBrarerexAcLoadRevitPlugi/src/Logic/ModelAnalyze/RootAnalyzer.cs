/*
 * Builds the ordered list of model corrections, syncs which optional ones the user selected with a
 * saved option list, and runs the list on a surface-model document. InitAnalyzeList replaces the
 * static Corrections list that both SaveAnalyzeSelected and ExecAnalyze fall back on, so it must
 * run before them for those methods to see the current corrections. ExecAnalyze copies the
 * analysis flags onto the document, calls Exec on each correction in list order, and then runs
 * three document-wide clean-up steps.
 */
using AlriDex.SurfaceModel;
using log4net;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using LogUtility = AlriDex.Common.LogUtility;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using BrarerexException = AlriDex.Common.ExceptionManager;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    public class RootAnalyzer
    {
        #region properties
        private static log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Shared static state: set by InitAnalyzeList, read by ExecAnalyze, and used by
        /// SaveAnalyzeSelected when no collection is passed in. While it is null, ExecAnalyze runs
        /// no corrections.
        /// </summary>
        public static ObservableCollection<BaseAnalyze> Corrections { get; set; }
        #endregion

        /// <summary>
        /// モデルチェック対象のアクション一覧を初期化する。
        /// </summary>
        public static ObservableCollection<BaseAnalyze> InitAnalyzeList(AnalyzeArgs analyzeArgs, bool isNewDocument)
        {
            // The order of this initializer is the order ExecAnalyze runs the corrections, so
            // inserting or moving an entry changes which results later corrections see.
            Corrections = new ObservableCollection<BaseAnalyze>
            {
                new SetNormalVector(),
                new SetBuildingStoreyHeight(),
                new RoofCutEndGenerator(),
                new SpacePelimeterSegmentsGenerator(),
                new CeilingAreaExtender(),
                new HorizontalShadeSurfaceByFloorSplitter(),
                new ConstructionGenerator(),
                new CeilingAndRoofResetSpaceInformation(),
                new CeilingAndRoofMutcherBasedOnArea(),
                new VerticalShadeSurfaceToOuterWallUniter(),
                new StructureDetailsGenerator(),
                new InnerWallHeightClipper(),
                new PolyLoopMidPointRemover(),
                new SmallAreaSurfaceRemover(),
                new UserStructureMutcher(),
                new ResetSurfaceId(),
                new NoUsedSurfaceRemover(),
                new IgnoreInnerWall(),
                new IgnoreInnerDoor(),
            };

            // A new document keeps each correction's default IsSelected value and ignores any
            // saved options.
            if (isNewDocument) return Corrections;

            // An empty or null option list also leaves the defaults; otherwise every correction,
            // required or not, is selected only if its Id is in the list.
            if (analyzeArgs.AnalyzeOptions != null && analyzeArgs.AnalyzeOptions.Any())
            {
                foreach (var correction in Corrections)
                {
                    correction.IsSelected = analyzeArgs.AnalyzeOptions.Contains(correction.Id);
                }
            }
            return Corrections;
        }

        /// <summary>
        /// モデルチェックの選択状態からモデルチェック対象のアクション一覧を作成する。
        /// </summary>
        /// <param name="analyzeOptions"></param>
        /// <param name="corrections"></param>
        public static void SaveAnalyzeSelected(List<ModelAnalyzeOption> analyzeOptions, ObservableCollection<BaseAnalyze> corrections)
        {
            List<BaseAnalyze> corrects = null;
            if (corrections != null)
            {
                // Required corrections are left out, so their Ids are never added to or removed
                // from the option list.
                corrects = corrections.Where(x => !x.IsRequired).ToList();
            }
            else
            {
                if (Corrections == null || !Corrections.Any(x => !x.IsRequired)) return;

                corrects = Corrections.Where(x => !x.IsRequired).ToList();
            }

            if (analyzeOptions == null)
                analyzeOptions = new List<ModelAnalyzeOption>();

            // Brings the list in line with the selection: an Id is removed when its correction is
            // deselected and added when it is selected, and an Id already in the right state is
            // left alone, so no duplicates are added.
            foreach (var correction in corrects)
            {
                if (analyzeOptions.Contains(correction.Id) && !correction.IsSelected)
                {
                    analyzeOptions.Remove(correction.Id);
                }
                else if (!analyzeOptions.Contains(correction.Id) && correction.IsSelected)
                {
                    analyzeOptions.Add(correction.Id);
                }
            }
        }

        /// <summary>
        /// アクション一覧を元にモデル解析を行う。
        /// </summary>
        /// <param name="document"></param>
        public static void ExecAnalyze(AlriDex.SurfaceModel.Document document, AnalyzeArgs args)
        {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog());
            // The document's own reset and flag setup happen before any correction runs, so every
            // correction sees the flags copied from args.
            document.ResetId();

            document.PilotiHeight = args.PilotiHeight;
            document.IgnoreAreaLimit = args.IgnoreAreaLimit;
            document.OutputInner = args.OutputInner;
            document.IgnoreBothSideACed = args.IgnoreBothSideACed;
            document.IgnoreInner = args.IgnoreInner;
            document.OutputDoor = args.OutputDoor;
            document.IgnoreDoor = args.IgnoreDoor;

            // The key creator is given the current document before the corrections run.
            BrarerexExceptionManagerKeyCreator.CurrentDocument = document;

            if (Corrections != null)
            {
                foreach (var item in Corrections)
                {
                    item.Exec(document);
                }
            }
            // These steps run after all corrections, on the document as the corrections left it.
            document.CalculateUsedArea(0);
            document.RemoveUnusedConstruction();
            document.SortPelimeterSegments();
            logger.Info(AlriDex.Common.LogUtility.GetEndLog());
        }
    }
}
