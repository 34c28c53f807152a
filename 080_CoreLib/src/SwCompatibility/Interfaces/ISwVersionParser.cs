namespace Core.Lib.SwCompatibility.Interfaces
{
    /// <summary>
    /// Interface for SmartWare type and version parsing operations.
    /// </summary>
    public interface ISwVersionParser
    {
        /// <summary>
        /// Parse the type from SmartWare version string
        /// </summary>
        /// <param name="swVersion">SmartWare version</param>
        /// <returns>Parsed SmartWare type string</returns>
        string ParseType(string swVersion);

        /// <summary>
        /// Parse the version from SmartWare version string
        /// </summary>
        /// <param name="swVersion">SmartWare version</param>
        /// <returns>Parsed SmartWare version object</returns>
        System.Version ParseVersion(string swVersion);
    }
}
