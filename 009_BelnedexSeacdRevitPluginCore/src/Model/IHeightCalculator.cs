namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// 高さを算出する操作を表します。
    /// </summary>
    public interface IHeightCalculator
    {
        /// <summary>
        /// 指定された機器の高さを取得する。
        /// </summary>
        /// <param name="installation">対象の機器配置</param>
        decimal CalcHeight(IInstallationPosition installation);
    }
}
