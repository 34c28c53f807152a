/*
 * Declares the device-level view of a connection: connection status and disconnecting events, a
 * switch for raising events, and lookups that take many addresses at once and return dictionaries
 * keyed by string. Several members repeat IDriveConnectivityService signatures, such as
 * GetParameter, IsReadableNow and ReadDecodersForSubscription.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.Services.Api.Device
{
    /// <summary>
    /// The connected device as a whole: whether it is there, and reading several values at once.
    /// </summary>
    public interface IDeviceConnectivityService
    {
        event EventHandler<EventArgs> ConnectionStatusChanged;

        event EventHandler<EventArgs> Disconnecting;

        IParameter GetParameter(OpcAddress opcAddress, IChannelInfo channel, string parameterName);

        bool InitializeCommunication();

        AddressFormattingProperties ReadDecodersForSubscription(OpcAddress opcAddress);

        bool EnableRaisingEvents { get; set; }

        bool IsConnectedToDevice { get; }

        bool IsReloadingParameters { get; }

        Dictionary<string, IParameter> GetParameters(IEnumerable<ParameterAddress> addresses);

        IEnumerable<IDriveLanguageSource> ListDriveLanguageSorucesForChannels();

        /// <summary>
        /// Item1 gives whether the parameter is there and Item2 its description, in the order the
        /// name lists them.
        /// </summary>
        Tuple<bool, string> ParameterPresenceAndDescription(IAddress driveAddress);

        bool IsReadableNow(IAddress driveAddress);

        /// <summary>
        /// Reads many addresses into one dictionary, where the drive service reads one address per
        /// call.
        /// </summary>
        Dictionary<string, FormattedValue> Read(IEnumerable<IAddress> address);

        ParameterProperties GetParameterProperties(OpcAddress opcAddress);
    }
}
