/*
 * A data contract wrapper that carries a project as a JSON string. GetProjectJsonString reads that
 * string from a Revit document's project information through CustomParameterStorage under the
 * Seacd system key. It logs the start and end of the read and returns the stored JSON, or an empty
 * string when the read fails.
 */
using Autodesk.Revit.DB;
using Belnedex.Seacd.Model;
using static Belnedex.Seacd.Model.ModelConstants;
using AlriDex.Common;
using log4net;
using System;
using System.Reflection;
using System.Runtime.Serialization;


namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// 拡張情願の住戸情報
    /// </summary>
    /// <remarks>
    /// <list type="ordered">
    /// <item><see cref="ExtendedSeacdDocument"/></item>
    /// <item><see cref="ProjectInformation"/></item>
    /// </list>
    /// </remarks>
    [Serializable]
    [DataContract]
    public class ExtendedSeacdDocument
    {
        /// <summary>
        /// プロジェクトデータ
        /// </summary>
        [DataMember]
        public string SeacdProjectJson { get; set; }

        #region Context Sampling

        [OnDeserializing]
        private void onDeserializing(StreamingContext context)
        {
        }

        [OnDeserialized]
        private void onDeserialized(StreamingContext context)
        {
        }

        #endregion

        public Project SeacdDocument { get; }

        public static string GetProjectJsonString(Autodesk.Revit.DB.Document revitDocument)
        {
            logger.Info(LogUtilities.GetStartLog("Document:{0}", revitDocument));

            CustomParameterStorage parameterStorage = new CustomParameterStorage();
            ExtendedSeacdDocument seacdDocument = new ExtendedSeacdDocument();

            // A null document passes null project information. The ref argument lets TryGetData
            // replace the freshly created instance with the stored one.
            bool isSucceed = parameterStorage.TryGetData(CustomParameterStorage.SystemReferenceKey.Seacd, revitDocument?.ProjectInformation, ref seacdDocument);

            logger.Info(LogUtilities.GetEndLog("Document:{0}", revitDocument));

            // The end log is written before this check, so it also appears for failed reads.
            if (!isSucceed)
            {
                return string.Empty;
            }

            return seacdDocument.SeacdProjectJson;
        }

        #region log4net 
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType); 
        #endregion
    }
}
