/*
 * Family metadata kept as a JSON string on a Revit family so that an appliance family can be
 * identified later. It holds a Guid key, a name, a category code, a selection info kit and a
 * family file key. GetFamilyEntity reads the stored string through CustomParameterUtilities and
 * deserializes it, giving null when nothing is stored. GetFamilyStrKey reduces the result to the
 * selection kit's joined key, or to an empty string.
 */
using Autodesk.Revit.DB;
using Belnedex.CommonEntity;
using Belnedex.Seacd.Model;
using static Belnedex.Seacd.Model.ModelConstants;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using AlriDex.Common;
using AlriDex.Revit.Model;
using System;
using System.Runtime.Serialization;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// ファミリ情報格納用クラス」
    /// </summary> 
    /// <remarks>
    /// 任意の機器ファミリにccSEACDAppliancaInfo.datで定義されたファミリ識別情報を格納する仕組みが有りません。
    /// そのため、Revit用プロジェクトバイナリファイル内部にファミリ名称等とともに格納することで機器ファミリ識別を行います。
    /// </remarks>
    [Serializable]
    [DataContract]
    public class FamilyEntity : IEntityKey<Guid>
    {
        /// <summary>
        /// ファミリデータベース識別子。
        /// </summary>
        [DataMember]
        public Guid Key { get; set; } = Guid.NewGuid();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FamilyEntity()
        {
            // The parameterless constructor runs Initialize, as OnDeserializing does. The
            // registration constructor below does not call it.
            Initialize(new StreamingContext());
        }

        /// <summary>
        /// 初期化を実施した、ファミリ情報格納クラス
        /// </summary>
        /// <remarks>ファミリの登録作業で使用されます</remarks>
        public FamilyEntity(string name, ApplianceCategoryCodes categoryCode, SelectionInfoKit selectionInfoKit, string familyFileKey)
        {
            Name = name;

            // CategoryCode has no setter, so this constructor is the only place it is assigned.
            CategoryCode = categoryCode;

            this.SelectionInfoKit = selectionInfoKit;

            FamilyFileKey = familyFileKey;
        }

        #region Contex Sampling

        private void Initialize(StreamingContext context)
        {
        }

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            Initialize(context);
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
        }

        #endregion

        #region EntityKey<Guid> 定義

        /// <summary>
        /// ファミリ名称
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        #endregion EntityKey<Guid>  

        #region ReadOnlyプロパティ

        /// <summary>
        /// 機器設備種別
        /// </summary>
        /// <remarks>
        /// 設備別でファミリ登録の処理を分けていな為に登録されている。
        /// </remarks>
        public ApplianceCategoryCodes CategoryCode { get; }

        #endregion

        #region プロパティ

        /// <summary>
        /// 機器選定キット
        /// </summary>
        [DataMember]
        public SelectionInfoKit SelectionInfoKit { get; set; }

        /// <summary>
        /// ファミリファイルキー
        /// </summary>
        [DataMember]
        public string FamilyFileKey { get; set; }

        #endregion

        #region Static Method

        public static FamilyEntity GetFamilyEntity(Family family)
        {
            FamilyEntity entity = null;

            ExceptionUtilities.Try(() =>
            {
                // A null, empty or whitespace-only string ends the lambda early and leaves entity
                // null.
                string strKey = CustomParameterUtilities.GetEntityStringKey(family);

                if (string.IsNullOrWhiteSpace(strKey))
                {
                    return;
                }

                // The lambda runs inside ExceptionUtilities.Try and assigns the captured local,
                // which the method returns afterwards.
                entity = EntityBase.DeserializeJsonString<FamilyEntity>(strKey);
            });

            return entity;
        }

        public static string GetFamilyStrKey(Family family)
        {
            FamilyEntity entity = GetFamilyEntity(family);

            // For example, a kit with MakerKey "M", EqTypeKey "E", IssuedDate "D" and GroupKey "G"
            // yields those four values joined by the separator.
            if (entity != null)
            {
                return entity.SelectionInfoKit.GetKey();
            }

            return string.Empty;
        }

        #endregion
    }
}
