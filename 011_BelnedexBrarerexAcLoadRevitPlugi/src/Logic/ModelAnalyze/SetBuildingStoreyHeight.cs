/*
 * Gives each storey its floor height and the id of the storey above, then flags the last storey as
 * the top. The storeys are copied into a list and sorted with the storey type's own ordering. Each
 * storey is then paired with the next one in that order, and the height is the difference of their
 * Level values.
 */
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using AlriDex.Common;
using AlriDex.SurfaceModel;
using System.Linq;
using System.Reflection;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    /// <summary>
    /// 各階に階高を設定する
    /// </summary>
    public class SetBuildingStoreyHeight : BaseAnalyze
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetBuildingStoreyHeight()
            : base()
        {
            logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Id = ModelAnalyzeOption.各階に階高を設定する;
            IsRequired = true;
        }

        /// <summary>
        /// 補正を実行
        /// </summary>
        protected override void Correction()
        {
            logger.Info(LogUtility.GetStartLog());

            var storeyList = Document.BuildingStoreys.ToList();

            //標高順にソート
            storeyList.Sort();

            // Stopping at Count - 1 leaves the last storey without a FloorHeight or
            // UpperBuildingStoreyId. With levels 0, 3.5 and 7, the first two storeys get 3.5 each.
            for (var index = 0; index < storeyList.Count - 1; index++)
            {
                ExceptionManager.Try(logger, Model.SfRConst.ExceptionGroup_Prefix_階 + ExceptionManager.CurrentGroupName, nameof(Correction), storeyList[index], () =>
                {
                    var thisFloor = storeyList[index];
                    var nextFloor = storeyList[index + 1];

                    //階高 = 上階の標高 - この階の標高
                    thisFloor.FloorHeight = nextFloor.Level - thisFloor.Level;

                    //上階のIDを設定
                    thisFloor.UpperBuildingStoreyId = nextFloor.Id;
                },
                BrarerexExceptionManagerKeyCreator.CreateKey);
            }

            // Only the last storey in sorted order is marked as top here.
            storeyList.LastOrDefault().IsTop = true;

            logger.Info(LogUtility.GetEndLog());
        }
    }
}
