/*
 * Format strings and markers shared by the worksheet readers. Callers fill the {n} placeholders
 * with string.Format. ReaderBase.ReadAddress, for example, passes the worksheet name, then the
 * 1-based row and column it was asked for.
 */
namespace DRAVEVIO.DriveStartup.Configuration.InvparamLoader
{
    /// <summary>
    /// Texts and markers of the option worksheet readers.
    /// </summary>
    internal static class DiagnosticMessages
    {
        /// <summary>
        /// Row and column are the 1-based values given to ReadAddress, not the 0-based worksheet
        /// indexer. A blank cell at row 3, column 2 of sheet "A" reads "Worksheet A: no address in
        /// row 3, column 2.".
        /// </summary>
        internal const string Reader_AddressMissing = "Worksheet {0}: no address in row {1}, column {2}.";
        internal const string Reader_ConfigOption_FormatIssue = "Worksheet {0} has a wrong format of configuration options: {1}";
        /// <summary>
        /// Both count messages take the count first and the worksheet name second, the reverse of
        /// the other Reader_ texts.
        /// </summary>
        internal const string Reader_NumberAddressesFound = "{0} addresses found in worksheet {1}.";
        internal const string Reader_NumberSettingsFound = "{0} settings found in worksheet {1}.";
        internal const string Reader_TypecodeRow_Error = "Worksheet {0} holds a type code option marked as invalid.";
        internal const string Typecode_InvalidDescription = "INVALID";
        internal const string Typecode_NamePrefix = "+";
    }

    /// <summary>
    /// Texts of the type code option group readers.
    /// </summary>
    internal static class InvparamLoaderResources
    {
        internal const string AdditionalTypeCodeOptionsGroupReader_AdditionalOptionTemplateCloningFailed = "AdditionalTypeCodeOptionsGroupReader | Read | cloning the additional option template failed";
        internal const string AdditionalTypeCodeOptionsGroupReader_NoAdditionalOptionsTemplate = "AdditionalTypeCodeOptionsGroupReader | Read | no additional option template in the worksheet";
        internal const string AdditionalTypeCodeOptionsGroupReader_WorksheetIsNull = "AdditionalTypeCodeOptionsGroupReader | Read | worksheet is null";
        /// <summary>
        /// {0} is the parameter name and {1} the reason text; callers must pass them in that order.
        /// </summary>
        internal const string TabParserBase_ParamNameNotValid = "Parameter name {0} is not valid ({1}).";
    }
}
