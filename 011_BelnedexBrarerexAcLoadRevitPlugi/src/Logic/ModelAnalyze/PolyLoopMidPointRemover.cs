/*
 * Tidies the outline of every surface in the document by calling RemoveMiddlePoint(false) on each
 * surface's PolyLoop. The constructor sets the logger, the analysis option Id and IsRequired =
 * true. Correction then walks Document.AllSurfaces once, giving each surface its own
 * ExceptionManager.Try call with the surface itself and
 * BrarerexExceptionManagerKeyCreator.CreateKey.
 */
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using AlriDex.Common;
using AlriDex.SurfaceModel;
using System.Reflection;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    /// <summary>
    /// 多角形の中点を消去する
    /// </summary>
    public class PolyLoopMidPointRemover : BaseAnalyze
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PolyLoopMidPointRemover()
            : base()
        {
            logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Id = ModelAnalyzeOption.Documentに所属するすべてのSurfaceのPolyLoopを整形する;
            IsRequired = true;
        }

        /// <summary>
        /// 補正を実行
        /// </summary>
        protected override void Correction()
        {
            logger.Info(LogUtility.GetStartLog());

            foreach (Surface surface in Document.AllSurfaces)
            {
                // The group name is the surface prefix joined to the current group name, the same
                // pattern the other surface steps here use.
                ExceptionManager.Try(
                    logger,
                    Model.SfRConst.ExceptionGroup_Prefix_サーフェス + ExceptionManager.CurrentGroupName,
                    nameof(Correction),
                    surface,
                    () => { surface.PolyLoop.RemoveMiddlePoint(false); },
            BrarerexExceptionManagerKeyCreator.CreateKey
                    );
            }

            logger.Info(LogUtility.GetEndLog());
        }
    }
}
