/*
 * Binds shared parameters from a shared parameter file to a Revit document as instance parameters.
 * TryRegister builds a register and runs AddSharedParameters, which opens the definition file
 * once. Then, for each requested parameter, it finds the external definition by GUID or name,
 * makes an instance binding to that parameter's single category and inserts it into the document's
 * parameter bindings under its group. Because bindings change the document, callers need a
 * transaction open on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using log4net;

namespace AlriDex.Revit.Model
{
    public class SharedParameterRegister
    {
        private Document revitDocument;

        private IEnumerable<SharedParameter> sharedParameters;

        private readonly string sharedParameterFilePath;

        private SharedParameterRegister(Document revitDocument,
            IEnumerable<SharedParameter> addParameters, string sharedParameterFilePath)
        {
            this.revitDocument = revitDocument;
            sharedParameters = addParameters;
            this.sharedParameterFilePath = sharedParameterFilePath;
        }

        public static bool TryRegister(Document revitDocument,
            IEnumerable<SharedParameter> addParameters, string sharedParameterFilePath)
        {
            SharedParameterRegister register = new SharedParameterRegister(
                revitDocument, addParameters, sharedParameterFilePath);
            // Only an exception that escapes AddSharedParameters, such as a missing definition
            // file, makes this false; results for single parameters are not reported.
            bool isSuccess = true;
            try
            {
                _ = register.AddSharedParameters();
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);
                isSuccess = false;
            }
            return isSuccess;
        }

        public bool AddSharedParameters()
        {
            // This also sets the application's shared parameter file path to the given one.
            var file = SharedParameterUtilities.GetDefinitionFile(revitDocument, sharedParameterFilePath);

            if (!(file is DefinitionFile))
            {
                throw new FileNotFoundException();
            }

            foreach (var sharedParameter in sharedParameters)
            {
                // Each addition goes through ExceptionUtility.Try on its own and its bool result
                // is discarded, so the method returns true once the file opens.
                ExceptionUtility.Try(() =>
                {
                    _ = AddSharedParameter(file, sharedParameter);
                });
            }

            return true;
        }

        public bool AddSharedParameter(DefinitionFile definitionFile, SharedParameter sharedParameter)
        {
            if ((definitionFile is null) || (sharedParameter is null))
            {
                return false;
            }

            logger.DebugFormat("SharedParameterMaster：{0}", sharedParameter.Name);

            // The first definition across all groups that matches either the GUID or the name is
            // used.
            Definition def = getDefinitionFromDefinitionFile(definitionFile, sharedParameter);

            if (!(def is Definition))
            {
                return false;
            }

            InstanceBinding binding = createInstanceBinding(sharedParameter);

            BuiltInParameterGroup group = sharedParameter.Group;

            // The parameter is bound to the document under the group taken from
            // sharedParameter.Group.
            return revitDocument.ParameterBindings.Insert(def, binding, group);
        }

        private static Definition getDefinitionFromDefinitionFile(
            DefinitionFile definitionFile, SharedParameter sharedParameter)
        {
            var externalDefinition = definitionFile.Groups
                .OfType<DefinitionGroup>()
                .SelectMany(group => group.Definitions
                                    .OfType<ExternalDefinition>())
                .FirstOrDefault(item => (item.GUID == sharedParameter.Uid)
                           || (item.Name == sharedParameter.Name));

            return externalDefinition;
        }

        private InstanceBinding createInstanceBinding(SharedParameter sharedParameter)
        {
            // The binding covers only the one category named by sharedParameter.Category.
            CategorySet parameterCategories = revitDocument.Application.Create.NewCategorySet();

            Category elementCategory = revitDocument.Settings.Categories[sharedParameter.Category];

            parameterCategories.Insert(elementCategory);

            return revitDocument.Application.Create.NewInstanceBinding(parameterCategories);
        }

        /// <summary>
        /// Logs the name of each parameter that AddSharedParameter handles.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
