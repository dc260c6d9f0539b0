/*
 * Coordinates relation items that keep data consistent across places: each RelationManager
 * registers itself in a static table by id, holds its items in insertion order, and runs one of
 * three passes over them (push to destination, pull from source, or sync) against a target object.
 * Each item runs inside ExceptionUtilities.Try, its result is recorded per item, and a false
 * result stops the pass unless the caller asks to continue. RelationBase supplies the empty hooks
 * that items override.
 */
using System;
using System.Collections.Generic;
using AlriDex.Common.Logging;
using AlriDex.Common.Logging.Microsoft.Extensions.Logging;

namespace AlriDex.Common
{
    public enum RelationMode
    {
        OneWay,//片方向
        OneTime,//最初の一回のみ
        TowWay//双方向
    }

    /// <summary>
    /// 監視する項目の実装クラス
    /// </summary> 
    public class RelationBase
    {
        /// <param name="hasSynced">任意で自身による同期設定を上書きできる</param>
        /// <param name="name">デバッグ用途：クラス名が入る</param>
        public RelationBase(RelationMode mode = RelationMode.OneWay, bool hasSynced = false, string name = "")
        {
            this.Mode = mode;
            this.HasSynced = hasSynced;
            // An empty name falls back to the runtime type, so a subclass reports its own class
            // name.
            this.Name = (string.IsNullOrEmpty(name)) ? this.GetType().Name : name;
        }
        public RelationMode Mode { get; set; }
        public bool HasSynced { get; set; }

        /// <summary>実運用でログの確認が簡単になる</summary>
        public string Name { get; set; }

        public object UpdateDestinationCondition { get; set; }
        public object UpdateSourceCondition { get; set; }

        /// <summary>
        /// 現在の値を反映先へ伝達する
        /// </summary>
        /// <param name="target">連携先：続行がなくて通知なし</param>
        public virtual void UpdateDestination(object target) { }

        /// <summary>
        /// 連携先の値を伝達する
        /// </summary>
        /// <param name="target">連携先：続行がなくて通知なし</param>
        public virtual void UpdateSource(object target) { }

        /// <summary>
        /// インスタンス間の配置を再調整します。独自で定義し使用します。
        /// </summary>
        public virtual void Sync(object target) { }

    }

    /// <summary>整合性を取る必要がある複数箇所データの整合性を取るクラス</summary>
    public class RelationManager
    {

        #region プロパティ
        #region プロパティ
        public IList<RelationBase> RelationItemContainer { get; } = new List<RelationBase>();
        public RelationManager(String id = "")
        {
            this.Id = id;
            // Indexer assignment: a later manager with the same id replaces the earlier one in the
            // table, and since this runs in the constructor, Get can find the manager once
            // construction returns.
            RelationManager.RelationManagers[Id] = this;
        }

        public string Id { get; protected set; }

        /// <summary>
        /// Field initializers run as part of construction, so the declaring type here is
        /// RelationManager and the logger comes from whatever provider CustomLogManager holds at
        /// that moment; set a custom provider before creating managers.
        /// </summary>
        private ILogger logger = CustomLogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name);

        public bool IsSaved { get; set; }

        /// <summary>中継地点</summary>
        public static Dictionary<string, RelationManager> RelationManagers = new Dictionary<string, RelationManager>();

        /// <summary>
        /// Unknown ids give null rather than throwing.
        /// </summary>
        public static RelationManager Get(string id = "")
        {
            if (!RelationManager.RelationManagers.ContainsKey(id))
            {
                return null;
            }
            return RelationManager.RelationManagers[id];
        }

        #endregion

        public Dictionary<Object, bool> UpdateDestination(Object target, bool onErrorResumeNextItem = false)
        {
            return update(target, onErrorResumeNextItem, updateType.Destination);
        }

        public Dictionary<Object, bool> UpdateSource(Object target, bool onErrorResumeNextItem = false)
        {
            return update(target, onErrorResumeNextItem, updateType.Source);
        }

        public Dictionary<Object, bool> UpdateSync(Object target, bool onErrorResumeNextItem = false)
        {
            return update(target, onErrorResumeNextItem, updateType.Sync);
        }

        enum updateType
        {
            Destination,
            Source,
            Sync
        }


        private Dictionary<Object, bool> update(Object target, bool onErrorResumeNextItem, updateType type)
        {
            logger.LogInformation(LogUtilities.GetStartLog("target:{0} - onErrorResumeNextItem:{1} - updateType:{2}", target, onErrorResumeNextItem, type));
            var dic = new Dictionary<Object, bool>();
            // Items run in the order they were added to RelationItemContainer.
            foreach (var item in this.RelationItemContainer)
            {
                var successfly = ExceptionUtilities.Try(() =>
                {
                    logger.LogInformation("連携：" + item.GetType()?.ToString());
                    if (type == updateType.Source)
                    {
                        item.UpdateSource(target);
                    }
                    else if (type == updateType.Destination)
                    {
                        item.UpdateDestination(target);
                    }
                    else if (type == updateType.Sync)
                    {
                        item.Sync(target);
                    }
                });
                // Keyed by item, so an item added twice keeps one entry holding its last result.
                dic[item] = successfly;
                // Example with items A, B, C where B's Try returns false: by default the pass
                // stops and returns A true and B false, leaving C out; with onErrorResumeNextItem
                // true, C still runs and gets its own entry.
                if (!successfly && !onErrorResumeNextItem)
                {
                    break;
                }
            }
            logger.LogInformation(LogUtilities.GetEndLog("target:{0} - onErrorResumeNextItem:{1} - updateType:{2}", target, onErrorResumeNextItem, type));
            return dic;
        }

        #endregion

    }
}
