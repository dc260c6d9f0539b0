namespace Belnedex.DrawingObjects.BaseCollections
{

    using System;
    using System.Collections.Generic;


    /// <summary>図面座標のコレクション。</summary>
    [Serializable]
    public class SdoPointCollection
    {
        /// <summary>座標。</summary>
        private readonly List<SdoPoint> _items;

        /// <summary>コンストラクタ。</summary>
        public SdoPointCollection()
        {
            _items = new List<SdoPoint>();
        }

        /// <summary>座標数を取得する。</summary>
        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>座標を添え字で取得及び設定する。</summary>
        public IList<SdoPoint> Item
        {
            get { return _items; }
        }
    }

}
