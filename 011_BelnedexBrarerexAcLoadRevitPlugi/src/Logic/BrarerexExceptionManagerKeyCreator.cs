/*
 * Turns any object handed to the exception manager into a readable label that says which item a
 * failure belongs to. CreateKey picks a format by runtime type: Revit elements, surface-model
 * building storeys and surface-model spaces each get their own text, and anything else goes to
 * ReflectionUtility.CreateKey. The analyzers pass CreateKey to ExceptionManager.Try as the key
 * creator. A surface-model space label looks up its storey name through the static
 * CurrentDocument, so that property must be set before such keys are built; if it is not set, the
 * storey part is left out.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.SurfaceModel;
using Document = AlriDex.SurfaceModel.Document;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// 漏れチェックリスト用 Brarerex ExceptionKey
    /// </summary>
    public static class BrarerexExceptionManagerKeyCreator
    {
        /// <summary>
        /// カレントドキュメント    画質屋モデルのスペース名称取得で使用
        /// </summary>
        public static Document CurrentDocument { private get; set; }

        /// <summary>
        /// キー作成
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string CreateKey(object key)
        {
            // 要素
            var element = key as Autodesk.Revit.DB.Element;
            // Revit elements are tested first, then surface-model storeys, then surface-model
            // spaces; the first cast that succeeds decides the format.
            if (element != null)
            {
                return createKey(element);
            }

            // ビルディングストーリー
            var build = key as BuildingStorey;
            if (build != null)
            {
                return createKey(build);
            }

            // スペース
            var space = key as Space;
            if (space != null)
            {
                return createKey(space);
            }

            // Any other type, null included, goes to the general reflection-based key.
            return ReflectionUtility.CreateKey(key);
        }

        /// <summary>
        /// 要素
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private static string createKey(Autodesk.Revit.DB.Element element)
        {
            string result = string.Empty;
            if (element == null)
            {
                return result;
            }

            // 暫定化対応
            var rSpace = element as Autodesk.Revit.DB.Mechanical.Space;
            string enegryRoomName = "";
            if (rSpace == null)
            {
                var eSpace = element as Autodesk.Revit.DB.Analysis.EnergyAnalysisSpace;
                if (eSpace != null)
                {
                    rSpace = Application.RvtDocument.GetElement(eSpace.CADObjectUniqueId) as Autodesk.Revit.DB.Mechanical.Space;
                    enegryRoomName = eSpace.Name;
                }
            }

            // スペース
            if (rSpace != null)
            {
                var levelName = rSpace?.Level?.Name;
                var spaceName = "";
                // The space name comes from the parameter named by SfRConst.空間名称_パラメータ名, or from
                // the element's Name when that read fails.
                if (!ParameterUtilities.TryGetStringValueFromParam(rSpace, SfRConst.空間名称_パラメータ名, ref spaceName))
                {
                    spaceName = rSpace.Name;
                }

                result = "スペース：";
                result += string.IsNullOrEmpty(levelName) ? "" : levelName + "　";
                result += enegryRoomName + "　" + spaceName + "　ID：" + rSpace.Id?.ToString();

                return result;
            }

            // スペース以外の要素
            result = "要素：" + element.Name + "　ID：" + element.Id?.ToString();

            return result;
        }

        /// <summary>
        /// ビルディングストーリー
        /// </summary>
        /// <param name="build"></param>
        /// <returns></returns>
        private static string createKey(BuildingStorey build)
        {
            string result = string.Empty;
            if (build == null)
            {
                return result;
            }

            // ビルディングストーリー
            result = "レベル：" + build.Name + "　ID：" + build.Id;
            return result;
        }

        /// <summary>
        /// スペース
        /// </summary>
        /// <param name="space"></param>
        /// <returns></returns>
        private static string createKey(Space space, Document doc = null)
        {
            string result = string.Empty;
            if (space == null)
            {
                return result;
            }

            // CreateKey calls this overload without a document, so from this file the lookup
            // always uses CurrentDocument.
            var docWork = doc ?? CurrentDocument;
            // Finds the storey whose Id equals the space's BuildingStoreyIdRef. With no document
            // or no match, build is null and the storey name is omitted.
            var build = docWork?.BuildingStoreys.FirstOrDefault(item => item.Id == space.BuildingStoreyIdRef);
            result = "スペース：";
            result += string.IsNullOrEmpty(build?.Name) ? "" : build.Name + "　";
            result += space.Number + "　" + space.Name + "　ID：" + space.Id;

            return result;
        }
        
    }
}
