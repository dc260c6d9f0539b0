/*
 * Holds string prefixes for the config, environment config and web config names, plus a Timeout10
 * value of 10000, with no logic.
 */
using AlriDex.Common;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    public static class MutexLockConstants
    {
        public const string ConfigFileHeaderName = "Belnedex.SeacdForRevit.Config.";
        public const string EnvConfigFileHeaderName = "Belnedex.SeacdForRevit.SeacdForRevitEnv.config.";
        public const string WebConfigFileHeaderName = "Belnedex.SeacdForRevit.WebConfig.";
        public const int Timeout10 = 10000;
    }

}
