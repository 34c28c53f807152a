namespace DRAVEVIO.DriveStartup.Controls.Views
{
    /// <summary>
    /// Text keys and the header font of the fault logger dialog.
    /// </summary>
    internal static class Constants
    {
        public const string DEFAULT_WINDOW_TITLE_TEXT = "DEFAULT_WINDOW_TITLE_TEXT";
        public const string SAVE_TO_DESKTOP = "SAVE_TO_DESKTOP";
        public const string REFRESH = "REFRESH";
        // The font family of the column headers.
        public const string FONT_FORMAT = "Microsoft Sans Serif";
    }
}
