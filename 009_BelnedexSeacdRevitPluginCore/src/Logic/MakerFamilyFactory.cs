/*
 * Ties together the maker-specific generators that place manufacturer appliance families. Each
 * getter builds a fresh family generator, symbol generator or parameter delegater over the same
 * Seacd project and Revit document. IsValid first checks whether the family and a matching type
 * are already in the Revit document. If they are not, it looks up the mapped family file,
 * downloads it, opens it as a separate family document and scans its types for a parameter value
 * equal to the appliance's model number or refrigeration capacity. It closes that document without
 * saving before it returns the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using static AlriDex.Revit.Model.RevitParams;
using Document = Autodesk.Revit.DB.Document;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// Makerファミリ生成ファクトリクラス
    /// </summary>
    public class MakerFamilyFactory : FamilyFactory
    {
        /// <summary>
        /// SpecItemKeysの読み取り先
        /// </summary>
        private static readonly IList<ApplianceSpecItemKeys> specItemKeys = new List<ApplianceSpecItemKeys>
        {
            ApplianceSpecItemKeys.ModelNumber,
            ApplianceSpecItemKeys.RefrigerationCapacity
        };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="seacdDocument"> seacdドキュメント </param>
        /// <param name="revitDocument"> revitドキュメント </param>
        public MakerFamilyFactory(Project seacdDocument, Autodesk.Revit.DB.Document revitDocument, ApplianceInfo applianceInfo, FamilyOffset offset)
            : base(seacdDocument, revitDocument, applianceInfo, offset)
        {
        }

        /// <summary>
        /// 内容物の妥当性を確認する
        /// </summary>
        /// <returns> 妥当ならtrue、妥当でないならfalse。 </returns>
        public override bool IsValid()
        {
            // The cast relies on this class's GetFamilyGenerator override, which returns a
            // MakerFamilyGenerator.
            MakerFamilyGenerator generator = this.GetFamilyGenerator() as MakerFamilyGenerator;
            FamilySymbolGenerator symbolGenerator = this.GetFamilySymbolGenerator();

            // The family is found by a name equal to the mapped file name. The symbol lookup
            // returns null when family is null, so the single check below covers both.
            Family family = generator.GetElement(this.ApplianceInfo);
            FamilySymbol symbol = symbolGenerator.GetElement(family, this.ApplianceInfo);

            // If both are already in the project, no download or file inspection is needed.
            if (family != null && symbol != null)
            {
                return true;
            }

            // A null map means the model number at the building's supply frequency has no entry,
            // so the method falls through to false.
            ModelNumberFamilyMap familyMap = generator.GetModelNumberFamilyMap(this.ApplianceInfo);
            if (familyMap != null)
            {
                MakerFamilyDownloader downloader = new MakerFamilyDownloader();
                IFile localFile = downloader.GetLocalDownloadPath(familyMap.FamilyFile);

                // The file is opened only after a successful download; a failed download leads to
                // the final return false.
                if (downloader.Execute(familyMap.MakerKey, localFile))
                {
                    // The file is opened as its own family document through the Revit application,
                    // not loaded into the project.
                    Autodesk.Revit.DB.Document doc = this.RevitDocument.Application.OpenDocumentFile(localFile.FullPath);

                    // Revit側から取得できるリストを作
                    var parameterMaps = specItemKeys.Select(x => SefrMaster.Current.ParameterMap.ApplianceParameterKeyCollection.TryItem(x)).ToList();

                    // Seacd側から取得出来る値のリストを作
                    var specValues = specItemKeys.Select(x => this.ApplianceInfo.Spec.GetStringValue(x)).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
                    bool isFamilyValid = false;

                    // The nested scan stops at the first type whose model-number or capacity
                    // parameter equals any non-blank spec value. Because specValues is one list, a
                    // match need not come from the same key. For example, a spec with only a model
                    // number gives one value, and any type whose capacity or model-number
                    // parameter reads that exact text makes the family valid.
                    foreach (FamilyType type in doc.FamilyManager.Types)
                    {
                        foreach (FamilyParameterMap<Guid> item in parameterMaps)
                        {
                            // Parameters the family does not define are skipped rather than
                            // treated as a failure.
                            var familyParam = doc.FamilyManager.GetFamilyParameter(item.RevitKey);
                            if (familyParam != null)
                            {
                                var value = type.AsString(familyParam);
                                if (string.IsNullOrWhiteSpace(value))
                                {
                                    // When the raw string is blank, the formatted display string
                                    // is used instead, which covers non-text parameters such as a
                                    // numeric capacity.
                                    value = type.AsValueString(familyParam);
                                }

                                if (specValues.Contains(value))
                                {
                                    isFamilyValid = true;
                                    break;
                                }
                            }
                        }
                        // The inner break leaves only the parameter loop; this one also leaves the
                        // type loop.
                        if (isFamilyValid) break;                            
                    }

                    // The document is closed without saving. If Close reports false, the method
                    // ends at the final return false even when a match was found.
                    if(doc.Close(false))
                    {
                        return isFamilyValid;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// ファミリ生成クラスを返します
        /// </summary>
        /// <returns> FamilyGeneratorの派生クラス。 </returns>
        public override FamilyGenerator GetFamilyGenerator()
        {
            // Each call returns a new instance over the same two documents.
            return new MakerFamilyGenerator(this.SeacdDocument, this.RevitDocument);
        }

        /// <summary>
        /// ファミリタイプ生成クラスを返します
        /// </summary>
        /// <returns> FamilySymbolGeneratorの派生クラス。 </returns>
        public override FamilySymbolGenerator GetFamilySymbolGenerator()
        {
            FamilyGenerator familyGenerator = this.GetFamilyGenerator();
            // The symbol generator is given its own newly built family generator.
            return new MakerFamilySymbolGenerator(this.SeacdDocument, this.RevitDocument, familyGenerator);
        }

        /// <summary>
        /// ファミリインスタンス書き換えクラスを返します
        /// </summary>
        /// <returns> FamilyParameterDelegaterの派生クラス。 </returns>
        public override FamilyParameterDelegater GetFamilyParameterDelegater()
        {
            return new MakerFamilyParameterDelegater(this.SeacdDocument, this.RevitDocument);
        }

        /// <summary>
        /// 設定値の取得
        /// </summary>
        /// <param name="selectionInfo"> SEACD機器選定情報 </param>
        /// <returns></returns>
        public override InstallationTypes GetInstallationTypes(ApplianceSelectionInfo selectionInfo)
        {
            // This delegates to the maker generator, which returns None for every selection.
            return (this.GetFamilyGenerator() as MakerFamilyGenerator).GetInstallationTypes(selectionInfo);
        }
    }


}
