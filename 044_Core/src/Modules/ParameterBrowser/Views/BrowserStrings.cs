namespace Core.Modules.ParameterBrowser.Views
{
    /// <summary>
    /// Texts of the browser's log entries.
    /// </summary>
    internal static class BrowserStrings
    {
        public static string ExceptionContext(string context, string exception) => context + ": " + exception;
    }
}
