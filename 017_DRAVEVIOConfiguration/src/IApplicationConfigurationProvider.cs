using System.Collections.Generic;

namespace DRAVEVIO.Configuration
{
    /// <summary>
    /// This interface defines a class that can provide applications configuration values.
    /// </summary>
    public interface IApplicationConfigurationProvider
    {
        /// <summary>
        /// Gets the application user manual.
        /// </summary>
        /// <value>The application user manual.</value>
        string ApplicationUserManual { get; }

        /// <summary>
        /// Gets a value indicating whether to create a report with local template
        /// </summary>
        bool CreateReportWithLocalTemplate { get; }

        /// <summary>
        /// Gets the default version of the definition file.
        /// </summary>
        string DefinitionFileDefaultVersion { get; }

        /// <summary>
        /// Gets the encrypted originalFileFullName extension.
        /// </summary>
        /// <value>The encrypted originalFileFullName extension.</value>
        string EncryptedOutputExtension { get; }

        /// <summary>
        /// Gets the encrypted supported extensions.
        /// </summary>
        /// <value>The encrypted supported extensions.</value>
        IEnumerable<string> EncryptedSupportedExtensions { get; }

        /// <summary>
        /// Gets the go online troubleshooting manual.
        /// </summary>
        /// <value>The go online troubleshooting manual.</value>
        string GoOnlineTroubleshootingManual { get; }

        /// <summary>
        /// Gets the report generator template.
        /// </summary>
        /// <value>The report generator template.</value>
        string ReportGeneratorTemplate { get; }

        /// <summary>
        /// Gets the report generator transformation.
        /// </summary>
        /// <value>The report generator transformation.</value>
        string ReportGeneratorTransformation { get; }
    }
}
