using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AlriDex.Common;
using AlriDex.Revit.Model;
using XlsxCreatorFw;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Parameter
{
    /// <summary>
    /// 共有パラメータの対応表(現行・旧版の共有パラメータとその定義)
    /// </summary>
    public class ParameterMaster
    {
        #region 定数

        /// <summary>
        /// 共有パラメータファイル(アドインフォルダからの相対パス)
        /// </summary>
        private static readonly string sharedParameterFile = Path.Combine("Resources", "Text", "BrarerexSharedParameters.txt");

        /// <summary>
        /// 共有パラメータ対応表の埋め込みリソース名
        /// シート 0:現行の共有パラメータ、1:旧版の共有パラメータ、2:パラメータ定義(カテゴリ・グループ)
        /// </summary>
        private static readonly string embeddedParameterMasterFile = ".Resources.Excel.SfrParameterMaster.xlsx";

        #endregion

        #region プロパティ

        /// <summary>
        /// 共有パラメータファイルパス
        /// </summary>
        public string SharedParameterFilePath { get; private set; }

        /// <summary>
        /// 現行の共有パラメータ(SfRConst.GuidParameterKeys の順)
        /// </summary>
        public SharedParameterMap SharedParameterMap { get; private set; }

        /// <summary>
        /// 旧版の共有パラメータ(SfRConst.OldGuidParameterKeys の順)
        /// </summary>
        public SharedParameterMap OldSharedParameterMap { get; private set; }

        /// <summary>
        /// 共有パラメータの定義(カテゴリ・パラメータグループ)
        /// </summary>
        public GenericKeyedCollection<Guid, ParameterDefinition> Definitions { get; private set; }

        #endregion

        #region コンストラクタ

        private ParameterMaster()
        {
        }

        #endregion

        #region 生成

        /// <summary>
        /// アセンブリに埋め込んだ対応表とアドインフォルダの共有パラメータファイルから生成する。
        /// </summary>
        /// <param name="assembly">プラグインのアセンブリ</param>
        /// <returns>パラメータマスター</returns>
        public static ParameterMaster TryLoad(Assembly assembly)
        {
            var result = new ParameterMaster();
            result.SharedParameterFilePath = Path.Combine(Path.GetDirectoryName(assembly.Location), sharedParameterFile);
            result.SharedParameterMap = SharedParameterMap.TryLoad(XlsxCreatorUtilities.TryLoadSheet(embeddedParameterMasterFile, assembly, 0));
            result.OldSharedParameterMap = SharedParameterMap.TryLoad(XlsxCreatorUtilities.TryLoadSheet(embeddedParameterMasterFile, assembly, 1));
            result.Definitions = SharedParameterMap.LoadParameterDinitinionTable(XlsxCreatorUtilities.TryLoadSheet(embeddedParameterMasterFile, assembly, 2));
            return result;
        }

        #endregion
    }
}
