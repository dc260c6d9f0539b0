/*
 * Migrates the project's shared parameters in the active Revit document and carries space values
 * across to the new parameters. Execute hands the document to addSharedParameterExecute, which
 * runs everything in one transaction. First it finds parameters to delete: old-map entries still
 * present under their recorded name, and current-map entries present under a different name. It
 * then reads the affected values from every space, deletes the parameters after the user confirms,
 * registers missing or unbound parameters from the master file, and writes the saved values back
 * by space UniqueId. Values must be read before deletion, and a false result from any step rolls
 * the whole transaction back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using AlriDex.Revit.Model;
using Autodesk.Revit.DB.Mechanical;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using System.Windows;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Parameter;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using static Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.SfRConst;
using LogUtility = AlriDex.Common.LogUtility;
namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Command
{
    /// <summary>
    /// 拡張パラメータ追加コマンド
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class AddExtendParametersCommand : Autodesk.Revit.UI.IExternalCommand, Autodesk.Revit.UI.IExternalCommandAvailability
    {
        /// <summary>
        /// ロガー
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// コマンド実行処理。
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Result is Succeeded on every path, including a null document or a rolled-back
            // transaction; failures reach the user only through message boxes.
            logger.Info(LogUtility.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            //// 共有パラメータの追加
            var revitDocument = commandData?.Application?.ActiveUIDocument?.Document;
            // Returns at once without changes when the chain above yields no document.
            addSharedParameterExecute(revitDocument);
            logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// 接続可能かどうか？
        /// </summary>
        /// <param name="applicationData"></param>
        /// <param name="selectedCategories"></param>
        /// <returns></returns>
        public bool IsCommandAvailable(Autodesk.Revit.UI.UIApplication applicationData, CategorySet selectedCategories)
        {
            // With no document open in the UI the command is disabled, so Execute normally
            // receives a document.
            if(applicationData?.ActiveUIDocument == null)
            {
                return false;
            }
            // When a document is open, availability depends only on the license check.
            return Plugin.Core.Application.IsLicensed();
        }
        /// <summary>
        /// 共有パラメータ追加。
        /// </summary>
        /// <param name="revitDocument"></param>
        private void addSharedParameterExecute(Document revitDocument)
        {
            // No document means no transaction, dialogs or log lines.
            if(revitDocument == null) return;
            logger.Info(LogUtility.GetStartLog());
            // One transaction covers deletion, registration and value conversion, so a later
            // failure also undoes an earlier deletion.
            using (var transaction = new Transaction(revitDocument, StringUtility.GetMessage(RevitMessage.共有パラメータ追加_トランザクション名)))
            {
                transaction.Start();
                // The lambda returns false on each abort path; its result alone decides between
                // commit and rollback.
                var isSuccess = ExceptionUtility.Try(() =>
                {
                    // 強制再登録する共有パラメータを取得（変更、削除候補）
                    var deleteParameters = getDeleteSharedParameters(revitDocument);
                    // 既存情報を取得（変更したパラメータはnullで取れない可能性がある）
                    var deleteParameterUids = deleteParameters.Select(prm => prm.Key).ToList();
                    // Both lists come from one enumeration of the same dictionary, so index i of
                    // the uid list matches index i of the name list. The names feed only the
                    // confirmation dialog; the uids drive value capture and deletion.
                    var deleteParameterNames = deleteParameters.Select(prm => prm.Value).ToList();
                    // 値変換対象の情報を取得
                    var valueDictionary = saveConvertParameterValues(revitDocument, deleteParameterUids);
                    // 古い共有パラメータ削除
                    if (!deleteSharedParameter(revitDocument, deleteParameterUids, deleteParameterNames))
                        return false;
                    // 共有パラメータをドキュメントに追加する
                    if (!addSharedParameter(revitDocument))
                        return false;
                    // 有効なパラメータデータが無ければ終了
                    if (valueDictionary == null || !valueDictionary.Any())
                        return true;
                    // 値の変換
                    if (convertValueToNewSharedParameter(revitDocument, valueDictionary))
                    {
                        // Reached only after every saved value was written to its new parameter.
                        return true; // トランザクション終了
                    }
                    else
                    {
                        // 致命的エラー
                        MessageBoxUtility.StopMessageBox(StringUtility.GetMessage(RevitMessage.共通パラメータ_行追加中止), StringUtility.GetMessage(RevitMessage.共有パラメータ), MessageBoxButton.OK, MessageBoxImage.Hand);
                        // Rolling back here also restores the parameters deleted earlier in this
                        // transaction.
                        return false; // 中断
                    }
                });
                // Commit happens only on full success; otherwise the document keeps its state from
                // before the command.
                if (isSuccess)
                    transaction.Commit();
                else
                    transaction.RollBack();
            }
            // The end log is written even when the transaction was rolled back.
            logger.Info(LogUtility.GetEndLog());
        }

        /// <summary>
        /// Builds dialog text as the message, a blank line, then the names joined by the separator,
        /// e.g. "msg" with ["A","B"] and ",\n" gives "msg\n\nA,\nB".
        /// </summary>
        private string getMessageAppendParameterName(string massage, string separator, IList<string> parameters)
        {
            string parameterNames = String.Join(separator, parameters);
            return massage + "\n\n" + parameterNames;
        }
        /// <summary>
        /// Same layout as the overload above, but it takes the Name of each SharedParameter.
        /// </summary>
        private string getMessageAppendParameterName(string massage, string separator, IList<SharedParameter> parameters)
        {
            string parameterNames = String.Join(separator, parameters.Select(param => param.Name));
            return massage + "\n\n" + parameterNames;
        }

        /// <summary>
        /// 古いパラメータを削除する。
        /// キャンセルされたり、異常があれば、終了する。
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <param name="deleteUids"></param>
        /// <param name="deleteNames"></param>
        /// <returns>True:次に進む, False:中断</returns>
        private bool deleteSharedParameter(Document revitDocument, IList<Guid> deleteUids, IList<string> deleteNames)
        {
            // With nothing to delete there is nothing to confirm, so processing continues.
            if (!deleteUids.Any())
                return true;
            // 削除してよいか確認する。
            var deleteMessage = getMessageAppendParameterName(StringUtility.GetMessage(RevitMessage.共通パラメータ追加_削除確認), ",\n", deleteNames);
            // The user sees every name that is about to be removed and must answer Yes to
            // continue.
            var result = MessageBoxUtility.MessageBox(deleteMessage, StringUtility.GetMessage(RevitMessage.共有パラメータ), MessageBoxButton.YesNo, MessageBoxImage.Warning);
            // Declining skips the deletion but still returns true. Registration and value
            // conversion then run against the parameters that remain.
            if (result != MessageBoxResult.Yes)
            {
                // 削除はキャンセルされたので、削除せずに次に進む
                return true;
            }
            // 古いパラメータ削除
            if (deleteOldSharedParameters(revitDocument, deleteUids))
            {
                // 旧パラメータ削除に成功しました。
                MessageBoxUtility.MessageBox(StringUtility.GetMessage(RevitMessage.共通パラメータ追加_旧パラメータ_削除成功), StringUtility.GetMessage(RevitMessage.共有パラメータ), MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                // 致命的エラー
                MessageBoxUtility.StopMessageBox(StringUtility.GetMessage(RevitMessage.共通パラメータ追加_削除中止), StringUtility.GetMessage(RevitMessage.共有パラメータ), MessageBoxButton.OK, MessageBoxImage.Hand);
                // Deletion failed, so the caller aborts and the transaction is rolled back.
                return false;
            }
            // Deletion succeeded and the success dialog has been shown.
            return true;
        }

        /// <summary>
        /// 共有パラメータをドキュメントに追加する
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <returns></returns>
        private bool addSharedParameter(Document revitDocument)
        {
            // 新しく追加される必要があるパラメータ群
            var addedParameters = getAddedSharedParameters(revitDocument);
            // パラメータの情報元ファイルパス
            var filePath = SfrParameterMaster.Current.ParameterMaster.SharedParameterFilePath;
            // 新しく追加すべき共有パラメータがある場合は、それを追加する
            if (addedParameters.Any())
            {
                // Registers the collected definitions using the shared parameter file path from
                // the master data.
                if (SharedParameterRegister.TryRegister(revitDocument, addedParameters, filePath))
                {
                    // 追加して成功した場合は、そのメッセージを表示して、終了
                    var message = getMessageAppendParameterName(StringUtility.GetMessage(RevitMessage.共通パラメータ追加_成功), ",\n", addedParameters);
                    // Lists each newly registered parameter name for the user.
                    MessageBoxUtility.MessageBox(message, StringUtility.GetMessage(RevitMessage.共有パラメータ), MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    // 致命的エラー
                    MessageBoxUtility.StopMessageBox(StringUtility.GetMessage(RevitMessage.共通パラメータ_行追加中止), StringUtility.GetMessage(RevitMessage.共有パラメータ), MessageBoxButton.OK, MessageBoxImage.Hand);
                    // Registration failure aborts the whole command and rolls back any deletion
                    // already made.
                    return false; // 中断
                }
            }
            else
            {
                // 最初から追加されている場合は、情報だけ出して終了
                MessageBoxUtility.MessageBox(StringUtility.GetMessage(RevitMessage.共通パラメータ追加_追加済), StringUtility.GetMessage(RevitMessage.共有パラメータ), MessageBoxButton.OK, MessageBoxImage.Information);
            }
            // Returns true both after a successful registration and when nothing needed adding.
            return true;
        }

        /// <summary>
        /// 強制再登録する共有パラメータを取得
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <returns></returns>
        private IList<SharedParameter> getAddedSharedParameters(Document revitDocument)
        {
            // Because deletion runs first in the same transaction, parameters deleted a moment ago
            // are no longer found below and are re-added here.
            var addedParameters = new List<SharedParameter>();

            // Only master entries that have a matching definition appear, since
            // getSharedParameters uses an inner join.
            IList<SharedParameter> sharedParameters = getSharedParameters();
            foreach (var param in sharedParameters)
            {
                // Looks up the document's shared parameter element by the master GUID.
                var current = SharedParameterElement.Lookup(revitDocument, param.Uid);
                var currentDefinition = current?.GetDefinition();
                SharedParameter targetParameter = param;
                // A GUID unknown to the document is always registered.
                if (currentDefinition == null)
                {
                    // 記録上、存在していない場合、追加を強制する。
                    addedParameters.Add(targetParameter);
                 }
                else
                {
                    // Indexing ParameterBindings by definition gives null when the parameter
                    // exists but is not bound to any category.
                    var currentBinding = revitDocument.ParameterBindings[currentDefinition];
                    if (currentBinding == null)
                    {
                        // 記録上、存在するが、結びついていないため登録を強制する。
                        if (currentDefinition.Name != param.Name)
                            targetParameter = new SharedParameter(param.Uid, currentDefinition.Name, param.Category, param.Group);
                        addedParameters.Add(targetParameter);
                    }
                }
            }
            // Empty when every master parameter is already defined and bound.
            return addedParameters;
        }

        private IList<SharedParameter> getSharedParameters()
        {
            // Keys of both sources are cast to object and compared with the default equality, so
            // boxed GUIDs match by value.
            var parameters = SfrParameterMaster.Current.ParameterMaster.SharedParameterMap.GetSharedParameters();
            var definitions = SfrParameterMaster.Current.ParameterMaster.Definitions;
            List<SharedParameter> sharedParameters = parameters.Join(definitions
                , param => (object)param.Key
                , def => (object)def.Key
                , (param, def) => new
                {
                    Uid = (Guid)param.Key,
                    Name = param.Name,
                    Category = def.BuiltInCategory,
                    Group = def.BuiltInParamterGroup
                }).Select(param => new SharedParameter(param.Uid, param.Name, param.Category, param.Group)).ToList();
            // Each entry carries the category and group to bind to, taken from the matching
            // definition.
            return sharedParameters;
        }

        /// <summary>
        /// 削除候補の共有パラメータを取得
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <returns></returns>
        private IDictionary<Guid, string> getDeleteSharedParameters(Document revitDocument)
        {
            // Keyed by GUID, so a GUID found in both maps appears once, and the second loop's name
            // wins.
            var deleteParameters = new Dictionary<Guid, string>();

            // このパラメータは削除する可能性があるもの。
            var oldSharedParameters = SfrParameterMaster.Current.ParameterMaster.OldSharedParameterMap.GetSharedParameters();
            // Old-map parameters are removed only when the document has them under the very name
            // the old map records.
            foreach (var param in oldSharedParameters)
            {
                var current = SharedParameterElement.Lookup(revitDocument, (Guid)param.Key);
                var currentDefinition = current?.GetDefinition();
                if (currentDefinition != null)
                {
                    // A same-GUID parameter under another name is left in place by this loop.
                    if(current.Name == param.Name)
                    {
                        // 記録が存在しているものを削除する
                        deleteParameters[(Guid)param.Key] = current.Name;
                    }
                }
            }
            // このパラメータは削除する可能性のあるもの。
            var sharedParameters = SfrParameterMaster.Current.ParameterMaster.SharedParameterMap.GetSharedParameters();
            // Current-map parameters are removed when the document holds the GUID under a
            // different name.
            foreach (var param in sharedParameters)
            {
                var current = SharedParameterElement.Lookup(revitDocument, (Guid)param.Key);
                var currentDefinition = current?.GetDefinition();
                if (currentDefinition != null)
                {
                    // A name match means the parameter is already current, so it is kept.
                    if (current.Name != param.Name)
                    {
                        // The document's name is stored, because that is the name the user will
                        // recognise in the dialog.
                        deleteParameters[(Guid)param.Key] = current.Name;
                    }
                }
            }
            // Empty when the document holds none of the old parameters and no renamed current
            // ones.
            return deleteParameters;
        }

        /// <summary>
        /// 値変換対象のパラメータ値を空間ごとに保存する。
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <param name="deleteParameterUids"></param>
        /// <returns></returns>
        private IDictionary<string, IDictionary<GuidParameterKeys, object>> saveConvertParameterValues(Document revitDocument, IList<Guid> deleteParameterUids)
        {
            // Outer key is the space UniqueId; the inner map goes from new parameter key to the
            // value to write.
            var valueDictionary = new Dictionary<string, IDictionary<GuidParameterKeys, object>>();
            // 古いパラメータから新しいパラメータへのKeyを紐づけ
            if (!deleteParameterUids.Any())
                return valueDictionary;
            // Single-value parameters: the value is copied unchanged from the old key to the new
            // key.
            var convertParameterDictionary = new Dictionary<OldGuidParameterKeys, GuidParameterKeys>() {
                {OldGuidParameterKeys.RoomArea,GuidParameterKeys.RoomArea },
                {OldGuidParameterKeys.RoomTemperatureCoolingDesctop,GuidParameterKeys.RoomTemperatureCoolingDesctop },
                {OldGuidParameterKeys.RoomkhumidityCoolingDesctop,GuidParameterKeys.RoomkhumidityCoolingDesctop },
                {OldGuidParameterKeys.RoomTemperatureHeatingTransfer,GuidParameterKeys.RoomTemperatureHeatingTransfer },
                {OldGuidParameterKeys.RoomTemperatureCoolingTransfer,GuidParameterKeys.RoomTemperatureCoolingTransfer },
                {OldGuidParameterKeys.RoomTemperatureHeatingDesctop,GuidParameterKeys.RoomTemperatureHeatingDesctop },
                {OldGuidParameterKeys.RoomkhumidityCoolingTransfer,GuidParameterKeys.RoomkhumidityCoolingTransfer },
                {OldGuidParameterKeys.RoomTemperatureHeatingOutside,GuidParameterKeys.RoomTemperatureHeatingOutside },
                {OldGuidParameterKeys.RoomTemperatureCoolingOutside,GuidParameterKeys.RoomTemperatureCoolingOutside },
                {OldGuidParameterKeys.RoomkhumidityCoolingOutside,GuidParameterKeys.RoomkhumidityCoolingOutside },
                {OldGuidParameterKeys.RoomTotalAirChangeCountOfDay,GuidParameterKeys.RoomTotalAirChangeCountOfDay },
                {OldGuidParameterKeys.RoomFreshAirChangeCountOfDay,GuidParameterKeys.RoomFreshAirChangeCountOfDay },
                {OldGuidParameterKeys.RoomLightRate,GuidParameterKeys.RoomLightRate },
                //荷重条件名
                { OldGuidParameterKeys.LoadCondition, GuidParameterKeys.LoadCondition },
                //単位体積重量
                { OldGuidParameterKeys.UnitVolumeWeight, GuidParameterKeys.UnitVolumeWeight },
                };
            // Compound parameters: one string holds four date parts, and these are split into
            // separate parameters.
            var deleteValueDictionary = new Dictionary<OldGuidParameterKeys, GuidParameterKeys>() {
                // 複数の値を持っているため別途処理
                //地域区分	区域（冷）冬	区域（冷）夏
                { OldGuidParameterKeys.ClimateFall, GuidParameterKeys.ClimateFall },
                { OldGuidParameterKeys.ClimateWinter, GuidParameterKeys.ClimateWinter },
                { OldGuidParameterKeys.ClimateSummer, GuidParameterKeys.ClimateSummer },
            };
            // モデルファイルの古い空間の情報を取得。
            var elements = RevitUtilities.GetSpaces(revitDocument);
            // Every space in the document is visited, whether or not it holds the parameters.
            foreach (var element in elements)
            {
                // Collects all values for this space before anything is deleted.
                var newValueDictionary = new Dictionary<GuidParameterKeys, object>();
                foreach (var convertItem in convertParameterDictionary)
                {
                    // Picks the parameter to read, or null when neither the new nor the old one is
                    // about to be deleted.
                    var parameterValue = getConvertParameterValue(deleteParameterUids, convertItem.Key, convertItem.Value);
                    if (parameterValue == null)
                    {
                        // A parameter that is not being deleted keeps its own value, so nothing
                        // needs carrying over.
                        continue;
                    }
                    else
                    {
                        // The raw value is stored as read and later written with the new
                        // parameter's SetValue.
                        newValueDictionary[convertItem.Value] = parameterValue.GetValue(element);
                    }
                }
                foreach (var convertItem in deleteValueDictionary)
                {
                    // Chooses the source parameter in the same way as for the single-value keys.
                    var resultValueAll = getConvertParameterValue(deleteParameterUids, convertItem.Key, convertItem.Value);
                    if (resultValueAll == null)
                    {
                        continue;
                    }
                    // The compound value is read as a string before it is split.
                    var resultValues = ConvertUtility.ConvertToString(resultValueAll.GetValue(element));
                    // A value in neither recognised format yields an empty array.
                    var resultValueArray = splitLoadTimeValue(resultValues);
                    // An empty or unparsable value writes none of the combined or date-part
                    // parameters.
                    if (!resultValueArray.Any())
                    {
                        continue;
                    }
                    // Adds the normalised combined string and, for the three climate keys, the
                    // four date parts.
                    setLoadTimeValue(newValueDictionary, convertItem.Value, resultValueArray);
                }
                // Each space gets an entry even when it is empty, so a document with spaces always
                // enters the conversion step.
                valueDictionary.Add(element.UniqueId, newValueDictionary);
            }
            // Empty when no parameter is being deleted or the document has no spaces.
            return valueDictionary;
        }
        /// <summary>
        /// Prefers the current-map parameter when its GUID is being deleted, i.e. a renamed one.
        /// Otherwise it uses the old-map parameter if its GUID is being deleted, and returns null
        /// when neither is.
        /// </summary>
        private IParameterValue getConvertParameterValue(IList<Guid> deleteParameterUids, OldGuidParameterKeys oldKey, GuidParameterKeys newKey)
        {
            var newParameterUid = SfrParameterMaster.Current.ParameterMaster.SharedParameterMap.TryItem((int)newKey);
            IParameterValue parameterValue = newParameterUid;
            // Compares the GUID key of the current-map entry with the deletion list.
            if (!deleteParameterUids.Any(prm => prm.Equals(parameterValue.Key)))
            {
                // Falls back to the old-map entry for the matching old key.
                var oldParameterUid = SfrParameterMaster.Current.ParameterMaster.OldSharedParameterMap.TryItem((int)oldKey);
                parameterValue = oldParameterUid;
                if (!deleteParameterUids.Any(prm => prm.Equals(parameterValue.Key)))
                {
                    // Neither GUID is scheduled for deletion, so this key needs no conversion.
                    return null;
                }
            }
            // The returned parameter is still readable, because capture runs before deletion.
            return parameterValue;
        }

        /// <summary>
        /// Accepts two formats and returns four or more parts, or none.
        /// </summary>
        private string[] splitLoadTimeValue(string loadValue)
        {
            // Blank input yields no parts, so the caller skips this key.
            if (string.IsNullOrWhiteSpace(loadValue))
            {
                // Callers treat an empty array as nothing to convert.
                return new string[] { };
            }
            // Splits on '_' and drops any "label:" prefix; with no colon IndexOf gives -1, so the
            // whole part is kept. E.g. "a:4_b:1_c:9_d:30" gives ["4","1","9","30"].
            var temp = loadValue.Split('_').Select(x => x.Substring(x.IndexOf(":") + 1)).ToArray();
            // Only exactly four '_' parts count as the first format.
            if (temp.Length == 4)
                return temp;
            // Otherwise tries ';' separated values, e.g. "4;1;9;30".
            temp = loadValue.Split(';');
            // Fewer than four parts cannot fill start month, start day, finish month and finish
            // day.
            if (temp.Length < 4)
                return new string[] { };
            // Five or more parts are returned whole, but only the first four become date parts.
            return temp;
        }
        /// <summary>
        /// Parses the value as double and converts it to a Revit internal value with the
        /// Angle_DEGREES unit key.
        /// </summary>
        private double toRevit(object value)
        {
            return ParameterUtilities.ToRevitUnitAsDouble(ConvertUtility.ToDouble(value), UnitTypeKeys.Angle_DEGREES);
        }

        /// <summary>
        /// 冷暖時間をセットする。
        /// </summary>
        /// <param name="values"></param>
        /// <param name="key"></param>
        /// <param name="loadTimeValues"></param>
        private void setLoadTimeValue(IDictionary<GuidParameterKeys, object> values, GuidParameterKeys key, string[] loadTimeValues)
        {
            // Stores the parts joined by ';' whatever the input format, so "a:4_b:1_c:9_d:30" is
            // saved as "4;1;9;30".
            var loadTimeValue = string.Join(";", loadTimeValues);
            values[key] = loadTimeValue;
            // Indices 0 to 3 are start month, start day, finish month and finish day.
            // splitLoadTimeValue guarantees at least four parts.
            if (key == GuidParameterKeys.ClimateFall)
            {
                values[GuidParameterKeys.ClimateFall_StartMonth] = toRevit(loadTimeValues[0]);
                values[GuidParameterKeys.ClimateFall_StartDay] = toRevit(loadTimeValues[1]);
                values[GuidParameterKeys.ClimateFall_FinishMonth] = toRevit(loadTimeValues[2]);
                values[GuidParameterKeys.ClimateFall_FinishDay] = toRevit(loadTimeValues[3]);

            }
            else if (key == GuidParameterKeys.ClimateWinter)
            {
                // Winter uses the same index layout as fall.
                values[GuidParameterKeys.ClimateWinter_StartMonth] = toRevit(loadTimeValues[0]);
                values[GuidParameterKeys.ClimateWinter_StartDay] = toRevit(loadTimeValues[1]);
                values[GuidParameterKeys.ClimateWinter_FinishMonth] = toRevit(loadTimeValues[2]);
                values[GuidParameterKeys.ClimateWinter_FinishDay] = toRevit(loadTimeValues[3]);
            }
            else if (key == GuidParameterKeys.ClimateSummer)
            {
                // Summer uses the same layout. For any other key only the combined string is
                // stored.
                values[GuidParameterKeys.ClimateSummer_StartMonth] = toRevit(loadTimeValues[0]);
                values[GuidParameterKeys.ClimateSummer_StartDay] = toRevit(loadTimeValues[1]);
                values[GuidParameterKeys.ClimateSummer_FinishMonth] = toRevit(loadTimeValues[2]);
                values[GuidParameterKeys.ClimateSummer_FinishDay] = toRevit(loadTimeValues[3]);
            }
        }

        /// <summary>
        /// 古い共有パラメータを削除する。
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <param name="deleteParameters"></param>
        /// <returns></returns>
        private bool deleteOldSharedParameters(Document revitDocument, IList<Guid> deleteParameters)
        {
            // Returns false when ExceptionUtility.Try reports a failure, and the caller then
            // aborts.
            var isSuccess = ExceptionUtility.Try(() =>
            {
                // The GUIDs come from getDeleteSharedParameters, which lists only those found in
                // the document with a definition.
                foreach (var uid in deleteParameters)
                {
                    // The lookup runs again because an earlier iteration's deletion happens in the
                    // same document.
                    var current = SharedParameterElement.Lookup(revitDocument, uid);
                    InternalDefinition definition = current.GetDefinition();
                    // Deletes the definition's element by id; the returned ids are not used.
                    ICollection<ElementId> ids = revitDocument.Delete(definition.Id);
                }
            }
            );
            return isSuccess;
        }

        /// <summary>
        /// 新規に追加されるパラメータへの値のコンバート処理
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <param name="valueDictionary"></param>
        private bool convertValueToNewSharedParameter(Document revitDocument, IDictionary<string, IDictionary<GuidParameterKeys, object>> valueDictionary)
        {
            // 値の代入処理
            var isSuccess = ExceptionUtility.Try(() =>
            {
                // One pass per space captured earlier.
                foreach (var elementValues in valueDictionary)
                {
                    var key = elementValues.Key;
                    // Resolves the space from its stored UniqueId, after deletion and registration
                    // have run.
                    var element = revitDocument.GetElement(key);
                    foreach (var converValue in elementValues.Value)
                    {
                        // 共有パラメータの値変換
                        var paramValue = SfrParameterMaster.Current.ParameterMaster.SharedParameterMap.TryItem((int)converValue.Key);
                        // Every value is written through the current-map entry for its key,
                        // including date-part keys such as ClimateFall_StartMonth.
                        paramValue.SetValue(element, converValue.Value);
                    }
                }
            }
            );
            // A false result makes the caller show the stop message and roll back.
            return isSuccess;
        }

    }
}
