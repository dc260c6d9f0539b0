/*
 * Copies room data from the Seacd project onto Revit spaces. Each room is paired with every space
 * whose stored entity Uid equals the room's Uid. A shared SpaceParameterDelegater then writes the
 * common parameters for each pair. After that, a project-specific delegater chosen by
 * SefrUtilities writes its own parameters, when one exists.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Belnedex.Seacd.Model;
using AlriDex.Common;
using log4net;
using System.Collections.Generic;
using System.Linq;
using AlriDex.Revit.Logic;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// SefrDocumentの各室情報をRevitのスペースに同期。
    /// </summary>
    public class RoomConverter
    {
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private Autodesk.Revit.DB.Document revitDocument;
        private Document.Model.SefrDocument sefrDocument;
        /// <summary>
        /// One delegater per converter is reused for every room and space pair.
        /// </summary>
        private SpaceParameterDelegater spaceParameterDelegater = new SpaceParameterDelegater();


        public RoomConverter(Autodesk.Revit.DB.Document revitDocument, Document.Model.SefrDocument sefrDocument)
        {
            this.revitDocument = revitDocument;
            this.sefrDocument = sefrDocument;
        }

        public bool CanExecute()
        {
            if (revitDocument == null || sefrDocument == null) return false;
            return true;
        }

        /// <summary>
        /// RevitのスペースにSefrDocumentの室情報を同期する処理。
        /// </summary>
        public void Execute()
        {
            logger.Info(LogUtilities.GetStartLog(""));
            SetParametersToSpaces(sefrDocument.SeacdDocument, revitDocument);
            logger.Info(LogUtilities.GetEndLog(""));
        }

        /// <summary>
        /// Revitの各室にパラメータ情報を登録。
        /// SEFRとRevitの室のマッピングは、Room.UidとCustomParameterからアクセス可能なSpaceGuidを比較する。
        /// </summary>
        private void SetParametersToSpaces(Project project, Autodesk.Revit.DB.Document revitDocument)
        {
            IList<Space> spaces = RevitUtilities.GetSpaces(revitDocument);
            // The group join followed by from item in grs acts as an inner join. A room with no
            // matching space is dropped, and a room matching two spaces yields two pairs. The
            // query is deferred, so both loops below enumerate it again and call GetEntitiyUid
            // again.
            var rooms = from room in project.RoomContainer.Items
                        join space in spaces on room.Uid equals CustomParameterUtilities.GetEntitiyUid(space) into grs
                        from item in grs
                        select new { Room = room, Space = item };
            foreach (var item in rooms)
            {
                spaceParameterDelegater.SetToSpace(project, item.Room, item.Space);
            }
            #region プラグイン固有の各室情報を登録。
            // When no plugin-specific delegater exists, only the common parameters are written.
            // The common pass finishes for all spaces before this pass starts, so a parameter
            // written by both passes keeps this pass's value.
            SpaceParameterDelegaterBase parameterDelegater = SefrUtilities.GetParameterDelegater(project);
            foreach (var item in rooms)
            {
                if (parameterDelegater != null)
                {
                    parameterDelegater.SetToSpace(project, item.Room, item.Space);
                }
            }
            #endregion
        }
    }
}
