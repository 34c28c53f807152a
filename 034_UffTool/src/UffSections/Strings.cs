namespace UffTool.UffSections
{
    /// <summary>
    /// Labels of the section texts in the tree view and of their errors.
    /// </summary>
    internal static class Strings
    {
        internal static string ElementsStr => ", 32 bit elements: ";
        internal static string NodeNameString => "";
        internal static string SetParameterText => "Attribute: ";
        internal static string GroupText => "Group: ";
        internal static string UffSourceText => "UFF source: ";
        internal static string Parameters => "Parameters: ";
        internal static string ParametersNode => "Parameters";
        /// <summary>
        /// GetParametersText cuts the text at the last comma.
        /// </summary>
        internal static string ParameterSeparator => ", ";
        internal static string textUffFdNullCatch => "The fault data item could not be added.";
    }
}
