namespace Belnedex.CadDrawing
{

    using System;
    using System.Collections.Generic;


    /// <summary>図形情報の集合(検索結果)。</summary>
    public class CadEntityInfoSelecter
    {
        /// <summary>図形情報。</summary>
        private readonly List<CadEntityInfo> _items;

        /// <summary>内部コンストラクタ。</summary>
        /// <param name="items">図形情報。</param>
        internal CadEntityInfoSelecter(List<CadEntityInfo> items)
        {
            _items = items;
        }

        /// <summary>すべての図形情報を取得する。</summary>
        public List<CadEntityInfo> Items
        {
            get { return _items; }
        }
    }

}
