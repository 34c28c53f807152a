namespace Dravevio.NextGenAP.Resources.Io
{
    /// <summary>
    /// Texts written into a program file.
    /// </summary>
    public static class StringResources
    {
        /// <summary>
        /// A pin's comment: label header and label content, split again at the '|' when the
        /// program is read back (ProgramCommentApplier).
        /// </summary>
        public const string ProgramTransferInformation_TooltipText = "{0}|{1}";
    }
}

namespace Dravevio.NextGenAP.Controls.Io
{
    /// <summary>
    /// Texts of the errors met while a program is read back, by localization key.
    /// </summary>
    internal static class Labels
    {
        public static string InvalidDataSectionDefinition => Dravevio.NextGenAP.Localization.Localization.GetString("InvalidDataSectionDefinition");
        public static string InvalidDisplayFormatDefinition => Dravevio.NextGenAP.Localization.Localization.GetString("InvalidDisplayFormatDefinition");
        public static string InvalidParameterDefinition => Dravevio.NextGenAP.Localization.Localization.GetString("InvalidParameterDefinition");
    }

    /// <summary>
    /// Texts of the block library elements, by localization key.
    /// </summary>
    internal static class StringLiterals
    {
        public static string BooleanIOs_ConstantBooleanIOs_Title => Dravevio.NextGenAP.Localization.Localization.GetString("BooleanIOs_ConstantBooleanIOs_Title");
        public static string Exception_NoParser => Dravevio.NextGenAP.Localization.Localization.GetString("Exception_NoParser");
        public static string IoElements_Constant => Dravevio.NextGenAP.Localization.Localization.GetString("IoElements_Constant");
        public static string IoElements_Input => Dravevio.NextGenAP.Localization.Localization.GetString("IoElements_Input");
        public static string IoElements_ParameterBooleanIoElement => Dravevio.NextGenAP.Localization.Localization.GetString("IoElements_ParameterBooleanIoElement");
        public static string IoElements_ParameterNumericIoElement => Dravevio.NextGenAP.Localization.Localization.GetString("IoElements_ParameterNumericIoElement");
        public static string NumericIOs_ConstantNumericIOs_Title => Dravevio.NextGenAP.Localization.Localization.GetString("NumericIOs_ConstantNumericIOs_Title");
        public static string ParameterBlockDefinition_Failed => Dravevio.NextGenAP.Localization.Localization.GetString("ParameterBlockDefinition_Failed");
        public static string SequenceProgramNode_InitialState => Dravevio.NextGenAP.Localization.Localization.GetString("SequenceProgramNode_InitialState");
    }
}

namespace Dravevio.NextGenAP.Controls.Io
{
    /// <summary>
    /// Keys under which the program reader hands the sections and element templates to the
    /// converters (the block converter reads "dataSection" and "comments").
    /// </summary>
    internal static class DiagramConstants
    {
        internal static class CommentSection
        {
            public const string BlockSources = "blockSources";
            public const string ProgramSection = "programSection";
            public const string DiagramOutputSources = "diagramOutputSources";
            public const string DataSection = "dataSection";
            public const string CurrentComment = "comments";
        }
    }
}
