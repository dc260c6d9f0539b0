using AlriDex.Common;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// ファイルを表す操作を定義します。
    /// </summary>
    public interface IFile
    {
        /// <summary>
        /// ファイルが格納されているフォルダのパスを取得します。
        /// </summary>
        string FolderPath { get; }
        /// <summary>
        /// ファイル名を取得します。
        /// </summary>
        string Name { get; }
        /// <summary>
        /// フルパスを取得します。
        /// </summary>
        string FullPath { get; }
    }
}
