/*
 * Names the section group that holds the application section and the parameters of that section;
 * each parameter constant holds its own name, so ReportGeneratorTemplate holds
 * "ReportGeneratorTemplate".
 */
namespace DRAVEVIO.Configuration.Contracts
{
    /// <summary>
    /// Where the application section stands and the names of its parameters.
    /// </summary>
    public static class SectionName
    {
        /// <summary>
        /// Same text as ConfigurationSections.DriveStartupSectionGroupName; the two are separate
        /// constants, so changing one leaves the other as it was.
        /// </summary>
        public const string ApplicationSectionGroupPath = "DriveStartup";
    }

    public static class ConfigurationParameters
    {
        public const string DefinitionFileEncryptedExtensions = "DefinitionFileEncryptedExtensions";
        public const string DefinitionFileEncryptedOutputExtension = "DefinitionFileEncryptedOutputExtension";
        public const string DefinitionFileDefaultVersion = "DefinitionFileDefaultVersion";
        public const string ReportGeneratorTemplate = "ReportGeneratorTemplate";
        public const string ReportGeneratorTransformation = "ReportGeneratorTransformation";
        public const string ApplicationUserManual = "ApplicationUserManual";
        public const string GoOnlineTroubleshootingManual = "GoOnlineTroubleshootingManual";
        public const string DiagnosticReportUseLocalTemplate = "DiagnosticReportUseLocalTemplate";
    }
}
