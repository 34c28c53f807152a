namespace LocalizationEditor.ViewModels.Factories
{
    /// <summary>
    /// The preview's date formats and the width of its text lines, in pixels of the 360-pixel-wide control panel
    /// display the preview draws (the values are not in the tree; written from their use).
    /// </summary>
    public partial class ControlPanelPreviewWindowProvider
    {
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        private const string ShortDateFormat = "dd.MM.yy";
        private const int LabelFieldPxWidth = 340;
    }
}
