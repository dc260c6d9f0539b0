using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using AlriDex.Common;
using AlriDex.SurfaceModel;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.Convert;
using Belnedex.Brarerex.AcLoad6.Model;
using log4net;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard
{
    /// <summary>
    /// Revitのドキュメント(プロジェクト情報の拡張ストレージ)に保存する BRAREREX 連携データ
    /// </summary>
    [DataContract]
    public class BrarerexExSchemaStrage
    {
        #region メンバ変数

        /// <summary>
        /// ロガー
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region データプロパティ

        /// <summary>
        /// BRAREREX のドキュメント
        /// </summary>
        [DataMember]
        public AlmDocument AlmDocument { get; set; }

        /// <summary>
        /// ウィザードで入力された解析オプション情報
        /// </summary>
        [DataMember]
        public AnalyzeArgs AnalyzeArgs { get; set; } = new AnalyzeArgs();

        /// <summary>
        /// 室の初期値(室内条件・計算条件)
        /// </summary>
        [DataMember]
        public RoomDefault RoomDefault { get; set; } = new RoomDefault();

        /// <summary>
        /// BRAREREX のドキュメントの元になったサーフェスモデル
        /// </summary>
        [DataMember]
        public Document SurfaceModelDocument { get; set; }

        /// <summary>
        /// ウィザードのモデル解析で作成したサーフェスモデル
        /// </summary>
        [DataMember]
        public Document NewSurfaceModelDocument { get; set; }

        /// <summary>
        /// 窓ガラス・構造体の設定
        /// </summary>
        [DataMember]
        public List<StructureDetailItem> StructureDetailItems { get; set; } = new List<StructureDetailItem>();

        /// <summary>
        /// 更新室の反映指定
        /// </summary>
        [DataMember]
        public List<SpaceUpdateItem> SpaceUpdateItemList { get; set; } = new List<SpaceUpdateItem>();

        #endregion

        #region メソッド

        /// <summary>
        /// サーフェスモデルから BRAREREX のドキュメントを作成(新規)または更新する。
        /// </summary>
        /// <param name="isNewDocument">true:新規作成、false:前回のドキュメントを更新室の指定に従って更新</param>
        public void SetAlmDocument(bool isNewDocument)
        {
            logger.Info(LogUtility.GetStartLog("isNewDocument:{0}", isNewDocument));

            var surfaceModel = NewSurfaceModelDocument ?? SurfaceModelDocument;
            var almDocument = AlmDocument;
            var converter = new Converter(this);
            if (isNewDocument || almDocument == null)
            {
                converter.CreateBrarerexDocument(ref almDocument, surfaceModel, this);
                ToBrarerexDataLogic.ToBrarerexData(ref almDocument);
            }
            else
            {
                Converter.UpdateBrarerexDocument(ref almDocument, surfaceModel, this);
            }

            AlmDocument = almDocument;
            SurfaceModelDocument = surfaceModel;

            logger.Info(LogUtility.GetEndLog("isNewDocument:{0}", isNewDocument));
        }

        /// <summary>
        /// BRAREREX の構造体に紐付いていない構造体の名前を解析オプション情報に記録する。
        /// </summary>
        public void UpdateNotLinkingStructureNames()
        {
            AnalyzeArgs.NotLinkingStructureNames = (StructureDetailItems ?? new List<StructureDetailItem>())
                .Where(item => string.IsNullOrEmpty(item.LinkingId))
                .Select(item => item.Name)
                .Distinct()
                .ToList();
        }

        #endregion
    }
}
