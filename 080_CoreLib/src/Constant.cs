namespace Core.Lib
{
    /// <summary>
    /// Names of the files an e-mail package is written as.
    /// </summary>
    internal static class Constant
    {
        /// <summary>Appended to a GUID; the attachments folder is named after the GUID alone.</summary>
        internal const string EmailDefinitionFileName = ".xml";

        internal const string EmailDefaultFileName = "Email";

        internal const string ZipFileExtension = "zip";
    }
}
