using Autodesk.Revit.DB;
using Belnedex.CommonEntity;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using AlriDex.Common;
using System;
using System.Runtime.Serialization;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// ファミリタイプ情報格納用クラス
    /// </summary>
    /// <remarks>
    /// 生成したファミリタイプに、タイプ名と機器情報キット (メーカーと仕様) を格納して機器の仕様を識別します。
    /// </remarks>
    [Serializable]
    [DataContract]
    public class FamilySymbolEntity
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FamilySymbolEntity()
        {
        }

        /// <summary>
        /// タイプ名と機器情報キットで初期化する
        /// </summary>
        public FamilySymbolEntity(string name, ApplianceInfoKit applianceInfoKit)
        {
            Name = name;
            ApplianceInfoKit = applianceInfoKit;
        }

        #region プロパティ

        /// <summary>
        /// ファミリタイプ名
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// 機器情報キット
        /// </summary>
        [DataMember]
        public ApplianceInfoKit ApplianceInfoKit { get; set; }

        #endregion

        #region Static Method

        /// <summary>
        /// ファミリタイプに格納された情報を取得する
        /// </summary>
        public static FamilySymbolEntity GetFamilySymbolEntity(FamilySymbol familySymbol)
        {
            FamilySymbolEntity entity = null;

            ExceptionUtilities.Try(() =>
            {
                string strKey = CustomParameterUtilities.GetEntityStringKey(familySymbol);

                if (string.IsNullOrWhiteSpace(strKey))
                {
                    return;
                }

                entity = EntityBase.DeserializeJsonString<FamilySymbolEntity>(strKey);
            });

            return entity;
        }

        #endregion
    }
}
