/*
 * Pairs two kinds of names for the formatters' texts. LanguageKey holds translation keys, each
 * equal to its constant name, plus the two directory parameter names of the stylesheet.
 * LanguageKeys holds the stylesheet's text parameter names, which the footer templates also use as
 * placeholders. ConversionConstants holds the file pattern for collecting images.
 */
namespace DRAVEVIO.DriveStartup.Reporting
{
    /// <summary>
    /// Translation keys of the formatters' texts, and the names of the stylesheet's directory parameters.
    /// </summary>
    internal static class LanguageKey
    {
        /// <summary>
        /// Values equal their constant names, so a key found in a translation table can be searched
        /// for directly in code.
        /// </summary>
        public const string FORMATTERS_DATA_LOGGER_BINARY = "FORMATTERS_DATA_LOGGER_BINARY";
        public const string FORMATTERS_SIGNATURE = "FORMATTERS_SIGNATURE";
        public const string FORMATTERS_COMMENT = "FORMATTERS_COMMENT";
        public const string FORMATTERS_NO_CUSTOM_DATA_FOR_CONVERTER = "FORMATTERS_NO_CUSTOM_DATA_FOR_CONVERTER";
        public const string FORMATTERS_SIGNATURE_INFORMATION = "FORMATTERS_SIGNATURE_INFORMATION";
        public const string FORMATTERS_DEVICE_INFORMATION = "FORMATTERS_DEVICE_INFORMATION";
        public const string FORMATTERS_FW_VERION = "FORMATTERS_FW_VERION";
        public const string FORMATTERS_FW_VERSION_TOOLTIP = "FORMATTERS_FW_VERSION_TOOLTIP";
        public const string FORMATTERS_FW_VERSION_REPORT_TEXT = "FORMATTERS_FW_VERSION_REPORT_TEXT";
        public const string FORMATTERS_FW_BUILD = "FORMATTERS_FW_BUILD";
        public const string FORMATTERS_FW_BUILD_TOOLTIP = "FORMATTERS_FW_BUILD_TOOLTIP";
        public const string REPORT_SECTION_COMMENT = "REPORT_SECTION_COMMENT";
        public const string REPORT_SECTION_SIGNATURE_INFORMATION = "REPORT_SECTION_SIGNATURE_INFORMATION";
        public const string REPORT_SECTION_DEVICE_INFORMATION = "REPORT_SECTION_DEVICE_INFORMATION";
        /// <summary>
        /// These two are not translation keys but the names of the stylesheet's directory
        /// parameters, camel-cased like the LanguageKeys values.
        /// </summary>
        public const string PARAMETER_PLOT_DIR = "plotDir";
        public const string PARAMETER_DATA_LOGGERS_DIR = "dataLoggersDir";
    }

    /// <summary>
    /// Names of the stylesheet's text parameters; the footer templates hold the same names as placeholders.
    /// </summary>
    internal static class LanguageKeys
    {
        /// <summary>
        /// Camel-case parameter names, for example fwVersion for FW_VERSION, as the stylesheet and
        /// footer templates spell them, unlike the upper-case translation keys.
        /// </summary>
        public const string DATA_LOGGER_BINARIES = "dataLoggerBinaries";
        public const string NO_CUSTOM_DATA = "noCustomData";
        public const string SIGNATURE_FOOTER = "signatureFooter";
        public const string COMMENT = "comment";
        public const string COMMENT_SECTION_TITLE = "commentSectionTitle";
        public const string SIGNATURE_INFORMATION_TITLE = "signatureInformationTitle";
        public const string SIGNATURE_INFORMATION_TEXT = "signatureInformationText";
        public const string DEVICE_INFORMATION_TITLE = "deviceInformationTitle";
        public const string DEVICE_INFORMATION_TEXT = "deviceInformationText";
        public const string FW_VERSION = "fwVersion";
        public const string FW_VERSION_TOOLTIP = "fwVersionTooltip";
        public const string FW_VERSION_REPORT_TEXT = "fwVersionReportText";
        public const string FW_BUILD = "fwBuild";
        public const string FW_BUILD_TOOLTIP = "fwBuildTooltip";
    }

    /// <summary>
    /// With directory-style matching, *.* matches every file name, including names without an
    /// extension.
    /// </summary>
    internal static class ConversionConstants
    {
        /// <summary>The plot and data logger images: every file of their folders.</summary>
        public const string DEFAULT_SEARCHPATTERN = "*.*";
    }
}
