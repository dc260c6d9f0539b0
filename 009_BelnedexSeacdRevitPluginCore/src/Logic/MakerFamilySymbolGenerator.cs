/*
 * Picks the family type for a maker appliance from an already loaded family. It chooses the first
 * type whose model-number or refrigeration-capacity parameter value equals one of the appliance's
 * non-blank spec values. It never creates types: Generate returns null and the first-time update
 * does nothing. Each update activates the chosen type and syncs its ids with the appliance info.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using AlriDex.Revit.Logic;
using log4net;

using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Document = Autodesk.Revit.DB.Document;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// ファミリを元に標準値を設定したシンボル（ファミリタイプ）のラッパークラスです。
    /// </summary>
    public class MakerFamilySymbolGenerator : FamilySymbolGenerator
    {
        /// <summary>
        /// ロガー
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="seacdDocument"> Belnedex.Seacd.Model.Projectのドキュメントインスタンス。 </param>
        /// <param name="revitDocument"> Autodesk.Revit.DB.Documentのドキュメントインスタンス。 </param>
        /// <param name="familyGenerator"> ファミリ生成クラスのインスタンス。 </param>
        public MakerFamilySymbolGenerator(Project seacdDocument, Autodesk.Revit.DB.Document revitDocument, FamilyGenerator familyGenerator)
            : base(seacdDocument, revitDocument, familyGenerator)
        {
        }

        /// <summary>
        /// ファミリタイプの取得
        /// </summary>
        /// <param name="family"> ファミリインスタンス。 </param>
        /// <param name="applianceInfo"> 設備情報。 </param>
        /// <returns> FamilySymbol。 </returns>
        public override FamilySymbol GetElement(Family family, ApplianceInfo applianceInfo)
        {
            // A family that is not loaded yet gives no type.
            if (family == null) return null;

            // Ids that do not resolve to a FamilySymbol are dropped.
            var symbols = family.GetFamilySymbolIds().Select(id => this.RevitDocument.GetElement(id) as FamilySymbol).Where(symbol => symbol != null);

            // These are the same two keys that the factory's IsValid compares against the family
            // file.
            List<ApplianceSpecItemKeys> specKeys = new List<ApplianceSpecItemKeys> { ApplianceSpecItemKeys.ModelNumber, ApplianceSpecItemKeys.RefrigerationCapacity };

            List<FamilyParameterMap<System.Guid>> parameterMaps = specKeys.Select(x => SefrMaster.Current.ParameterMap.ApplianceParameterKeyCollection.TryItem(x)).ToList();
            // Blank spec values are dropped, so an empty parameter value can never count as a
            // match.
            List<string> specValues = specKeys.Select(x => applianceInfo.Spec.GetStringValue(x)).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();

            foreach (var symbol in symbols)
            {
                foreach (var item in parameterMaps)
                {
                    object value = item.ParameterValue.GetValue(symbol);

                    // Contains<object> compares by object equality, so a value matches only when
                    // it is a string equal to a spec value. A boxed number never equals a string.
                    if (specValues.Contains<object>(value))
                    {
                        // The first match wins, in symbol order and then parameter order.
                        return symbol;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// ファミリタイプの取得
        /// </summary>
        /// <param name="family"> ファミリインスタンス。 </param>
        /// <param name="applianceInfo"> 設備情報。 </param>
        /// <returns> FamilySymbol。 </returns>
        public override FamilySymbol Generate(Family family, ApplianceInfo applianceInfo)
        {
            // 何もしない
            return null;
        }

        /// <summary>
        /// ファミリタイプの書き換え
        /// </summary>
        /// <param name="familySymbol"> 書き換えるFamilySymbol型インスタンス。 </param>
        /// <param name="roomApplianceInfo"> 設備情報。 </param>
        public override void UpdateFirstTimeOnly(FamilySymbol familySymbol, ApplianceInfo applianceInfo)
        {
        }

        public override void UpdateEveryTime(FamilySymbol familySymbol, ApplianceInfo applianceInfo)
        {
            if (familySymbol == null) return;
            // Revit needs a type to be active before instances of it can be placed, so it is
            // activated before its ids are synced.
            familySymbol.Activate();
            familySymbol.SyncId(applianceInfo);
        }
    }
}
