/*
 * Holds the texts of the translation import dialog as constants. Each value is both the lookup key
 * and the text shown, so changing a value changes what is looked up as well.
 */
namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
    /// <summary>
    /// Texts of the translation import dialog (keys of the translation table; the text stands when none).
    /// </summary>
    internal static class Tokens
    {
        /// <summary>
        /// Same text as VALUE_HEADER_TEXT, so both look up the same translation.
        /// </summary>
        public const string TOKEN_SD_VALUE = "Value";
        public const string TOKEN_SD_CANCEL = "Cancel";
        public const string TOKEN_SD_COMPONENTNAME = "Component name";
        public const string TOKEN_SD_CONFIGPKGFILE = "Configuration package file:";
        public const string TOKEN_SD_XML = "xml";
        /// <summary>
        /// A file dialog filter made of description and pattern pairs separated by '|': first the
        /// XML files, then all files.
        /// </summary>
        public const string TOKEN_SD_FILE_FILTER = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
        public const string TOKEN_SDE_IMPORT = "Import";
        public const string TOKEN_SDE_EXPORT_TITLE = "Import translations";
        public const string TOKEN_SDE_NOTHING_TO_IMPORT = "Nothing to import.";
        public const string TOKEN_SDE_SELECTED_LANGUAGE = "Language:";
        public const string TOKEN_SDE_TRANSLATIONID = "Translation ID";
        public const string TOKEN_SDE_SHOW_ALL = "Show all";
        public const string TOKEN_SDE_SHOW_MARKED = "Show marked";
        public const string TOKEN_SDE_MARK_ALL = "Mark all";
        public const string TOKEN_SDE_UNMARK_ALL = "Unmark all";
        public const string TOKEN_SDE_TOOLTIP_BROWSE = "Browse for the file";
        public const string TOKEN_SDE_TOOLTIP_SHOW_ALL = "Show all translations";
        public const string TOKEN_SDE_TOOLTIP_SHOW_MARKED = "Show only the translations marked for import";
        public const string TOKEN_SDE_TOOLTIP_MARK_ALL = "Mark all translations for import";
        public const string TOKEN_SDE_TOOLTIP_UNMARK_ALL = "Unmark all translations";
        /// <summary>
        /// The last four entries are header texts and are named without the TOKEN_ prefix.
        /// </summary>
        public const string TIMESTAMP_HEADER_TEXT = "Modified";
        public const string PARAMETER_NAME_HEADER_TEXT = "Parameter name";
        public const string VALUE_HEADER_TEXT = "Value";
        public const string TRANSLATION_LANGUAGE_ID = "Language ID";
    }
}
