/*
 * File helpers for building the support package: a delete that swallows errors, ZIP creation from
 * a list of source files, and UTF-8 JSON conversion through DataContractJsonSerializer.
 * CreateZipFile uses DeleteFile to free a temp name before creating the archive, and again to
 * remove the archive when it ends up empty or when an error occurs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;

namespace SupportInfo.Tools
{
    /// <summary>
    /// ファイル入出力関連のツール集
    /// </summary>
    public static class IOTools
    {
        /// <summary>
        /// ファイル削除
        /// </summary>
        /// <param name="filePath"></param>
        public static void DeleteFile(string filePath)
        {
            // Any error, such as a locked file or a missing directory, is ignored, so callers
            // cannot tell whether the file was removed.
            try
            {
                File.Delete(filePath);
            }
            catch
            {
                //処理なし
            }
        }

        /// <summary>
        /// ZIPファイルの作成
        /// </summary>
        /// <param name="fileInfos"></param>
        /// <returns></returns>
        public static string CreateZipFile(IEnumerable<ZipFileInfo> fileInfos)
        {
            string zipFilePath = null;
            ZipArchive zipFile = null;
            try
            {
                // GetTempFileName creates a zero-byte file; deleting it lets ZipFile.Open in
                // Update mode create a new archive instead of trying to read an empty file as a
                // ZIP.
                zipFilePath = Path.GetTempFileName();
                DeleteFile(zipFilePath);
                zipFile = ZipFile.Open(zipFilePath, ZipArchiveMode.Update);
                foreach (var info in fileInfos)
                {
                    // Items with a missing source file or an empty entry name are skipped
                    // silently; duplicate entry names are not checked.
                    if (File.Exists(info.FilePath) && !string.IsNullOrEmpty(info.EntryName))
                    {
                        zipFile.CreateEntryFromFile(info.FilePath, info.EntryName);
                    }
                }
                // The entry count is read before Dispose, since Dispose writes and closes the
                // archive.
                var hasEntry = 0 < zipFile.Entries.Count;
                zipFile.Dispose();
                zipFile = null;
                // When nothing was added, for example because every listed file was absent, the
                // method returns null and leaves no file behind.
                if (!hasEntry)
                {
                    DeleteFile(zipFilePath);
                    zipFilePath = null;
                }
            }
            catch (Exception ex)
            {
                // The archive is closed before deleting so that its file handle is released; the
                // exception is then rethrown.
                if (zipFile != null)
                {
                    zipFile.Dispose();
                    zipFile = null;
                }
                DeleteFile(zipFilePath);
                zipFilePath = null;
                throw ex;
            }
            return zipFilePath;
        }

        /// <summary>
        /// ZIPにまとめたいファイル情報
        /// </summary>
        public class ZipFileInfo
        {
            /// <summary>
            /// ファイル情報
            /// </summary>
            public string FilePath { get; set; }

            /// <summary>
            /// ZIP内のエントリ名
            /// </summary>
            public string EntryName { get; set; }
        }

        /// <summary>
        /// オブジェクトをJSON文字に変換
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ObjToJson(object obj)
        {
            string t = "";
            using (MemoryStream stream = new MemoryStream())
            {
                // The serializer is built from the runtime type, so a derived object is written
                // with its own members.
                var serializer = new DataContractJsonSerializer(obj.GetType());
                serializer.WriteObject(stream, obj);
                t = Encoding.UTF8.GetString(stream.ToArray());
            }
            return t;
        }

        /// <summary>
        /// Reverses ObjToJson for type T; malformed JSON makes ReadObject throw, and a null json
        /// makes GetBytes throw.
        /// </summary>
        public static T JsonToObj<T>(string json)
        {
            var t = default(T);
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                var serializer = new DataContractJsonSerializer(typeof(T));
                t = (T)serializer.ReadObject(stream);
            }
            return t;
        }

    }
}
