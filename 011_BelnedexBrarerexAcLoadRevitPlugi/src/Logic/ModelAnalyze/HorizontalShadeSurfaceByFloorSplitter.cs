/*
 * Sorts every horizontal shade surface into the storey lists by the mid-height of its outline, so
 * that later steps can treat it with that storey. The shade ids come from the document, and each
 * shade is looked up in AllSurfaces. Vertical shades are skipped. The storeys are tested in their
 * list order, and a shade is added only to the first storey whose band holds its mid-height. Each
 * shade is handled inside ExceptionManager.Try, so a failure on one shade is reported under the
 * grouped key while the rest still run.
 */
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using AlriDex.Common;
using System;
using System.Linq;


namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    /// <summary>
    /// 日陰の面を階毎に分割するする
    /// </summary>
    public class HorizontalShadeSurfaceByFloorSplitter : BaseAnalyze
  {

        /// <summary>
        /// 日陰の面を階毎に分割をする
        /// </summary>
        public HorizontalShadeSurfaceByFloorSplitter()
    {
      this.logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
      this.Id = Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard.ModelAnalyzeOption.日陰の面を階毎に分割する;
      this.IsRequired = true;
    }

    /// <summary>
    /// 補正処理を行う
    /// </summary>
    protected override void Correction()
    {
      logger.Info(LogUtility.GetStartLog());

      // 日陰がはみ出ていた分割

      foreach (var shadeSureceId in this.Document.ShadeSurfaceUids)
      {
        ExceptionManager.Try(logger, $"{SfRConst.ExceptionGroup_Prefix_室に属さない面のUid}{ExceptionManager.CurrentGroupName}", nameof(Correction), shadeSureceId, () =>
        {
          var shade = this.Document.AllSurfaces.TryItem(shadeSureceId);
          if(shade.IsVertical(1.0D))
          {
            return;
          }
          // The mid-height of the outline decides the storey: a shade spanning Z 10.2 to 10.6
          // gives a base height of 10.4.
          var baseHeight = (shade.PolyLoop.MaxZ + shade.PolyLoop.MinZ) / 2D;
          foreach (var storey in this.Document.BuildingStoreys)
          {
            // With Level 10 and FloorHeight 4, a base height in [10, 12) lands in the up list. The
            // else branch then takes [8, 10) and [12, 14), which is the upper half of this storey
            // plus the half storey below it. Because the first match returns, storey order decides
            // which storey gets a height that two storeys could claim.
            if (storey.Level <= baseHeight && baseHeight < (storey.Level + storey.FloorHeight / 2D))
            {
              // The Contains check keeps the id from being listed twice if this step runs again
              // over the same document.
              if (!storey.HorizontalUpShadeSurfaceIds.Contains(shade.Id))
              {
                storey.HorizontalUpShadeSurfaceIds.Add(shade.Id);
              }
              return;
            }
            else if (storey.Level <= (baseHeight + storey.FloorHeight / 2D) && baseHeight < (storey.Level + storey.FloorHeight))
            {
              if (!storey.HorizontalDownShadeSurfaceIds.Contains(shade.Id))
              {
                storey.HorizontalDownShadeSurfaceIds.Add(shade.Id);
              }
              return;
            }
          }
        }, BrarerexExceptionManagerKeyCreator.CreateKey);
      }
      logger.Info(LogUtility.GetEndLog());
    }
  }
}
