namespace AlriDex.Common
{
    public enum PluginResult
    {
        Failed = -1,
        Succeeded = 0,
        Cancelled = 1,
    }
}
