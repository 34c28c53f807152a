namespace Dravevio.NextGenAP.Controls.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Names for the entries inside a project archive (the project library that named them is not
    /// in the tree), the same for reading and writing.
    /// </summary>
    public static class Constants
    {
        public static readonly string BlockFileNameInZip = "BlockFile";

        public static readonly string ProgramFileNameInZip = "ProgramFile";

        public static readonly string MetadataFileNameInZip = "ProgramMetadata";

        /// <summary>
        /// Engine versions are kept as raw numbers. The list is static and not readonly, so callers
        /// can replace or change it.
        /// </summary>
        public static List<uint> SupportedApEngineVersions = new List<uint>
        {
            16777216u,
            33554432u,
            33619968u,
        };
    }
}
