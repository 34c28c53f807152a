/*
 * Gathers string constants into static classes across three namespaces. Most are keys whose value
 * equals the identifier, usable with Translator.Translate through the TranslatedString extension.
 * A few are instead saved-plot property names, a format string, separators or an OPC item name.
 * Callers depend only on the value: renaming an identifier changes nothing at run time, but
 * changing a value makes a lookup or a stored name point elsewhere. Several classes hold the same
 * string, such as "Id" and "WarnInSyncTxtFilesWithString", so those constants have the same
 * effect.
 */
namespace DRAVEVIO.DriveStartup.Controls
{
    // Keys of the texts the controls look up with Translator; a key names its text.

    internal static class AppResourcesTranslationsNames
    {
        public const string Delete = "Delete";
    }

    internal static class Texts
    {
        /// <summary>
        /// A flat set of keys for buttons, tooltips, errors and plot settings. Each value is the
        /// identifier spelled exactly, so a lookup needs a resource entry under that same spelling.
        /// </summary>
        public const string Add = "Add";
        public const string Plot_TitleVariable = "Plot_TitleVariable";
        public const string PlotDataGridItemUnitName = "PlotDataGridItemUnitName";
        public const string PlotDataGridItemDecimalName = "PlotDataGridItemDecimalName";
        public const string Plot_TitleColor = "Plot_TitleColor";
        public const string Plot_TitleYAxis = "Plot_TitleYAxis";
        public const string Plot_TitleLineWidth = "Plot_TitleLineWidth";
        public const string Plot_AddParameter = "Plot_AddParameter";
        public const string SaveImageDialogFilter = "SaveImageDialogFilter";
        public const string XAxisLengthShouldBeGTEQ0 = "XAxisLengthShouldBeGTEQ0";
        public const string Apply = "Apply";
        /// <summary>
        /// ButtonCancel, Cancel and Cancel_Button are three different strings, so they can
        /// translate differently. Merging them changes which resource entry each caller gets.
        /// </summary>
        public const string ButtonCancel = "ButtonCancel";
        public const string Button_N_s = "Button_N_s";
        public const string ApplyToolTip = "ApplyToolTip";
        public const string Cancel = "Cancel";
        public const string CancelToolTip = "CancelToolTip";
        public const string Cancel_Button = "Cancel_Button";
        public const string Download = "Download";
        public const string DownloadToolTip = "DownloadToolTip";
        public const string ErrorInvalidDataDirectory = "ErrorInvalidDataDirectory";
        public const string ErrorInvalidPlotIdentifier = "ErrorInvalidPlotIdentifier";
        /// <summary>
        /// These hold only key names; the texts they stand for are not stored in these constants.
        /// </summary>
        public const string MVDrivesPortalAddress = "MVDrivesPortalAddress";
        public const string MVDrivesPortalLink = "MVDrivesPortalLink";
        public const string NoPackagesInfo = "NoPackagesInfo";
        public const string Ok_Button = "Ok_Button";
        public const string OpenFileDialog_Message_UsedAfterDisposed = "OpenFileDialog_Message_UsedAfterDisposed";
        public const string PackageFilePathTransation = "PackageFilePathTransation";
        public const string Package_Manager = "Package_Manager";
        public const string Path = "Path";
        public const string PlotBufferSize_InfoText = "PlotBufferSize_InfoText";
        public const string PlotBufferSize_Label = "PlotBufferSize_Label";
        public const string PlotFileExtensionMxg = "PlotFileExtensionMxg";
        public const string PlotInterval_Label = "PlotInterval_Label";
        public const string PlotPropertyErrorBiggerZero = "PlotPropertyErrorBiggerZero";
        public const string PlotPropertyErrorNoNumer = "PlotPropertyErrorNoNumer";
        public const string PlotPropertyInformationText = "PlotPropertyInformationText";
        public const string PlotPropertyInformationTitle = "PlotPropertyInformationTitle";
        public const string PlotPropertyWindowTitle = "PlotPropertyWindowTitle";
        public const string PlotTimeWindow_InfoText = "PlotTimeWindow_InfoText";
        public const string PlotTimeWindow_InformationLabel = "PlotTimeWindow_InformationLabel";
        public const string PlotWindowSample_InformationLabel = "PlotWindowSample_InformationLabel";
        public const string ProjectUnloadCaption = "ProjectUnloadCaption";
        public const string ProjectUnloadMessage = "ProjectUnloadMessage";
        public const string Remove = "Remove";
        public const string TitleOnlineParameters = "TitleOnlineParameters";
    }

    internal static class PlotRes
    {
        /// <summary>
        /// Keys for the plot's context menu and time axis, spelled exactly as their identifiers.
        /// </summary>
        public const string ZommInPlotToolStripMenuItem = "ZommInPlotToolStripMenuItem";
        public const string AutoScaleX = "AutoScaleX";
        public const string CursorIntervalToolStripMenuItem = "CursorIntervalToolStripMenuItem";
        public const string RemoveCursorToolStripMenuItem = "RemoveCursorToolStripMenuItem";
        public const string cmdAddAnchoring = "cmdAddAnchoring";
        public const string TimeTitle = "TimeTitle";
    }

    internal static class HardTranslationEntryKeys
    {
        public const string DataPointHighlighter = "DataPointHighlighter";
    }

    internal static class DataLoggerTranslations
    {
        public const string ClearData = "ClearData";
    }

    internal static class PROTOMANLOCALIZATION
    {
        public const string DeleteMeasurement = "DeleteMeasurement";
        public const string LoadMeasurement = "LoadMeasurement";
        public const string LoadMeasurementPlaceholder = "LoadMeasurementPlaceholder";
        public const string LoadSelectedMeasurement = "LoadSelectedMeasurement";
        public const string NoMeasurementDaveData = "NoMeasurementDaveData";
        public const string SavePlotAsTooltip = "SavePlotAsTooltip";
        public const string TEXTLOADING_STUFF = "TEXTLOADING_STUFF";
    }

    // Names of a saved plot's custom properties.
    internal static class XSerializationNameProvider
    {
        /// <summary>
        /// Unlike the translation keys, these name properties inside a saved plot. Changing a value
        /// stops files saved under the old name from matching.
        /// </summary>
        public const string BufferSize = "BufferSize";
        public const string SamplingInterval = "SamplingInterval";
        public const string XRange = "XRange";
    }

    internal static class MessageConstants
    {
        /// <summary>
        /// The message and its _TITLE companion are separate keys, each resolving to its own entry.
        /// </summary>
        public const string PLOTTING_FAILED_TO_SUBSCRIBE_TO_SIGNALS = "PLOTTING_FAILED_TO_SUBSCRIBE_TO_SIGNALS";
        public const string PLOTTING_FAILED_TO_SUBSCRIBE_TO_SIGNALS_TITLE = "PLOTTING_FAILED_TO_SUBSCRIBE_TO_SIGNALS_TITLE";
        public const string PLOTTING_RESETED = "PLOTTING_RESETED";
    }

    internal static class LoggingConstants
    {
        public const string DURING_PLOT_SIGNALS_USED = "DURING_PLOT_SIGNALS_USED";
    }

    internal static class PlotTexts
    {
        public const string CurrentAmplitude = "CurrentAmplitude";
    }

    internal static class IntervalTexts
    {
        public const string IntervalFormat = "IntervalFormat";
        public const string IntervalSeries = "IntervalSeries";
    }

    internal static class TxtFilesTooltip
    {
        /// <summary>
        /// The same value appears in TxtFilesHeader below, so both constants reach one resource
        /// entry.
        /// </summary>
        public const string SignalsNumberTooltip = "SignalsNumberTooltip";
        public const string TraceNameTooltip = "TraceNameTooltip";
        public const string WarnInSyncTxtFilesWithString = "WarnInSyncTxtFilesWithString";
    }

    internal static class TxtFilesHeader
    {
        public const string WarnInSyncTxtFilesWithString = "WarnInSyncTxtFilesWithString";
    }

    internal static class WIN32TraceContants
    {
        /// <summary>
        /// These are literal separators rather than keys. Joining "a" and "b" with COMMA and ending
        /// with RN yields "a,b\r\n", where RN is the two-character carriage return and line feed.
        /// </summary>
        public const string COMMA = ",";
        public const string RN = "\r\n";
        public const string WINTRACE_SERVICE = "WINTRACE_SERVICE";
    }

    internal static class TextKeyExtensions
    {
        /// <summary>
        /// Texts.Apply.TranslatedString() is the same call as Translator.Translate("Apply"). The
        /// namespace is written relative to the enclosing one because the file has no using
        /// directives.
        /// </summary>
        public static string TranslatedString(this string key) => ResourcesLib.Languages.Translator.Translate(key);
    }

    internal static class LogIds
    {
        public const string AC_ACTUALPARAMDIALOG_GETPARAMETERSLIST = "AC_ACTUALPARAMDIALOG_GETPARAMETERSLIST";
    }

    internal static class Global
    {
        /// <summary>
        /// Same value as Steps.Constants.DriveConnectionSettingsKeys.Id at the end of this file.
        /// </summary>
        public const string Id = "Id";
    }

    internal static class Localization
    {
        public const string dataLoggerNumberBaseFormat = "dataLoggerNumberBaseFormat";
        public const string dataLoggerNumberBaseText = "dataLoggerNumberBaseText";
        public const string notAvailableText = "notAvailableText";
    }

    internal static class ToolTipMessages
    {
        public const string PlotMemoryLimitExceeded = "PlotMemoryLimitExceeded";
        public const string PlotSizeMemoryError = "PlotSizeMemoryError";
    }

    /// <summary>
    /// The key "Time" differs from PlotRes.TimeTitle, so each looks up its own entry.
    /// </summary>
    internal static class EventLogStrings
    {
        public const string Time = "Time";
    }

    internal static class ParameterControlsResources
    {
        public const string ERROR_MESSAGE_WORKERPROGRESSCHANGED = "ERROR_MESSAGE_WORKERPROGRESSCHANGED";
    }

    internal static class ParameterCommandConstants
    {
        public const string RefDescPrefix = "RefDescPrefix";
    }

    // Keys of a step's configuration items.
    internal static class StepConstants
    {
        public const string IDENTIFIER = "IDENTIFIER";
    }

    // A signal's parameter: its display form (the parameter's short form) and its OPC item,
    // board + "Par." + relative address, as ParameterAddress builds it.
    internal static class BindingConstants
    {
        public const string ParameterDisplayFormat = "S";
        /// <summary>
        /// With board "B" and relative address "12", string.Format(ParameterOpcFormat, "B",
        /// OPCDATAITEMNAME, "12") gives "BPar.12".
        /// </summary>
        public const string ParameterOpcFormat = "{0}{1}.{2}";
        public const string OPCDATAITEMNAME = "Par";
    }

    internal static class PackagingLanguageResources
    {
        public const string MissingSoftwareTypeMessage = "MissingSoftwareTypeMessage";
        public const string PackageManagerDialog_OpenFileDialog_Filter = "PackageManagerDialog_OpenFileDialog_Filter";
        public const string SaveQuestionCaption = "SaveQuestionCaption";
        public const string SaveQuestionMessage = "SaveQuestionMessage";
    }

    internal static class DataLoggerResources
    {
        /// <summary>
        /// Status and error keys in camel case, used exactly as written.
        /// </summary>
        public const string boardNotFound = "boardNotFound";
        public const string configureComplete = "configureComplete";
        public const string dataNotUploaded = "dataNotUploaded";
        public const string manualUploadWarning = "manualUploadWarning";
        public const string noDatalogger = "noDatalogger";
        public const string unableSetData = "unableSetData";
    }

    internal static class StringIds
    {
        public const string CumulativeOutputsNotAvailableForPlotting = "CumulativeOutputsNotAvailableForPlotting";
        public const string MessagePlotParameterFailedToRead = "MessagePlotParameterFailedToRead";
        public const string MessagePlotRestartDataLogging = "MessagePlotRestartDataLogging";
        public const string MessagePlotSamplingIntervalChanged = "MessagePlotSamplingIntervalChanged";
        public const string PlotDialogTitle = "PlotDialogTitle";
    }

    internal static class Messages
    {
        /// <summary>
        /// One tooltip key per button action named in the identifier, each value matching its
        /// identifier exactly.
        /// </summary>
        public const string BUTTON_TOOLTIP_CLEAR = "BUTTON_TOOLTIP_CLEAR";
        public const string BUTTON_TOOLTIP_COMMENTS = "BUTTON_TOOLTIP_COMMENTS";
        public const string BUTTON_TOOLTIP_CONFIGURE = "BUTTON_TOOLTIP_CONFIGURE";
        public const string BUTTON_TOOLTIP_START = "BUTTON_TOOLTIP_START";
        public const string BUTTON_TOOLTIP_STOP = "BUTTON_TOOLTIP_STOP";
        public const string BUTTON_TOOLTIP_TRIGGER = "BUTTON_TOOLTIP_TRIGGER";
        public const string BUTTON_TOOLTIP_UPLOAD = "BUTTON_TOOLTIP_UPLOAD";
    }

    internal static class LanguageKeys
    {
        public const string DifferentValue = "DifferentValue";
        /// <summary>
        /// NaN here is a key string, not a numeric value; it only names the text to show.
        /// </summary>
        public const string NaN = "NaN";
        public const string NotExistInDevice = "NotExistInDevice";
        public const string NotExistInTheProject = "NotExistInTheProject";
        public const string Ok = "Ok";
        public const string ReadOnlyVariable = "ReadOnlyVariable";
    }

    internal static class Language
    {
        public const string Com0001 = "Com0001";
        public const string Com0045 = "Com0045";
        public const string Com0046 = "Com0046";
        public const string Com0047 = "Com0047";
        public const string ConfirmationText = "ConfirmationText";
        public const string LoadingDriveStatistics = "LoadingDriveStatistics";
        public const string SavingDrive = "SavingDrive";
    }

    internal static class ResourceString
    {
        public const string BTN_WRITE = "BTN_WRITE";
        public const string FRM_WRITE_PARAMETER_VALUE = "FRM_WRITE_PARAMETER_VALUE";
        public const string LABEL_DEFAULT_VALUE = "LABEL_DEFAULT_VALUE";
        public const string LABEL_PARAMETER_NAME = "LABEL_PARAMETER_NAME";
    }

    internal static class Resource
    {
        public const string StrControlBoards = "StrControlBoards";
        public const string StrInformationPulsewidthModulatorSoftware = "StrInformationPulsewidthModulatorSoftware";
        public const string StrNoConnection = "StrNoConnection";
        public const string StrNoVersions = "StrNoVersions";
        public const string StrPulsewidthModulatorVersion = "StrPulsewidthModulatorVersion";
        public const string StrRevision = "StrRevision";
        public const string StrSoftwareVersions = "StrSoftwareVersions";
    }

    internal static class LocalizableKey
    {
        public const string OnlineOption = "OnlineOption";
        public const string Modified = "Modified";
    }

    /// <summary>
    /// M holds no constants of its own, only the nested class, reached as
    /// M.DataStorageKeys.ElementComment.
    /// </summary>
    internal static class M
    {
        // Keys under which a step keeps data in its configuration (after the step's identifier).
        internal static class DataStorageKeys
        {
            public const string ElementComment = "ElementComment";
        }
    }

    /// <summary>
    /// The nested classes only shape the access path, as in MC.Core.TRIGGER_NAME or
    /// MC.DataLogger.INVALID_PARAMETER. The values themselves carry no prefix.
    /// </summary>
    internal static class MC
    {
        internal static class Core
        {
            public const string TRIGGER_NAME = "TRIGGER_NAME";
        }

        internal static class DataLogger
        {
            public const string INVALID_PARAMETER = "INVALID_PARAMETER";
        }
    }
}

namespace DRAVEVIO.DriveStartup.Controls.Properties
{
    /// <summary>
    /// Declared in the Properties namespace, so code in the other namespaces reaches it only with
    /// that namespace in scope or fully qualified.
    /// </summary>
    internal static class CommonResourcesLib
    {
        public const string Common_ColumnHeader_Name = "Common_ColumnHeader_Name";
    }
}

namespace DRAVEVIO.DriveStartup.Controls.Steps
{
    /// <summary>
    /// Lives in the Steps namespace, so this Constants is distinct from any Constants class
    /// elsewhere. The key is reached as Constants.DriveConnectionSettingsKeys.Id.
    /// </summary>
    internal static class Constants
    {
        // Keys of the drive connection settings in a step's configuration.
        internal static class DriveConnectionSettingsKeys
        {
            public const string Id = "Id";
        }
    }
}
