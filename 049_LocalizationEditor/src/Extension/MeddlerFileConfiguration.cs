namespace LocalizationEditor.Extension
{
    /// <summary>
    /// Line prefixes of the drive's localizable-items mapping file: an event item, a simply edited text item.
    /// (The prefixes are not in the tree; written from the parser's use and its syntax message.)
    /// </summary>
    public static class MeddlerFileConfiguration
    {
        public const string EventPrefix = "Event:";
        public const string SimpleEditPrefix = "SimpleEdit";
    }
}
