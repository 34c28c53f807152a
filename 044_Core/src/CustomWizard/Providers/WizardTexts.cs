namespace Core.CustomWizard.Providers
{
    /// <summary>
    /// Names and texts the wizard builds its controls and printouts with.
    /// </summary>
    internal static class Resources
    {
        /// <summary>Texts starting with this are system messages, translated under KeyOfSystemMessage.</summary>
        public const string SystemMessage = "#";
        public const string KeyOfSystemMessage = "Wizard.SystemMessage.";

        internal static class Label
        {
            public const string Printing_Caption = "PrintingCaption";
            public const string Printing_Value = "PrintingValue";
            public const string Printing_TablePrefix = "PrintingTable";
        }

        internal static class Names
        {
            /// <summary>The content control of a page template that takes the page's items.</summary>
            public const string Print_PageDesign_Name = "PageDesign";
        }
    }

    internal static class PublicString
    {
        /// <summary>Starts control names, which must not begin with a digit.</summary>
        public const string SystemChar = "_";

        /// <summary>The property of a possible value shown in lists.</summary>
        public const string DefaultLangProperty = "Value";

        public const string SelectFileAndFolder = "...";
    }

    internal static class CultureLessResources
    {
        public const string FieldMandatory = "This field is mandatory.";
    }

    internal static class WizardConstants
    {
        public const string DynamicComponentPossibleValuesSuffix = "_PossibleValues";
        public const string DynamicComponentValidResultSuffix = "_ValidResult";
    }
}
