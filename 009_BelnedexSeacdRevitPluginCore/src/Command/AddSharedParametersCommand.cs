/*
 * Migrates the shared parameters on a Revit document's spaces from an older parameter set to the
 * current one, and registers any parameters that are missing. Execute loads both parameter sets
 * from embedded workbooks into lists whose indexes line up with two private enums. Then, inside
 * one Revit transaction, it finds which parameters to delete and saves their per-space values. The
 * saved values are keyed by space UniqueId and current GUID. It asks the user before deleting,
 * registers the missing parameters and writes the saved values back, splitting combined hourly
 * load strings into four separate parameters. The transaction commits only when registration and
 * the value writes both report success; otherwise it rolls back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using AlriDex.Revit.Unit.Model;
using AlriDex.WPF;
using log4net;

namespace Belnedex.Seacd.Revit.Plugin.Core.Command
{
    /// <summary>
    /// WPF command that runs the whole migration when executed with a Revit Document. The two
    /// parameter lists are state shared by the private helpers, so LoadParameterList must run
    /// before any of them.
    /// </summary>
    public class AddSharedParametersCommand : ICommand
    {
        #region Field

        /// <summary>
        /// Class-wide log4net logger named after this type. Execute logs its start and end, and
        /// GetAddSharedParameters logs each parameter it checks.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Old parameter definitions. After LoadParameterList, entry 0 is an empty placeholder and
        /// entry n is the workbook row matching OldSharedParameterKeys value n, so the workbook
        /// rows must stay in enum order.
        /// </summary>
        private IList<IParameter> oldSharedParameterList;
        /// <summary>
        /// Current parameter definitions, laid out the same way: a placeholder at 0, then one entry
        /// per SharedParameterKeys value in enum order.
        /// </summary>
        private IList<IParameter> sharedParameterList;
        /// <summary>
        /// Resource name suffix of the current parameter workbook, passed together with the
        /// executing assembly to C1XLBookTools.LoadEmbeddedBook.
        /// </summary>
        private static readonly string embeddedSharedParameterList = ".Resources.Parameter.SharedParameterList.dat";

        /// <summary>
        /// 旧版共有パラメータリスト
        /// </summary>
        private static readonly string embeddedOldSharedParameterList = ".Resources.Parameter.Old_SharedParameterList.dat";

        #endregion

        #region Constructor

        public AddSharedParametersCommand()
        {
            // Starts empty. LoadParameterList clears and refills both lists on each Execute, so
            // repeated runs don't accumulate entries.
            this.oldSharedParameterList = new List<IParameter>();
            this.sharedParameterList = new List<IParameter>();
        }

        #endregion

        #region Composite method

        /// <summary>
        /// パラメータのロードを行います。
        /// </summary>
        private void LoadParameterList()
        {
            // Both workbooks come from the resources of the assembly that contains this code.
            var currentAssemblier = Assembly.GetExecutingAssembly();

            // 旧共有パラメータリスト
            var oldBook = C1XLBookTools
                .LoadEmbeddedBook(currentAssemblier, embeddedOldSharedParameterList)
                .FirstOrDefault();
            IReadOnlyList<IDictionary<int, string>> oldSheet = oldBook.Value;
            this.oldSharedParameterList.Clear();
            // Placeholder at index 0 so that casting an OldSharedParameterKeys value, whose None
            // is 0, lands on the matching row; e.g. 人数 = 3 reads the third data row.
            this.oldSharedParameterList.Add(new GuidParameter(Guid.Empty, Guid.Empty, string.Empty));
            foreach (IDictionary<int, string> row in oldSheet)
            {
                // Column 0 holds the GUID and column 1 the name. The GUID is used for both
                // identifiers, and the name is what GetDeleteSharedParameters compares with the
                // document.
                Guid paraGuid = ConvertUtilities.ToGuid(row[0]);
                string paraName = row[1];
                GuidParameter guidParameter = new GuidParameter(paraGuid, paraGuid, paraName);
                this.oldSharedParameterList.Add(guidParameter);
            }

            // 新共有パラメータリスト
            var book = C1XLBookTools
                .LoadEmbeddedBook(currentAssemblier, embeddedSharedParameterList)
                .FirstOrDefault();
            IReadOnlyList<IDictionary<int, string>> sheet = book.Value;
            this.sharedParameterList.Clear();
            // Same placeholder for the current list, so that e.g. SharedParameterKeys.天井高 = 4
            // reads the fourth data row.
            this.sharedParameterList.Add(new GuidParameter(Guid.Empty, Guid.Empty, string.Empty));
            foreach (IDictionary<int, string> row in sheet)
            {
                Guid paraGuid = ConvertUtilities.ToGuid(row[0]);
                string paraName = row[1];
                GuidParameter guidParameter = new GuidParameter(paraGuid, paraGuid, paraName);
                this.sharedParameterList.Add(guidParameter);
            }
        }

        /// <summary>
        ///  Revitから削除対象のパラメータを取得します。
        /// </summary>
        private IList<IParameter> GetDeleteSharedParameters(Autodesk.Revit.DB.Document revitDocument)
        {
            // Collects two kinds of deletion targets. The first is old-list entries whose GUID
            // exists in the document under exactly the old name. The second is current-list GUIDs
            // that exist in the document under a different name.
            var deleteParameters = new List<IParameter>();
            foreach (IParameter oldParameter in this.oldSharedParameterList)
            {
                var parameter = SharedParameterElement.Lookup(revitDocument, oldParameter.Key);
                // A GUID with no element or no definition is not in the document. An element whose
                // name differs from the old-list name is left alone.
                if (parameter?.GetDefinition() is null || parameter.Name != oldParameter.Name)
                {
                    continue;
                }
                deleteParameters.Add(oldParameter);
            }
            foreach (IParameter parameter in this.sharedParameterList)
            {

                // Skips GUIDs already taken by the first loop, so a GUID shared by both lists is
                // listed once.
                if (deleteParameters.Any(param => param.Key.Equals(parameter.Key))) { continue; }

                var deleteTargetParameter = SharedParameterElement.Lookup(revitDocument, parameter.Key);
                // A matching name means the current parameter is already in place. Only a name
                // mismatch under a current GUID marks it for removal.
                if (deleteTargetParameter?.GetDefinition() is null || deleteTargetParameter.Name == parameter.Name)
                {
                    continue;
                }
                // Built from the document element rather than the list entry, so the prompt and
                // the deletion use the name actually present in the document.
                var deleteParameter = new GuidParameter(
                    deleteTargetParameter.GuidValue,
                    deleteTargetParameter.GuidValue,
                    deleteTargetParameter.Name);
                deleteParameters.Add(deleteParameter);
            }

            return deleteParameters;
        }

        /// <summary>
        /// パラメータ値を退避
        /// </summary>
        private IDictionary<string, IDictionary<Guid, object>> SaveOldSharedParameterValues(
            Autodesk.Revit.DB.Document revitDocument,
            IEnumerable<IParameter> deleteParameters)
        {
            // 共有パラメータの定義(旧)
            var oldParameterKeyMap = new Dictionary<OldSharedParameterKeys, SharedParameterKeys>()
            {
                { OldSharedParameterKeys.天井高, SharedParameterKeys.天井高 },
                { OldSharedParameterKeys.人員密度, SharedParameterKeys.人員密度  },
                { OldSharedParameterKeys.人数, SharedParameterKeys.人数 },
                { OldSharedParameterKeys.単位風量, SharedParameterKeys.単位風量 },
                { OldSharedParameterKeys.換気回数, SharedParameterKeys.換気回数 },
                { OldSharedParameterKeys.単位面積照明負荷, SharedParameterKeys.単位面積照明負荷 },
                { OldSharedParameterKeys.人体顕熱, SharedParameterKeys.人体顕熱 },
                { OldSharedParameterKeys.人体潜熱, SharedParameterKeys.人体潜熱 },
                { OldSharedParameterKeys.単位面積OA負荷, SharedParameterKeys.単位面積OA負荷 },
                { OldSharedParameterKeys.給気量, SharedParameterKeys.給気量 },
                { OldSharedParameterKeys.排気量, SharedParameterKeys.排気量 },
                { OldSharedParameterKeys.室内負荷_冷房SH, SharedParameterKeys.室内負荷_冷房SH },
                { OldSharedParameterKeys.室内負荷_冷房LH, SharedParameterKeys.室内負荷_冷房LH },
                { OldSharedParameterKeys.室内負荷_冷房TH, SharedParameterKeys.室内負荷_冷房TH },
                { OldSharedParameterKeys.室内負荷_暖房TH, SharedParameterKeys.室内負荷_暖房TH },
                { OldSharedParameterKeys.外気負荷_冷房, SharedParameterKeys.外気負荷_冷房 },
                { OldSharedParameterKeys.外気負荷_暖房, SharedParameterKeys.外気負荷_暖房 },
            };

            // 時刻別負荷参照パラメータの分割定義
            var conversionParameterKeyMaps = new Dictionary<OldSharedParameterKeys, SharedParameterKeys>()
            {
                { OldSharedParameterKeys.室内負荷_時刻別冷房SH, SharedParameterKeys.室内負荷_時刻別冷房SH },
                { OldSharedParameterKeys.室内負荷_時刻別冷房LH, SharedParameterKeys.室内負荷_時刻別冷房LH },
                { OldSharedParameterKeys.外気負荷_時刻別冷房, SharedParameterKeys.外気負荷_時刻別冷房 },
            };

            // Hourly parameters that exist only in the current set. Their values are saved only
            // when their own GUID is in the delete list, since the old set has no counterpart for
            // them.
            var loadTimeKeys = new List<SharedParameterKeys>
            {
                SharedParameterKeys.室内負荷_冷房SH_9時,
                SharedParameterKeys.室内負荷_冷房SH_12時,
                SharedParameterKeys.室内負荷_冷房SH_14時,
                SharedParameterKeys.室内負荷_冷房SH_16時,
                SharedParameterKeys.室内負荷_冷房LH_9時,
                SharedParameterKeys.室内負荷_冷房LH_12時,
                SharedParameterKeys.室内負荷_冷房LH_14時,
                SharedParameterKeys.室内負荷_冷房LH_16時,
                SharedParameterKeys.外気負荷_冷房_9時,
                SharedParameterKeys.外気負荷_冷房_12時,
                SharedParameterKeys.外気負荷_冷房_14時,
                SharedParameterKeys.外気負荷_冷房_16時,
            };

            // Maps each space's UniqueId to the values to restore, keyed by current parameter
            // GUID.
            var valueDictionary = new Dictionary<string, IDictionary<Guid, object>>();
            foreach (Space space in RevitUtilities.GetSpaces(revitDocument))
            {
                var savedParameterValues = new Dictionary<Guid, object>();
                // For each pair, the value is read through the current parameter if its GUID is
                // being deleted. Otherwise it is read through the old parameter if that one is
                // being deleted. Pairs with neither are not saved, because nothing of theirs is
                // removed.
                foreach (KeyValuePair<OldSharedParameterKeys, SharedParameterKeys> conversionKeyMap in oldParameterKeyMap)
                {
                    // Enum values are list indexes; e.g. OldSharedParameterKeys.天井高 (1) and
                    // SharedParameterKeys.天井高 (4) select old entry 1 and current entry 4.
                    var oldParameter = this.oldSharedParameterList[(int)conversionKeyMap.Key];
                    var newParameter = this.sharedParameterList[(int)conversionKeyMap.Value];
                    // 新規パラメータ、もしくは削除された値の保存
                    bool isNewSharedParameter = deleteParameters.Any(param => param.Key == newParameter.Key);
                    if (isNewSharedParameter)
                    {
                        var parameterValueModel = new ParameterValue(newParameter);
                        var value = parameterValueModel.GetValue(space);
                        // The first value saved for a GUID is kept, and later hits on the same
                        // GUID are ignored instead of throwing on Add.
                        if (!savedParameterValues.ContainsKey(newParameter.Key))
                        {
                            savedParameterValues.Add(newParameter.Key, value);
                        }
                        continue;
                    }
                    if (!deleteParameters.Any(param => param.Key == oldParameter.Key))
                    {
                        continue;
                    }
                    {
                        var parameterValueModel = new ParameterValue(oldParameter);
                        var value = parameterValueModel.GetValue(space);
                        if (!savedParameterValues.ContainsKey(newParameter.Key))
                        {
                            savedParameterValues.Add(newParameter.Key, value);
                        }
                    }
                }
                // 時刻別負荷参照の分割された負荷が直接設定されていた場合は保存
                foreach (KeyValuePair<OldSharedParameterKeys, SharedParameterKeys> conversionKeyMap in conversionParameterKeyMaps)
                {
                    // Same selection rule as above, but an old combined hourly value is
                    // reformatted before it is stored.
                    var oldParameter = this.oldSharedParameterList[(int)conversionKeyMap.Key];
                    var newParameter = this.sharedParameterList[(int)conversionKeyMap.Value];
                    // 新規パラメータ、もしくは削除された値の保存
                    bool isNewSharedParameter = deleteParameters.Any(param => param.Key == newParameter.Key);
                    if (isNewSharedParameter)
                    {
                        var parameterValueModel = new ParameterValue(newParameter);
                        var value = parameterValueModel.GetValue(space);
                        if (!savedParameterValues.ContainsKey(newParameter.Key))
                        {
                            savedParameterValues.Add(newParameter.Key, value);
                        }
                        continue;
                    }
                    if (!deleteParameters.Any(param => param.Key == oldParameter.Key)) { continue; }
                    {
                        var parameterValueModel = new ParameterValue(oldParameter);
                        var value = parameterValueModel.GetValue(space);
                        // Turns the old combined string into its values; e.g.
                        // "a:10_b:20_c:30_d:40" becomes "10;20;30;40", the ';' form that
                        // ConvertLoadTimeValue splits. A result with fewer than four values stores
                        // nothing.
                        var splitValue = this.SplitLoadTimeValue(value?.ToString());
                        if (!splitValue.Any())
                        {
                            continue;
                        }
                        var convertValue = string.Join(";", splitValue);
                        if (!savedParameterValues.ContainsKey(newParameter.Key))
                        {
                            savedParameterValues.Add(newParameter.Key, convertValue);
                        }
                    }
                }
                // 個別設定可能な時刻別負荷参照のうち、値のみを移行時に保存
                foreach (SharedParameterKeys loadTimeKey in loadTimeKeys)
                {
                    var newParameter = this.sharedParameterList[(int)loadTimeKey];
                    // 新規パラメータ、もしくは削除された値の保存
                    bool isNewSharedParameter = deleteParameters.Any(param => param.Key == newParameter.Key);
                    // These keys have no old parameter, so a value is saved only when the current
                    // GUID itself is being deleted.
                    if (!isNewSharedParameter)
                    {
                        continue;
                    }
                    {
                        var parameterValueModel = new ParameterValue(newParameter);
                        var value = parameterValueModel.GetValue(space);
                        if (!savedParameterValues.ContainsKey(newParameter.Key))
                        {
                            savedParameterValues.Add(newParameter.Key, value);
                        }
                    }
                }

                // Added even when nothing was saved, so ConvertValueToNewSharedParameter visits
                // every space.
                valueDictionary.Add(space.UniqueId, savedParameterValues);
            }

            return valueDictionary;
        }

        /// <summary> 
        /// Revitへ追加する共有パラメータを取得します。
        /// </summary>
        private IList<SharedParameter> GetAddSharedParameters(Autodesk.Revit.DB.Document revitDocument)
        {
            // Keeps the entries from GetSharedParameters that still need registering: ones whose
            // GUID is not in the document, ones present but unbound, and ones whose instance
            // binding lacks the target category.
            var addParameters = new List<SharedParameter>();
            foreach (SharedParameter parameter in this.GetSharedParameters())
            {
                logger.DebugFormat("Try add parameter: {0}", parameter.Name);
                // Looks up by GUID, not by name, so a parameter already in the document under
                // another name still counts as present.
                var otherDefinition = SharedParameterElement.Lookup(revitDocument, parameter.Uid)?.GetDefinition();
                if (otherDefinition is null)
                {
                    addParameters.Add(parameter);
                    continue;
                }
                logger.DebugFormat("Try bind parameter: {0}", parameter.Name);
                // Binding is looked up by the existing definition; null means the parameter
                // element exists but is bound to nothing.
                var binding = revitDocument.ParameterBindings[otherDefinition];
                if (binding is null)
                {
                    // Reuses the document's existing name for this GUID rather than the workbook
                    // name.
                    var addParameter = new SharedParameter(parameter.Uid, otherDefinition.Name, parameter.Category, parameter.Group);
                    addParameters.Add(addParameter);
                    continue;
                }
                var category = Category.GetCategory(revitDocument, parameter.Category);
                // A type binding, or an instance binding that already covers the category, is
                // treated as already added and is not re-registered.
                if (binding is InstanceBinding instance && !instance.Categories.Contains(category))
                {
                    var addParameter = new SharedParameter(parameter.Uid, otherDefinition.Name, parameter.Category, parameter.Group);
                    addParameters.Add(addParameter);
                }

                logger.Debug("Already added");
            }

            return addParameters;
        }

        /// <summary>
        /// 追加する共有パラメータを取得します。
        /// </summary>
        private IEnumerable<SharedParameter> GetSharedParameters()
        {
            // Builds a SharedParameter for every current-list entry except the Guid.Empty
            // placeholder.
            var sharedParameters = new List<SharedParameter>();
            foreach (var parameter in this.sharedParameterList.Where(x => x.Key != Guid.Empty))
            {
                // Category and group come from the master map entry with the same GUID, so each
                // non-placeholder GUID in the workbook needs such an entry.
                var validParameter = SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(parameter.Key);
                var sharedParameter = new SharedParameter(
                    parameter.Key, parameter.Name, validParameter.Definition.BuiltInCategory, validParameter.Definition.BuiltInParamterGroup);
                sharedParameters.Add(sharedParameter);
            }

            return sharedParameters;
        }

        /// <summary>
        /// 共有パラメータに値を登録します。
        /// </summary>
        private bool ConvertValueToNewSharedParameter(Autodesk.Revit.DB.Document revitDocument, IDictionary<string, IDictionary<Guid, object>> valueDictionary)
        {
            var spaces = RevitUtilities.GetSpaces(revitDocument);
            // The bool from ExceptionUtilities.Try becomes Execute's success flag and decides
            // between commit and rollback.
            return ExceptionUtilities.Try(() =>
            {
                foreach (var pairs in valueDictionary)
                {
                    var uniqueId = pairs.Key;
                    // Spaces are found again by the UniqueId saved before deletion, which carries
                    // the values across the delete and register steps.
                    var element = revitDocument.GetElement(uniqueId);
                    var savedParameterDictionary = pairs.Value;
                    foreach (var valuePair in savedParameterDictionary)
                    {
                        var newParameterUid = valuePair.Key;
                        // Every saved GUID was taken from a sharedParameterList entry, so this
                        // lookup finds the entry that writes the value.
                        var newParameterValueModel = new ParameterValue(this.sharedParameterList.FirstOrDefault(x => x.Key == newParameterUid));
                        var value = savedParameterDictionary[newParameterUid];
                        newParameterValueModel.SetValue(element, value);
                    }

                    // Runs after the direct writes, so split hourly values overwrite any
                    // individually saved hourly value for the same parameter.
                    this.ConvertLoadTimeValue(element, savedParameterDictionary);
                }
            });
        }

        /// <summary>
        /// 時刻別負荷参照の値を再設定する
        /// </summary>
        private void ConvertLoadTimeValue(Element element, IDictionary<Guid, object> sourceValueDictionary)
        {
            // For each of the three combined hourly strings saved for a space that has at least
            // four ';' parts, writes parts 0 to 3 to the 9時, 12時, 14時 and 16時 parameters. For
            // example, "10;20;30;40" sets the SH ones to 10, 20, 30 and 40 before unit conversion.
            // Parts beyond four are ignored; fewer than four leave those parameters as they were.
            var convertValueDictionary = new Dictionary<SharedParameterKeys, object>();

            // GUID of the current 室内負荷_時刻別冷房SH entry, passed through a string and back so it
            // compares with the saved dictionary keys.
            var sensibleLoadGuid = ConvertUtilities.ToGuid(ConvertUtilities.ConvertToString(this.sharedParameterList[(int)SharedParameterKeys.室内負荷_時刻別冷房SH].Key));
            if (sourceValueDictionary.ContainsKey(sensibleLoadGuid))
            {
                var sensibleValueKeys = ConvertUtilities.ConvertToString(sourceValueDictionary[sensibleLoadGuid]).Split(';');
                // Length > 3 means at least four parts, so indexes 0 to 3 exist.
                if (sensibleValueKeys.Length > 3)
                {
                    convertValueDictionary.Add(SharedParameterKeys.室内負荷_冷房SH_9時, sensibleValueKeys[0]);
                    convertValueDictionary.Add(SharedParameterKeys.室内負荷_冷房SH_12時, sensibleValueKeys[1]);
                    convertValueDictionary.Add(SharedParameterKeys.室内負荷_冷房SH_14時, sensibleValueKeys[2]);
                    convertValueDictionary.Add(SharedParameterKeys.室内負荷_冷房SH_16時, sensibleValueKeys[3]);
                }
            }

            // Same handling for the latent load: its four parts go to the 室内負荷_冷房LH hourly
            // parameters.
            var latentLoadGuid = ConvertUtilities.ToGuid(ConvertUtilities.ConvertToString(this.sharedParameterList[(int)SharedParameterKeys.室内負荷_時刻別冷房LH].Key));
            if (sourceValueDictionary.ContainsKey(latentLoadGuid))
            {
                var latentValueKeys = ConvertUtilities.ConvertToString(sourceValueDictionary[latentLoadGuid]).Split(';');
                if (latentValueKeys.Length > 3)
                {
                    convertValueDictionary.Add(SharedParameterKeys.室内負荷_冷房LH_9時, latentValueKeys[0]);
                    convertValueDictionary.Add(SharedParameterKeys.室内負荷_冷房LH_12時, latentValueKeys[1]);
                    convertValueDictionary.Add(SharedParameterKeys.室内負荷_冷房LH_14時, latentValueKeys[2]);
                    convertValueDictionary.Add(SharedParameterKeys.室内負荷_冷房LH_16時, latentValueKeys[3]);
                }
            }

            // Same handling for the outdoor-air load: its four parts go to the 外気負荷_冷房 hourly
            // parameters.
            var externalLoadGuid = ConvertUtilities.ToGuid(ConvertUtilities.ConvertToString(this.sharedParameterList[(int)SharedParameterKeys.外気負荷_時刻別冷房].Key));
            if (sourceValueDictionary.ContainsKey(externalLoadGuid))
            {
                var value = sourceValueDictionary[externalLoadGuid];
                var externalValueKeys = ConvertUtilities.ConvertToString(value).Split(';');
                if (externalValueKeys.Length > 3)
                {
                    convertValueDictionary.Add(SharedParameterKeys.外気負荷_冷房_9時, externalValueKeys[0]);
                    convertValueDictionary.Add(SharedParameterKeys.外気負荷_冷房_12時, externalValueKeys[1]);
                    convertValueDictionary.Add(SharedParameterKeys.外気負荷_冷房_14時, externalValueKeys[2]);
                    convertValueDictionary.Add(SharedParameterKeys.外気負荷_冷房_16時, externalValueKeys[3]);
                }
            }

            foreach (var valuePair in convertValueDictionary)
            {
                // Unlike the direct writes, these go through the master map's ParameterValue. The
                // string is first converted by ParameterUtilities.ToRevitUnit, using the unit type
                // key derived from the master entry's UnitUid.
                var newParameter = this.sharedParameterList[(int)valuePair.Key];
                var masterParameter = SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(newParameter.Key);
                var unitTypeKey = SefrUtilities.ToUnitTypeKey(masterParameter.UnitUid);
                var revitValue = ParameterUtilities.ToRevitUnit(valuePair.Value, unitTypeKey);
                masterParameter.ParameterValue.SetValue(element, revitValue);
            }
        }

        /// <summary>
        /// Splits a combined hourly string on '_' and keeps the text after the first ':' of each
        /// piece. Empty or whitespace input, or fewer than four pieces, gives an empty array; more
        /// than four are returned unchanged.
        /// </summary>
        private string[] SplitLoadTimeValue(string loadValue)
        {
            if (string.IsNullOrWhiteSpace(loadValue))
            {
                return new string[0];
            }
            // E.g. "a:1_b:2_c:3_d:4" gives ["1","2","3","4"]. A piece without ':' is kept whole,
            // because IndexOf returns -1 and Substring(0) returns the full string.
            var splitKeyAndValues = loadValue.Split('_');
            var values = splitKeyAndValues
                .Select(x => x.Substring(x.IndexOf(":") + 1))
                .ToArray();
            if (values.Length < 4)
            {
                return new string[0];
            }
            return values;
        }

        #endregion

        #region ICommand members

        /// <summary>
        /// Forwards to WPF's CommandManager.RequerySuggested, so bound controls re-query CanExecute
        /// whenever WPF suggests it; the command never raises the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // Enabled only when the command parameter is a Revit Document, which Execute then
            // casts with 'as'.
            return parameter is Autodesk.Revit.DB.Document;
        }

        /// <summary>
        /// Revitに共有パラメータ追加
        /// </summary>
        public void Execute(object parameter)
        {
            logger.Info(LogUtilities.GetStartLog());

            var revitDocument = parameter as Autodesk.Revit.DB.Document;

            //CSVパラメータデータをパースする
            this.LoadParameterList();

            // Deletions, registration and value writes all share this one transaction, so a
            // rollback undoes the whole run, including deletions the user approved.
            using (Autodesk.Revit.DB.Transaction transaction = new Transaction(
                    revitDocument,
                    StringUtilities.GetMessage(RevitMessage.共有パラメータ追加_トランザクション名)))
            {
                transaction.Start();
                var parameterFilePath = SefrMaster.Current.ParameterMap.SharedParameterFilePath;
                // Stays true when nothing needs adding, so that path commits without writing any
                // saved values. Values are saved before the delete prompt, so they are captured
                // whatever the user answers.
                var addSharedParameterResult = true;

                // パラメータ設定から削除する事が確定しているものの場合は、移行をしない
                var deleteSharedParameters = this.GetDeleteSharedParameters(revitDocument);
                // 移行前のパラメータ参照値を退避する
                var saveValueDictionary = this.SaveOldSharedParameterValues(revitDocument, deleteSharedParameters);

                // パラメータ削除
                if (deleteSharedParameters.Any())
                {
                    // Names are joined with a comma and newline for the confirmation prompt.
                    // Answering No keeps every parameter, and the run continues with registration.
                    var deleteParameterNames = string.Join($",{Environment.NewLine}", deleteSharedParameters.Select(param => param.Name));
                    if (MessageBoxUtility.MessageBox(
                            StringUtilities.GetMessage(RevitMessage.共通パラメータ追加_削除確認) + Environment.NewLine
                            + Environment.NewLine + deleteParameterNames,
                            StringUtilities.GetMessage(RevitMessage.共有パラメータ),
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Warning)
                        == MessageBoxResult.Yes)
                    {
                        // Deletes the document parameters listed earlier, inside the open
                        // transaction.
                        SharedParameterUtilities.DeleteSharedParameters(revitDocument, deleteSharedParameters);
                        MessageBoxUtility.MessageBox(
                            StringUtilities.GetMessage(RevitMessage.共通パラメータ追加_旧パラメータ_削除成功),
                            string.Empty,
                            MessageBoxButton.OK,
                            MessageBoxImage.Information);
                    }
                }

                // 追加する共有パラメータ取得
                var addSharedParameters = this.GetAddSharedParameters(revitDocument);

                // 共有パラメータ登録
                if (addSharedParameters.Any())
                {
                    // Registration uses the shared parameter file path from the master map. Only
                    // after it succeeds are the saved values written back, and the write result
                    // then replaces the success flag.
                    addSharedParameterResult = SharedParameterRegister.TryRegister(revitDocument, addSharedParameters, parameterFilePath);
                    if (addSharedParameterResult)
                    {
                        var registeredParams = string.Join($",{Environment.NewLine}", addSharedParameters.Select(param => param.Name));
                        MessageBoxUtility.MessageBox(
                            StringUtilities.GetMessage(RevitMessage.共通パラメータ追加_成功) + Environment.NewLine
                            + Environment.NewLine + registeredParams,
                            StringUtilities.GetMessage(RevitMessage.共有パラメータ),
                            MessageBoxButton.OK,
                            MessageBoxImage.Information);

                        // 共有パラメータへの値の登録
                        addSharedParameterResult = this.ConvertValueToNewSharedParameter(revitDocument, saveValueDictionary);
                    }
                }
                else
                {
                    // Nothing to register: the user is told so, and the success flag stays true.
                    MessageBoxUtility.MessageBox(
                            StringUtilities.GetMessage(RevitMessage.共通パラメータ追加_追加済),
                            string.Empty,
                            MessageBoxButton.OK,
                            MessageBoxImage.Information);
                }

                // The config value is set whatever the outcome, but written to file only on the
                // success path.
                Application.SefrAppConfig.SetValue(
                    RevitParams.CeilingHeightParameter_TXT, RevitParams.CeilingHeightParameter);

                logger.DebugFormat("parameterRegister.Register:{0} ", addSharedParameterResult);
                if (addSharedParameterResult)
                {
                    Application.SefrAppConfig.SaveFile();
                    // The config file is saved before the transaction commits.
                    transaction.Commit();
                }
                else
                {
                    MessageBoxUtility.StopMessageBox(
                            StringUtilities.GetMessage(RevitMessage.共通パラメータ_行追加中止),
                            string.Empty,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                    // Shows the error dialog first, then discards every change made in this
                    // transaction.
                    transaction.RollBack();
                }
            }

            logger.Info(LogUtilities.GetEndLog());
        }
        #endregion

        /// <summary>
        /// 旧パラメータのキー
        /// </summary>
        private enum OldSharedParameterKeys
        {
            /// <summary>
            /// None = 0 matches the Guid.Empty placeholder at list index 0, and every other value
            /// is an index into oldSharedParameterList. Reordering or inserting members shifts
            /// which workbook row is read.
            /// </summary>
            None = 0,
            天井高,     // 1
            人員密度, // 2
            人数, // 3
            単位風量, // 4
            換気回数, // 5
            単位面積照明負荷, // 6
            人体顕熱, // 7
            人体潜熱, // 8
            単位面積OA負荷, // 9
            給気量, // 10
            排気量, // 11
            室内負荷_時刻別冷房SH,  // 12
            室内負荷_冷房SH,        // 13
            室内負荷_時刻別冷房LH, // 14
            室内負荷_冷房LH,        // 15
            室内負荷_冷房TH,        // 16
            室内負荷_暖房TH,        // 17
            外気負荷_時刻別冷房,    // 18
            外気負荷_冷房,          // 19
            外気負荷_暖房,          // 20
        }

        /// <summary>
        /// 共有パラメータのキー
        /// </summary>
        private enum SharedParameterKeys
        {
            /// <summary>
            /// Same index rule for sharedParameterList. Members such as 建物用途 and the split 9時 to
            /// 16時 hourly loads have no old counterpart.
            /// </summary>
            None = 0,
            建物用途,               // 1
            建物構造, // 2
            延床面積, // 3
            天井高, // 4
            換気方式, // 5
            人員密度, // 6
            人数, // 7
            単位風量, // 8
            換気回数, // 9
            単位面積照明負荷, // 10
            人体顕熱, // 11
            人体潜熱, // 12
            単位面積OA負荷, // 13
            給気量, // 14
            排気量, // 15
            室内負荷_時刻別冷房SH, // 16
            室内負荷_冷房SH_9時, // 17
            室内負荷_冷房SH_12時, // 18
            室内負荷_冷房SH_14時, // 19
            室内負荷_冷房SH_16時, // 20
            室内負荷_冷房SH,        // 21
            室内負荷_時刻別冷房LH,  // 22
            室内負荷_冷房LH_9時,    // 23
            室内負荷_冷房LH_12時,   // 24
            室内負荷_冷房LH_14時,   // 25
            室内負荷_冷房LH_16時,   // 26
            室内負荷_冷房LH,        // 27
            室内負荷_冷房TH,        // 28
            室内負荷_暖房SH,        // 29
            室内負荷_暖房LH,        // 30
            室内負荷_暖房TH,        // 31
            外気負荷_時刻別冷房,    // 32
            外気負荷_冷房_9時,  // 33
            外気負荷_冷房_12時, // 34
            外気負荷_冷房_14時, // 35
            外気負荷_冷房_16時, // 36
            外気負荷_冷房,      // 37
            外気負荷_暖房,      // 38
            空調機器記号, // 39
            給気機器記号, // 40
            排気機器記号, // 41
        }

        /// <summary>
        /// Immutable pairing of an old parameter's GUID and name with a current parameter's GUID
        /// and name; all four are fixed by the constructor.
        /// </summary>
        private class ConversionMap
        {
            public ConversionMap(Guid oldUid, string oldName, Guid newUid, string newName)
            {
                this.OldUid = oldUid;
                this.OldName = oldName;
                this.NewUid = newUid;
                this.NewName = newName;
            }
            public Guid OldUid { get; }
            public string OldName { get; }
            public Guid NewUid { get; }
            public string NewName { get; }
        }
    }
}
