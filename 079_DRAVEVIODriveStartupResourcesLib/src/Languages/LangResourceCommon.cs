namespace DRAVEVIO.DriveStartup.ResourcesLib.Languages
{
    /// <summary>
    /// Texts of the type code decoding (keys of the translation table; the text stands when none).
    /// </summary>
    public static class LangResourceCommon
    {
        public const string TypeCodeIsEmpty = "The type code is empty.";
        public const string TypeCodeIsLongerThan = "The type code is longer than";
        public const string TypeCodeIsShortThan = "The type code is shorter than";
        public const string NoPlusSymbolInTypeCode = "The type code has no options after its base part.";
        public const string ValueOfXIsNotAllowed = "The value {0} is not allowed. Allowed values: {1}";
        public const string CodeMustStartWithType = "The options of the type code must be '+' followed by letters and digits.";
    }
}
