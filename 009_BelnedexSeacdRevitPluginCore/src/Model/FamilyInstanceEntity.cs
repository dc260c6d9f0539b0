using Autodesk.Revit.DB;
using Belnedex.CommonEntity;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using AlriDex.Common;
using System;
using System.Runtime.Serialization;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// ファミリインスタンス情報格納用クラス
    /// </summary>
    /// <remarks>
    /// 配置したファミリインスタンスに、対応する機器情報と設置先 (階または室) を格納して機器を識別します。
    /// </remarks>
    [Serializable]
    [DataContract]
    public class FamilyInstanceEntity
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FamilyInstanceEntity()
        {
        }

        /// <summary>
        /// 機器情報と設置先で初期化する
        /// </summary>
        /// <param name="applianceUid">機器情報UID</param>
        /// <param name="installationUid">設置先 (階または室) のUID</param>
        public FamilyInstanceEntity(Guid? applianceUid, Guid? installationUid)
        {
            ApplianceUid = applianceUid;
            InstallationUid = installationUid;
        }

        #region プロパティ

        /// <summary>
        /// 機器情報UID
        /// </summary>
        [DataMember]
        public Guid? ApplianceUid { get; set; }

        /// <summary>
        /// 設置先 (階または室) のUID
        /// </summary>
        [DataMember]
        public Guid? InstallationUid { get; set; }

        #endregion

        #region Static Method

        /// <summary>
        /// ファミリインスタンスに格納された情報を取得する
        /// </summary>
        public static FamilyInstanceEntity GetFamilyInstanceEntity(Element element)
        {
            FamilyInstanceEntity entity = null;

            ExceptionUtilities.Try(() =>
            {
                string strKey = CustomParameterUtilities.GetEntityStringKey(element);

                if (string.IsNullOrWhiteSpace(strKey))
                {
                    return;
                }

                entity = EntityBase.DeserializeJsonString<FamilyInstanceEntity>(strKey);
            });

            return entity;
        }

        /// <summary>
        /// ファミリインスタンスに格納された機器情報UIDを取得する
        /// </summary>
        public static Guid? GetApplianceUid(Element element)
        {
            return GetFamilyInstanceEntity(element)?.ApplianceUid;
        }

        #endregion
    }
}
