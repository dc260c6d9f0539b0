using System;

using Autodesk.Revit.DB;

using AlriDex.Common;
using static AlriDex.Revit.Model.RevitParams;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// 機器の配置を表す操作を定義します。
    /// </summary>
    public interface IInstallationPosition : IEntityKey<Guid>
    {
        /// <summary>
        /// 天井高を取得します。
        /// </summary>
        decimal CeilingHeight { get; }
        /// <summary>
        /// 機器の配置方法を取得します。
        /// </summary>
        InstallationTypes InstallationType { get; }
        /// <summary>
        /// 文書から対象の機器を取得します。
        /// </summary>
        Element GetElement();
        /// <summary>
        /// 建築モデル階を取得します。
        /// </summary>
        Level GetLevel();
    }
}
