/*
 * Reconciles the appliances in the SEACD project with the family instances in the Revit document,
 * using the shared ApplianceFamilyMap.Current registry as the link table.
 * RegisterLinkedFamilyInstances fills that registry from the instances already in Revit.
 * GeAppliancePairList then pairs each appliance unit with its Revit instance, or with null, and
 * with a family factory. Execute plots the units that are missing and sets their parameters. For
 * units that already exist, it either queues them for deletion or changes their type and refreshes
 * their parameters. Factories take the offset when they are built, so SetFamilyOffset must come
 * before GeAppliancePairList.
 */
namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Mechanical;
    using AlriDex.Common;
    using AlriDex.Revit.Logic;
    using AlriDex.Revit.Model;

    using Belnedex.Seacd.Model;
    using Belnedex.Seacd.Revit.Plugin.Core.Model;

    using log4net;

    /// <summary>
    /// 機器ファミリの作成ロジッククラス
    /// </summary>
    public class FamilyInstanceGenerator
    {
        private Document revitDocument;
        private Project seacdDocument;
        private FamilyOffset offset;

        /// <summary>
        /// One logger shared by all instances, keyed by this class's type.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public FamilyInstanceGenerator(Document revitDocument, Project seacdDocument)
        {
            this.revitDocument = revitDocument;
            this.seacdDocument = seacdDocument;
            // Default offset, used until SetFamilyOffset replaces it.
            this.offset = new FamilyOffset();
        }

        public void Execute()
        {
            /* 準備 ****************/

            // 入力Appliance情報から、機器オブジェクトを設計
            var appliancePairs = this.GeAppliancePairList();

            /* PASS1: 機器プロット *****************/

            // Revitファイルに存在しないインスタンスをプロットする
            var plotRequiredPairs = appliancePairs.Where(x => x.FamilyInstance == null);
            var plotter = new FamilyPlotter(this.seacdDocument, this.revitDocument);
            var plotted = plotter.Execute(plotRequiredPairs);

            // パラメータ更新
            foreach (var pair in plotted)
            {
                var applianceInfo = this.seacdDocument.ApplianceContainer.AppInfos.TryItem(pair.ApplianceInstance.ApplianceInfoUid);
                FamilyParameterDelegater parameters = pair.FamilyFactory.GetFamilyParameterDelegater();
                // First-time parameters are written only here, for newly plotted instances;
                // every-time parameters follow so new and existing instances end in the same
                // state.
                parameters.UpdateFirstTimeOnly(pair.FamilyInstance, applianceInfo);
                parameters.UpdateEveryTime(pair.FamilyInstance, applianceInfo);
            }

            /* PASS2: 機器とのブリッジ *****************/

            // Revitファイルに存在するインスタンスとのブリッジ
            var alreadyExistPairs = appliancePairs.Where(x => x.FamilyInstance != null);

            foreach (var pair in alreadyExistPairs)
            {
                var applianceInfo = this.seacdDocument.ApplianceContainer.AppInfos.TryItem(pair.ApplianceInstance.ApplianceInfoUid);
                // An instance with no matching appliance info is only recorded in
                // DeleteApplianceInstanceIds here; removing it from Revit happens elsewhere.
                if (applianceInfo == null)
                {
                    // input json にないインスタンスは削除対象。
                    var key = new ElementKeySet();
                    key.UniqueId = pair.FamilyInstance.UniqueId;
                    key.Id = pair.FamilyInstance.Id.IntegerValue;
                    ApplianceFamilyMap.Current.DeleteApplianceInstanceIds.Add(key);
                    continue;
                }

                // ファミリタイプ変更
                this.ChangeFamilySymbol(pair.FamilyFactory, pair.FamilyInstance);

                // パラメータ更新
                pair.FamilyFactory.GetFamilyParameterDelegater().UpdateEveryTime(pair.FamilyInstance, applianceInfo);
            }
        }

        /// <summary>
        /// inputのセフィアード入力情報から生成されたApplianceInstanceと、
        /// デフォルトで置かれたインスタンスが、1対1で対応していないケースが起きる。
        /// デフォルトのみが置かれているケースで、その内容が見事に読取られている（＝対応付けされている）がなかったケース。
        /// そのような場合は、相互にひもづけられるように情報を設定する。
        /// </summary>
        public void RegisterLinkedFamilyInstances()
        {
            // 有効なファミリをすべて抽出
            var candidates = SefrFamilyUtilities.GetValidFamilyInstances(this.revitDocument);

            // ApplianceInfo（内部による計算を加えた機器オブジェクト）を元に処理
            foreach (var appInfo in this.seacdDocument.ApplianceContainer.AppInfos)
            {
                // Explicit per-spec links take priority over counting instances that carry the
                // appliance's Uid.
                if (ApplianceFamilyMap.Current.ApplianceSpecSets.ContainsKey(appInfo.Uid))
                {
                    // スペック単位で対応されるケース
                    var sourceSpec = ApplianceFamilyMap.Current.ApplianceSpecSets[appInfo.Uid];
                    if (sourceSpec.Count > 0)
                    {
                        foreach (var key in sourceSpec.InstanceKeys)
                        {
                            // Keys whose element is gone or is not a FamilyInstance are skipped.
                            var instance = this.revitDocument.GetElement(key.UniqueId) as FamilyInstance;
                            if (instance == null)
                            {
                                continue;
                            }

                            // Removes any existing registry entry for this element so that it is
                            // relinked to this appliance and not listed twice.
                            var registeredItem = ApplianceFamilyMap.Current.ApplianceInstances.FirstOrDefault(registered => registered.Element.Equals(instance));
                            if (registeredItem != null)
                            {
                                ApplianceFamilyMap.Current.ApplianceInstances.Remove(registeredItem);
                            }

                            ApplianceInstance item = new ApplianceInstance(appInfo);
                            item.Element.UniqueId = instance.UniqueId;
                            item.Element.Id = instance.Id.IntegerValue;
                            ApplianceFamilyMap.Current.ApplianceInstances.Add(item);
                        }
                    }
                }
                else
                {
                    // １対１で対応されているかどうかをカウント

                    // ApplianceInfoのSelectionInfoから、既存のインスタンスのSpecに一つもあてはまらないケースが発生しているため（20200107）
                    var appliances = candidates.Where(item => FamilyInstanceEntity.GetApplianceUid(item) == appInfo.Uid);

                    var existCount = appliances.Count();
                    var wantCount = (int)appInfo.Count.Value;
                    // Links only on an exact count match. For example, with Count 3 and three
                    // instances tagged with this Uid, all three are relinked. With two or four,
                    // none are relinked, and they fall through to BridgeInstance.
                    if (existCount == wantCount)
                    {
                        foreach (var instance in appliances)
                        {
                            var registeredItem = ApplianceFamilyMap.Current.ApplianceInstances.FirstOrDefault(registered => registered.Element.Equals(instance));
                            if (registeredItem != null)
                            {
                                ApplianceFamilyMap.Current.ApplianceInstances.Remove(registeredItem);
                            }

                            var linkedItem = new ApplianceInstance(appInfo);
                            linkedItem.Element.UniqueId = instance.UniqueId;
                            linkedItem.Element.Id = instance.Id.IntegerValue;
                            ApplianceFamilyMap.Current.ApplianceInstances.Add(linkedItem);
                        }
                    }
                }
            }

            // まだ未対応のインスタンスは、プロットエリアで編集されているケース。後の処理で、 LinkApplianceFamilyByParameter を呼び出して対応する。
            foreach (var instance in candidates)
            {
                // Gives every valid instance a registry entry, including instances that no
                // appliance claimed above.
                BridgeInstance(instance);
            }

            // Unclaimed instances are registered with a null appliance so they can be matched
            // later by parameter.
            void BridgeInstance(FamilyInstance instance)
            {
                bool isAlreadyRegistered = ApplianceFamilyMap.Current.ApplianceInstances.FirstOrDefault(registered => registered.Element.Equals(instance)) != null;
                if (isAlreadyRegistered == false)
                {
                    var itemValue = new ApplianceInstance(null);
                    itemValue.Element.UniqueId = instance.UniqueId;
                    itemValue.Element.Id = instance.Id.IntegerValue;
                    ApplianceFamilyMap.Current.ApplianceInstances.Add(itemValue);
                }
            }
        }

        /// <summary>
        /// Returns one pair for each registered instance of each appliance, plus placeholder pairs
        /// with no Revit instance for any units still missing.
        /// </summary>
        public IReadOnlyCollection<AppliancePair> GeAppliancePairList()
        {
            var appliancePairs = new List<AppliancePair>();

            foreach (ApplianceInfo appInfo in this.seacdDocument.ApplianceContainer.AppInfos)
            {
                // Lazy query that is enumerated twice, once by the loop and once by Count().
                var registered = ApplianceFamilyMap.Current.ApplianceInstances.Where(x => x.ApplianceInfoUid == appInfo.Uid);
                var selection = this.seacdDocument.ApplianceContainer.SelectionInfos.TryItem(appInfo.SelectionInfoUid);
                // One factory per appliance, shared by all of that appliance's pairs.
                var familyFactory = this.GetFamilyFactory(appInfo);

                foreach (ApplianceInstance item in registered)
                {
                    // Null when the stored UniqueId no longer resolves to a FamilyInstance; such a
                    // pair is treated as needing a plot in Execute.
                    var instance = this.revitDocument.GetElement(item.Element.UniqueId) as FamilyInstance;
                    var pair = new AppliancePair(item, instance, familyFactory);
                    appliancePairs.Add(pair);
                }

                // With Count 3 and 1 registered, two placeholders are added. With 5 registered,
                // Math.Max gives 0, and the surplus pairs are still kept.
                var laststCount = Math.Max((int)appInfo.Count.Value - registered.Count(), 0);
                for (int i = 0; i < laststCount; i++)
                {
                    var pair = new AppliancePair(new ApplianceInstance(appInfo), null, familyFactory);
                    appliancePairs.Add(pair);
                }
            }

            return appliancePairs;
        }

        /// <summary>
        /// Returns a GenericFamilyFactory built with the offset that is current at call time.
        /// </summary>
        public FamilyFactory GetFamilyFactory(ApplianceInfo applianceInfo)
        {
            // 後にファミリは複数個になったときに使用
            var makerFactory = new MakerFamilyFactory(this.seacdDocument, this.revitDocument, applianceInfo, this.offset);
            var genericFactory = new GenericFamilyFactory(this.seacdDocument, this.revitDocument, applianceInfo, this.offset);

            return genericFactory;
        }

        public void ChangeFamilySymbol(FamilyFactory familyFactory, FamilyInstance familyInstance)
        {
            // Finds the registry entry by element to recover which appliance this instance belongs
            // to.
            var instanceInfo = ApplianceFamilyMap.Current.ApplianceInstances.FirstOrDefault(instance => instance.Element.Equals(familyInstance));
            ApplianceInfo applianceInfo = this.seacdDocument.ApplianceContainer.AppInfos.TryItem(instanceInfo.ApplianceInfoUid);

            var symbol = SefrFamilyUtilities.GetFamilySymbol(familyFactory, applianceInfo);
            // Types are compared by UniqueId, so an instance that already has the target type is
            // left untouched.
            if (familyInstance.Symbol.UniqueId != symbol.UniqueId)
            {
                logger.DebugFormat($"Try change Type: ApplianceInfo: {applianceInfo}");
                logger.DebugFormat("Before Type: " + familyInstance.Symbol.FamilyName + ", " + familyInstance.Symbol.Name);

                familyInstance.Symbol = symbol;
                // Runs only after a type change, keeping the new symbol's identifiers in step with
                // the appliance info.
                RevitUtilities.SyncId(symbol, applianceInfo);

                logger.DebugFormat("After Type: " + familyInstance.Symbol.FamilyName + ", " + familyInstance.Symbol.Name);
            }
        }

        /// <summary>
        /// Affects only factories created after this call.
        /// </summary>
        public void SetFamilyOffset(FamilyOffset offset)
        {
            this.offset = offset;
        }

        /// <summary>
        /// 機器さんとインスタンスのペアになっているデータ。
        /// </summary>
        public class AppliancePair
        {
            public AppliancePair(ApplianceInstance applianceInstance, FamilyInstance familyInstance, FamilyFactory familyLoader)
            {
                this.ApplianceInstance = applianceInstance;
                this.FamilyInstance = familyInstance;
                this.FamilyFactory = familyLoader;
            }

            public ApplianceInstance ApplianceInstance { get; }

            public FamilyInstance FamilyInstance { get; }

            public FamilyFactory FamilyFactory { get; }
        }
    }
}
