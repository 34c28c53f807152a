/*
 * Gathers translation keys as string constants whose values are spelled exactly like their names,
 * so callers pass a compiler-checked key instead of typing the text key.
 */
namespace DRAVEVIO.DriveStartup.ResourcesLib.Languages
{
    /// <summary>
    /// Keys of texts that are looked up with <see cref="Translator"/>.
    /// </summary>
    public static class TranslationConstants
    {
        /// <summary>
        /// The lookup sees only the string value, so renaming a constant leaves its key unchanged,
        /// while editing a value changes which text is found.
        /// </summary>
        public const string NO_PRIVILEGES = "NO_PRIVILEGES";
        public const string CANNOT_RETRIEVE_DATA = "CANNOT_RETRIEVE_DATA";
        public const string CANNOT_SEND_DATA = "CANNOT_SEND_DATA";
        public const string LoadingParameters = "LoadingParameters";
        /// <summary>
        /// Code and Description keys come in Event, Fault and Warning variants, one for each kind.
        /// </summary>
        public const string Field_Code_Event = "Field_Code_Event";
        public const string Field_Code_Fault = "Field_Code_Fault";
        public const string Field_Code_Warning = "Field_Code_Warning";
        public const string Field_ContactItem = "Field_ContactItem";
        public const string Field_Description_Event = "Field_Description_Event";
        public const string Field_Description_Fault = "Field_Description_Fault";
        public const string Field_Description_Warning = "Field_Description_Warning";
        public const string Field_Help = "Field_Help";
        public const string Field_Name = "Field_Name";
        public const string Field_SimpleItem_Title = "Field_SimpleItem_Title";
        public const string Field_Text = "Field_Text";
    }
}
