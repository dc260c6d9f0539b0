/*
 * Groups constant name prefixes for the add-in's config, environment config and web config,
 * together with a timeout value, for mutex locking.
 */
namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model
{
    public static class MutexLockConstants
    {
        public const string ConfigFileHeaderName = "Belnedex.BrarerexForRevit.Config.";
        public const string EnvConfigFileHeaderName = "Belnedex.BrarerexForRevit.BrarerexForRevitEnv.config.";
        public const string WebConfigFileHeaderName = "Belnedex.BrarerexForRevit.WebConfig.";
        public const int Timeout10 = 10000;
    }
}
