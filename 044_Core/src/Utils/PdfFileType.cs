namespace Core.Utils
{
    /// <summary>
    ///     Types of pdf files opened by the application.
    /// </summary>
    public enum PdfFileType
    {
        /// <summary>
        /// Values are explicit; keep existing numbers when adding types.
        /// </summary>
        Manual = 0,
        Attribution = 1,
    }
}
