/*
 * Copies the project name, client name and project address parameters of the active Revit
 * document's project information into the passed document's building info. A field is overwritten
 * only when its parameter read succeeds, so existing values stay otherwise. Start and end are
 * logged; on any exception it is logged for debugging and rethrown, leaving fields assigned before
 * the failure in place.
 */
using Autodesk.Revit.DB;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using Belnedex.Brarerex.AcLoad6.Model;
using log4net;
using System.Reflection;
using AlriDex.Common;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic
{
    public static class ToBrarerexDataLogic
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Only members of document.BuildingInfo are changed; the ref parameter itself is never
        /// reassigned.
        /// </summary>
        public static void ToBrarerexData(ref AlmDocument document)
        {
            logger.Info(LogUtility.GetStartLog("AlmDocument:{0}", document));
            try
            {
                {
                    // Each block has its own scope so val can be redeclared; val is read only when
                    // the try-get returns true.
                    var val = "";
                    if (ParameterUtilities.TryGetStringValueFromParam(Application.RvtDocument.ProjectInformation, BuiltInParameter.PROJECT_NAME, ref val))
                    {
                        document.BuildingInfo.Subject = val;
                    }
                }
                {
                    var val = "";
                    if (ParameterUtilities.TryGetStringValueFromParam(Application.RvtDocument.ProjectInformation, BuiltInParameter.CLIENT_NAME, ref val))
                    {
                        document.BuildingInfo.Name = val;
                    }
                }
                {
                    var val = "";
                    if (ParameterUtilities.TryGetStringValueFromParam(Application.RvtDocument.ProjectInformation, BuiltInParameter.PROJECT_ADDRESS, ref val))
                    {
                        document.BuildingInfo.Location = val;   
                    }
                }
            }
            catch (System.Exception ex)
            {
                ExceptionUtility.DebugException(ex);
                // The rethrow keeps the stack trace, and the end log below is not written on
                // failure.
                throw;
            }

            logger.Info(LogUtility.GetEndLog("AlmDocument:{0}", document));
        }

    }

}
