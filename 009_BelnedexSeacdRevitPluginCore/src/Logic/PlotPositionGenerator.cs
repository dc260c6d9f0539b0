using AlriDex.Geometory;
using System.Collections.Generic;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// 平面図上の機器の位置を表す　
    /// </summary>
    public class GenericPosition : IPositionable
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="orientation"></param>
        /// <param name="positionCollection"></param>
        public GenericPosition(IPoint orientation, IEnumerable<IPoint> positionCollection)
        {
            // Both values are stored as given without null checks, so later changes a caller makes
            // to the passed sequence show through PositionCollection.
            this.Orientation = orientation;
            this.PositionCollection = positionCollection;
        }

        /// <summary>
        /// 機器の向き
        /// </summary>
        public IPoint Orientation { get; }

        /// <summary>
        /// 機器の位置集合
        /// </summary>
        public IEnumerable<IPoint> PositionCollection { get; }
    }
}
