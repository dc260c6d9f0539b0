using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using AlriDex.Common;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// 機器とファミリの対応マスタ
    /// </summary>
    /// <remarks>
    /// シート Maker (メーカーキー, メーカーUID)、GenericFamilyFile (ファミリファイルキー, フォルダ, ファイル, 設置方式)、
    /// FamilySpecKeys (ファミリファイルキー, タイプ名に使う仕様項目)、GenericFamily (メーカーキー, カタログUID, グループキー, ファミリファイルキー)、
    /// MakerFamily (型番, 周波数, メーカーキー, ファミリ名) を読み込みます。
    /// </remarks>
    public class FamilyMapMaster
    {
        private static readonly string embeddedFamilyMapFile = ".Resources.FamilyMap.FamilyMap.dat";

        private IReadOnlyList<GenericFamilyFileMaster> genericFamilyFiles = new List<GenericFamilyFileMaster>();

        private IDictionary<string, IList<ApplianceSpecItemKeys>> familySpecKeys = new Dictionary<string, IList<ApplianceSpecItemKeys>>();

        private FamilyMapMaster()
        {
        }

        #region プロパティ

        /// <summary>メーカーUIDとメーカーキーの対応</summary>
        public IDictionary<Guid, string> MakerKeys { get; } = new Dictionary<Guid, string>();

        /// <summary>メーカー別の汎用ファミリの対応</summary>
        public GenericKeyedCollection<string, GenericFamilyMap> GenericFamilyMapCollection { get; } = new GenericKeyedCollection<string, GenericFamilyMap>();

        /// <summary>型番別のメーカーファミリの対応</summary>
        public GenericKeyedCollection<string, MakerFamilyMap> MakerFamilyMapCollection { get; } = new GenericKeyedCollection<string, MakerFamilyMap>();

        #endregion

        #region 取得

        /// <summary>
        /// ファミリファイルキーの汎用ファミリファイルを返します。
        /// </summary>
        public GenericFamilyFileMaster GetRugFamilyFileMap(string familyFileKey)
        {
            return genericFamilyFiles.FirstOrDefault(item => item.Key == familyFileKey);
        }

        /// <summary>
        /// ファミリファイルキーのタイプ名に使う仕様項目を返します。
        /// </summary>
        public IEnumerable<ApplianceSpecItemKeys> GetFamilySpecKeys(string familyFileKey)
        {
            if (familyFileKey == null || !familySpecKeys.ContainsKey(familyFileKey))
            {
                return Enumerable.Empty<ApplianceSpecItemKeys>();
            }

            return familySpecKeys[familyFileKey];
        }

        #endregion

        #region 生成

        /// <summary>
        /// 埋め込みリソースから読み込みます。
        /// </summary>
        public static FamilyMapMaster TryLoad(Assembly assembly)
        {
            var result = new FamilyMapMaster();
            var book = C1XLBookTools.LoadEmbeddedBook(assembly, embeddedFamilyMapFile);

            foreach (var row in book["Maker"])
            {
                result.MakerKeys[row[1].ToGuid()] = row[0];
            }

            result.genericFamilyFiles = GenericFamilyFileMaster.TryLoad(book["GenericFamilyFile"]);

            foreach (var group in book["FamilySpecKeys"].GroupBy(row => row[0]))
            {
                result.familySpecKeys.Add(group.Key, group.Select(row => row[1].ToEnum<ApplianceSpecItemKeys>()).ToList());
            }

            foreach (var group in book["GenericFamily"].GroupBy(row => row[0]))
            {
                var collection = GenericFamilyApplianceGroupMap.ToMasterList(group.Key, group.ToList());
                result.GenericFamilyMapCollection.Add(new GenericFamilyMap(group.Key, collection));
            }

            foreach (var group in book["MakerFamily"].GroupBy(row => row[0]))
            {
                var map = new MakerFamilyMap(group.Key);
                foreach (var row in group)
                {
                    map.ModelNumberFamilyMapCollection.Add(new ModelNumberFamilyMap(row[0], row[1].ToInt(), row[2], row[3]));
                }

                result.MakerFamilyMapCollection.Add(map);
            }

            logger.DebugFormat("FamilyMapMaster:{0} {1}", result.GenericFamilyMapCollection.Count, result.MakerFamilyMapCollection.Count);
            return result;
        }

        #endregion

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
