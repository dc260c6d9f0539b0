/*
 * Builds a lookup from FamilyParameterKeys values to family parameter maps, loaded from two
 * embedded data files in a given assembly. TryLoad first fills a private uid-to-parameter
 * collection from the parameter file's GuidParameter and NameParameter sheets. It then reads the
 * key map file and joins each row with that collection and with the supplied definitions. TryItem
 * searches by the parameter's uid rather than by the enum key, and returns a shared placeholder
 * map when nothing matches.
 */
using Autodesk.Revit.DB;
using Belnedex.Seacd.Model;
using static Belnedex.Seacd.Model.ModelConstants;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using AlriDex.Common;
using AlriDex.Revit.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// GenericFamilyFileの解析後キーをキャッシュするクラス
    /// </summary>
    public class FamilyParameterKeyCollection : GenericKeyedCollection<SefrConstants.FamilyParameterKeys, FamilyParameterMap<SefrConstants.FamilyParameterKeys>>
    {
        /// <summary>
        /// 存在しないグウィッドの場合に返す仮のパラメータ
        /// </summary>
        private static FamilyParameterMap<SefrConstants.FamilyParameterKeys> undefinedParameter;

        /// <summary>
        /// ファミリーパラメータキーの場所
        /// </summary>
        private static readonly string embeddedParameterKeyName
            = ".Resources.FamilyParameter.FamilyParameterKeyMap.dat";

        private static readonly string embeddedParameterFile
            = ".Resources.FamilyParameter.FamilyParameters.dat";

        /// <summary>
        /// Uid-keyed parameters from the two named sheets; each key map row finds its parameter
        /// here by the uid in column 1.
        /// </summary>
        private GenericKeyedCollection<Guid, IParameter> parameters = new GenericKeyedCollection<Guid, IParameter>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private FamilyParameterKeyCollection()
        {
            // The placeholder uses the enum's default value as its key, Guid.Empty for its unit
            // and definition id, a name parameter with empty names, INVALID category and group,
            // and an instance, non-editable option.
            var undefinedKey = Guid.Empty;
            var underfinedUnit = Guid.Empty;

            var definedParameter = new NameParameter(undefinedKey, string.Empty, string.Empty);
            var undefinedbulitInParameter = 
                    new ParameterDefinition(
                        Guid.Empty,
                        BuiltInCategory.INVALID,
                        BuiltInParameterGroup.INVALID
                );

            var undefinedOption = new ParameterOption(
                SefrConstants.ElementType.Instance, false
            );

            // This field is static, so each new collection replaces the placeholder shared by all
            // instances.
            FamilyParameterKeyCollection.undefinedParameter
                = new FamilyParameterMap<SefrConstants.FamilyParameterKeys>(default(SefrConstants.FamilyParameterKeys), definedParameter,
                underfinedUnit, undefinedbulitInParameter, undefinedOption);
        }

        /// <summary>
        /// 存在しない場合は仮のファミリーパラメータを返す
        /// </summary>
        public FamilyParameterMap<SefrConstants.FamilyParameterKeys> TryItem(Guid uid)
        {
            // The match is on item.Uid, the wrapped parameter's key, not on the enum Key. Both
            // lines scan linearly, and when several maps share a uid, the first in enumeration
            // order is returned.
            if (!this.Any(item => item.Uid == uid))
            {
                return undefinedParameter;
            }

            return this.FirstOrDefault(item => item.Uid == uid);
        }

        /// <summary>
        /// 読み込みを実施し、<see cref="FamilyParameterKeyCollection"/>の生成を試行する
        /// </summary>
        /// <remarks>
        /// 読み込みに失敗するとプロパティーは空となる。
        /// </remarks>
        public static FamilyParameterKeyCollection TryLoad(Assembly assembly, IEnumerable<ParameterDefinition> definitions)
        {
            //Keyの決定
            var collection = new FamilyParameterKeyCollection();

            //IDとキーの変換テーブルを生成
            collection.LoadParameters(assembly);

            // Only the first entry of the loaded book is used, and its Value supplies the rows.
            var book = C1XLBookTools.LoadEmbeddedBook(assembly, embeddedParameterKeyName).FirstOrDefault();

            // Row columns: 0 FamilyParameterKeys value, 1 parameter uid, 2 unit uid, 3 element
            // type, 4 editable flag.
            foreach (var sheet in book.Value)
            {
                var familyKey = sheet[0].ToEnum<SefrConstants.FamilyParameterKeys>();

                var paramId = sheet[1].ToGuid();

                var parameter = collection.parameters.TryItem(paramId);

                var unitUid = sheet[2].ToGuid();

                // Null when no supplied definition's Key equals the row's parameter uid.
                var definision = definitions.FirstOrDefault(x => x.Key == paramId);

                var elementType = sheet[3].ToEnum<SefrConstants.ElementType>();

                var isEditable = sheet[4].ToBool();

                var familyOption = new ParameterOption(elementType, isEditable);

                var familyMap = new FamilyParameterMap<SefrConstants.FamilyParameterKeys>(
                    familyKey, parameter, unitUid, definision, familyOption);

                collection.Add(familyMap);
            }

            return collection;
        }

        /// <summary>
        /// パラメーターの振り分けを実施する
        /// </summary>
        /// <remarks>
        /// 前株ネームパラメーター及びファミリーに設定されているパラメーター名と値を含む。
        /// ビルトインパラメーターは含まない
        /// </remarks>
        private void LoadParameters(Assembly assembly)
        {
            // The book is indexed by sheet name. GuidParameter rows hold a uid, a Revit Guid and a
            // name; NameParameter rows hold a uid, a name and a parameter name.
            var sheetData = C1XLBookTools.LoadEmbeddedBook(assembly, embeddedParameterFile);

            foreach (var sheet in sheetData["GuidParameter"])
            {
                var uid = sheet[0].ToGuid();

                var guid = sheet[1].ToGuid();

                var name = sheet[2];

                var guidParameter = new GuidParameter(uid, guid, name);

                parameters.Add(guidParameter);
            }

            foreach (var sheet in sheetData["NameParameter"])
            {
                var uid = sheet[0].ToGuid();

                var name = sheet[1];

                var parameterName = sheet[2];

                var nameParameter = new NameParameter(uid, name, parameterName);

                parameters.Add(nameParameter);
            }
        }
    }
}
