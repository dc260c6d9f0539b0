using System.Linq;
using System.Reflection;
using AlriDex.Common;
using AlriDex.SurfaceModel;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    /// <summary>
    /// 指定した面積(解析オプションの IgnoreAreaLimit)未満のSurfaceをすべて削除する
    /// </summary>
    public class SmallAreaSurfaceRemover : BaseAnalyze
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SmallAreaSurfaceRemover()
            : base()
        {
            logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Id = ModelAnalyzeOption.指定した面積未満のSurfaceをすべて削除する;
            IsRequired = true;
        }

        /// <summary>
        /// 補正を実行
        /// </summary>
        protected override void Correction()
        {
            logger.Info(LogUtility.GetStartLog());

            var smallSurfaces = Document.AllSurfaces.Where(surface => surface.Area < Document.IgnoreAreaLimit).ToList();
            foreach (Surface surface in smallSurfaces)
            {
                ExceptionManager.Try(
                    logger,
                    Model.SfRConst.ExceptionGroup_Prefix_サーフェス + ExceptionManager.CurrentGroupName,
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
