/*
 * Upgrades the data stored in a Revit document to newer format versions of a SefrDocument. Convert
 * walks a list of converters, each pairing a target version with a migration function. It runs
 * those whose version is newer than the document's FormatVersion and stamps that version once a
 * run reports a change. The single migration rewrites the JSON string stored on family instances:
 * the old shape holds separate floor and room ids, and the new FamilyInstanceEntity holds the
 * appliance id with one location id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Autodesk.Revit.DB;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using Belnedex.CommonEntity;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    public static class RevitFileVersionUp
    {
        /// <summary>
        /// Pairs the format version a migration produces with the function that performs it on the
        /// project and Revit document.
        /// </summary>
        private class Converter
        {
            public Converter(Version checkVersion, Func<Project, Autodesk.Revit.DB.Document, bool> execute)
            {
                CheckVersion = checkVersion;
                Execute = execute;
            }

            public Version CheckVersion { get; }
            public Func<Project, Autodesk.Revit.DB.Document, bool> Execute { get; }
        }

        public static bool Convert(SefrDocument sefrDocument, Autodesk.Revit.DB.Document revitDocument)
        {
            var converterList = new List<Converter>();
            // Entries must be listed in ascending version order, since each successful run raises
            // FormatVersion and later checks compare against it.
            converterList.Add(new Converter(SefrConstants.Version_1_1_1_0, Convert_1_1_0_0_To_1_1_1_0));

            var hasConverted = false;
            foreach (var converter in converterList)
            {
                ExceptionUtilities.Try(() =>
                {
                    // A converter runs only when its target version is strictly newer than the
                    // document's format version, so a document already at that version is left
                    // untouched.
                    if (converter.CheckVersion > sefrDocument.Information.FormatVersion && (converter.Execute != null))
                    {
                        // hasConverted is accumulated with |=, so once any converter returns true,
                        // every later converter that runs also stamps its version, even if it
                        // returns false.
                        hasConverted |= converter.Execute(sefrDocument.SeacdDocument, revitDocument);
                        if (hasConverted)
                        {
                            sefrDocument.Information.FormatVersion = converter.CheckVersion;
                        }
                    }
                });
            }
            return hasConverted;
        }


        /// <summary>
        /// Mirrors the members of the old JSON stored on a family instance; DataMember marks the
        /// properties that deserialization maps.
        /// </summary>
        [DataContract]
        [Serializable]
        private class OldApplianceCustomParameter
        {
            [DataMember]
            public Guid? ApplianceUid { get; set; }

            [DataMember]
            public Guid? InstalledFloorUid { get; set; }

            [DataMember]
            public Guid? InstalledRoomUid { get; set; }
        }

        private static bool Convert_1_1_0_0_To_1_1_1_0(Project project, Autodesk.Revit.DB.Document revitDocument)
        {
            var taskresultlist = new List<FamilyInstance>();

            // First pass: keep only instances whose family symbol carries a FamilySymbolEntity.
            foreach (var i in FamilyUtilities.GetFamilyInstances(revitDocument))
            {
                var entity = FamilySymbolEntity.GetFamilySymbolEntity(i.Symbol);
                if (entity != null)
                {
                    taskresultlist.Add(i);
                }
            }

            var result = new List<FamilyInstance>();
            foreach (var familyInstance in taskresultlist)
            {
                var json = CustomParameterUtilities.GetEntityStringKey(familyInstance);
                // Second pass: strings that fail to deserialize are skipped silently, and an
                // instance qualifies when either its floor id or its room id is set.
                try
                {
                    var osm = EntityBase.DeserializeJsonString<OldApplianceCustomParameter>(json);
                    if (osm != null)
                    {
                        if (osm.InstalledFloorUid != null || osm.InstalledRoomUid != null)
                        {
                            result.Add(familyInstance);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            var hasConverted = false;
            foreach (var familyInstance in result)
            {
                var json = CustomParameterUtilities.GetEntityStringKey(familyInstance);
                try
                {
                    var osm = EntityBase.DeserializeJsonString<OldApplianceCustomParameter>(json);
                    // Floor takes priority: when both ids are set, the room id is dropped and the
                    // new entity gets the appliance id with the floor id.
                    if (osm.InstalledFloorUid != null)
                    {
                        var nsm = new FamilyInstanceEntity(osm.ApplianceUid, osm.InstalledFloorUid);
                        CustomParameterUtilities.SetEntity<FamilyInstanceEntity>(familyInstance, nsm);
                    }
                    else
                    if (osm.InstalledRoomUid != null)
                    {
                        var nsm = new FamilyInstanceEntity(osm.ApplianceUid, osm.InstalledRoomUid);
                        CustomParameterUtilities.SetEntity<FamilyInstanceEntity>(familyInstance, nsm);
                    }

                    // Set after any rewritten instance, so the method returns false only when no
                    // instance had a floor or room id in its old JSON.
                    hasConverted = true;
                }
                catch (Exception ex)
                {
                    // Unlike the second pass, a failure while rewriting is rethrown to the caller.
                    throw ex;
                }
            }

            return hasConverted;
        }
    }
}
