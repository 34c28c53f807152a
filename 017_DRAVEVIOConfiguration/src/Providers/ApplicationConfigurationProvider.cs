/*
 * Reads application parameters once, from the module's configuration file or else the executable's
 * own configuration, and exposes them as read-only properties. The constructor stores both
 * dependencies and then loads every value, so the properties are fixed once construction ends. Any
 * failure while reading the configuration is thrown from the constructor.
 */
using System.Collections.Generic;
using System.Configuration;
using Autofac;
using DRAVEVIO.Configuration.Contracts;
using DRAVEVIO.Configuration.Sections;
using DRAVEVIO.Configuration.Sections.Application;
using Core.Lib.Extensions;


namespace DRAVEVIO.Configuration.Providers
{
    public class ApplicationConfigurationProvider : IApplicationConfigurationProvider
    {
        private readonly IModuleConfigurationFileProvider _moduleConfigurationFileProvider;
        private readonly IConfigurationResolver _configurationResolver;
        /// <summary>
        /// Both fields must be assigned before RetrieveApplicationParameters runs, because the
        /// method uses both of them.
        /// </summary>
        public ApplicationConfigurationProvider(IConfigurationResolver resolver, IModuleConfigurationFileProvider moduleConfigurationFileProvider)
        {
            _configurationResolver = resolver;
            _moduleConfigurationFileProvider = moduleConfigurationFileProvider;

            RetrieveApplicationParameters();
        }

        #region properties

        public string ApplicationUserManual { get; private set; }
        public bool CreateReportWithLocalTemplate { get; private set; }
        public string DefinitionFileDefaultVersion { get; private set; }
        public string EncryptedOutputExtension { get; private set; }
        public IEnumerable<string> EncryptedSupportedExtensions { get; private set; }
        public string GoOnlineTroubleshootingManual { get; private set; }
        public string ReportGeneratorTemplate { get; private set; }
        public string ReportGeneratorTransformation { get; private set; }

        #endregion

        #region methods

        private void RetrieveApplicationParameters()
        {
            System.Configuration.Configuration currentConfig;
            // When the module provider returns null, the method falls back to the running
            // executable's configuration file.
            if ((currentConfig = _moduleConfigurationFileProvider.GetConfiguration()) == null)
            {
                currentConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            }

            const string driveStartupSectionGroupSectionName = SectionName.ApplicationSectionGroupPath;
            // The configuration must contain this section group and its ApplicationSection with
            // the expected types, because the following lines dereference both results directly.
            DriveStartupSectionGroup driveStartupSectionGroup = currentConfig.SectionGroups[driveStartupSectionGroupSectionName] as DriveStartupSectionGroup;
            const string applicationSectionName = "ApplicationSection";
            var applicationSection = driveStartupSectionGroup.Sections[applicationSectionName] as ApplicationSection;
            ApplicationParametersCollection parameters = applicationSection.Parameters;

            // definition file extension section
            EncryptedSupportedExtensions = _configurationResolver.ResolveSemicolonValues(parameters[ConfigurationParameters.DefinitionFileEncryptedExtensions].Value);
            // The two encrypted-extension parameters are read without a null check, so the
            // configuration must define them. The supported list is split from a
            // semicolon-separated value by the resolver.
            EncryptedOutputExtension = parameters[ConfigurationParameters.DefinitionFileEncryptedOutputExtension].Value;

            // These lookups use ?., so a parameter that is missing leaves its property null
            // instead of throwing.
            ReportGeneratorTemplate = parameters[ConfigurationParameters.ReportGeneratorTemplate]?.Value;
            ReportGeneratorTransformation = parameters[ConfigurationParameters.ReportGeneratorTransformation]?.Value;


            ApplicationUserManual = parameters[ConfigurationParameters.ApplicationUserManual]?.Value;
            GoOnlineTroubleshootingManual = parameters[ConfigurationParameters.GoOnlineTroubleshootingManual]?.Value;

            var definitionFileDefaultVersion = parameters[ConfigurationParameters.DefinitionFileDefaultVersion];
            DefinitionFileDefaultVersion = definitionFileDefaultVersion?.Value;

            // diagnostic report section
            string createReportWithLocalTemplateValue = parameters[ConfigurationParameters.DiagnosticReportUseLocalTemplate]?.Value ?? string.Empty;
            bool usedefaultTemplate;
            // A value that parses as a boolean sets the flag directly. Otherwise, including a
            // missing parameter (turned into an empty string above), the flag is true only when
            // both report template and transformation are set. For example, a template with no
            // transformation gives false.
            if (createReportWithLocalTemplateValue.TryParse(out usedefaultTemplate))
                CreateReportWithLocalTemplate = usedefaultTemplate;
            else
                CreateReportWithLocalTemplate = (ReportGeneratorTemplate != null && ReportGeneratorTransformation != null);
        }

        #endregion


    }
}
