using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers;

using Core.Lib.Interface;

using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Monitoring;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
using Core.Lib.BaseClass;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.Model;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive
{
    /// <summary>
    /// API for the DriveConnectorAPI
    /// </summary>
    public interface IDriveConnector
    {
        #region Public Properties

        /// <summary>
        /// States if the Data Layer is currently connected to OPC Server.
        /// </summary>
        bool IsConnectedToServer { get; }

        /// <summary>
        /// Informs if parameters are being reloaded.
        /// </summary>
        bool IsReloadingParameters { get; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// This is the only method of the connector. Connection state is read through
        /// IsConnectedToServer.
        /// </summary>
        void CloseCommunication();
        #endregion Public Methods
    }
}
