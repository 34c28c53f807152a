// The assembly's texts, whose resource tables are not in the tree: written from their names and uses.
namespace DRAVEVIO.DriveStartup.StepDesigner.Controls
{
    internal static class Resources
    {
        /// <summary>Name of the parameter source selected first.</summary>
        internal const string Parameters = "Parameters";

        internal const string String_ParameterDragAndDropBehavior_OnDragEnterInternal_ControlTypeIsNullMessage = "No control type for parameters displayed as {0}.";

        internal const string String_ParameterDragAndDropBehavior_OnDragEnterInternal_ToolboxItemIsNotFoundMessage = "No toolbox item for parameters displayed as {0}.";

        internal const string String_ParameterDragAndDropBehavior_UpdateComponentStep_ConfiguratorIsNull = " has no configurator.";
    }

    /// <summary>Texts of the log browser (keys of the translation table; the text stands when none).</summary>
    internal static class LangResource
    {
        internal const string LogBrowserForm_Text = "Log browser";

        internal const string ClearLogMenuItemTitle = "Clear log";

        internal const string LogBrowserViewNotUsed = "No log appender writes to this view.";
    }
}

namespace XmlFileEditorValidation
{
    internal static class Labels
    {
        internal const string LogError = "The XML error could not be marked.";
    }
}
