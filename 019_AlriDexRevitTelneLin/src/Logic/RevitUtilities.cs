/*
 * Static helpers that read a Revit Document. They copy element ids onto entity objects, collect
 * levels (highest first), placed spaces and family instances of one category, and resolve category
 * and phase ids. They also find a family symbol by family and type name, loading the family file
 * when it is not yet in the document. A null document gives an empty list or null instead of an
 * exception, and TryGetFamilySymbol runs the lookup-and-load path through ExceptionUtility.Try.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using AlriDex.Common;
using AlriDex.Revit.Model;
using System.Collections.Generic;
using System.Linq;
using Belnedex.CommonEntity;

namespace AlriDex.Revit.Logic
{
    /// <summary>
    /// Revit操作に関わるユーティリティ
    /// </summary>
    public static class RevitUtilities 
    { 
        #region public method

        /// <summary>
        /// エンティティIDをRevitIDに同期
        /// </summary>
        /// <param name="source">Revit要素</param>
        /// <param name="dest">エンティティID</param>
        public static void SyncId(Element source, EntityBase dest)
        {
            // If either argument is null, dest is left unchanged and no error is raised.
            if (source == null || dest == null) return;
            // Both the numeric ElementId value and the UniqueId string are stored, so the entity
            // can be matched back to the element either way.
            dest.RevitID = source.Id.IntegerValue;
            dest.RevitUID = source.UniqueId;
        }

        /// <summary>
        /// Revitドキュメント内のレベル一覧を取得
        /// </summary>
        /// <param name="revitDocument">Revitドキュメントファイル</param>
        /// <returns>レベル一覧</returns>
        public static IList<Level> GetLevels(Document revitDocument)
        {
            if (revitDocument == null) return new List<Level>();

            // Sorting by descending Elevation puts the highest level at index 0; levels with equal
            // elevation keep the collector's order because OrderByDescending is a stable sort.
            return new FilteredElementCollector(revitDocument)
                .OfClass(typeof(Level))
                .ToElements() 
                .Cast<Level>()
                .OrderByDescending(l => { return l.Elevation; })
                .ToList();
        }

        /// <summary>
        /// Revitドキュメント内の空間一覧を取得
        /// </summary>
        /// <param name="revitDocument">Revitドキュメントファイル</param>
        /// <returns>空間一覧</returns>
        public static IList<Space> GetSpaces(Document revitDocument)
        {
            if (revitDocument == null) return new List<Space>();
            var spaceFilter = new SpaceFilter();
            var collector = new FilteredElementCollector(revitDocument);
            
            // Spaces with a null Location are dropped, so unplaced spaces never reach callers such
            // as GetSpaceCenterCoordinate, which cast Location to LocationPoint.
            return collector.WherePasses(spaceFilter)
                .Cast<Space>()
                .ToList()
                .Where(space => space.Location != null)
                .ToList();
        }

        /// <summary>
        /// Revitドキュメント内の建具一覧を取得
        /// </summary>
        /// <param name="revitDocument">Revitドキュメントファイル</param>
        /// <param name="category">ビルトイン・カテゴリー</param>
        /// <returns>建具一覧</returns>
        public static IList<FamilyInstance> GetFailys(
            Document revitDocument, 
            BuiltInCategory category)
        {
            if (revitDocument == null) return new List<FamilyInstance>();
            var typeFilter = new ElementClassFilter(typeof(FamilyInstance));
            var categoryFilter = new ElementCategoryFilter(category);
            // The AND filter keeps only FamilyInstance elements in the given category; for
            // example, a door category yields door instances but not their types.
            var filter =  new LogicalAndFilter(typeFilter, categoryFilter);
            var collector = new FilteredElementCollector(revitDocument);
            return collector.WherePasses(filter).Cast<FamilyInstance>().ToList();
        }

        /// <summary>
        /// ビルトインカテゴリーからカテゴリーIDを取得する。取得できない場合はnullを返却する
        /// </summary>
        /// <param name="revitDocument">Revitドキュメントファイル</param>
        /// <param name="builtInCategory">ビルトイン・カテゴリー</param>
        /// <returns></returns>
        public static ElementId GetElementIdFromCategory(Document revitDocument, BuiltInCategory builtInCategory)
        {
            if (revitDocument == null) return null;
            // Linear scan of the document's categories, comparing each id's integer with the
            // enum's integer value; the first match wins and null means no category had that id.
            foreach(Category category in revitDocument.Settings.Categories)
            {
                if (category.Id.IntegerValue == (int)builtInCategory)
                    return category.Id;
            }
            return null;
        }

        /// <summary>
        /// フェーズ名からフェーズ要素IDを取得する。取得できない場合はnullを返却する
        /// </summary>
        /// <param name="revitDocument">Revitドキュメントファイル</param>
        /// <param name="phaseName">フェーズ名</param>
        /// <returns></returns>
        public static ElementId GetElementIdFromPhase(Document revitDocument, string phaseName)
        {
            if (revitDocument == null) return null;
            foreach (Phase pahse in revitDocument.Phases)
            {
                // The phase name match is an exact, case-sensitive string comparison, and the
                // first matching phase is returned.
                if (pahse.Name == phaseName) return pahse.Id;
            }
            return null;
        }

        /// <summary>
        /// ファミリをプロジェクトから取得する
        /// </summary>
        /// <param name="revitDocument">Revitドキュメントファイル</param>
        /// <param name="familyKey">ファミリ名</param>
        /// <param name="familyTypeKey">ファミリタイプ名</param>
        /// <returns></returns>
        public static FamilySymbol GetFamilyByCurrentDocument(
            Document revitDocument,
            string familyKey,
            string familyTypeKey)
        {
            if(revitDocument == null) return null;
            // Filters on family name first and then returns the first symbol whose type name
            // matches, or null when either name finds nothing.
            return new FilteredElementCollector(revitDocument)
                .WherePasses(new ElementClassFilter(typeof(FamilySymbol)))
                .Cast<FamilySymbol>()
                .Where(x => x.FamilyName == familyKey)
                .ToList()
                .FirstOrDefault(x => x.Name == familyTypeKey);
                
        }

        /// <summary>
        /// Revitドキュメント内でファミリー指定して取得
        /// </summary>
        /// <param name="revitDocument">Revitドキュメントファイル</param>
        /// <param name="familyKey">ファミリ名</param>
        /// <param name="familyTypeKey">タイプ名</param>
        /// <param name="path">探査対象パス</param>
        /// <returns>ドキュメント内に存在しない場合はNullを返却</returns>
        public static FamilySymbol GetFamilySymbol(
            Document revitDocument,
            string familyKey,
            string familyTypeKey,
            string path)
        {
            if(revitDocument == null) return null;
            // The document is searched before anything is loaded, so a family already present is
            // never reloaded from path.
            var familySymbol = GetFamilyByCurrentDocument(
                revitDocument, familyKey, familyTypeKey);

            if(familySymbol != null) return familySymbol;

            Family family = null;
            // LoadFamily changes the document, so the caller must hold an open transaction; the
            // out family is not used, because the symbol is found again by name afterwards.
            var loadFamily = revitDocument.LoadFamily(path, 
                new FamilyLoadOptionsImpl(), out family);
            if(!loadFamily) return null;

            // Even after a successful load this can return null, when the loaded file has no type
            // with familyTypeKey.
            return GetFamilyByCurrentDocument(
                revitDocument, familyKey, familyTypeKey);
        }

        /// <summary>
        /// Revitドキュメント内でファミリー指定して取得
        /// </summary>
        /// <param name="revitDocument">Revitドキュメントファイル</param>
        /// <param name="familyKey">ファミリ名</param>
        /// <param name="familyTypeKey">タイプ名</param>
        /// <param name="path">探査対象パス</param>
        /// <param name="familySymbol">取得結果</param>
        /// <returns>失敗した場合はfalse</returns>
        public static bool TryGetFamilySymbol(
            Document revitDocument,
            string familyKey,
            string familyTypeKey,
            string path,
            ref FamilySymbol familySymbol)
        {
            FamilySymbol resultValue = null;
            var isSuccessed = ExceptionUtility.Try(() => 
            {
                resultValue = GetFamilySymbol(
                    revitDocument, familyKey, familyTypeKey, path);
            });
            // When the wrapped call fails, the caller's familySymbol keeps its previous value.
            if(!isSuccessed) return false;
            familySymbol = resultValue;
            // On success familySymbol is overwritten, even with null, and the result is false
            // whenever no symbol was found.
            return familySymbol != null;
        }
        #endregion
    }

}
