using System;
using System.IO;
using System.Reflection;
using AlriDex.Common;
using AlriDex.Revit.Model;
using log4net;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Parameter
{
    /// <summary>
    /// TelneLin for Revit のパラメータマスター(共有パラメータの対応表と測定単位)
    /// </summary>
    public class SfrParameterMaster
    {
        #region メンバ変数

        /// <summary>
        /// ロガー
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region プロパティ

        /// <summary>
        /// 読み込み済みのマスター
        /// </summary>
        public static SfrParameterMaster Current { get; private set; }

        /// <summary>
        /// 共有パラメータの対応表
        /// </summary>
        public ParameterMaster ParameterMaster { get; private set; }

        /// <summary>
        /// 測定単位のタイプコレクション
        /// </summary>
        public UnitTypeCollection UnitTypeCollection { get; private set; }

        #endregion

        #region コンストラクタ

        private SfrParameterMaster()
        {
        }

        #endregion

        #region 生成

        /// <summary>
        /// プラグインのアセンブリからマスターを読み込み、Current に設定する。
        /// </summary>
        /// <returns>読み込めた場合 true</returns>
        public static bool TryLoad()
        {
            logger.Info(LogUtility.GetStartLog());

            var master = new SfrParameterMaster();
            var result = ExceptionUtility.Try(() =>
            {
                var assembly = typeof(SfrParameterMaster).Assembly;
                master.ParameterMaster = ParameterMaster.TryLoad(assembly);
                master.UnitTypeCollection = UnitTypeCollection.Load();
            });
            if (result)
            {
                Current = master;
            }

            logger.Info(LogUtility.GetEndLog());
            return result;
        }

        #endregion
    }
}
