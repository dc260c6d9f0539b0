/*
 * Writes appliance data from a Seacd project onto the parameters of a Revit element.
 * TrySetValueToParameters picks the parameter-map entries that are valid for the element and match
 * the requested editability, then runs four write passes: raw spec values, processed label values,
 * package outdoor-unit values and the plugin's own family values. Each pass builds a dictionary
 * keyed by Guid and hands it to TrySetValueToFamily, which matches the entries to their values and
 * writes one value per Revit parameter. UpdateFirstTimeOnly clears the parameters and writes the
 * non-editable entries, while UpdateEveryTime writes only the editable ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using log4net;
using AlriDex.Common;
using AlriDex.Revit.Model;
using Belnedex.CommonEntity;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Belnedex.Seacd.Revit.Document.Model;

using Autodesk.Revit;
using Autodesk.Revit.DB;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    public class GenericFamilyParameterDelegater:FamilyParameterDelegater
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public GenericFamilyParameterDelegater(Belnedex.Seacd.Model.Project seacdDocument, Autodesk.Revit.DB.Document revitDocument)
            : base(seacdDocument, revitDocument)
        { }

        /// <summary>
        /// 指定した機器に seacdDocument に含まれるパラメータ情報を書き込みます。
        /// 但し生成時の初回のみ追加するパラメータは、初回のみに書き込みます。
        /// </summary>
        /// <param name="element"></param>
        /// <param name="applianceInfo"></param>
        public override void UpdateFirstTimeOnly(Element element, ApplianceInfo applianceInfo)
        {
            // 初期化
            SefrMaster.Current.ParameterMap.ClearParameterMap.ClearParameters(element);
            // After the clear call, only map entries whose Option.IsEditable is false are written,
            // so values meant to be set once are written on this path alone.
            TrySetValueToParameters(element, applianceInfo, isEditable: false);
        }

        /// <summary>
        /// 指定した機器に seacdDocument に含まれるパラメータ情報を書き込みます。
        /// 毎回更新するパラメータは、毎回書き込みます。
        /// </summary>
        /// <param name="element"></param>
        /// <param name="applianceInfo"></param>
        public override void UpdateEveryTime(Element element, ApplianceInfo applianceInfo)
        {
            // Writes only the editable entries and clears nothing first, so each call overwrites
            // those parameters with the current values.
            TrySetValueToParameters(element, applianceInfo, isEditable: true);
        }

        /// <summary>
        /// The four Try results are combined with the non-short-circuiting &amp;, so every pass
        /// runs even if an earlier one fails, and the result is true only when all four report
        /// success.
        /// </summary>
        public bool TrySetValueToParameters(Element element, ApplianceInfo applianceInfo, bool isEditable = true)
        {
            var selectionInfo = SeacdDocument.ApplianceContainer.SelectionInfos.TryItem(applianceInfo.SelectionInfoUid);

            // The Where query is lazy, so it is enumerated again, with IsValid re-run, in each of
            // the first three passes.
            var applianceParameters = SefrMaster.Current.ParameterMap.ApplianceParameterKeyCollection
                .Where(x => x.IsValid(element) && x.Option.IsEditable == isEditable);

            // 補正前の機器仕様値を書き込み
            return ExceptionUtilities.Try(() =>
            {
                // ToDictionary throws if two spec keys map to the same Guid; the enclosing Try
                // then fails only this pass.
                var applianceParamsDictionary = GetApplianceParameterValues(applianceInfo.Spec, selectionInfo.Group).ToDictionary(item => item.Key.ToSpecItemUid(), item => item.Value);
                TrySetValueToFamily(element, applianceParameters, applianceParamsDictionary);
            })
            // 機器仕様値を書き込み
            & ExceptionUtilities.Try(() =>
            {
                var applianceParamsDictionary = GetApplianceParameterProcessedValues(applianceInfo.Spec, selectionInfo.Group).ToDictionary(item => item.Key.ToSpecItemUid(), item => item.Value);
                TrySetValueToFamily(element, applianceParameters, applianceParamsDictionary);
            })
            // パッケージ機器仕様値書込
            & ExceptionUtilities.Try(() =>
            {
                var applianceParamsDictionary = GetPackageApplianceParameterValues(applianceInfo, selectionInfo).ToDictionary(item => item.Key.ToSpecItemUid(), item => item.Value);
                TrySetValueToFamily(element, applianceParameters, applianceParamsDictionary);
            })
            // セフ独自パラメータ書込
            & ExceptionUtilities.Try(() =>
            {
                var familyParameters = SefrMaster.Current.ParameterMap.FamilyParameterKeyCollection.Where(x => x.IsValid(element) && x.Option.IsEditable == isEditable);
                // Each FamilyParameterKeys value is turned into its map entry's Uid, so it can be
                // joined with IParameterMap.Uid in TrySetValueToFamily.
                var familyParamsDictionary = GetFamilyParameters(applianceInfo, selectionInfo).ToDictionary(item => SefrMaster.Current.ParameterMap.FamilyParameterKeyCollection[item.Key].Uid, item => item.Value);
                TrySetValueToFamily(element, familyParameters, familyParamsDictionary);
            });
        }

        /// <summary>
        /// The join drops map entries that have no value in the dictionary, so a pass touches only
        /// the parameters it supplies. Several map entries can point at the same Revit parameter,
        /// so they are grouped by RevitKey and written once per group. It always returns true;
        /// exceptions pass up to the caller's Try.
        /// </summary>
        private bool TrySetValueToFamily(Element element, IEnumerable<IParameterMap> parameters, IDictionary<Guid, object> valueDictionary)
        {
            // パラメータのRevitキーでグルーピングを行い、値を設定していく。
            // （複数回同じパラメータに値を設定することになる為）

            // 各機器単位でパラメータのグルーピング
            foreach (var group in parameters.Join(valueDictionary, paramValue => paramValue.Uid, keyValue => keyValue.Key
                , (param, keyValue) => new { RevitKey = param.ParameterValue.Parameter.RevitKey, param.ParameterValue, UnitTypeKey = param.UnitUid.ToUnitTypeKey(), Value = keyValue.Value })
                .GroupBy(item => item.RevitKey))
            {
                // The first entry's unit type decides whether the whole group is written as text
                // or as a number.
                var first = group.FirstOrDefault();
                if(first.UnitTypeKey == AlriDex.Revit.Unit.Model.UnitTypeKeys.Text)
                {
                    // Null and empty values are dropped and duplicates removed before joining,
                    // e.g. "A", null, "B", "A" gives "A,B"; if nothing is left, an empty string is
                    // written.
                    var values = group.Select(param => param.Value?.ToString()).Where(str => !string.IsNullOrEmpty(str)).Distinct();
                    string data = string.Join(",", values);
                    first.ParameterValue.SetValue(element, data);
                }
                else
                {
                    // 最も大きいものを設定（設定できる数値が限られているので、足りるもので同じ名称はそもそも足りない仕様と判断して設定しないので重複無し）
                    decimal dec = decimal.MinValue;
                    foreach (var param in group.Where(item => item != null))
                    {
                        // Each value is converted to Revit's units for its own unit type before
                        // comparing, and the largest is kept, e.g. 3 and 5 write 5.
                        decimal val = AlriDex.Revit.Logic.ParameterUtilities.ToRevitUnitAsDecimal(param.Value.ToDecimal(), param.UnitTypeKey);
                        if (val > dec)
                            dec = val;
                    }
                    first.ParameterValue.SetValue(element, dec);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns an entry for every spec key that the parameter map adds for the group's category
        /// code, skipping keys that convert to None.
        /// </summary>
        public IDictionary<ApplianceSpecItemKeys, object> GetApplianceParameterValues(ApplianceSpec appSpec, ApplianceGroup appGroup)
        {
            var dictionary = new Dictionary<ApplianceSpecItemKeys, object>();
            
            // 機器の項目をそのまま全て入れる。
            foreach (var key in SefrMaster.Current.ParameterMap.GetAddParameterUids(appGroup.CategoryCode)
                .Select(uid => uid.ToSpecItemKey()).Where(key => key != ApplianceSpecItemKeys.None))
            {
                // When the spec has no value for a key, the entry is still added with null; the
                // text path later drops it.
                object value = null;
                if (appSpec.IsValueExist(key))
                {
                    value = appSpec.GetObjectValue(key);
                }

                // セフ独自パラメータ
                switch (key)
                {
                    case ApplianceSpecItemKeys.ChwpCaKw:
                        // 1分あたりに
                        value = value.ToDecimal() * 60;
                        break;
                }

                // Add throws on a duplicate key, so two Uids that convert to the same spec key
                // make this pass fail.
                dictionary.Add(key, value);
            }

            return dictionary;
        }

        /// <summary>
        /// Turns boolean spec flags into label text; only flags that are true get an entry, so a
        /// false flag leaves that parameter untouched in this pass.
        /// </summary>
        public IDictionary<ApplianceSpecItemKeys, object> GetApplianceParameterProcessedValues(ApplianceSpec appSpec, ApplianceGroup appGroup)
        {
            var dictionary = new Dictionary<ApplianceSpecItemKeys, object>();

            // 換気機器では処理が必要な項目
            if (appGroup.IsVAppliance)
            {
                if (appSpec.GetBoolValue(ApplianceSpecItemKeys.BreCk5))
                    dictionary.Add(ApplianceSpecItemKeys.BreCk5, "インバーター");

                if (appSpec.GetBoolValue(ApplianceSpecItemKeys.BreCk6))
                    dictionary.Add(ApplianceSpecItemKeys.BreCk6, "送風量制御 CO・CO2濃度");

                if (appSpec.GetBoolValue(ApplianceSpecItemKeys.BreCk7))
                    dictionary.Add(ApplianceSpecItemKeys.BreCk7, "送風量制御 温度");
            }

            // エレベーター
            if(appSpec.GetBoolValue(ApplianceSpecItemKeys.BreElevatorController))
                    dictionary.Add(ApplianceSpecItemKeys.BreElevatorController, "非常用電源");

            return dictionary;
        }

        /// <summary>パッケージ機器を型名入力できる機器に設定</summary>
        public IDictionary<ApplianceSpecItemKeys, object> GetPackageApplianceParameterValues(ApplianceInfo appInfo, ApplianceSelectionInfo selectionInfo)
        {
            // 仕様追加項目
            Dictionary<ApplianceSpecItemKeys, object> dictionary = new Dictionary<ApplianceSpecItemKeys, object>();

            // Only indoor AC appliances in a system whose outdoor unit is a package type get
            // values; every other case returns an empty dictionary, so nothing is written.
            if (!selectionInfo.Group.IsAcIndoorAppliance)
                return dictionary;
            var roomApp = SeacdDocument.GetRoomApplianceFromAppliance(appInfo.Uid);
            if (roomApp == null || roomApp.AcSystem.IsOutdoorAppliancePackageType != true)
                return dictionary;

            // 室外機の「型名」, 「品名」
            var outdoor = roomApp.AcSystem.OutdoorApplianceInfoUids.Select(uid => SeacdDocument.ApplianceContainer.AppInfos.TryItem(uid)).Where(info => info != null && !info.IsAddedAppliance).FirstOrDefault();
            var modelCode = outdoor?.Spec?.GetStringValue(ApplianceSpecItemKeys.ModelCode);
            if(!string.IsNullOrEmpty(modelCode))
            {
                // The model code is added only when it is non-empty, so an empty code does not
                // overwrite the parameter.
                dictionary.Add(ApplianceSpecItemKeys.ModelCode, modelCode);
            }

            // E,FのP制御の補正（※追加設定値がある)
            var maker = selectionInfo.MakerCatalog.Entity;
            // The maker's spec is matched on both spec key and power supply frequency.
            var appSpec = maker.ApplianceSpecs.FirstOrDefault(item => item.Key == appInfo.Spec.Key && item.PowerSupplyFrequency == appInfo.Spec.PowerSupplyFrequency);
            if (maker.AcSetCombinations.Any(item => item.SpecKey == appSpec.Key))
            {
                // When the maker has a set combination for that spec, the ChwPInKw and ChwPOutKw
                // values are taken from the maker's spec rather than from the appliance's own
                // spec.
                foreach (var key in new[] { ApplianceSpecItemKeys.ChwPInKw, ApplianceSpecItemKeys.ChwPOutKw })
                {
                    dictionary.Add(key, appSpec.GetDecimalNValue(key));
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Builds the plugin's own values keyed by FamilyParameterKeys; the caller converts the
        /// keys to map Uids.
        /// </summary>
        private IDictionary<Revit.Document.Model.SefrConstants.FamilyParameterKeys, object> GetFamilyParameters(ApplianceInfo appInfo, ApplianceSelectionInfo selectionInfo)
        {
            Dictionary<Revit.Document.Model.SefrConstants.FamilyParameterKeys, object> dictionary = new Dictionary<Revit.Document.Model.SefrConstants.FamilyParameterKeys, object>();

            // 部屋名称
            dictionary.Add(Revit.Document.Model.SefrConstants.FamilyParameterKeys.RoomName, appInfo.Number);

            // 部屋パラメータ
            if (selectionInfo.Group.IsAcOutdoorAppliance == true)
            {
                // For an outdoor unit, the system is the first one whose outdoor list contains
                // this appliance; if none is found, SystemName is set to null.
                var acSystem = SeacdDocument.AcContainer.Systems.FirstOrDefault(sys => sys.OutdoorApplianceInfoUids.Contains(appInfo.Uid));
                dictionary.Add(Revit.Document.Model.SefrConstants.FamilyParameterKeys.SystemName, acSystem?.Name);
            }
            else if (selectionInfo.Group.IsAcIndoorAppliance == true)
            {
                var roomApp = SeacdDocument.GetRoomApplianceFromAppliance(appInfo.Uid);
                // For an indoor unit, the system is found through the room appliance's
                // AcSystemUid; a missing Uid is passed as the default Guid.
                var acSystem = SeacdDocument.AcContainer.Systems.TryItem(roomApp.AcSystemUid.GetValueOrDefault());
                dictionary.Add(Revit.Document.Model.SefrConstants.FamilyParameterKeys.SystemName, acSystem?.Name);
            }

            var powerFrequnecy = appInfo.Spec.ToIntPowerFrequensy(SeacdDocument.BuildingInfo.PowerSupplyFrequency);
            dictionary.Add(Revit.Document.Model.SefrConstants.FamilyParameterKeys.PowerSupplyFrequency, powerFrequnecy);


            // 機器パラメータ（VAppliance）
            if (selectionInfo.Group.IsVAppliance == true)
            {
                var roomApp = SeacdDocument.GetRoomApplianceFromAppliance(appInfo.Uid);
                var vroom = SeacdDocument.VContainer.Rooms.TryItem(roomApp.Uid);
                // Both ventilation volumes come from the ventilation room that shares the room
                // appliance's Uid.
                dictionary.Add(Revit.Document.Model.SefrConstants.FamilyParameterKeys.NeedVentVol, value: vroom.NecessaryVentilationVolume);
                dictionary.Add(Revit.Document.Model.SefrConstants.FamilyParameterKeys.DesignVentVol, value: vroom.DesigningVentilationVolume);
            }

            // 給気かどうか
            if (selectionInfo.Group.IsVAppliance == true)
            {
                var roomAppInfo = SeacdDocument.ApplianceContainer.RoomApps.SelectMany(roomInfo => roomInfo.Infos).FirstOrDefault(info => info.ApplianceInfoUid == appInfo.Uid);
                var vsystem = SeacdDocument.VContainer.Systems.TryItem(roomAppInfo.VSystemUid.GetValueOrDefault());
                // Stored as 1 or 0 so it is written through the numeric path; it is 0 when no
                // system is found or the system is not a supply system.
                int isSupply = vsystem?.IsSupply == true ? 1 : 0;
                dictionary.Add(Revit.Document.Model.SefrConstants.FamilyParameterKeys.IsSupply, value: isSupply);
            }
            return dictionary;
        }
    }
}
