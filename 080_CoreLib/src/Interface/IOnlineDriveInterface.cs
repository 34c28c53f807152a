using System.Linq;
using Core.Lib.Utils;
using Core.Lib.BaseClass;

namespace Core.Lib.Interface
{
    /// <summary>
    /// Interface which defines all Library APIs to be used when the drive is online.
    /// </summary>
    public interface IOnlineDriveInterface
    {
        /// <summary>
        /// Retrieve Offline Drive Filename for a drive.
        /// </summary>
        /// <param name="drive">Online Drive Interface</param>
        /// <returns>Offline File Name</returns>
        string GetOfflineDriveNameForDrive(IDriveParameterSource drive);

        /// <summary>
        /// Initiates Macro Fetch from the Drive
        /// </summary>
        /// <param name="param">Device on which Macro to be fetched</param>
        void InitiateMacroFetch(DriveMacroInitiationParams param);
    }

}
