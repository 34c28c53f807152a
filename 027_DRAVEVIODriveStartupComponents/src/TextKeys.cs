namespace DRAVEVIO.DriveStartup.Components
{
    // Keys of the texts the components and steps look up with Translator (a key names its text),
    // and the formats and ids they build texts and translation ids from.

    internal static class TranslationStrings
    {
        public const string MsgSaveConfirmMsg = "MsgSaveConfirmMsg";
        public const string StkWaitText = "StkWaitText";
        public const string StkWaitTextCompleted = "StkWaitTextCompleted";
        public const string MsgTypeCodeDecodeError = "MsgTypeCodeDecodeError";
        public const string MsgTypeCodeDecodeErrorTitle = "MsgTypeCodeDecodeErrorTitle";
        public const string MsgGeneralError = "MsgGeneralError";
        public const string MstTypeCodeFileNotFound = "MstTypeCodeFileNotFound";
    }

    internal static class ResourceKeys
    {
        public const string ConfigurationMissingParameterMessage = "ConfigurationMissingParameterMessage";
        public const string HctApplyingTestValuesMessage = "HctApplyingTestValuesMessage";
        public const string HctApplyTestValuesFailedMessage = "HctApplyTestValuesFailedMessage";
        public const string HctRestoringOriginalValuesMessage = "HctRestoringOriginalValuesMessage";
        public const string HctRestoreOriginalValuesFailedMessage = "HctRestoreOriginalValuesFailedMessage";
        public const string HahHotCommisioningYouWillLostMessage = "HahHotCommisioningYouWillLostMessage";
        public const string HahLostHCTResults = "HahLostHCTResults";
        public const string ErrorParamHaveOriginalValue = "ErrorParamHaveOriginalValue";
    }

    internal static class TranslationKey
    {
        public const string TranslationId_DriveStartup = "TranslationId_DriveStartup";
        public const string TranslationId_WrongDateInDatePickerComponents = "TranslationId_WrongDateInDatePickerComponents";
        public const string TranslationId_Wizard = "TranslationId_Wizard";
        // The step's name.
        public const string TranslationId_DatePickerInTheDisplayName = "- {0}";
        public const string TranslationId_PleaseFixComptonentsInDesigner = "TranslationId_PleaseFixComptonentsInDesigner";
    }

    internal static class ComponentsResources
    {
        // Translation ids of a step's manual, its pages and its conditions, and of a value of a list (as EnumComponentConfig reads it).
        public const string Configurator_ParameterValueTranslation = "VALUE_{0}";
        public const string Configurator_ManualFile = "ManualFileName";
        public const string Configurator_Manual = "Manual {0}";
        public const string Configurator_TranslationList = "ManualPage";
        public const string Configurator_ConditionDescription = "ConditionDescription";
        // The language the configurators write their texts in.
        public const string CommonTranslationCategory = ResourcesLib.Languages.Languages.en_GB;
        // The namespace and the condition's name.
        public const string Configurator_ErrorParsingConditionMessage = "Condition {1} of namespace {0} could not be read.";
    }

    internal static class TextConstants
    {
        public const string Plots = "Plots";
        public const string AttachPlotToReport = "AttachPlotToReport";
    }

    internal static class ComponentText
    {
        public const string LOADING_DATA = "LOADING_DATA";
    }

    internal static class TranslationIdDisplayValues
    {
        // What a three-state check box without a state shows.
        public const string UnSpecifiedValuesString = "-";
    }

    internal static class DefaultEntriesController
    {
        public const string TitleLabelText = "Comments";
    }

    internal static class DeviceConfigurationResourcesLib
    {
        // Translation id of a bit's description, and its text when none is translated (the bit's number).
        public const string BitNTranslationIdformat = "Bit{0}";
        public const string BitIdFormat = "Bit {0}";
    }

    internal static class Strings
    {
        // Bit number and bit value.
        public const string BitDescriptionFormat = "{0}: {1}";
        public const string UnknownIndex = "Unknown ";
        public const string DataItemEditor_DefaultName = "DataItem";
        public const string DataItemEditor_DefaultAlias = "Alias";
        // Parameter and bit.
        public const string DsDataloggerComponentEditor_DataItems_TranslationValue = "{0} {1}";
    }

    internal static class ComponentConstants
    {
        // Names of the type code step's file and type code fields.
        public const string XmlFileComponentName = "XmlFile";
        public const string TypeCodeComponentName = "TypeCode";
    }

    internal static class CommonConstants
    {
        public const string ConfigurationKeyTypeCode = "TypeCode";
    }

    internal static class Key
    {
        public const string Error_WizardArgumentsError = "Error_WizardArgumentsError";
    }

    // Configuration items of a component's profile message (Wizard Engine 1.0 and 2.0).
    internal static class ComponentProperties
    {
        public const string PROFILE_MESSAGE_KEY = "ProfileMessageKey";
        public const string PROFILE_CONDITIONAL_MESSAGE_KEYS = "ProfileConditionalMessageKeys";
    }
}
