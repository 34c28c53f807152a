namespace DRAVEVIO.DriveStartup.ResourcesLib
{
    /// <summary>
    /// Keys of the wizard's step and check messages, looked up with Translator; a key names its text.
    /// </summary>
    public static class Translations
    {
        public const string DRIVESTARTUP_WARNING_COMPILATION_BLOCKED = "DRIVESTARTUP_WARNING_COMPILATION_BLOCKED";
        public const string DRIVESTARTUP_INVALID_GROUP_IN_STEP = "DRIVESTARTUP_INVALID_GROUP_IN_STEP";
        public const string DRIVESTARTUP_MISSING_PROPERTY_GROUP_WIZARD_ERROR_MESSAGE = "DRIVESTARTUP_MISSING_PROPERTY_GROUP_WIZARD_ERROR_MESSAGE";
        public const string DRIVESTARTUP_MISSING_PROPERTY_GROUP_WIZARD_ERROR_MESSAGE_2 = "DRIVESTARTUP_MISSING_PROPERTY_GROUP_WIZARD_ERROR_MESSAGE_2";
        // The step's name.
        public const string DRIVESTARTUP_MISSING_PROPERTY_GROUP_WIZARD_ERROR_MESSAGE_3 = "- {0}";
        public const string DRIVESTARTUP_MISSING_PROPERTY_GROUP_WIZARD_ERROR_MESSAGE_4 = "DRIVESTARTUP_MISSING_PROPERTY_GROUP_WIZARD_ERROR_MESSAGE_4";
    }

    /// <summary>
    /// Formats of the wizard step's error messages.
    /// </summary>
    public static class ExceptionText
    {
        // The fields and the configuration item they are all bound to.
        public const string RequiredFieldEmpty = "The fields {0} are all bound to {1}; none of them is applied.";
        // The step and the component id.
        public const string NullRefferense = "Step {0} has no component {1}.";
        // The component id and the type asked for.
        public const string CastError = "Component {0} is not a {1}.";
    }

    /// <summary>
    /// Formats and keys the wizard's components share.
    /// </summary>
    public static class components
    {
        // Value and unit.
        public const string NumericValueMeaningFormat = "{0} {1}";
    }
}
