/*
 * Places Revit family instances for appliance instances. All plotters share one static list of
 * position generators, rebuilt only when a plotter is built for a different project or Revit
 * document. Execute groups the incoming pairs by installation key and lets the first generator
 * that accepts the key compute positions for the whole group. For each appliance it then creates
 * an instance raised by the factory height, tags it with an entity and returns a new pair. A group
 * that no generator accepts is skipped and yields no pairs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Belnedex.CommonEntity;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using AlriDex.Common;
using AlriDex.Geometory;
using log4net;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// Revit のファミリシンボルとファミリインスタンスを作成します。
    /// </summary>
    public class FamilyPlotter
    {
        /// <summary>
        /// ロガー
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 配置計算クラスのリストを取得します。
        /// </summary>
        private static IList<PlanePositionGenerator> positionGenerators;

        /// <summary>
        /// The project and document the static generators were built with; they are compared by
        /// reference, not by content.
        /// </summary>
        private static Project generatorsSeacdDocument;

        private static Autodesk.Revit.DB.Document generatorsRevitDocument;

        private Project seacdDocument;

        private Autodesk.Revit.DB.Document revitDocument;

        public FamilyPlotter(Project seacdDocument, Autodesk.Revit.DB.Document revitDocument)
        {
            this.seacdDocument = seacdDocument;
            this.revitDocument = revitDocument;

            // Two plotters built for the same project and document objects reuse the generators,
            // while a different document object rebuilds them for every plotter.
            if (positionGenerators == null
                || !ReferenceEquals(generatorsSeacdDocument, seacdDocument)
                || !ReferenceEquals(generatorsRevitDocument, revitDocument))
            {
                generatorsSeacdDocument = seacdDocument;
                generatorsRevitDocument = revitDocument;
                // The order matters because Execute takes the first generator that accepts a key,
                // so the space generator wins when both accept it.
                positionGenerators = new List<PlanePositionGenerator>()
                {
                    new PositionInSpaceGenerator(seacdDocument, revitDocument),
                    new PositionInFloorGenerator(seacdDocument, revitDocument)
                };
            }
        }

        /// <summary>
        /// 周囲BIMの作成を実行します。
        /// </summary>
        /// <param name="addApplianceInstanceList"></param>
        public IReadOnlyCollection<FamilyInstanceGenerator.AppliancePair> Execute(IEnumerable<FamilyInstanceGenerator.AppliancePair> addApplianceInstanceList)
        {
            var ret = new List<FamilyInstanceGenerator.AppliancePair>();

            // Every pair in a group shares one installation key, so the first pair's installation
            // stands for the whole group.
            foreach (var appPairGroup in addApplianceInstanceList.GroupBy(x => x.FamilyFactory.Installation.Key))
            {
                var positioinGenerator = positionGenerators.FirstOrDefault(x => x.IsValid(appPairGroup.Key));
                if (positioinGenerator != null)
                {
                    // 同一設置のApplianceInstancesの配置座標を計算して設定する。
                    var signInstallation = appPairGroup.FirstOrDefault().FamilyFactory.Installation;
                    // Positions are written onto the appliance instances for the whole group
                    // before the loop below reads FamilyInistancePosition.
                    positioinGenerator.SetPlotPositionApplianceInstances(signInstallation, appPairGroup.Select(x => x.ApplianceInstance));

                    foreach (var appPair in appPairGroup)
                    {
                        var applianceInstance = appPair.ApplianceInstance;

                        var applianceInfo = this.seacdDocument.ApplianceContainer.AppInfos.TryItem(applianceInstance.ApplianceInfoUid);

                        // The offset lifts the point only in Z; a position of (1000, 2000, 0) with
                        // a height of 300 becomes (1000, 2000, 300), then is converted from
                        // decimal to double.
                        var instanceOffet = new AlriDex.Geometory.Point(decimal.Zero, decimal.Zero, appPair.FamilyFactory.CalcHeight());
                        var instancePosition = applianceInstance.FamilyInistancePosition.Translation(instanceOffet);

                        var location = new XYZ((double)instancePosition.X, (double)instancePosition.Y, (double)instancePosition.Z);
                        var symbol = SefrFamilyUtilities.GetFamilySymbol(appPair.FamilyFactory, applianceInfo);
                        var level = appPair.FamilyFactory.Installation.GetLevel();

                        // The instance is placed as non-structural on the installation's level.
                        var familyInstance = this.revitDocument.Create.NewFamilyInstance(location, symbol, level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                        // The entity links the Revit instance back to the appliance info uid and
                        // the installation key.
                        var entity = new FamilyInstanceEntity(applianceInfo.Uid, appPair.FamilyFactory.Installation.Key);
                        familyInstance.SetEntity(entity);

                        // The returned pair carries the newly created instance together with the
                        // same appliance instance and factory.
                        var pair = new FamilyInstanceGenerator.AppliancePair(appPair.ApplianceInstance, familyInstance, appPair.FamilyFactory);

                        ret.Add(pair);
                    }
                }
            }

            return ret;
        }
    }
}
