/*
 * Filters Revit families, family types and family instances down to those carrying the plugin's
 * stored entity data, and builds the names, info kits and parameter lookups that SeFR uses when it
 * creates or updates families. The three GetValid methods each walk a FamilyUtilities enumeration
 * and keep an element only when the matching entity lookup returns non-null. GetFamilySymbol runs
 * the factory's family generator and then its symbol generator on the same ApplianceInfo, so the
 * symbol is built from the family produced in that call. The remaining helpers keep no state and
 * share only the two parameter-group constants used to block zero writes.
 */
using Autodesk.Revit.DB;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Belnedex.Seacd.Revit.Document.Model;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Unit.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// SeFRのファミリーユーティリティクラス。
    /// </summary>
    public static class SefrFamilyUtilities
    {
        /// <summary>
        /// VWP辺長のパラメータグループ。
        /// </summary>
        private const BuiltInParameterGroup VWP辺長 = (BuiltInParameterGroup)(-5000165);

        /// <summary>
        /// VWP端部風速のパラメータグループ。
        /// </summary>
        private const BuiltInParameterGroup VWP端部風速 = (BuiltInParameterGroup)(-5000101);

        /// <summary>
        /// SeFRの制御対象のファミリを取得する。
        /// </summary>
        /// <param name="revitDocument">Revitのドキュメント。</param>
        /// <returns>取得したファミリ。</returns>
        public static IList<Family> GetValidFamilies(Autodesk.Revit.DB.Document revitDocument)
        {
            // A family with no FamilyEntity attached is skipped, so the list is empty when no
            // family carries that data.
            var validFamilies = new List<Family>();
            foreach (var family in FamilyUtilities.GetFamilies(revitDocument))
            {
                if (FamilyEntity.GetFamilyEntity(family) == null)
                    continue;

                validFamilies.Add(family);
            }

            return validFamilies;
        }

        /// <summary>
        /// SeFRのSeFRが制御対象のファミリタイプを取得する。
        /// </summary>
        /// <param name="revitDocument">Revitのドキュメント。</param>
        /// <returns>取得したファミリタイプ。</returns>
        public static IList<FamilySymbol> GetValidFamilySymbols(Autodesk.Revit.DB.Document revitDocument)
        {
            var validFamilySymbols = new List<FamilySymbol>();
            foreach (var familySymbol in FamilyUtilities.GetFamilySymbols(revitDocument))
            {
                if (FamilySymbolEntity.GetFamilySymbolEntity(familySymbol) == null)
                    continue;

                validFamilySymbols.Add(familySymbol);
            }

            return validFamilySymbols;
        }

        /// <summary>
        /// SeFRが制御対象のファミリインスタンスを取得する。
        /// </summary>
        /// <param name="revitDocument">Revitのドキュメント。</param>
        /// <returns>取得したファミリインスタンス。</returns>
        public static IList<FamilyInstance> GetValidFamilyInstances(Autodesk.Revit.DB.Document revitDocument)
        {
            var validFamilyInstances = new List<FamilyInstance>();
            foreach (var familyInstance in FamilyUtilities.GetFamilyInstances(revitDocument))
            {
                var familySymbolEntity = FamilySymbolEntity.GetFamilySymbolEntity(familyInstance.Symbol);
                var familyInstanceEntity = FamilyInstanceEntity.GetFamilyInstanceEntity(familyInstance);
                // An instance qualifies when either its type carries a FamilySymbolEntity or the
                // instance itself carries a FamilyInstanceEntity; it is excluded only when both
                // are missing.
                if ((familySymbolEntity == null) && (familyInstanceEntity == null))
                    continue;

                validFamilyInstances.Add(familyInstance);
            }

            return validFamilyInstances;
        }

        /// <summary>
        /// ファミリータイプを取得する。
        /// </summary>
        /// <param name="familyFactory">SeFRのファミリ作成クラス。</param>
        /// <param name="applianceInfo">アプライアンス情報。</param>
        /// <returns>ファミリータイプ。</returns>
        public static FamilySymbol GetFamilySymbol(FamilyFactory familyFactory, ApplianceInfo applianceInfo)
        {
            // The family is generated first because the symbol generator takes it as input,
            // together with the same ApplianceInfo.
            var family = familyFactory.GetFamilyGenerator().Execute(applianceInfo);
            return familyFactory.GetFamilySymbolGenerator().Execute(family, applianceInfo);
        }

        /// <summary>
        /// 選定情報キットを生成する。
        /// </summary>
        /// <param name="selectionInfo">選定情報。</param>
        /// <returns>選定情報キット。</returns>
        public static SelectionInfoKit GenerateSelectionInfoKit(ApplianceSelectionInfo selectionInfo)
        {
            // A null selection yields a kit of empty strings with VAcType NotApplicable instead of
            // throwing.
            if (selectionInfo == null)
                return new SelectionInfoKit(string.Empty, ModelConstants.VAcTypes.NotApplicable, string.Empty, string.Empty, string.Empty);

            return new SelectionInfoKit(SefrMaster.ToMakerKey(selectionInfo.MakerUid), selectionInfo.MakerCatalog.VAcType, selectionInfo.CatalogEqTypeKey, selectionInfo.CatalogIssuedDate, selectionInfo.Group.Key);
        }

        /// <summary>
        /// アプライアンス情報キットを生成する。
        /// </summary>
        /// <param name="meker">アプライアンスメーカー。</param>
        /// <param name="applianceSpec">アプライアンス仕様。</param>
        /// <returns>アプライアンス情報キット。</returns>
        public static ApplianceInfoKit GenerateApplianceInfoKit(ApplianceMaker meker, ApplianceSpec applianceSpec)
        {
            // If either argument is null, both keys come back as empty strings.
            if ((meker == null) || (applianceSpec == null))
                return new ApplianceInfoKit(string.Empty, string.Empty);

            return new ApplianceInfoKit(SefrMaster.ToMakerKey(meker.Uid), applianceSpec.Key);
        }

        /// <summary>
        /// ファミリタイプの名前を生成する。
        /// </summary>
        /// <param name="specItemKeys">仕様項目キーのリスト。</param>
        /// <param name="appSpec">仕様。</param>
        /// <param name="masterSpec">マスター仕様。</param>
        /// <returns>生成したファミリタイプの名前。</returns>
        public static string GenerateFamilySymbolName(IEnumerable<ApplianceSpecItemKeys> specItemKeys, ApplianceSpec appSpec, ApplianceSpec masterSpec)
        {
            var values = new List<string>();
            foreach (var key in specItemKeys)
            {
                var value = appSpec.GetStringValue(key);
                // A blank value in appSpec falls back to masterSpec; if both are blank, the key is
                // left out of the name entirely.
                if ((string.IsNullOrWhiteSpace(value)) && (masterSpec != null))
                    value = masterSpec?.GetStringValue(key);

                if (string.IsNullOrWhiteSpace(value))
                    continue;

                // For example, a PINK value "12" becomes "#12" and then gets its unit name
                // appended, while "#12" is not prefixed again; with no keys, or with every value
                // blank, the joined result is an empty string.
                if ((key == ApplianceSpecItemKeys.PINK) && (value.FirstOrDefault() != '#'))
                    value = $"#{value}";
                value = $"{value}{ApplianceSpecItemCollection.Current[key].UnitName}";

                values.Add(value);
            }

            return String.Join(SefrConstants.Separator, values);
        }

        /// <summary>
        /// 強制的に追加されているパラメータの場合はゼロ値では設定しない。
        /// </summary>
        /// <param name="parameter">パラメータ。</param>
        /// <param name="value">値。</param>
        public static bool TrySetValueToFilteredParamter(Parameter parameter, object value)
        {
            var parameterType = parameter.Definition.ToSpecTypeKey();
            // Only parameters in the two VWP groups, or with airflow, area or velocity spec types,
            // are filtered; every other parameter is written whatever its value.
            if ((parameter.Definition.ParameterGroup == VWP辺長) ||
                (parameter.Definition.ParameterGroup == VWP端部風速) ||
                (parameterType == SpecTypeKeys.HVAC_AIRFLOW) || (parameterType == SpecTypeKeys.HVAC_AREA) || (parameterType == SpecTypeKeys.HVAC_VELOCITY))
            {
                // A value such as 0.00004 rounds down to zero at four places, so nothing is
                // written and false is returned; 0.0001 passes through to TrySetValueToParameter.
                if (Math.Abs(MathUtilities.RoundDown(value.ToDecimal(), 4)) == 0)
                    return false;
            }

            return ParameterUtilities.TrySetValueToParameter(parameter, value);
        }

        /// <summary>
        /// ファミリーマネージャからファミリパラメタを取得する。
        /// </summary>
        /// <param name="familyManager">ファミリーマネージャ。</param>
        /// <param name="parameterKey">取得するパラメータのキー(パラメータ名やパラメータのID、GUID)。</param>
        /// <returns>ファミリパラメータ。</returns>
        public static FamilyParameter GetFamilyParameter(this FamilyManager familyManager, object parameterKey)
        {
            try
            {
                // ファミリタイプがKeyのパラメータを取得する場合もあるためファミリマネジャから取得する
                if (parameterKey is Guid)
                    return familyManager.get_Parameter(parameterKey.ToGuid());

                if (parameterKey is Autodesk.Revit.DB.BuiltInParameter)
                {
                    // The enum key is turned into its string form and parsed back to
                    // BuiltInParameter before the lookup.
                    var builtInParameter = ConvertUtilities.ToEnum<Autodesk.Revit.DB.BuiltInParameter>(parameterKey.ConvertToString());
                    return familyManager.get_Parameter(builtInParameter);
                }

                // Any other key, such as a parameter name, is looked up by its string form.
                return familyManager.get_Parameter(parameterKey.ConvertToString());
            }
            catch
            {
                // Any exception during conversion or lookup is swallowed and reported as null.
                return null;
            }
        }
    }
}
