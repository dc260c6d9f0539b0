namespace Belnedex.CadDrawing
{

    using System;
    using DB = Teigha.DatabaseServices;


    /// <summary>ページ内の図形(Entity)の情報。</summary>
    /// <remarks>検索結果として返す。図形そのものは必要な時にだけ開く。</remarks>
    public class CadEntityInfo
    {
        /// <summary>オブジェクトID。</summary>
        private DB.ObjectId _objectId;

        /// <summary>内部作成コンストラクタ。</summary>
        /// <param name="objectId">図形のオブジェクトID。</param>
        internal CadEntityInfo(DB.ObjectId objectId)
        {
            _objectId = objectId;
        }

        /// <summary>オブジェクトIDを返す。</summary>
        internal DB.ObjectId ObjectId
        {
            get { return _objectId; }
        }

        /// <summary>図形のレイヤが非表示かどうかを返す。</summary>
        public bool IsLayerOff()
        {
            bool ret = false;
            using (DB.DBObject dbo = _objectId.GetObject(DB.OpenMode.ForRead))
            {
                if (dbo is DB.Entity entity && !entity.LayerId.IsNull)
                {
                    using (DB.DBObject ldbo = entity.LayerId.GetObject(DB.OpenMode.ForRead))
                    {
                        if (ldbo is DB.LayerTableRecord ltr)
                        {
                            ret = ltr.IsOff;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>図形を読み取り用に開いて返す。</summary>
        /// <typeparam name="T">図形の型。</typeparam>
        /// <returns>指定の型の図形。型が異なる場合は null を返す。使用後は Dispose すること。</returns>
        internal T GetEntity<T>() where T : DB.Entity
        {
            DB.DBObject dbo = _objectId.GetObject(DB.OpenMode.ForRead);
            if (dbo is T entity)
            {
                return entity;
            }
            dbo.Dispose();
            return null;
        }
    }

}
