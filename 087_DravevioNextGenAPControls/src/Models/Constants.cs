namespace Dravevio.NextGenAP.Controls.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Names for the entries inside a project archive are taken from the project library, so
    /// reading and writing stay in step with it.
    /// </summary>
    public static class Constants
    {
        public static readonly string BlockFileNameInZip = EngineeringStationProject.Constants.ZipProjectBlockFileName;

        public static readonly string ProgramFileNameInZip = EngineeringStationProject.Constants.ZipProjectProgramFileName;

        public static readonly string MetadataFileNameInZip = EngineeringStationProject.Constants.ZipProjectMetadataFileName;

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
