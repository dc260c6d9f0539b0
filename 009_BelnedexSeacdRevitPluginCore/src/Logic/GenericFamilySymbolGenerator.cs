/*
 * Finds, creates and updates Revit family types (FamilySymbol) that stand for appliances of a
 * Seacd project. GetElement looks for an existing type whose editable type parameters equal the
 * appliance's spec values, which GetApplianceParameterValues gathers from three delegater sources.
 * Generate duplicates a family's default type under a unique name built from the family's spec
 * keys, and deletes that default type once the copy exists. UpdateFirstTimeOnly stores an
 * appliance entity on a type and UpdateEveryTime activates and syncs one, and both then hand
 * parameter writing to the shared GenericFamilyParameterDelegater.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Unit.Model;
using System.Linq;
using Belnedex.Seacd.Revit.Document.Model;
using System;
using log4net;
using System.Reflection;
using AlriDex.Common;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{

    public class GenericFamilySymbolGenerator : FamilySymbolGenerator
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Supplies the appliance's expected parameter values and performs the parameter writes;
        /// the same instance serves GetElement, both update methods and
        /// GetApplianceParameterValues.
        /// </summary>
        private GenericFamilyParameterDelegater parameterDelegater;

        public GenericFamilySymbolGenerator(Belnedex.Seacd.Model.Project seacdDocument, Autodesk.Revit.DB.Document revitDocument, FamilyGenerator familyGenerator, GenericFamilyParameterDelegater parameterDelegater) : base(seacdDocument, revitDocument, familyGenerator)
        {
            this.parameterDelegater = parameterDelegater;
        }


        /// <summary>
        /// Returns the first type of the family that matches the appliance, or null when none does.
        /// Parameter keys sharing a RevitKey form one group, and a group passes if any of its keys
        /// that has an appliance value equals the type's value. A group with no appliance values is
        /// not checked, so when no group has one, the family's first type matches.
        /// </summary>
        public override FamilySymbol GetElement(Family family, ApplianceInfo applianceInfo)
        {
            var symbols = family.GetFamilySymbolIds().Select(id => this.RevitDocument.GetElement(id) as FamilySymbol).Where(symbol => symbol != null);
            IDictionary<ApplianceSpecItemKeys, object> applianceParameterValues = GetApplianceParameterValues(applianceInfo);

            // Only editable type parameters are compared; grouping by RevitKey lets several Seacd
            // keys map to one Revit parameter.
            var masters = SefrMaster.Current.ParameterMap.ApplianceParameterKeyCollection.Where(x => x.Option.IsEditable && x.Option.ElementType == SefrConstants.ElementType.TYPE_PARAM).GroupBy(x => x.RevitKey);

            // 選択した機器のSPEC値と完全一致するタイプを探す
            FamilySymbol matchedSymbol = null;
            foreach (var s in symbols)
            {
                var isMatch = true;
                foreach (var master in masters)
                {
                    // Despite its name, this becomes true once any key of the group has an
                    // appliance value, meaning the group must then pass.
                    var masterValueInvalid = false;
                    bool pass = false;
                    foreach (var item in master)
                    {
                        pass = false;
                        var key = item.Key.ToSpecItemKey();
                        if (applianceParameterValues.ContainsKey(key))
                        {
                            masterValueInvalid = true;
                            var revitValue = item.ParameterValue.GetValue(s);
                            var unitKey = item.UnitUid.ToUnitTypeKey();
                            // The Revit value is converted with the key's unit type into project
                            // units before it is compared.
                            var projectValue = ParameterUtilities.ToProjectUnit(revitValue, unitKey);
                            var seacdValue = applianceParameterValues[key];

                            // 文字型なら厳密比較
                            if (unitKey == UnitTypeKeys.None)
                            {
                                var projectStr = ConvertUtilities.ConvertToString(projectValue);
                                var seacdStr = ConvertUtilities.ConvertToString(seacdValue);

                                // A string mismatch moves on to the next key of the same group
                                // rather than failing the group.
                                if (projectStr != seacdStr) continue;
                                pass = true;
                                break;
                            }

                            // Numbers are compared after rounding both sides to 2 decimal places,
                            // so 1.231 and 1.229 both become 1.23 and count as equal.
                            var p = ConvertUtilities.ToDecimal(projectValue);
                            p = MathUtilities.Round(p, 2);
                            var s1 = ConvertUtilities.ToDecimal(seacdValue);
                            s1 = MathUtilities.Round(s1, 2);

                            if (p == s1)
                            {
                                pass = true;
                                break;
                            }
                        }
                    }

                    // The type fails as soon as one constrained group has no passing key; the
                    // remaining groups are then skipped.
                    if(masterValueInvalid && !pass)
                    {
                        isMatch = false;
                        break;
                    }
                }

                if (isMatch)
                {
                    matchedSymbol = s;
                    break;
                }
            }

            return matchedSymbol;
        }

        /// <summary>
        /// Creates a new type by duplicating the family's default type, or its first type when no
        /// default exists, and returns it; returns null when duplication does not succeed.
        /// </summary>
        public override FamilySymbol Generate(Family family, ApplianceInfo applianceInfo)
        {
            // ファミリタイプオブジェクトリストの作成
            var symbols = family.GetFamilySymbolIds().Select(id => this.RevitDocument.GetElement(id) as FamilySymbol).Where(symbol => symbol != null);

            FamilySymbol newSymbol = null;

            // 既定のファミリタイプパラメータの取得
            var defSymbol = symbols.FirstOrDefault(symbol => symbol.Name == SefrConstants.DefaltFamilyType);
            ElementId oldSymbolId = null;
            // Only a type found by the default name is scheduled for deletion; the fallback first
            // type is kept.
            if (defSymbol != null)
            {
                oldSymbolId = defSymbol.Id;
            }
            else
            {
                defSymbol = symbols.FirstOrDefault();
            }

            // 既存のファミリ名リストの作成
            List<string> typeNameCollection = symbols.Select(x => x.Name).ToList();

            // 出力対象ファミリタイプ名作成
            var selectionInfo = SeacdDocument.ApplianceContainer.SelectionInfos.TryItem(applianceInfo.SelectionInfoUid);
            var newTypeName = GetFamilyTypeName(applianceInfo, selectionInfo, typeNameCollection);

            logger.Info(LogUtilities.GetStartLog(@"Expected duplicated Type: {0}", newTypeName));
            // Deletion happens only after the duplicate exists, since the default type is the
            // source being copied.
            if (FamilyUtilities.TryDuplicateFamilyTypes(newTypeName, defSymbol, out newSymbol))
            {
                if (oldSymbolId != null)
                {
                    this.RevitDocument.Delete(oldSymbolId);
                }
                logger.Info(LogUtilities.GetEndLog(@"Type duplicated: {0}", newSymbol.Name));
            }
            else
            {
                logger.Info(LogUtilities.GetEndLog(@"Type exists already: {0}", newTypeName));
                // Returning null tells the caller no type was created; the log message treats this
                // as the name already being taken.
                return null;
            }

            return newSymbol;
        }

        public override void UpdateFirstTimeOnly(FamilySymbol familySymbol, ApplianceInfo applianceInfo)
        {
            // The kit combines the maker of the appliance's selection info with its spec, and is
            // stored on the type together with the type's current name.
            ApplianceInfoKit applianceInfoKit = SefrFamilyUtilities.GenerateApplianceInfoKit(
                this.SeacdDocument.ApplianceContainer.SelectionInfos.TryItem(applianceInfo.SelectionInfoUid).Maker,
                applianceInfo.Spec);
            FamilySymbolEntity familySymbolEntity = new FamilySymbolEntity(familySymbol.Name, applianceInfoKit);
            familySymbol.SetEntity(familySymbolEntity);

            this.parameterDelegater.UpdateFirstTimeOnly(familySymbol, applianceInfo);
        }

        public override void UpdateEveryTime(FamilySymbol familySymbol, ApplianceInfo applianceInfo)
        {
            // A null type, which Generate returns on failure, is ignored here.
            if (familySymbol == null)
            {
                return;
            }

            // ファミリシンボルをアクティベートする
            familySymbol.Activate();

            familySymbol.SyncId(applianceInfo);

            this.parameterDelegater.UpdateEveryTime(familySymbol, applianceInfo);
        }

        /// <summary>
        /// Builds a type name not yet in typeNameCollection by appending a numbered suffix when
        /// needed.
        /// </summary>
        private string GetFamilyTypeName(ApplianceInfo appInfo, ApplianceSelectionInfo selectionInfo, ICollection<string> typeNameCollection)
        {
            var master = selectionInfo.MakerCatalog?.Entity;
            // The master spec must match both the spec key and the power supply frequency; it is
            // null when the selection has no maker catalog or no entry matches.
            var familyMasterSpec = master?.ApplianceSpecs.FirstOrDefault(item => item.Key == appInfo.Spec.Key && item.PowerSupplyFrequency == appInfo.Spec.PowerSupplyFrequency);

            // 新規ファミリタイプネームの作成
            var originalName = GetFamilyOriginalTypeName(this.FamilyGenerator.GetElement(appInfo).GetFamilyEntity().FamilyFileKey, appInfo.Spec, familyMasterSpec);

            var tmpName = "";
            var count = 0;
            // Example: with "A" and "A 【追加 1】" already present, the loop tries "A", then "A 【追加
            // 1】", and returns "A 【追加 2】".
            while (typeNameCollection.Contains(originalName + tmpName))
            {
                count++;
                tmpName = $@" 【追加 {count}】";
            }


            return originalName + tmpName;
        }

        /// <summary>
        /// The name is built from the family's own spec keys followed by the three connection keys,
        /// so the connection details always take part in the name.
        /// </summary>
        private static string GetFamilyOriginalTypeName(string familyFileKey, ApplianceSpec appSpec, ApplianceSpec masterSpec)
        {
            ApplianceSpecItemKeys[] traditionalals = { ApplianceSpecItemKeys.ConnectionType, ApplianceSpecItemKeys.ConnectionAir2, ApplianceSpecItemKeys.ConnectionAirS2 };

            return SefrFamilyUtilities.GenerateFamilySymbolName(
                SefrMaster.Current.FamilyMap.GetFamilySpecKeys(familyFileKey).Concat(traditionalals),
                appSpec,
                masterSpec);
        }

        /// <summary>
        /// Merges three sources in a fixed order: raw spec values, processed values, then package
        /// values. A later source overwrites an earlier one for the same key, so package values win
        /// over processed ones and processed ones over raw ones.
        /// </summary>
        public IDictionary<ApplianceSpecItemKeys, object> GetApplianceParameterValues(ApplianceInfo appInfo)
        {
            var selectionInfo = SeacdDocument.ApplianceContainer.SelectionInfos.TryItem(appInfo.SelectionInfoUid);

            var ret = new Dictionary<ApplianceSpecItemKeys, object>();

            foreach(var kv in parameterDelegater.GetApplianceParameterValues(appInfo.Spec, selectionInfo.Group))
            {
                if(ret.ContainsKey(kv.Key))
                {
                    ret[kv.Key] = kv.Value;
                }
                else
                {
                    ret.Add(kv.Key, kv.Value);
                }
            }

            foreach (var kv in parameterDelegater.GetApplianceParameterProcessedValues(appInfo.Spec, selectionInfo.Group))
            {
                if (ret.ContainsKey(kv.Key))
                {
                    ret[kv.Key] = kv.Value;
                }
                else
                {
                    ret.Add(kv.Key, kv.Value);
                }
            }

            foreach (var kv in parameterDelegater.GetPackageApplianceParameterValues(appInfo, selectionInfo))
            {
                if (ret.ContainsKey(kv.Key))
                {
                    ret[kv.Key] = kv.Value;
                }
                else
                {
                    ret.Add(kv.Key, kv.Value);
                }
            }

            return ret;
        }
    }
}
