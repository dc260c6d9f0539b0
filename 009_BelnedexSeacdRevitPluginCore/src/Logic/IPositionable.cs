using System.Collections.Generic;

using AlriDex.Geometory;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// 位置情報列挙可能オブジェクトを表す操作を定義します。
    /// </summary>
    public interface IPositionable
    {
        /// <summary>
        /// 位置を取得します。
        /// </summary>
        IPoint Orientation { get; }

        /// <summary>
        /// 位置情報列を取得します。
        /// </summary>
        IEnumerable<IPoint> PositionCollection { get; }
    }
}
