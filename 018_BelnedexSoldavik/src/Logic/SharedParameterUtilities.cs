/*
 * Opens a shared parameter file, creating it if it is missing, and deletes shared parameter
 * definitions from a document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using AlriDex.Common;
using AlriDex.Revit.Model;
using AlriDex.WPF;

namespace AlriDex.Revit.Logic
{
	public static class SharedParameterUtilities
	{
		public static DefinitionFile GetDefinitionFile(Document revitDocument, string sharedParameterFilePath, bool silent = false)
		{
			if (revitDocument == null)
			{
				return null;
			}

			DefinitionFile definitionFile = null;
			// This sets the shared parameter file path for the whole Revit application, not only
			// for this document, and it stays set after the method returns.
			revitDocument.Application.SharedParametersFilename = sharedParameterFilePath;
			try
			{
				definitionFile = revitDocument.Application.OpenSharedParameterFile();
				if (definitionFile != null)
				{
					return definitionFile;
				}
				// A null result is turned into an exception so that it takes the same
				// create-and-retry path as a failed open.
				throw new System.IO.FileNotFoundException(sharedParameterFilePath);
			}
			catch (Exception)
			{
				try
				{
					if (!System.IO.File.Exists(sharedParameterFilePath))
					{
						// An empty file is created only when none exists, and the open is tried
						// once more. If that also fails, the method returns null and shows a
						// message unless silent is set.
						System.IO.File.Create(sharedParameterFilePath).Close();
					}
					definitionFile = revitDocument.Application.OpenSharedParameterFile();
				}
				catch (Exception)
				{
					if (!silent)
					{
						MessageBoxUtility.ErrorMessageBox(
							StringUtilities.GetFormatAryMessage(StringUtilities.GetMessage(RevitMessage.共通パラメータ_未インストール)),
							string.Empty, MessageBoxButton.OK, MessageBoxImage.Hand);
					}
				}
			}

			return definitionFile;
		}


		public static bool DeleteSharedParameters(Document revitDocument, IEnumerable<IParameter> deleteParameters)
		{
			if (revitDocument == null)
			{
				return false;
			}

			return ExceptionUtilities.Try(() =>
			{
				// Only parameters whose RevitKey converts to a non-empty GUID are handled. Each
				// one is looked up by Key, and any with no SharedParameterElement are skipped.
				// Deleting needs an open transaction.
				foreach (var item in deleteParameters.Where(x => ConvertUtilities.ToGuid(x.RevitKey) != Guid.Empty))
				{
					var element = SharedParameterElement.Lookup(revitDocument, item.Key);
					if (element == null)
					{
						continue;
					}
					var definition = element.GetDefinition();
					revitDocument.Delete(definition.Id);
				}
			});
		}
	}
}
