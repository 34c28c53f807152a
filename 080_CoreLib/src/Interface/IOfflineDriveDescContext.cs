using Core.Lib.BaseClass;

namespace Core.Lib.Interface
{
    /// <summary>
    /// Interface used Create a Drive With offline DriveParameters
    /// </summary>
    public interface IOfflineDriveDescContext
    {
        /// <summary>
        /// Drive Parameter Source to be used for Drive Creation
        /// </summary>
        IDriveParameterSource OfflineDriveParameterSource { get; set; }

        /// <summary>
        /// Function used to detect if the underlying offline source is available.
        /// </summary>
        /// <returns>True of offline source is available, else false.</returns>
        bool IsOfflineSourceAvailable();
    }
}
