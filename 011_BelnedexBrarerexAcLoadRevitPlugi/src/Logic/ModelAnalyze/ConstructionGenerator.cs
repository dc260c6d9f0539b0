using System.Linq;
using System.Reflection;
using AlriDex.Common;
using AlriDex.SurfaceModel;
using Belnedex.CommonEntity.Building;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    /// <summary>
    /// 実際に使用されている構造体を洗い直しまとめて一覧に再生成する
    /// </summary>
    public class ConstructionGenerator : BaseAnalyze
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConstructionGenerator()
            : base()
        {
            logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Id = ModelAnalyzeOption.実際に使用されている構造体を洗い直しまとめて一覧に再生成する;
            IsRequired = true;
        }

        /// <summary>
        /// 補正を実行
        /// 面が参照しているRevitの構造体と、開口が参照している窓・ドアの構造体から構造体の一覧を作り直す。
        /// </summary>
        protected override void Correction()
        {
            logger.Info(LogUtility.GetStartLog());

            Document.Constructions.Clear();

            foreach (Surface surface in Document.AllSurfaces)
            {
                ExceptionManager.Try(
                    logger,
                    Model.SfRConst.ExceptionGroup_Prefix_構造体 + ExceptionManager.CurrentGroupName,
                    nameof(Correction),
                    surface,
                    () =>
                    {
                        if (!string.IsNullOrEmpty(surface.ConstructionIdRef) && !Document.Constructions.Any(co => co.Id == surface.ConstructionIdRef))
                        {
                            var orgConstruction = Document.OrgConstructions.FirstOrDefault(co => co.Id == surface.ConstructionIdRef);
                            if (orgConstruction != null)
                            {
                                Document.Constructions.Add(new Construction(orgConstruction));
                            }
                        }
                    },
                    BrarerexExceptionManagerKeyCreator.CreateKey
                    );

                foreach (Opening opening in surface.Openings)
                {
                    ExceptionManager.Try(
                        logger,
                        Model.SfRConst.ExceptionGroup_Prefix_窓ドアの構造体 + ExceptionManager.CurrentGroupName,
                        nameof(Correction),
                        surface,
                        () =>
                        {
                            if (!string.IsNullOrEmpty(opening.WindowTypeIdRef) && !Document.Constructions.Any(co => co.Id == opening.WindowTypeIdRef))
                            {
                                var windowType = Document.OrgWindowTypes.FirstOrDefault(wt => wt.Id == opening.WindowTypeIdRef);
                                if (windowType != null)
                                {
                                    // 開口が引く構造体要素 (ガラスは Glass、それ以外は開口の部位) を持たせる
                                    var construction = new Construction(windowType);
                                    construction.DetailItems.Add(new StructureDetailItem(Document, construction, opening.IsGlass ? ComponentTypes.Glass : opening.ComponentType));
                                    Document.Constructions.Add(construction);
                                }
                            }
                        },
                        BrarerexExceptionManagerKeyCreator.CreateKey
                        );
                }
            }

            logger.Info(LogUtility.GetEndLog());
        }
    }
}
