namespace SafetySetting2.View.Controls
{
    /// <summary>
    /// Translation keys of the input fields' default value and range texts, and the texts used
    /// when no translation is found.
    /// </summary>
    internal static class StringConstants
    {
        public const string SetToDefaultValue = "SetToDefaultValue";
        public const string TheMinimumAllowedValueIs = "TheMinimumAllowedValueIs";
        public const string TheMaximumAllowedValueIs = "TheMaximumAllowedValueIs";
        public const string ProposedValue = "Proposed value:";
        public const string ValidValueLiesBetween = "Valid value lies between";
        public const string AndLiesBetween = "and";
    }
}
