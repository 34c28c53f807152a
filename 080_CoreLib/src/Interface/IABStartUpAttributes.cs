using System.Collections.Generic;

namespace Core.Lib.Interface
{
    /// <summary>
    /// Settings read from a start-up file that drives how the application opens.
    /// </summary>
    public interface IABStartUpAttributes
    {
        bool ABStartUpGiven { get; set; }
        string InstanceIdentifier { get; set; }
        /// <summary>
        /// Derived, so it cannot be set directly.
        /// </summary>
        bool IsActive { get; }
        string ParameterFileOpenLocation { get; set; }
        List<string> ParameterFiles { get; set; }
        string ParameterFileSaveLocation { get; set; }
        ABStartUpMode StartUpMode { get; set; }
        string TargetDriveId { get; set; }
        ABTargetDriveIdType TargetDriveIdType { get; set; }
        string TitleNotification { get; }

        /// <summary>
        /// Parses the startup file to its properties.
        /// </summary>
        /// <param name="filepath">The startup path</param>
        /// <param name="message">the result error message</param>
        /// <returns>true if the start up file has been parsed correctly).</returns>
        bool ParseABStartupFile(string filepath, out string message, ICustomLogger logger);
    }
}
