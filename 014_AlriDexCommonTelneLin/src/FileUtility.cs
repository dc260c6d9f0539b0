using System.IO;

namespace AlriDex.Common
{
    /// <summary>
    /// ファイル操作の便利クラス
    /// </summary>
    public static class FileUtility
    {
        /// <summary>
        /// ファイルの内容をバイト配列で読み込みます
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>ファイルの内容</returns>
        public static byte[] LoadBytes(string filePath)
        {
            return File.ReadAllBytes(filePath);
        }
    }
}
