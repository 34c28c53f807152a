/*
 * Per-drive settings: status bit masks, addresses of special parameters such as language, lock and
 * pass code, export column layout, and a check for trigger parameters.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    public interface IDriveParameters
    {
        #region Properties

        int AlarmMask { get; }
                
        BoardPlatformType BoardPlatform { get; }

        IEnumerable<string> BoardTypeRecognitionParamValues { get; set; }

        int ConnectionLostMask { get; }

        DriveAddress DongleId { get; }

        int FaultMask { get; }

        ParameterAddress LanguagesList { get; set; }

        DriveAddress LanguageSwitchParameter { get; set; }

        List<string> ParametersExportColumns { get; set; }

        List<int> ParametersExportColumnsWidth { get; set; }

        ParameterAddress ParamLock { get; }

        ParameterAddress PassCode { get; }

        int RunningMask { get; }

        /// <summary>
        /// Holds several addresses, unlike the single ParamLock and PassCode addresses.
        /// </summary>
        IEnumerable<ParameterAddress> SwPackageVersion { get; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Takes the address as a string, while the other members use ParameterAddress or
        /// DriveAddress.
        /// </summary>
        bool IsTriggerParameter(string address);
        #endregion Public Methods
    }
}
