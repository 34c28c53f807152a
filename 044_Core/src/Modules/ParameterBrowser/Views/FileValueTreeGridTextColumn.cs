namespace Core.Modules.ParameterBrowser.Views
{
    /// <summary>
    /// The drag format of the values dragged out of a file's value tree.
    /// </summary>
    internal static class FileValueTreeGridTextColumn
    {
        public const string FileValueItemFormat = "FileValueItem";
    }
}
