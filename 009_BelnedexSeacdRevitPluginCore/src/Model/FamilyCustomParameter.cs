/*
 * A JSON record, stored under the Seacd key of CustomParameterStorage, linking a family instance
 * to an appliance Guid and a space UniqueId. The setters read the existing record, change one
 * field and write it back, so the other fields are kept. The reader accepts a record only when its
 * FamilyInstanceGuid equals the instance's own UniqueId; otherwise it returns null. After
 * deserialization, a record that has only the legacy integer SpaceElementID is given its
 * SpaceElementUid by looking the element up in the current Revit document.
 */
using System;
using Autodesk.Revit.DB;
using log4net;
using AlriDex.Common;
using System.Runtime.Serialization;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// ファミリインスタンスと位置室やAppInfoなどの情報を紐づけるためのユニークID格納クラス。
    /// </summary>
    [Serializable]
    [DataContract]
    public class FamilyCustomParameter
    {
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 設置されているRoomのUniqueID
        /// </summary>
        [DataMember]
        public string SpaceElementUid { get; set; }
        /// <summary>
        /// AppInfoのUniqueIDに相当
        /// </summary>
        [DataMember]
        public Guid ApplianceGuid { get; set; }
        /// <summary>
        /// このモデルに紐づいたuniqueID。
        /// </summary>
        [DataMember]
        public string FamilyInstanceGuid { get; set; }
        /// <summary>
        /// 設置されているRoomのElementID(旧形式)
        /// </summary>
        [DataMember]
        public int SpaceElementID { get; set; }

        /// <summary>
        /// 指定したRevitのファミリインスタンスにデータを保管。
        /// </summary>
        public static void SetApplianceIdToFamilyInstance(FamilyInstance familyInstance, Guid applianceId)
        {
            logger.Debug(LogUtilities.GetStartLog("FamilyInstance:{0} - applianceID:{1}", familyInstance, applianceId));

            CustomParameterStorage storage = new CustomParameterStorage();
            FamilyCustomParameter familyCustomParams = new FamilyCustomParameter();


            // The TryGetData result is ignored. If no record exists, the fresh object is kept and
            // the write below creates the record. This setter also stamps FamilyInstanceGuid,
            // which the reader requires to match.
            storage.TryGetData(CustomParameterStorage.SystemReferenceKey.Seacd, familyInstance, ref familyCustomParams);
            familyCustomParams.ApplianceGuid = applianceId;
            familyCustomParams.FamilyInstanceGuid = familyInstance.UniqueId; //セキュリティのため、ファミリインスタンスのID情報も格納。
            storage.TrySetJsonMap(CustomParameterStorage.SystemReferenceKey.Seacd, familyInstance, familyCustomParams);

            logger.Debug(LogUtilities.GetEndLog("FamilyInstance:{0} - applianceID:{1}", familyInstance, applianceId));
        }

      

        /// <summary>
        /// 指定したRevitのファミリインスタンスにデータを保管。
        /// </summary>
        public static void SetRoomIdToFamilyInstance(FamilyInstance familyInstance, string spaceId)
        {
            logger.Debug(LogUtilities.GetStartLog("FamilyInstance:{0} - spaceId:{1}", familyInstance, spaceId));

            CustomParameterStorage storage = new CustomParameterStorage();
            FamilyCustomParameter familyCustomParams = new FamilyCustomParameter();


            // This setter does not set FamilyInstanceGuid. A record written only through it has a
            // null id, so GetFamilyCustomParamsFromFamilyInstance returns null until
            // SetApplianceIdToFamilyInstance runs.
            storage.TryGetData(CustomParameterStorage.SystemReferenceKey.Seacd, familyInstance, ref familyCustomParams);
            familyCustomParams.SpaceElementUid = spaceId;
            storage.TrySetJsonMap(CustomParameterStorage.SystemReferenceKey.Seacd, familyInstance, familyCustomParams);


            logger.Debug(LogUtilities.GetEndLog("FamilyInstance:{0} - spaceId:{1}", familyInstance, spaceId));
        }

      

        /// <summary>
        /// ファミリインスタンスから保持しているデータを取得
        /// </summary>
        public static FamilyCustomParameter GetFamilyCustomParamsFromFamilyInstance(FamilyInstance familyInstance)
        {
            logger.Debug(LogUtilities.GetStartLog("FamilyInstance:{0}", familyInstance));

            var storage = new CustomParameterStorage();
            FamilyCustomParameter camilyCustParams = new FamilyCustomParameter();
            var getCostomParmeters = storage.TryGetData<FamilyCustomParameter>(CustomParameterStorage.SystemReferenceKey.Seacd, familyInstance, ref camilyCustParams);
            logger.DebugFormat("hasGotCostomPatameter:{0} ", getCostomParmeters);
            
            logger.Debug(LogUtilities.GetEndLog("FamilyInstance:{0}", familyInstance));

            // Example: a stored FamilyInstanceGuid of "abc" on an instance whose UniqueId is "xyz"
            // gives null, the same result as a missing record.
            return getCostomParmeters && camilyCustParams.FamilyInstanceGuid == familyInstance.UniqueId ? camilyCustParams : null; 
        }

        /// <summary>
        /// ファミリインスタンスから、UniqueIDを取得
        /// </summary>
        public static string GetRoomIdFromFamilyInstance(FamilyInstance familyInstance)
        {
            // Returns null both when no valid record exists and when the space was never set.
            return GetFamilyCustomParamsFromFamilyInstance(familyInstance)?.SpaceElementUid;
        }

        /// <summary>
        /// ファミリインスタンスから、AppInfoのUniqueIDを取得
        /// </summary>
        public static Guid? GetApplianceIdFromFamilyInstance(FamilyInstance familyInstance)
        {
            return GetFamilyCustomParamsFromFamilyInstance(familyInstance)?.ApplianceGuid;
        }

        /// <summary>
        /// 旧形式のElementIDからRoomのUniqueIDを補完
        /// </summary>
        [OnDeserialized]
        void onDeserialized(StreamingContext context)
        {
            // Runs only for records that lack the UniqueId but carry a non-zero old id. The id is
            // resolved in Application.RevitDocument, so it must be the document the id came from.
            // If the element is not found, SpaceElementUid stays null.
            if (SpaceElementUid == null && SpaceElementID != 0)
            {
                ElementId room = new ElementId(SpaceElementID);
                if (room == null)
                    return;
                Element element = Application.RevitDocument.GetElement(room);
                if (element == null)
                    return;
                SpaceElementUid = element.UniqueId;
            }
        }
    }
}
