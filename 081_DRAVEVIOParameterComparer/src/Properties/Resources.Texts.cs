/*
 * Holds the comparer's texts as internal constants of the partial Resources class. Because they
 * are const, each value is copied into the code that uses it when that code is compiled, and it
 * does not change with the interface language.
 */
namespace DRAVEVIO.ParameterComparer.Properties
{
    /// <summary>
    /// The comparer's texts that its code reads by name (those read by number stay hidden).
    /// </summary>
    internal partial class Resources
    {
        // Logger name of the module.
        internal const string ParameterComparer = "ParameterComparer";
        /// <summary>
        /// This is a bare file name with no folder part, so a caller has to join it to a directory
        /// before opening it.
        /// </summary>
        internal const string SWINFO_FILENAME = "SoftwareTypes.xml";
        internal const string Source_Text = "Source:";
        internal const string Target_Text = "Target:";
        internal const string Error_Text = "Error";
        internal const string ComparingExtPrmText = "Reading source parameters...";
        internal const string ComparingTargetDevParmaText = "Reading target parameters...";
        internal const string SearchingParmameterDifferenceText = "Searching for differences...";
        /// <summary>
        /// These texts end in a colon and a space so a value can be appended directly, as in
        /// "Source parameter: " plus P1 giving "Source parameter: P1".
        /// </summary>
        internal const string ExtParamInfoName = "Source parameter: ";
        internal const string ExtParamInfoAddress = "Source parameter address: ";
        internal const string DriveParamInfoName = "Target parameter: ";
        /// <summary>
        /// Starts with a space so it can follow a count, as 12 plus this text gives "12 filtered
        /// parameters".
        /// </summary>
        internal const string AutomationFilteredParamsb5b3b6b5 = " filtered parameters";
        internal const string AutomationReleaseMessage00de6a40 = "The release was made.";
        internal const string AutomationMakeReleasef3c3af3c = "Make release";
        internal const string AutomationErrorWhileReleasingDRIVecfc18a5 = "Error while releasing";
        internal const string ComparisonFixParameter = "Connecting to the drive...";
        internal const string ComparisonApplyValue = "Closing the connection...";
        internal const string PrivateKeyMissingMessage = "The private key file is missing. Select it in the settings?";
        internal const string PrivateKeyMissingCaption = "Private key missing";
        internal const string ChangesNotSavedMessage = "The changes were not saved.";
        internal const string ChangesNotSavedCaption = "Save changes";
        /// <summary>
        /// These two take the values of the private key texts above, so editing those changes these
        /// as well.
        /// </summary>
        internal const string PrivateKeyFileMissingMessage = PrivateKeyMissingMessage;
        internal const string PrivateKeyFileMissingCaption = PrivateKeyMissingCaption;
        internal const string FileSignedMessage = "The file was signed.";
        internal const string FileSignedCaption = "Sign file";
        // The error's message.
        internal const string FileSignErrorMessage = "The file could not be signed: {0}";
        internal const string FileSignErrorCaption = "Sign file";
        /// <summary>
        /// Ends in a space after the dash so a name can follow, as in "Edit value - P1".
        /// </summary>
        internal const string EditParameterValueCommandActualValueDialogTitle = "Edit value - ";
        internal const string DRAVEVIODriveStartupMenu = "Step definition";
        internal const string MenuItemLabelMakeRelease = "Make release";
        internal const string MenuItemLabelExportSingFile = "Sign file...";
    }
}
