namespace Core.Common
{
    /// <summary>
    /// The part of a start argument that marks it as an AB start-up file rather than a file to open.
    /// </summary>
    internal static class CommConstants
    {
        public const string COMPOSER_NAME_FILE_KEY = "ABStartUp";
    }
}
