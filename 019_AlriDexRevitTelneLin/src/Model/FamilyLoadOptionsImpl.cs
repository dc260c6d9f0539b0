using Autodesk.Revit.DB;

namespace AlriDex.Revit.Model
{
    /// <summary>
    /// 衝突時の動作を定義する <see cref="IFamilyLoadOptions"/> の実装クラスです。
    /// </summary>
    public class FamilyLoadOptionsImpl : IFamilyLoadOptions
    {
        /// <summary>
        /// 元ファイルにあるファミリとプロジェクトに存在するファミリが衝突したときの動作をする事を定義します。
        /// </summary>
        /// <param name="familyInUse">プロジェクトに存在する場合は true</param>
        /// <param name="overwriteParameterValues">プロジェクトに存在している型の値を上書きする場合は true を設定します。</param>
        /// <returns>元ファイルの読み込む場合は true。元ファイルの読み込む場合は読み込みません。</returns>
        public bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues)
        {
            // A non-shared family already in the project is never reloaded, so its existing types
            // keep their values.
            overwriteParameterValues = false;
            return false;
        }

        /// <summary>
        /// 元ファイルに共有ファミリとプロジェクトに存在するファミリが衝突したときの動作をする事を定義します。
        /// 上書きして読み込む場合はこの処理は影響を受けません。
        /// </summary>
        /// <param name="sharedFamily">元ファイルの共有ファミリ</param>
        /// <param name="familyInUse">プロジェクトに存在する場合は True。</param>
        /// <param name="source">Revitのファミリ。</param>
        /// <param name="overwriteParameterValues">
        /// プロジェクトで使用されているファミリに対する型を上書きする場合は True。
        /// </param>
        /// <returns>上書きして読み込む場合はTrueを返します。</returns>
        public bool OnSharedFamilyFound(Family sharedFamily,
            bool familyInUse, out FamilySource source, out bool overwriteParameterValues)
        {
            // A shared family, by contrast, is taken from the file being loaded and overwrites the
            // parameter values of existing types.
            source = FamilySource.Family;
            overwriteParameterValues = true;
            return true;
        }
    }
}
