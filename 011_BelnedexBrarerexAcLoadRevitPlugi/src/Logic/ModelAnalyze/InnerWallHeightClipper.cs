using System.Linq;
using System.Reflection;
using AlriDex.Common;
using AlriDex.SurfaceModel;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using Belnedex.CommonEntity.Building;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    /// <summary>
    /// 内壁を天井高で切断する
    /// </summary>
    public class InnerWallHeightClipper : BaseAnalyze
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InnerWallHeightClipper()
            : base()
        {
            logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Id = ModelAnalyzeOption.内壁を天井高で切断する;
            DefaultSelected = true;
        }

        /// <summary>
        /// 補正を実行
        /// 内壁の頂点のうち、室の床(階の標高)から天井高より上にあるものを天井高の位置に下げる。
        /// </summary>
        protected override void Correction()
        {
            logger.Info(LogUtility.GetStartLog());

            foreach (Surface surface in Document.AllSurfaces.Where(su => su.ComponentType == ComponentTypes.InteriorWall || su.ComponentType == ComponentTypes.WALLINSIDE))
            {
                ExceptionManager.Try(
                    logger,
                    Model.SfRConst.ExceptionGroup_Prefix_サーフェス + ExceptionManager.CurrentGroupName,
                    nameof(Correction),
                    surface,
                    () =>
                    {
                        var space = Document.Spaces.FirstOrDefault(sp => sp.Id == surface.SpaceIdRef1);
                        var storey = Document.BuildingStoreys.FirstOrDefault(st => st.Id == space?.BuildingStoreyIdRef);
                        if (space == null || storey == null || space.CeilingHeight <= 0 || !surface.PolyLoop.IsVerticalRegularRectangle())
                        {
                            return;
                        }

                        var ceilingLevel = storey.Level + space.CeilingHeight;
                        foreach (var point in surface.PolyLoop.CartesianPoints.Where(p => p.Z > ceilingLevel))
                        {
                            point.Z = ceilingLevel;
                        }
                        surface.Height = surface.PolyLoop.MaxZ - surface.PolyLoop.MinZ;
                    },
                    BrarerexExceptionManagerKeyCreator.CreateKey
                    );
            }

            logger.Info(LogUtility.GetEndLog());
        }
    }
}
