/*
 * Builds a Guid-keyed lookup from appliance spec item keys to family parameter maps, loaded from
 * two embedded data files in a given assembly. TryLoad first reads the parameter file into a
 * private uid-to-parameter collection, choosing a Guid, built-in or name parameter for each row.
 * It then reads the key map file and joins each row with that collection and with the supplied
 * parameter definitions. TryItem by spec key returns a shared placeholder map when the key is
 * absent, so callers get an object rather than a miss.
 */
using Autodesk.Revit.DB;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using AlriDex.Common;
using AlriDex.Revit.Model;
using log4net;
using System;
using System.Linq;
using System.Reflection;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    public class ApplianceParameterKeyCollection : GenericKeyedCollection<Guid, FamilyParameterMap<Guid>>
    {
        /// <summary>
        /// 存在しないグウィッドの場合に返す仮のパラメータ
        /// </summary>
        private static FamilyParameterMap<Guid> undefinedParameter;

        /// <summary>
        /// ファミリーパラメータキーの場所
        /// </summary>
        private static readonly string embeddedParameterKeyName
            = ".Resources.FamilyParameter.ApplianceParameterKeyMap.dat";

        private static readonly string embeddedParameterFile
            = ".Resources.FamilyParameter.ApplianceParameters.dat";

        /// <summary>
        /// Uid-keyed parameters read from the parameter file; each key map row finds its parameter
        /// here by the uid in column 1.
        /// </summary>
        private GenericKeyedCollection<Guid, IParameter> parameters = new GenericKeyedCollection<Guid, IParameter>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private ApplianceParameterKeyCollection()
        {
            // The placeholder uses Guid.Empty for its key, unit and definition id, a name
            // parameter with empty names, INVALID built-in category and group, and an instance,
            // non-editable option.
            var undefinedKey   = Guid.Empty;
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

            // The placeholder is static, so each construction replaces the single instance shared
            // by every collection.
            ApplianceParameterKeyCollection.undefinedParameter
                = new FamilyParameterMap<Guid>(Guid.Empty, definedParameter,
                underfinedUnit, undefinedbulitInParameter, undefinedOption);
        }

        public FamilyParameterMap<Guid> TryItem(ApplianceSpecItemKeys specKey)
        {
            // The Guid from ToSpecItemUid is the key checked against this collection.
            var itmeKey = SefrUtilities.ToSpecItemUid(specKey);

            if (!Contains(itmeKey))
            {
                return undefinedParameter;
            }

            return TryItem(itmeKey);
        }

        /// <summary>
        /// 読み込みを実施し<see cref="ApplianceParameterKeyCollection"/>の生成を試行する。
        /// </summary>
        /// <remarks>読み込みに失敗するとプロパティは空となる。</remarks>
        public static ApplianceParameterKeyCollection TryLoad(Assembly assembly,
            System.Collections.Generic.IEnumerable<ParameterDefinition> definitions)
        {
            // Creating the instance also sets the shared placeholder that TryItem returns for
            // unknown keys.
            var collection = new ApplianceParameterKeyCollection();

            //パラメーターを読み込む
            LoadParameters(assembly, embeddedParameterFile, collection.parameters);

            // Only the first entry of the loaded book is read, and its Value supplies the rows.
            var book = C1XLBookTools
                .LoadEmbeddedBook(assembly, embeddedParameterKeyName).FirstOrDefault();

            // Row columns: 0 spec key, 1 parameter uid, 2 unit uid, 3 element type, 4 editable
            // flag.
            foreach (var sheet in book.Value)
            {
                var specKey = sheet[0].ToGuid();
                var uid = sheet[1].ToGuid();

                var unitKey = sheet[2].ToGuid();

                var parameter = collection.parameters.TryItem(uid);

                // Stays null when no supplied definition has a Key equal to the row's parameter
                // uid.
                var definision = definitions.FirstOrDefault(x => x.Key == uid);

                var elementType = sheet[3].ToEnum<SefrConstants.ElementType>();

                var isEditable = sheet[4].ToBool();

                var familyOption = new ParameterOption(elementType, isEditable);

                var familyMap = new FamilyParameterMap<Guid>(
                    specKey, parameter, unitKey, definision, familyOption);

                collection.Add(familyMap);
            }

            return collection;
        }

        /// <summary>
        /// パラメーターを読み込む
        /// </summary>
        internal static void LoadParameters(Assembly assembly, string embeddedParameterFile, GenericKeyedCollection<Guid, IParameter> parameters)
        {
            var sheetData = C1XLBookTools.LoadEmbeddedBook(assembly, embeddedParameterFile).FirstOrDefault();

            foreach (var sheet in sheetData.Value)
            {
                var uid = sheet[0].ToGuid();

                var name = sheet[1];

                var guid = sheet[2].ToGuid();
                var builtIn = sheet[3].ToEnum<BuiltInParameter>();

                IParameter parameter;

                // The order of checks sets priority: a non-empty Guid wins, then a built-in value
                // other than INVALID, and otherwise a name parameter that uses the name for both
                // arguments. For example, a row with Guid.Empty and INVALID becomes a
                // NameParameter.
                if (guid != Guid.Empty)
                {
                    parameter = new GuidParameter(uid, guid, name);
                }
                else if (builtIn != BuiltInParameter.INVALID)
                {
                    parameter = new BuiltInEnumParameter(uid, builtIn, name);
                }
                else
                {
                    parameter = new NameParameter(uid, name, name);
                }

                parameters.Add(parameter);
            }
        }
    }
}
