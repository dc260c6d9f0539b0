/*
 * Opens a shared parameter file for a document, creating an empty file when Revit cannot open the
 * path, and deletes shared parameters from a document by GUID.
 */
using Autodesk.Revit.DB;
using AlriDex.Common;
using AlriDex.Revit.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace AlriDex.Revit
{
    /// <summary>
    /// 共通パラメータファイルに対する処理を提供するユーティリティです。
    /// </summary>
    public static class SharedParameterUtilities
    {
        /// <summary>
        /// 指定した共通パラメータファイルを取得します。
        /// </summary>
        /// <param name="revitDocument">Revit ドキュメント。</param>
        /// <param name="sharedParameterFilePath">共通パラメータファイルのパス。</param>
        /// <param name="silent">エラーメッセージを表示させない場合はTrue。初期値はFalse。</param>
        /// <returns>取得した共通パラメータファイルを返します。</returns>
        public static DefinitionFile GetDefinitionFile(Document revitDocument, string sharedParameterFilePath, bool silent = false)
        {
            if (revitDocument == null)
            {
                return null;
            }

            DefinitionFile file = null;
            // Sets the application-wide shared parameter file path, which stays set after this
            // method returns.
            revitDocument.Application.SharedParametersFilename = sharedParameterFilePath;
            try
            {
                file = revitDocument.Application.OpenSharedParameterFile();
                if (file is DefinitionFile)
                {
                    return file;
                }
                // A null result is turned into an exception so that both kinds of failure reach
                // the same fallback.
                throw new FileNotFoundException(sharedParameterFilePath);
            }
            catch (Exception)
            {
                try
                {
                    if (!File.Exists(sharedParameterFilePath))
                    {
                        // Close releases the file handle so that Revit can open the new empty
                        // file.
                        File.Create(sharedParameterFilePath).Close();
                    }

                    file = revitDocument.Application.OpenSharedParameterFile();
                }
                catch (Exception)
                {
                    // The message is shown only when silent is false; in this path file stays
                    // null.
                    if (!silent)
                    {
                        MessageBoxUtility.ErrorMessageBox(StringUtility.GetFormatAryMessage(StringUtility.GetMessage(RevitMessage.共通パラメータ_未インストール)), "", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }

            // Can still be null when the retry returned null, and no message is shown in that
            // case.
            return file;
        }

        public static bool DeleteSharedParameters(Document revitDocument, IEnumerable<IParameter> deleteParameters)
        {
            if (revitDocument == null)
            {
                return false;
            }

            return ExceptionUtility.Try(() =>
            {
                // Only parameters keyed by a GUID, such as GuidParameter, are considered.
                foreach (var item in deleteParameters.Where(param => param.Key is Guid))
                {
                    var define = SharedParameterElement.Lookup(revitDocument, (Guid)item.Key)?.GetDefinition();
                    if (define == null)
                    {
                        // GUIDs with no shared parameter in the document are skipped.
                        continue;
                    }
                    // Deleting the definition's element removes the shared parameter from the
                    // document.
                    _ = revitDocument.Delete(define.Id);
                }
            });
        }
    }
}
