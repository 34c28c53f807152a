using System;
using System.IO.Abstractions;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation.Formal;
using DRAVEVIO.DriveStartup.ResourcesLib.Properties;

namespace DRAVEVIO.DS.DriveStartup.Core.Packages.Validation.Formal
{
    /// <summary>
    /// Represents the default implementation of package file formal validator.
    /// </summary>
    public class DefaultPackageFormalValidator : IPackageFormalValidator
    {
        private readonly IFileSystem file;
        private readonly IPackageSchemaProvider schemaProvider;
        private readonly IXsdSchemaValidator schemaValidator;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultPackageFormalValidator"/> class.
        /// </summary>
        /// <param name="schemaValidator">
        /// The object that can perform validation with xsd schema.
        /// </param>
        /// <param name="schemaProvider">
        /// The object that can provide xsd schema.
        /// </param>
        /// <param name="fileSystem">
        /// The file system abstraction used to access the package file.
        /// </param>
        public DefaultPackageFormalValidator(IXsdSchemaValidator schemaValidator, IPackageSchemaProvider schemaProvider, IFileSystem fileSystem)
        {
            this.schemaValidator = schemaValidator;
            this.schemaProvider = schemaProvider;
            this.file = fileSystem;
        }

        /// <summary>
        /// Validates the file.
        /// </summary>
        /// <param name="path">
        /// The package file to validate.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        /// <exception cref="System.IO.FileNotFoundException">
        /// It is thrown when the file was not found.
        /// </exception>
        public bool ValidateFile(string path)
        {
            if (path == null)
            {
                // A null path is rejected before any file system access; an empty string is not
                // caught here and reaches the existence check.
                throw new ArgumentNullException(Resources.FileCannotBeEmpty);
            }

            // Existence is checked through the file system abstraction, so tests can supply an
            // in-memory file system.
            if (!file.File.Exists(path))
            {
                throw new System.IO.FileNotFoundException();
            }

            // The whole package is read into memory as text because the schema validator takes
            // content, not a path.
            var dsPackageContent = file.File.ReadAllText(path);
            // The schema is fetched on every call, so each validation reparses it.
            var schema = schemaProvider.GetXsdSchema();

            // The result is whatever the schema validator returns; this method itself only throws
            // for a null or missing path.
            return schemaValidator.Validate(dsPackageContent, schema);
        }
    }
}
