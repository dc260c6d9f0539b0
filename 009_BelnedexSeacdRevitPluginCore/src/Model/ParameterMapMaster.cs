/*
 * Loads parameter mapping data from workbooks embedded in a given assembly and exposes it as typed
 * collections. TryLoad is the only way to get an instance; it runs LoadParameters, which fixes the
 * shared parameter file path beside the assembly, builds Guid-keyed ParameterDefinition entries,
 * hands them to the three parameter key collection loaders, loads unit types and clear-parameter
 * data, and groups the extra parameter Guids by appliance category. Callers then read the
 * properties and query GetAddParameterUids.
 */
using AlriDex.Common;
using AlriDex.Revit.Model;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Belnedex.Seacd.Model;
using static Belnedex.Seacd.Model.ModelConstants;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// カテゴリ別 パラメータリストの基
    /// </summary>
    public class ParameterMapMaster
    {
        #region プロパティ

        /// <summary>共用パラメータファイルパスを取得します。</summary>
        /// <value>The shared parameter file path.</value>
        public string SharedParameterFilePath { get; private set; }

        /// <summary>追加パラメータGUIDリストを取得。</summary>
        /// <value>The add parameter ui ds.</value>
        public IEnumerable<Guid> GetAddParameterUids(ApplianceCategoryCodes categoryCode)
        {
            // Unknown categories yield a new empty list rather than null, so callers can enumerate
            // the result directly.
            if (parameterByCategoryDictionary.ContainsKey(categoryCode))
            {
                return parameterByCategoryDictionary[categoryCode];
            }
            else
            {
                return new List<Guid>();
            }
        }

        /// <summary>家具パラメータキーリストを取得・設定します。</summary>
        /// <value>The parameter key list.</value>
        public ParameterKeyCollection ParameterKeyCollection { get; private set; }

        /// <summary>FamilyInistanceパラメータキーリストを取得・設定します。</summary>
        /// <value>The parameter family list.</value>
        public FamilyParameterKeyCollection FamilyParameterKeyCollection { get; private set; }

        /// <summary>/機器カスタムパラメータを取得・設定します。</summary>
        /// <value>The appliance parameter key collection.</value>
        public ApplianceParameterKeyCollection ApplianceParameterKeyCollection { get; private set; }

        /// <summary>パラメータクリアパラメータGUIDリストを取得・設定する。</summary>
        /// <value>The clear parameter uid d lis.</value>
        public ClearParameterMap ClearParameterMap { get; private set; }

        /// <summary>測定単位のタイプコレクションを取得・設定します。</summary>
        /// <value>The unit type collection.</value>
        public UnitTypeCollection UnitTypeCollection { get; private set; }

        #endregion プロパティ

        #region コンストラクタ

        private ParameterMapMaster()
        {
        }

        #endregion コンストラクタ

        /// <summary>
        /// Relative to the folder holding the assembly; LoadParameters combines it with that
        /// folder.
        /// </summary>
        private static readonly string sharedParameterFile = Path.Combine("Resources", "Text", "BelnedexSharedParameters.txt");

        #region 生成

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="assembly"></param>
        /// <returns></returns>
        public static ParameterMapMaster TryLoad(Assembly assembly)
        {
            var result = new ParameterMapMaster();
            result.LoadParameters(assembly);
            return result;
        }

        /// <summary>
        /// パラメータマッピング情報の読込。
        /// </summary>
        /// <param name="assembly">アセンブリ</param>
        private void LoadParameters(Assembly assembly)
        {
            // 共用パラメータファイルパス
            var path = Path.Combine(Path.GetDirectoryName(assembly.Location), sharedParameterFile);
            // Only the path is stored; whether the file exists is not checked here.
            SharedParameterFilePath = path;

            ///パラメータマスターファイルの作成
            GenericKeyedCollection<Guid, ParameterDefinition> definitions = new GenericKeyedCollection<Guid, ParameterDefinition>();
            var items = C1XLBookTools.LoadEmbeddedBook(assembly, embeddedParameterDifinitionFile);
            // Only the first entry returned by LoadEmbeddedBook is read; any later sheets are
            // ignored.
            var table = items.FirstOrDefault().Value;
            foreach (var dictionary in table)
            {
                // Entry 0 is the parameter Guid, entry 1 a BuiltInCategory name and entry 2 a
                // BuiltInParameterGroup name, each converted with ToGuid or ToEnum.
                var key = dictionary[0].ToGuid();
                var category = dictionary[1].ToEnum<BuiltInCategory>();
                var builtInParameterGroup = dictionary[2].ToEnum<BuiltInParameterGroup>();
                var paraMeter = new ParameterDefinition(key, category, builtInParameterGroup);
                definitions.Add(paraMeter);
            }

            //家具用パラメータリストの作成
            this.ParameterKeyCollection = ParameterKeyCollection.TryLoad(assembly, definitions);
            this.UnitTypeCollection = UnitTypeCollection.TryLoad(assembly);
            // Like ParameterKeyCollection above, this and ApplianceParameterKeyCollection are
            // built from the finished definitions, so those must be complete first;
            // UnitTypeCollection is loaded independently.
            this.FamilyParameterKeyCollection = FamilyParameterKeyCollection.TryLoad(assembly, definitions);
            this.ApplianceParameterKeyCollection = ApplianceParameterKeyCollection.TryLoad(assembly, definitions);

            //家具の追加パラメータリストの作成
            items = C1XLBookTools.LoadEmbeddedBook(assembly, embeddedAddParameterListFile);
            table = items.FirstOrDefault().Value;
            // Rows are grouped by entry 0, the category text, and entry 1 of each row holds a
            // parameter Guid; rows for one category need not be adjacent.
            var groups = table.GroupBy(x => x[0]);
            foreach (var group in groups)
            {
                var type = group.Key.ToEnum<ApplianceCategoryCodes>();
                // values is a deferred query: ToGuid runs each time the sequence returned by
                // GetAddParameterUids is enumerated, so a malformed Guid surfaces there rather
                // than during loading.
                var values = group.Select(x =>
                    x[1].ToGuid());
                // Add throws if two distinct category texts convert to the same enum value.
                parameterByCategoryDictionary.Add(type, values);
            }

            ClearParameterMap = ClearParameterMap.TryLoad(assembly);
        }

        private static readonly string embeddedParameterDifinitionFile = ".Resources.Parameter.SharedParameterDefinition.dat";
        private static readonly string embeddedAddParameterListFile = ".Resources.FamilyParameter.AddParameters.dat";
        #endregion

        /// <summary>
        /// カテゴリによる追加パラメータ
        /// </summary>
        private IDictionary<ApplianceCategoryCodes, IEnumerable<Guid>> parameterByCategoryDictionary = new Dictionary<ApplianceCategoryCodes, IEnumerable<Guid>>();
    }
}
