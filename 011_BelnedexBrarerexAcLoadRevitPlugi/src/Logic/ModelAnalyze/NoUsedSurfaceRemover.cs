using System.Linq;
using System.Reflection;
using AlriDex.Common;
using AlriDex.SurfaceModel;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    /// <summary>
    /// どの室にも属さない面(日陰の面を除く)を削除する
    /// </summary>
    public class NoUsedSurfaceRemover : BaseAnalyze
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NoUsedSurfaceRemover()
            : base()
        {
            logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            IsRequired = true;
        }

        /// <summary>
        /// 補正を実行
        /// </summary>
        protected override void Correction()
        {
            logger.Info(LogUtility.GetStartLog());

            var usedSurfaceIds = Document.Spaces.SelectMany(space => space.SurfaceIds).ToList();
            var noUsedSurfaces = Document.AllSurfaces
                .Where(surface => !Document.ShadeSurfaceUids.Contains(surface.Uid) && !usedSurfaceIds.Contains(surface.Id))
                .ToList();
            foreach (Surface surface in noUsedSurfaces)
            {
                ExceptionManager.Try(
                    logger,
                    Model.SfRConst.ExceptionGroup_Prefix_室に属さない面のUid + ExceptionManager.CurrentGroupName,
                    nameof(Correction),
                    surface,
                    () => { Document.RemoveSurface(surface.Uid); },
                    BrarerexExceptionManagerKeyCreator.CreateKey
                    );
            }

            logger.Info(LogUtility.GetEndLog());
        }
    }
}
