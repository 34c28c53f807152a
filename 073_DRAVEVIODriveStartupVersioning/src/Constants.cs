namespace DRAVEVIO.DriveStartup.Versioning
{
    /// <summary>
    /// How the version of an XML definition file is found: the root element's version attribute.
    /// </summary>
    internal static class Constants
    {
        public const string XML_EXTENSION = ".xml";

        public const string XML_TAG = "XML";

        public const string VERSION_ATTRIBUTE_TAG = "version";
    }
}
