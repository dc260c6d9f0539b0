/*
 * Handles simple selection mode. Nothing is copied from a space into a room, while the space side
 * is filled by delegating to a DetailModeLoadDelegaterH30 instance that the constructor creates.
 */
using Autodesk.Revit.DB.Mechanical;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    public class SimpleModeLoadDelegater : SpaceParameterDelegaterBase
    {
        #region Fields

        private SpaceParameterDelegaterBase detailModeLoadDelegater;

        #endregion



        #region Constructors

        public SimpleModeLoadDelegater()
        {
            // Constructing this instance also rebuilds DetailModeLoadDelegaterH30's static
            // parameter dictionary, which that instance's SetToSpace iterates.
            this.detailModeLoadDelegater = new DetailModeLoadDelegaterH30();
        }

        #endregion


        #region Methods

        public override bool IsValid(Project project)
        {
            return project.BuildingInfo.SelectionMode == ModelConstants.SelectionModes.Simple;
        }

        public override void SetToRoom(Project project, Belnedex.Seacd.Model.Room room, Space space)
        {
        }

        public override void SetToSpace(Project project, Belnedex.Seacd.Model.Room room, Space space)
        {
            this.detailModeLoadDelegater.SetToSpace(project, room, space);
        }

        #endregion
    }
}
