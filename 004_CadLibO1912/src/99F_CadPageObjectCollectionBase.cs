/*
 * A List of page objects with a linear lookup by ObjectId.
 */
namespace Belnedex.CadDrawing
{

    using Belnedex.DrawingObjects;
    using System.Collections.Generic;
    using System;
    using DB = Teigha.DatabaseServices;


    /// <summary>ページ内オブジェクトコレクションスーパークラス。</summary>
    /// <remarks>テンプレートでTItemはCadPageObjectBaseScの継承が必須。</remarks>
    /// <see cref="Belnedex.CadDrawing.CadPageObjectBase"/>
    [Serializable]
    public class CadPageObjectCollectionBase<TItem> : List<TItem> where TItem : CadPageObjectBase
    {
        /// <summary>コンストラクタ。</summary>
        public CadPageObjectCollectionBase()
        {
        }

        /// <summary>オブジェクトIDからCadPageObjectBaseを取得する。</summary>
        /// <param name="objId">オブジェクトID。</param>
        /// <returns>CadPageObjectBase。存在しない場合はnullを返す。</returns>
        internal TItem ObjectIdOf(DB.ObjectId objId)
        {
            TItem item = default(TItem);
            foreach (TItem tl in this)
            {
                // ObjectId values are compared and the first match in list order wins; with no
                // match, including an empty list, the default null is returned because TItem is a
                // class.
                if (tl.ObjectId == objId)
                {
                    item = tl;
                    break;
                }
            }
            return item;
        }
    }

}
