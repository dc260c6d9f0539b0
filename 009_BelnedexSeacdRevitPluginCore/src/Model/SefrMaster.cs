using AlriDex.Common;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// SeACD for Revit のマスタ (パラメータの対応とファミリの対応)
    /// </summary>
    /// <remarks>
    /// アドインの起動時に <see cref="Load"/> で本アセンブリの埋め込みリソースから読み込みます。
    /// </remarks>
    public class SefrMaster
    {
        #region 静的プロパティ

        /// <summary>読み込んだマスタ</summary>
        public static SefrMaster Current { get; private set; }

        #endregion

        #region プロパティ

        /// <summary>パラメータの対応マスタ</summary>
        public ParameterMapMaster ParameterMap { get; private set; }

        /// <summary>ファミリの対応マスタ</summary>
        public FamilyMapMaster FamilyMap { get; private set; }

        #endregion

        private SefrMaster()
        {
        }

        #region 読込

        /// <summary>
        /// マスタを読み込み、<see cref="Current"/> に設定します。
        /// </summary>
        /// <returns>読み込めた場合はtrue</returns>
        public static bool Load()
        {
            logger.Info(LogUtilities.GetStartLog());

            var assembly = Assembly.GetExecutingAssembly();
            var master = new SefrMaster();

            var result = ExceptionUtilities.Try(() =>
            {
                master.ParameterMap = ParameterMapMaster.TryLoad(assembly);
                master.FamilyMap = FamilyMapMaster.TryLoad(assembly);
            });

            Current = master;

            logger.Info(LogUtilities.GetEndLog("result:{0}", result));
            return result;
        }

        #endregion

        #region メーカーキー変換

        /// <summary>
        /// メーカーUIDをメーカーキーに変換します。
        /// </summary>
        /// <returns>メーカーキー (マスタに無い場合は空文字)</returns>
        public static string ToMakerKey(Guid makerUid)
        {
            var makers = Current?.FamilyMap?.MakerKeys;
            if (makers == null || !makers.ContainsKey(makerUid))
            {
                return string.Empty;
            }

            return makers[makerUid];
        }

        /// <summary>
        /// メーカーキーをメーカーUIDに変換します。
        /// </summary>
        /// <returns>メーカーUID (マスタに無い場合は Guid.Empty)</returns>
        public static Guid ToMakerUid(string makerKey)
        {
            var makers = Current?.FamilyMap?.MakerKeys;
            if (makers == null)
            {
                return Guid.Empty;
            }

            return makers.FirstOrDefault(pair => pair.Value == makerKey).Key;
        }

        #endregion

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
