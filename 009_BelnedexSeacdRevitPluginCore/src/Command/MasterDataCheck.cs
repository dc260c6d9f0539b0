/*
 * Builds a plain-text report of master-data gaps and writes it to MasterDataTest.txt in the
 * process's current directory. For each appliance maker whose Uid yields a non-blank maker key, it
 * gathers that maker's group maps from the SefrMaster family map across all of the maker's
 * catalogs. CheckGroupKey then lists the catalog group keys that no gathered map refers to.
 * CheckSpecKey builds a separate section listing group keys whose spec groups point at spec keys
 * the catalog does not define.
 */
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Logic;

namespace Belnedex.Seacd.Revit.Plugin.Core.Command
{
    public static class MasterDataCheck
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public static void MasterDataCheckExecute()
        {
            // The path depends on Environment.CurrentDirectory, so the report's location follows
            // whatever working directory the host process has at the time.
            var filePath = Path.Combine(Environment.CurrentDirectory, "MasterDataTest.txt");

            string writeData = "";
            // Makers whose Uid converts to a null or whitespace maker key are dropped here and get
            // no section in the report.
            foreach (var maker in
                from item in MasterData.Current.ApplianceMakerContainer.Items
                where !string.IsNullOrWhiteSpace(SefrMaster.ToMakerKey(item.Uid))
                select item)
            {
                var makerKey = SefrMaster.ToMakerKey(maker.Uid);
                // When the maker has no family map, the null-conditional below leaves familyMaps
                // empty, so every V and AC group key of that maker is reported as missing.
                var familyMap = SefrMaster.Current.FamilyMap.GenericFamilyMapCollection.TryItem(makerKey);
                writeData += $"■{maker.Title}:" + Environment.NewLine;
                var familyMaps = new List<GenericFamilyApplianceGroupMap>();
                foreach (var cataolog in maker.Catalogs)
                {
                    // Maps are collected from every catalog in maker.Catalogs, while CheckGroupKey
                    // walks only the latest catalog collection, so a key mapped only under an
                    // older catalog still counts as present.
                    familyMaps.AddRange(familyMap?.FamilyApplianceMapCollection.TryItem(cataolog.Uid) ?? Enumerable.Empty<GenericFamilyApplianceGroupMap>());
                }
                    
                //マスタにあるGroupKeyの存在チェック
                writeData += CheckGroupKey(maker, familyMaps);
            }
            // WriteAllText replaces any existing file, so each run leaves only the latest report.
            File.WriteAllText(filePath, writeData);

        }

        /// <summary>
        /// Returns one report section: a header, then each catalog that has V appliances with its
        /// file path and its V group keys that no map matches, then the AC catalogs with their
        /// outdoor keys followed by their indoor keys. A catalog's path is printed even when none
        /// of its keys are missing. A catalog with both kinds appears in both parts.
        /// </summary>
        public static string CheckGroupKey(ApplianceMaker maker, IEnumerable<GenericFamilyApplianceGroupMap> familyMaps)
        {
            string ret = "";
            ret += "GroupKeyがFamilyMapにない";
            ret += Environment.NewLine;
            var catalogs = maker.GetLatestCatalogCollection();
            foreach (var catalog in catalogs.Where(item => item.VApplianceExists))
            {
                //カタログ名
                ret += catalog.Entity.FilePath;
                ret += Environment.NewLine;
                foreach (var group in catalog.Entity.ApplianceGroups.Where(g => g.IsVAppliance))
                {
                    // Matching is exact string equality on GroupKey, scanning the whole map list
                    // for each group.
                    if (!familyMaps.Any(map => map.GroupKey == group.Key))
                    {
                        ret += group.Key;
                        ret += Environment.NewLine;
                    }
                }
            }
            ret += Environment.NewLine;
            ret += Environment.NewLine;
            foreach (var catalog in catalogs.Where(item => item.AcApplianceExists))
            {
                //カタログ名
                ret += catalog.Entity.FilePath;
                ret += Environment.NewLine;
                foreach (var group in catalog.Entity.ApplianceGroups.Where(g => g.IsAcOutdoorAppliance))
                {
                    if (!familyMaps.Any(map => map.GroupKey == group.Key))
                    {
                        ret += group.Key;
                        ret += Environment.NewLine;
                    }
                }
                foreach (var group in catalog.Entity.ApplianceGroups.Where(g => g.IsAcIndoorAppliance))
                {
                    if (!familyMaps.Any(map => map.GroupKey == group.Key))
                    {
                        ret += group.Key;
                        ret += Environment.NewLine;
                    }
                }
            }
            ret += Environment.NewLine;

            return ret;

        }

        /// <summary>
        /// Collects group keys whose spec groups name a SpecKey that is absent from the catalog's
        /// ApplianceSpecs and returns them under one header. A key is added once per failing spec
        /// group, so the same key can appear several times.
        /// </summary>
        private static string CheckSpecKey(ApplianceMaker maker)
        {
            var makerKey = SefrMaster.ToMakerKey(maker.Uid);
            var catalogs = maker.GetLatestCatalogCollection();
            
            List<string> notExistsGroupKeys = new List<string>();
            foreach (var catalog in catalogs)
            {
                var x = catalog.Entity;
                // Only groups whose CatalogUid equals this catalog's Uid are checked, which keeps
                // groups listed under another catalog out of this pass.
                var groups = x.ApplianceGroups.Where(item => item.CatalogUid == catalog.Uid);
                //機器
                if (catalog.VApplianceExists)
                {
                    foreach (var group  in groups)
                    {
                        foreach(var specGroup in x.ApplianceSpecGroups.Where(item => item.GroupKey == group.Key))
                        {
                            if(!x.ApplianceSpecs.Any(item => item.Key == specGroup.SpecKey))
                            {
                                notExistsGroupKeys.Add(group.Key);
                            }
                        }
                    }
                }
                if (catalog.AcApplianceExists)
                {
                    // A multi-type outdoor group checks its own spec groups and then the spec
                    // groups of every paired indoor group. In the paired case the indoor key is
                    // recorded, and the continue keeps the package-type check from running as
                    // well.
                    foreach (var group in groups.Where(item => item.IsAcOutdoorAppliance))
                    {
                        if (group.IsMultiType)
                        {
                            foreach(var specGroup in x.ApplianceSpecGroups.Where(item => item.GroupKey == group.Key))
                            {
                                if(!x.ApplianceSpecs.Any(item => item.Key == specGroup.SpecKey))
                                {
                                    notExistsGroupKeys.Add(group.Key);
                                }
                            }
                            foreach (var groupCombination in x.AcGroupCombinations.Where(item => item.OutdoorGroupKey == group.Key))
                            {
                                foreach(var specGroup in x.ApplianceSpecGroups.Where(item => item.GroupKey == groupCombination.IndoorGroupKey))
                                {
                                    if (!x.ApplianceSpecs.Any(item => item.Key == specGroup.SpecKey))
                                    {
                                        notExistsGroupKeys.Add(specGroup.GroupKey);
                                    }
                                }
                            }
                            continue;
                        }
                        // For a package type, a missing indoor spec records the outdoor key. Each
                        // set combination built on that indoor spec is then checked, and a missing
                        // component spec records the indoor key.
                        if (group.IsPackageType)
                        {
                            foreach (var groupCombination in x.AcGroupCombinations.Where(item => item.OutdoorGroupKey == group.Key))
                            {
                                foreach (var specGroup in x.ApplianceSpecGroups.Where(item => item.GroupKey == groupCombination.IndoorGroupKey))
                                {
                                    if (!x.ApplianceSpecs.Any(item => item.Key == specGroup.SpecKey))
                                    {
                                        notExistsGroupKeys.Add(group.Key);
                                    }
                                    foreach (var setCombination in x.AcSetCombinations.Where(item => item.SetSpecKey == specGroup.SpecKey))
                                    {
                                        if (!x.ApplianceSpecs.Any(item => item.Key == setCombination.SpecKey))
                                        {
                                            notExistsGroupKeys.Add(specGroup.GroupKey);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
           
            // With no findings the section still carries its header, followed by blank lines.
            return 
                "" + 
                "GroupKeyに対応するSpecKeyがない" + Environment.NewLine + 
                string.Join(Environment.NewLine, notExistsGroupKeys) +
                Environment.NewLine + Environment.NewLine;
        }
    }
}
