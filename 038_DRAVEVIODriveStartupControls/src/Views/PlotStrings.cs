namespace DRAVEVIO.DriveStartup.Controls.Views
{
    /// <summary>
    /// Texts of the plot dialog: the title key and the display name of a signal (address - description).
    /// </summary>
    internal static class PlotStrings
    {
        public const string PlotTitle = "PlotTitle";
        public const string ParameterPrefix = "{0} - {1}";
    }
}
