/*
 * Builds Revit families for appliances that have no dedicated family, starting from a generic
 * template family file chosen per maker, catalog and group, with a fixed generic maker map as the
 * fallback. Generate copies the template to a "Raw" file and opens it to add shared parameters
 * chosen by appliance category. It saves the result as the processed file, loads that into the
 * project and deletes both files. GetElement looks for an existing family by its stored key and
 * then by name. UpdateFirstTimeOnly replaces the family's types and stores the entity data, and
 * UpdateEveryTime only re-syncs the id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using static AlriDex.Revit.Model.RevitParams;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    public class GenericFamilyGenerator : FamilyGenerator
    {
        #region 定数

        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Maker key of the generic template map that GetRugFamilyFileMaster falls back to when the
        /// appliance's own maker has no mapped template.
        /// </summary>
        static readonly string originalMakerKey = "ISP";

        /// <summary>
        /// Maps an appliance category to the group key searched for in the fallback map: the
        /// outdoor categories share "AcOutdoor" and all vertical ones share "V". A category absent
        /// from this table makes the indexer in GetRugFamilyFileMaster throw KeyNotFoundException,
        /// and Unknown looks up the group key "".
        /// </summary>
        private static IDictionary<ModelConstants.ApplianceCategoryCodes, string> groupKeyDic = new Dictionary<ModelConstants.ApplianceCategoryCodes, string>()
        {
            {ModelConstants.ApplianceCategoryCodes.Unknown, "" },
            {ModelConstants.ApplianceCategoryCodes.RefriFloorConvertibleCompactAirOutdoor, "AcOutdoor" },
            {ModelConstants.ApplianceCategoryCodes.MultiFloorConvertibleAirOutdoor, "AcOutdoor" },
            {ModelConstants.ApplianceCategoryCodes.BuildingMultiAirOutdoor, "AcOutdoor" },
            {ModelConstants.ApplianceCategoryCodes.RefriFloorConvertibleCompactAirIndoor, "AcIndoor" },
            {ModelConstants.ApplianceCategoryCodes.RefriVerticalHighStaticPressureDuct, "V" },
            {ModelConstants.ApplianceCategoryCodes.RefriVerticalHighStaticPressureFanCoil, "V" },
            {ModelConstants.ApplianceCategoryCodes.RefriVerticalLowStaticPressureDuct, "V" },
            {ModelConstants.ApplianceCategoryCodes.RefriVerticalLowStaticPressureFanCoil, "V" },
            {ModelConstants.ApplianceCategoryCodes.RefriVerticalLowStaticPressureWaterCoil, "V" },
            {ModelConstants.ApplianceCategoryCodes.RefriVerticalLowStaticPressureFanCoilLowStaticPressureDuct, "V" },
            {ModelConstants.ApplianceCategoryCodes.RefriVerticalLowStaticPressureWaterCoilLowStaticPressureDuct, "V" },
        };

        #endregion

        #region コンストラクタ

        public GenericFamilyGenerator(Belnedex.Seacd.Model.Project seacdDocument, Autodesk.Revit.DB.Document revitDocument) : base(seacdDocument, revitDocument)
        {
        }

        #endregion

        #region メソッド

        public override Autodesk.Revit.DB.Family GetElement(ApplianceInfo applianceInfo)
        {
            // First tries the key built from the selection info's kit against the key stored on
            // each loaded family. Only if none matches does it fall back to an exact family name
            // match, so a family loaded but never given an entity can still be found.
            IList<Autodesk.Revit.DB.Family> families = FamilyUtilities.GetFamilies(RevitDocument);
            Belnedex.Seacd.Model.ApplianceSelectionInfo selectionInfo = SeacdDocument.ApplianceContainer.SelectionInfos.TryItem(applianceInfo.SelectionInfoUid);
            SelectionInfoKit kit = SefrFamilyUtilities.GenerateSelectionInfoKit(selectionInfo);
            string familyKey = kit.GetKey();
            Autodesk.Revit.DB.Family family = families.FirstOrDefault(x => FamilyEntity.GetFamilyStrKey(x) == familyKey);

            if (family == null)
            {
                string familyName = GetFamilyName(selectionInfo);
                family = families.FirstOrDefault(item => item.Name == familyName);
            }

            return family;
        }

        public override Autodesk.Revit.DB.Family Generate(ApplianceInfo applianceInfo)
        {
            // The definition file is resolved outside the Try block, so a failure here is not
            // covered by ExceptionUtilities.Try.
            _ = this.RevitDocument.Application.SharedParametersFilename;
            var sharedParameterFilePath = SefrMaster.Current.ParameterMap.SharedParameterFilePath;
                    DefinitionFile difinitionFile = SharedParameterUtilities.GetDefinitionFile(this.RevitDocument, sharedParameterFilePath, false);
            
            Autodesk.Revit.DB.Family resultFamily = null;

            ExceptionUtilities.Try(() =>
            {
                Belnedex.Seacd.Model.ApplianceSelectionInfo selectionInfo = SeacdDocument.ApplianceContainer.SelectionInfos.TryItem(applianceInfo.SelectionInfoUid);
                // Order matters: the template is copied to the raw path, parameters are added and
                // saved to the processed path, and only that processed file is loaded.
                IFile baseFamily = GetRugFamilyFileMaster(selectionInfo).GetOriginalFamilyPath();
                string familyName = GetFamilyName(selectionInfo);
                SelfMadeFamilyFile selfMadeFamilyFile = new SelfMadeFamilyFile(familyName);
                CopyFamilyFile(selfMadeFamilyFile, baseFamily);

                AddSharedParameterToFamily(difinitionFile, selfMadeFamilyFile, selectionInfo);

                logger.Info(LogUtilities.GetStartLog("Expected loaded family: {0}", familyName));

                // When loading fails, the lambda returns false before DeleteFamilyFiles runs, so
                // the raw and processed files stay on disk. The method returns whatever
                // TryLoadFamily left in resultFamily.
                if (FamilyUtilities.TryLoadFamily(RevitDocument, selfMadeFamilyFile.ProcessedFamily.FullPath, out resultFamily))
                {
                    logger.Debug("Path: " + selfMadeFamilyFile.ProcessedFamily.FullPath);
                    logger.Info(LogUtilities.GetEndLog("Family loaded: {0}", resultFamily.Name));
                }
                else
                {
                    logger.Info(LogUtilities.GetEndLog("Family has already loaded: {0}", familyName));
                    return false;
                }

                // Reached only after a successful load; the loaded family no longer needs either
                // working file.
                DeleteFamilyFiles(selfMadeFamilyFile);

                return true;
            });

            return resultFamily;
        }

        public override void UpdateFirstTimeOnly(Autodesk.Revit.DB.Family family, ApplianceInfo applianceInfo)
        {
            if (family == null)
            {
                return;
            }

            // Must run before the entity is set: the family's original types are replaced by a
            // single duplicate named with the default type name.
            DeleteOldFamilySymbols(family);

            ApplianceSelectionInfo selectionInfo = SeacdDocument.ApplianceContainer.SelectionInfos.TryItem(applianceInfo.SelectionInfoUid);

            string familyName = GetFamilyName(selectionInfo);
            GenericFamilyFileMaster rugFamilyFileMaster = GetRugFamilyFileMaster(selectionInfo);
            SelectionInfoKit kit = Logic.SefrFamilyUtilities.GenerateSelectionInfoKit(selectionInfo);
            // The entity carries the same kit whose key GetElement compares against, along with
            // the name, category and template key.
            FamilyEntity entity = new FamilyEntity(familyName, selectionInfo.Group.CategoryCode, kit, rugFamilyFileMaster.Key);

            family.SetEntity(entity);
        }

        public override void UpdateEveryTime(Autodesk.Revit.DB.Family family, ApplianceInfo applianceInfo)
        {
            if (family == null)
            {
                return;
            }

            ApplianceSelectionInfo selectionInfo = SeacdDocument.ApplianceContainer.SelectionInfos.TryItem(applianceInfo.SelectionInfoUid);
            // Runs on every call, unlike UpdateFirstTimeOnly, and only touches the family's stored
            // id.
            family.SyncId(selectionInfo);
        }

        // SelectionInfoから、FamilyNameを生成する
        private static string GetFamilyName(ApplianceSelectionInfo selectionInfo)
        {
            // Segments are joined with SefrConstants.Separator: maker title, then the catalog date
            // if present, then the group names joined by the same separator.
            var familyNameSegments = new List<string>();

            familyNameSegments.Add(selectionInfo.MakerTitle);

            // A blank date, an ASCII hyphen or a full-width hyphen all mean "no date", so that
            // segment is skipped. For example, maker "M", date "-" and groups ["A","A"," "] give
            // "M" + sep + "A".
            if (!String.IsNullOrWhiteSpace(selectionInfo.CatalogIssuedDate) 
                && selectionInfo.CatalogIssuedDate != "-" 
                && selectionInfo.CatalogIssuedDate != "－")
            {
                familyNameSegments.Add(selectionInfo.CatalogIssuedDate);
            }

            // Blank names are dropped and duplicates removed, keeping first-seen order. If every
            // name is blank, an empty segment is still added, so the result ends with the
            // separator.
            var distinctedGroupNames = selectionInfo.Group.GroupNames.Where(name => !String.IsNullOrWhiteSpace(name)).Distinct();
            var groupNamesText = String.Join(SefrConstants.Separator, distinctedGroupNames);

            familyNameSegments.Add(groupNamesText);

            return String.Join(SefrConstants.Separator, familyNameSegments);
        }

        // ApplianceSelectionInfoがもっているメーカーコードとカテゴリーコードから、RugFamilyFileMasterを返す
        private static GenericFamilyFileMaster GetRugFamilyFileMaster(ApplianceSelectionInfo selectionInfo)
        {
            string makerKey = SefrMaster.ToMakerKey(selectionInfo.MakerUid);

            GenericFamilyFileMaster rugFamilyFileMaster = null;
            // First lookup is maker-specific: maker key, then catalog uid, then the first entry
            // whose group key equals the selection's group key. Each null-conditional step leaves
            // applianceGroupMap null when a level is missing.
            var applianceGroupMap = SefrMaster.Current.FamilyMap.GenericFamilyMapCollection.TryItem(makerKey)?.FamilyApplianceMapCollection.TryItem(selectionInfo.Group.CatalogUid)?.FirstOrDefault(item => item.GroupKey == selectionInfo.Group.Key);

            if (applianceGroupMap != null)
            {
                rugFamilyFileMaster = SefrMaster.Current.FamilyMap.GetRugFamilyFileMap(applianceGroupMap.FamilyFileKey);
            }

            // Also taken when a maker mapping exists but its FamilyFileKey resolves to no
            // template.
            if (rugFamilyFileMaster == null)
            {
                GenericFamilyMap genericFamilyMap = SefrMaster.Current.FamilyMap.GenericFamilyMapCollection.TryItem(originalMakerKey);
                var groupKey = groupKeyDic[selectionInfo.Group.CategoryCode];
                // Only the first appliance map collection of the generic maker is searched, by the
                // category-derived group key. If nothing matches, the next line dereferences null
                // and throws.
                var genericApplianceGroupMap = genericFamilyMap.FamilyApplianceMapCollection.FirstOrDefault()?.FirstOrDefault(item => item.GroupKey == groupKey);
                rugFamilyFileMaster = SefrMaster.Current.FamilyMap.GetRugFamilyFileMap(genericApplianceGroupMap.FamilyFileKey);
            }

            return rugFamilyFileMaster;
        }

        #region GenerateのPart.1に相当
        private void CopyFamilyFile(SelfMadeFamilyFile selfMadeFamilyFile, IFile originalFamily)
        {
            // Both target files are deleted beforehand because File.Copy without overwrite throws
            // if the raw file already exists. Clearing the processed path keeps the later SaveAs
            // from meeting a leftover file.
            if (!System.IO.Directory.Exists(selfMadeFamilyFile.RawFamily.FolderPath))
            {
                System.IO.Directory.CreateDirectory(selfMadeFamilyFile.RawFamily.FolderPath);
            }

            if (System.IO.File.Exists(selfMadeFamilyFile.RawFamily.FullPath))
            {
                System.IO.File.Delete(selfMadeFamilyFile.RawFamily.FullPath);
            }

            if (!System.IO.Directory.Exists(selfMadeFamilyFile.ProcessedFamily.FolderPath))
            {
                System.IO.Directory.CreateDirectory(selfMadeFamilyFile.ProcessedFamily.FolderPath);
            }

            if (System.IO.File.Exists(selfMadeFamilyFile.ProcessedFamily.FullPath))
            {
                System.IO.File.Delete(selfMadeFamilyFile.ProcessedFamily.FullPath);
            }

            System.IO.File.Copy(originalFamily.FullPath, selfMadeFamilyFile.RawFamily.FullPath);
        }
        #endregion

        #region GenerateのPart.2に相当
        private bool AddSharedParameterToFamily(DefinitionFile difinitionFile, SelfMadeFamilyFile familyFile, ApplianceSelectionInfo selectionInfo)
        {
            // Parameters are added only if their GUID appears both in the category's list and in
            // the shared parameter group named SefrConstants.AddApplianceParameterGroup.
            IEnumerable<SharedFamilyParameterDefinition> addParameterParameters = GetAddParameterList(selectionInfo.Group.CategoryCode);
            Autodesk.Revit.DB.Document familyRugRawdocument = RevitDocument.Application.OpenDocumentFile(familyFile.RawFamily.FullPath);
            // With no definition file, or no such group, the transaction is skipped and the
            // template is saved unchanged as the processed file.
            var groupFamilyParameters = difinitionFile == null ? null : difinitionFile.Groups.FirstOrDefault(group => group.Name == SefrConstants.AddApplianceParameterGroup);

            if (groupFamilyParameters != null)
            {
                // The join pairs each shared definition with the wanted entry of the same GUID,
                // taking the built-in group and element type from the wanted entry. Grouping by
                // GUID then lets the loop handle each parameter once.
                var paramList = groupFamilyParameters.Definitions.OfType<ExternalDefinition>()
                    .Join(addParameterParameters, def => def.GUID, map => map.Key, (def, map) => new AddFamilyParameter(def, map.Group, map.ElementType))
                    .GroupBy(param => param.Key);

                using (Autodesk.Revit.DB.Transaction familyTranslation = new Autodesk.Revit.DB.Transaction(familyRugRawdocument))
                {
                    familyTranslation.Start("FamilyDocument");

                    try
                    {
                        foreach (var apl in paramList)
                        {
                            AddFamilyParameter param = apl.FirstOrDefault();
                            // Looking up by GUID keeps a parameter the template already has from
                            // being added twice.
                            FamilyParameter familyParam = familyRugRawdocument.FamilyManager.get_Parameter(param.Key);
                            logger.Debug(LogUtilities.GetStartLog("Parameter.Name：{0}", param.Definition.Name));
                            
                            if (familyParam == null)
                            {
                                logger.Debug("Try add parameter");
                                logger.DebugFormat("Try add group: {0}", param.Group.ToString());
                                familyRugRawdocument.FamilyManager.AddParameter(param.Definition, param.Group, param.IsInstance);
                            }
                            else
                            {
                                logger.Debug("Already added");
                            }

                            logger.Debug(LogUtilities.GetEndLog("Parameter.Name：{0}", param.Definition.Name));
                        }

                        familyTranslation.Commit();
                    }
                    catch (Exception ex)
                    {
                        // On any failure the whole transaction is rolled back, so either all
                        // missing parameters are added or none are. The file is still saved below
                        // either way.
                        ExceptionUtilities.DebugException(ex, "■■■Exception Information■■■\r\n", false, null);
                        familyTranslation.RollBack();
                    }
                }
            }

            // The document is saved under the processed path and then closed without saving again,
            // so the raw file on disk stays the unmodified copy. Generate ignores the returned
            // bool.
            familyRugRawdocument.SaveAs(familyFile.ProcessedFamily.FullPath);
            return familyRugRawdocument.Close(false);
        }

        private IEnumerable<SharedFamilyParameterDefinition> GetAddParameterList(ModelConstants.ApplianceCategoryCodes categoryCode)
        {
            // Collects two kinds of parameters for the category. Appliance parameter keys are
            // matched by their own key, while family parameter keys are matched by their Revit
            // GUID. Entries whose RevitKey is not a GUID (Guid.Empty) are dropped before either
            // join.
            GenericKeyedCollection<Guid, SharedFamilyParameterDefinition> collection = new GenericKeyedCollection<Guid, SharedFamilyParameterDefinition>();
            IEnumerable<Guid> addParameterUids = SefrMaster.Current.ParameterMap.GetAddParameterUids(categoryCode);

            var applianceParameterAddList = SefrMaster.Current.ParameterMap.ApplianceParameterKeyCollection
                .Where(x => x.RevitKey.ToGuid() != Guid.Empty);
            var applianceAddList = addParameterUids.Join(applianceParameterAddList, uid => uid, map => map.Key, 
                (uid, map) => new SharedFamilyParameterDefinition(map.RevitKey.ToGuid(), map.ToString(), map.Definition.BuiltInParamterGroup, map.Option.ElementType));

            collection.AddRange(applianceAddList);

            var appliaceParameterList = SefrMaster.Current.ParameterMap.FamilyParameterKeyCollection
                .Where(x => x.RevitKey.ToGuid() != Guid.Empty);
            var appliaceAddList = addParameterUids.Join(appliaceParameterList, uid => uid, map => map.RevitKey.ToGuid(), 
                (uid, map) => new SharedFamilyParameterDefinition(map.RevitKey.ToGuid(), map.ToString(), map.Definition.BuiltInParamterGroup, map.Option.ElementType));
            collection.AddRange(appliaceAddList);

            return collection;
        }
        #endregion

        #region FamilyDocumentの修正作業に必要な定義たち

        /// <summary>現場登録RugFamilyに登録するパラメータ</summary>
        class AddFamilyParameter // Used in Part.2
        {
            public Guid Key { get; }
            public ExternalDefinition Definition { get; }
            public BuiltInParameterGroup Group { get; }
            public bool IsInstance { get; }

            public AddFamilyParameter(ExternalDefinition definition, BuiltInParameterGroup group, SefrConstants.ElementType elementType)
            {
                this.Key = definition.GUID;
                this.Definition = definition;
                this.Group = group;
                // Instance parameters only for ElementInstance; any other element type is added as
                // a type parameter.
                this.IsInstance = elementType == SefrConstants.ElementType.ElementInstance;
            }

            public override string ToString() => this.Definition.Name;
        }

        class SharedFamilyParameterDefinition : IEntityKey<Guid> // Used in Part.2
        {
            /// <summary>
            /// Kept only for ToString; matching uses Key.
            /// </summary>
            string name;

            public SharedFamilyParameterDefinition(Guid uid, string name, BuiltInParameterGroup group, SefrConstants.ElementType elementType)
            {
                this.Key = uid;
                this.name = name;
                this.Group = group;
                this.ElementType = elementType;
            }

            public Guid Key { get; }
            public BuiltInParameterGroup Group { get; }
            public SefrConstants.ElementType ElementType { get; }

            public override string ToString() => this.name;
        }

        #endregion

        #region GenerateのPart.3に相当
        /// <summary>
        /// Each file is checked first, so calling this when a file was never created does nothing
        /// for it.
        /// </summary>
        private void DeleteFamilyFiles(SelfMadeFamilyFile selfMadeFamilyFile)
        {
            if (System.IO.File.Exists(selfMadeFamilyFile.RawFamily.FullPath))
            {
                System.IO.File.Delete(selfMadeFamilyFile.RawFamily.FullPath);
            }

            if (System.IO.File.Exists(selfMadeFamilyFile.ProcessedFamily.FullPath))
            {
                System.IO.File.Delete(selfMadeFamilyFile.ProcessedFamily.FullPath);
            }
        }
        #endregion

        private void DeleteOldFamilySymbols(Autodesk.Revit.DB.Family family)
        {
            ExceptionUtilities.Try(() =>
            {
                // The ids are captured before duplicating, so the new default-named type is not in
                // the set and survives the deletions. Old types are deleted only if the duplicate
                // succeeds, so a family is never left without a type by this method.
                ISet<ElementId> originalTypeIds = family.GetFamilySymbolIds();
                var originalType = RevitDocument.GetElement(originalTypeIds.FirstOrDefault()) as FamilySymbol;

                if (FamilyUtilities.TryDuplicateFamilyTypes(SefrConstants.DefaltFamilyType, originalType, out FamilySymbol _))
                {
                    foreach (ElementId id in originalTypeIds)
                    {
                        RevitDocument.Delete(id);
                    }
                }
            });
        }

        /// <summary>
        /// Uses the same template resolution as Generate, including the generic fallback, so the
        /// installation type matches the template a generated family is built from.
        /// </summary>
        public AlriDex.Revit.Model.RevitParams.InstallationTypes GetInstallationTypes(ApplianceSelectionInfo selectionInfo)
        {
            GenericFamilyFileMaster rugFamilyFileMaster = GetRugFamilyFileMaster(selectionInfo);

            return rugFamilyFileMaster.InstallationType;
        }

        #region GenerateのPart.1に相当
        /// <summary>
        /// Both working files sit in Application.GenericFamilyDirPath. The raw one's name is the
        /// family name prefixed with "Raw", so for family "M_A" the names are "RawM_A" and "M_A".
        /// </summary>
        private class SelfMadeFamilyFile
        {
            public SelfMadeFamilyFile(string familyName)
            {
                var folderPath = Application.GenericFamilyDirPath;
                var rawFamilyFileName = "Raw" + familyName;

                this.RawFamily = new FamilyFile(folderPath, rawFamilyFileName);
                this.ProcessedFamily = new FamilyFile(folderPath, familyName);
            }

            public IFile RawFamily { get; }
            public IFile ProcessedFamily { get; }

            public override string ToString() => this.ProcessedFamily.Name;
        }
        #endregion

        #endregion
    }
}
