using System.Reflection;
using AlriDex.Common;
using AlriDex.SurfaceModel;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    /// <summary>
    /// 各面の法線ベクトルを取得する
    /// </summary>
    public class SetNormalVector : BaseAnalyze
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetNormalVector()
            : base()
        {
            logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Id = ModelAnalyzeOption.各面の法線ベクトルを取得する;
            IsRequired = true;
        }

        /// <summary>
        /// 補正を実行
        /// Revitから法線ベクトルを取得できなかった面は、頂点の座標系から法線ベクトルを求める。
        /// </summary>
        protected override void Correction()
        {
            logger.Info(LogUtility.GetStartLog());

            foreach (Surface surface in Document.AllSurfaces)
            {
                if (surface.NormalVector != null)
                {
                    continue;
                }

                ExceptionManager.Try(
                    logger,
                    Model.SfRConst.ExceptionGroup_Prefix_サーフェス + ExceptionManager.CurrentGroupName,
                    nameof(Correction),
                    surface,
                    () =>
                    {
                        if (surface.PolyLoop.PreparePlaneInfo())
                        {
                            surface.NormalVector = surface.PolyLoop.ZAxis;
                        }
                    },
                    BrarerexExceptionManagerKeyCreator.CreateKey
                    );
            }

            logger.Info(LogUtility.GetEndLog());
        }
    }
}
