/*
 * When the document's IgnoreDoor flag is set, removes every opening that is not glass from
 * surfaces whose component type is OuterWall and that have openings. Glass openings are left on
 * the wall.
 */
using AlriDex.Common;
using AlriDex.SurfaceModel;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Reflection;
using Belnedex.CommonEntity.Building;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    public class IgnoreInnerDoor : BaseAnalyze
    {
        public IgnoreInnerDoor()
        {
            logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Id = ModelAnalyzeOption.ドアを条件に従って出力する;
            IsRequired = true;
        }

        public override void SetProperty(object property)
        {
            property.OverrideDifferentValueProperty(this);
        }

        protected override void Correction()
        {
            logger.Info(LogUtility.GetStartLog());
            // Nothing is removed unless Document.IgnoreDoor is true.
            if (Document.IgnoreDoor) deleteDoor();
            logger.Info(LogUtility.GetEndLog());
        }

        private void deleteDoor()
        {
            var removeOpeningIds = new List<Opening>();
            // Only OuterWall surfaces that already have openings are visited. Each wall runs
            // inside its own ExceptionManager.Try.
            foreach (var outerWall in Document.AllSurfaces.Where(su => su.ComponentType == Belnedex.CommonEntity.Building.ComponentTypes.OuterWall && su.Openings.Any()))
            {
                ExceptionManager.Try(logger, nameof(deleteDoor), outerWall, () =>
                {
                    foreach (var opening in outerWall.Openings)
                    {
                        if (!opening.IsGlass)
                        {
                            removeOpeningIds.Add(opening);
                        }
                    }
                    // Openings are first collected and then removed in a separate loop, so the
                    // Openings list is not changed while it is being enumerated.
                    for (var i = removeOpeningIds.Count - 1; i >= 0; i--)
                    {
                        outerWall.Openings.Remove(removeOpeningIds[i]);
                    }

                }, BrarerexExceptionManagerKeyCreator.CreateKey);
            }

        }
    }
}
