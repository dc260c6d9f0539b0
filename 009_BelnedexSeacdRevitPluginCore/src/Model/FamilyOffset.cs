/*
 * Keeps nine nullable decimal offsets, four with the V prefix and five with the Ac prefix, seeded
 * from Application.SefrAppConfig when constructed. Every setter routes the value through Roud, so
 * both the seeded values and any later assignment are stored only after conversion by
 * SefrAppConfig.ConvertSetValue with the SefrConstants offset bounds.
 */
using Belnedex.Seacd.Revit.Document.Model;
using log4net;
using System.Reflection;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    public class FamilyOffset
    {
        private decimal? vTentsuriOffset;

        private decimal? vYukaokiOffset;

        private decimal? vKabekakeOffset;

        private decimal? vTenumeOffset;

        private decimal? acTentsuriOffset;

        private decimal? acYukaokiOffset;

        private decimal? acKabekakeOffset;

        private decimal? acInpeiOffset;

        private decimal? acCassetteOffset;

        /// <summary>
        /// Assigns through the properties rather than the fields so the config values get the same
        /// Roud conversion as later edits; the config is read only here, so later config changes do
        /// not reach an existing instance.
        /// </summary>
        public FamilyOffset()
        {
            VTentsuri = Application.SefrAppConfig.VTentsuriOffset;
            VYukaoki = Application.SefrAppConfig.VYukaokiOffset;
            VKabekake = Application.SefrAppConfig.VKabekakeOffset;
            VTenume = Application.SefrAppConfig.VTenumeOffset;
            AcTentsuri = Application.SefrAppConfig.AcTentsuriOffset;
            AcYukaoki = Application.SefrAppConfig.AcYukaokiOffset;
            AcKabekake = Application.SefrAppConfig.AcKabekakeOffset;
            AcInpei = Application.SefrAppConfig.AcInpeiOffset;
            AcCassette = Application.SefrAppConfig.AcCassetteOffset;
        }

        public decimal? VTentsuri { get => vTentsuriOffset; set => vTentsuriOffset = Roud(value); }

        public decimal? VYukaoki { get => vYukaokiOffset; set => vYukaokiOffset = Roud(value); }

        public decimal? VKabekake { get => vKabekakeOffset; set => vKabekakeOffset = Roud(value); }

        public decimal? VTenume { get => vTenumeOffset; set => vTenumeOffset = Roud(value); }

        public decimal? AcTentsuri { get => acTentsuriOffset; set => acTentsuriOffset = Roud(value); }

        public decimal? AcYukaoki { get => acYukaokiOffset; set => acYukaokiOffset = Roud(value); }

        public decimal? AcKabekake { get => acKabekakeOffset; set => acKabekakeOffset = Roud(value); }

        public decimal? AcInpei { get => acInpeiOffset; set => acInpeiOffset = Roud(value); }

        public decimal? AcCassette { get => acCassetteOffset; set => acCassetteOffset = Roud(value); }

        /// <summary>
        /// Forwards the value together with SefrConstants.MaxOffset and MinOffset to
        /// SefrAppConfig.ConvertSetValue and stores whatever that returns, null included.
        /// </summary>
        private decimal? Roud(decimal? value)
        {
            return SefrAppConfig.ConvertSetValue(value, SefrConstants.MaxOffset, SefrConstants.MinOffset);
        }
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
