namespace LocalizationEditor.Properties
{
    /// <summary>The prefix of the automation ids of the preview's buttons.</summary>
    internal static class Resources
    {
        public const string AutoIdPrefix = "ControlPanelPreview_";
    }
}
