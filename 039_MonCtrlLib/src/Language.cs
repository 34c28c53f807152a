namespace MonCtrlLib
{
    /// <summary>
    /// The process-wide text lookup of the library. Its text tables are not in the tree: a key
    /// gives itself.
    /// </summary>
    internal sealed class Language
    {
        private static readonly Language instance = new Language();

        internal static Language GetInstance() => instance;

        internal string getString(string sKey) => sKey;
    }
}
