/*
 * Copies one Revit MEP zone into the surface document as a Zone. The zone gets its name, unique id
 * and cooling, heating, dehumidification and humidification set points converted to project units.
 * Its id is "zone-" plus the Revit element id, so calling Analyze again for the same zone adds
 * nothing.
 */
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using AlriDex.SurfaceModel;
using Document = AlriDex.SurfaceModel.Document;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.SurfaceAnalyzer
{
    /// <summary>
    /// スペース用DME
    /// </summary>
    internal class ZoneAnalyzer
    {
        /// <summary>
        /// ロガー
        /// </summary>
        log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().ReflectedType);

        public ZoneAnalyzer()
        {
        }

        public static void Analyze(Autodesk.Revit.DB.Document revitDocument, Document surfaceDocument, Autodesk.Revit.DB.Mechanical.Zone revitZone)
        {
            // A null zone, for example a space with no zone, adds nothing.
            if (revitZone == null)
            {
                return;
            }

            // ゾーンがあるか
            var zoneKey = "zone-" + revitZone.Id.IntegerValue.ToString();
            // Example: Revit zone 2051 gives "zone-2051". When that id already exists the method
            // returns, so the values from the first call are kept.
            if (surfaceDocument.Zones.Any(item => item.Id == zoneKey)) 
            {
                return;
            }


            var zone = new AlriDex.SurfaceModel.Zone();
            zone.Id = "zone-" + revitZone.Id.IntegerValue.ToString();
            zone.Name = revitZone.Name;
            // Temperature set points use the temperature unit key and humidity set points use the
            // relative-humidity key.
            zone.CoolingSetPoint = revitZone.CoolingSetPoint.ToProjectUnitAsDouble(UnitTypeKeys.AcUnitsTemperature);
            zone.HeatingSetPoint = revitZone.HeatingSetPoint.ToProjectUnitAsDouble(UnitTypeKeys.AcUnitsTemperature);
            zone.DehumidificationSetPoint = revitZone.DehumidificationSetPoint.ToProjectUnitAsDouble(UnitTypeKeys.AcUnitsRelHumidity);
            zone.HumidificationSetPoint = revitZone.HumidificationSetPoint.ToProjectUnitAsDouble(UnitTypeKeys.AcUnitsRelHumidity);
            zone.CadObjectId = revitZone.UniqueId;

            surfaceDocument.Zones.Add(zone);
        }
    }
}
