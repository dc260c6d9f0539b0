/*
 * Rebuilds each space's SurfaceIds list from scratch out of three id lists the space already
 * holds: the upper surface ids first, then the ids of every perimeter segment, then the lower
 * surface ids. The list is cleared first, so the result depends only on those three lists. Each
 * space is handled in its own ExceptionManager.Try call with the space passed in.
 */
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using AlriDex.Common;
using AlriDex.SurfaceModel;
using System.Collections.Generic;
using System.Reflection;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    /// <summary>
    /// SurfaceIdをリセットする
    /// </summary>
    public class ResetSurfaceId : BaseAnalyze
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ResetSurfaceId()
            : base()
        {
            logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Id = ModelAnalyzeOption.SurfaseIDをリセットする;
            IsRequired = true;
        }

        /// <summary>
        /// 補正を実行
        /// </summary>
        protected override void Correction()
        {
            logger.Info(LogUtility.GetStartLog());

            foreach (Space sp in Document.Spaces)
            {
                ExceptionManager.Try(
                    logger,
                    nameof(Correction),
                    sp,
                    () =>
                    {
                        //SurfaceIds = 他の空間にも繋がっているが、0個以上の面がリストアップされている
                        sp.SurfaceIds.Clear();

                        //SurfaceIds＝上階もしくは最上階である
                        sp.SurfaceIds.AddRange(sp.UpperSurfaceIds);

                        //SurfaceIds＝周縁部
                        foreach (PelimeterSegment ps in sp.PelimeterSegments)
                        {
                            // Only perimeter ids are checked against what is already in the list.
                            // For example, upper [A], segments [A,B] and [B,C], and lower [D] give
                            // A, B, C, D, because the repeated A and B are skipped.
                            foreach (string surfaceId in ps.SurfaceIds)
                            {
                                if (!sp.SurfaceIds.Contains(surfaceId))
                                {
                                    sp.SurfaceIds.Add(surfaceId);
                                }
                            }
                        }

                        //SurfaceIds＝床面である
                        sp.SurfaceIds.AddRange(sp.LowerSurfaceIds);
                    },
       BrarerexExceptionManagerKeyCreator.CreateKey
                    );
            }

            logger.Info(LogUtility.GetEndLog());
        }
    }
}
