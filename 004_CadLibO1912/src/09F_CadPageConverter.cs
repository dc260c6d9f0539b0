namespace Belnedex.CadDrawing
{

    using System;
    using System.Collections.Generic;
    using Belnedex.DrawingObjects;
    using DB = Teigha.DatabaseServices;


    /// <summary>ページ内の図形の変換・抽出。</summary>
    public static class CadPageConverter
    {
        /// <summary>図形(Entity)の種類。名前は Teigha のクラス名。</summary>
        public enum TeighaEntityTypes
        {
            Line,
            Arc,
            Circle,
            Ellipse,
            Polyline2d,
            DBText,
            RasterImage,
            BlockReference,
        }

        /// <summary>モデル空間から、領域にかかる指定種類の図形情報を、種類名ごとに集める。</summary>
        /// <param name="pageData">ページデータ。</param>
        /// <param name="rect">対象領域。</param>
        /// <param name="isOverlap">
        /// 対象領域　含有：True(領域に全体が含まれる図形)
        /// 対象領域　重複：False(領域に一部でもかかる図形)
        /// </param>
        /// <param name="entityTypes">対象の図形の種類。</param>
        /// <param name="entityDic">種類名(TeighaEntityTypes の名前)ごとの図形情報。見つかった図形を追加する。</param>
        public static void GetAllEntityInfoDictionary(CadPageData pageData, SdoRectRegion rect, bool isOverlap, IEnumerable<TeighaEntityTypes> entityTypes, ref Dictionary<string, IList<CadEntityInfo>> entityDic)
        {
            var typeNames = new HashSet<string>();
            foreach (var entityType in entityTypes)
            {
                typeNames.Add(entityType.ToString());
            }
            using (DB.DBObject dbo = pageData.LayoutSelecter.ModelLayout.ObjectId.GetObject(DB.OpenMode.ForRead))
            {
                if (dbo is DB.Layout layout)
                {
                    using (DB.DBObject bdbo = layout.BlockTableRecordId.GetObject(DB.OpenMode.ForRead))
                    {
                        if (bdbo is DB.BlockTableRecord btr)
                        {
                            foreach (var id in btr)
                            {
                                using (DB.DBObject edbo = id.GetObject(DB.OpenMode.ForRead))
                                {
                                    var typeName = edbo.GetType().Name;
                                    if (edbo is DB.Entity && typeNames.Contains(typeName) && edbo.Bounds.HasValue)
                                    {
                                        var min = edbo.Bounds.Value.MinPoint;
                                        var max = edbo.Bounds.Value.MaxPoint;
                                        bool hit;
                                        if (isOverlap)
                                        {
                                            hit = min.X >= rect.X1 && max.X <= rect.X2 && min.Y >= rect.Y1 && max.Y <= rect.Y2;
                                        }
                                        else
                                        {
                                            hit = min.X <= rect.X2 && max.X >= rect.X1 && min.Y <= rect.Y2 && max.Y >= rect.Y1;
                                        }
                                        if (hit)
                                        {
                                            if (!entityDic.ContainsKey(typeName))
                                            {
                                                entityDic.Add(typeName, new List<CadEntityInfo>());
                                            }
                                            entityDic[typeName].Add(new CadEntityInfo(id));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

}
