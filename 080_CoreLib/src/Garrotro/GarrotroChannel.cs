// ReSharper disable NotAccessedField.Local
#pragma warning disable 0169, 0414, 0649
using System;
using System.Runtime.CompilerServices;
using Core.Lib.Interface;
using Core.Lib.BaseClass;


namespace Core.Lib.Garrotro
{

    /// <summary>
    /// Wraps one numbered communication channel and forwards each query to the wrapper proxy with
    /// that channel number. An invalid channel gets neutral defaults (0, empty string, Unknown,
    /// false) instead of proxy calls.
    /// </summary>
    public class GarrotroChannel : IGarrotroChannel, IDisposable
    {
        /// <summary>
        /// Sentinel channel number; any instance holding it reports IsValid false, so every guarded
        /// member skips the proxy.
        /// </summary>
        public const int InvalidChannel = -1;

        /// <summary>
        /// Shared instance built by the private constructor with no logger or proxy; its fields
        /// stay null, and the IsValid guards keep its members from reaching them.
        /// </summary>
        private static readonly GarrotroChannel _empty;
        private bool _isDisposed;
        private ICustomLogger _logger;
        private IGarrotroDeviceInfoReader _garrotroDeviceInfoConverter;
        private IGarrotroWrapperProxy _garrotroWrapperProxy;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GarrotroChannel(ICustomLogger logger, IGarrotroDeviceInfoReader garrotroDeviceInfoConverter, IGarrotroWrapperProxy garrotroWrapperProxy, int channel)
        {
            _logger = logger;
            _garrotroDeviceInfoConverter = garrotroDeviceInfoConverter;
            _garrotroWrapperProxy = garrotroWrapperProxy;
            // Channel is get-only, so the number set here holds for the object's lifetime,
            // including after Dispose.
            Channel = channel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static GarrotroChannel()
        {
            _empty = new GarrotroChannel();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private GarrotroChannel()
        {
            Channel = InvalidChannel;
        }

        public static GarrotroChannel Empty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _empty; }
        }

        public int Channel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public int ConnectedDrivesNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                //connection is established only if channel is valid
                if(!IsValid)
                {
                    return 0;
                }

                // The count comes straight from the proxy; IsValid is the only check, so Connect
                // need not have run first.
                return _garrotroWrapperProxy.Channel_GetNumberOfDrives(Channel);
            }
        }
        
        /// <summary>
        /// Set only by Connect and Disconnect; it reflects the outcome of their last call, not a
        /// live check of the link.
        /// </summary>
        public bool IsConnected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public bool IsValid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Channel != InvalidChannel; }
        }

        public string PortAddress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.IsValid ? _garrotroWrapperProxy.Channel_GetPortAddress(Channel) : string.Empty;
            }
        }

        public GarrotroPortType PortType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.IsValid ? _garrotroWrapperProxy.Channel_GetPortType(Channel) : GarrotroPortType.Unknown;
            }
        }

        public string PortTypeName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.IsValid ? _garrotroWrapperProxy.Channel_GetPortTypeName(Channel) : string.Empty;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Connect()
        {
            // Cleared before any check, so a failed or invalid attempt reports not connected even
            // if an earlier Connect succeeded.
            IsConnected = false;

            if (!IsValid)
            {
                return false;
            }

            try
            {
                // Both proxy steps must return 0, in this order; a nonzero result from
                // initialising stops before drive browsing, and IsConnected becomes true only when
                // both succeed.
                if (_garrotroWrapperProxy.InitCommunication(Channel) != 0)
                {
                    return false;
                }

                if (_garrotroWrapperProxy.Channel_BrowseDrives(Channel) != 0)
                {
                    return false;
                }

                IsConnected = true;

                return true;
            }
            catch (Exception exception)
            {
                // Exceptions from the proxy are logged and turned into a false result rather than
                // propagated.
                _logger.Error(exception.ToString());
                return false;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Disconnect()
        {
            // An invalid channel has nothing to close, so it counts as a successful disconnect.
            if (!IsValid)
            {
                IsConnected = false;
                return true;
            }

            // Allows up to five close attempts; IsConnected stays true only if all of them fail.
            IsConnected = !Disconnect(5);

            return !IsConnected;
        }

        /// <summary>
        /// Retries by recursion: each close that returns nonzero or throws leads to a call with one
        /// fewer trial until trials reaches 1. For example, trials 5 with every close returning
        /// nonzero makes five proxy calls and returns false; a value of 0 or below still makes one
        /// attempt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal bool Disconnect(int trials)
        {
            try
            {
                if (_garrotroWrapperProxy.CloseCommunication(Channel) == 0)
                {
                    return true;
                }
            }
            catch (Exception exception)
            {
                // Logged only at debug level, and control falls through to the next trial.
                _logger.Debug(exception.ToString());
            }

            if (trials > 1)
                return Disconnect(trials - 1);

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(disposing: true);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetDeviceInfo(int driveNode, DevInfoCode code)
        {
            if (!IsValid)
            {
                return string.Empty;
            }

            try
            {
                // The proxy takes an array of codes plus its length; a one-element array requests
                // just the given code.
                var codeArray = new[] { (ushort)code };

                var result = _garrotroWrapperProxy.ReadDeviceInfo(Channel, driveNode, codeArray.Length, codeArray);

                if (result == 0)
                {
                    // Holds the number of device info structures for the drive; zero means nothing
                    // to read and yields an empty string.
                    var convertedResult = _garrotroWrapperProxy.GetNumberOfDeviceInfoStructures(Channel, driveNode);

                    if (convertedResult != 0)
                    {
                        // Only the structure at position 0 is read, so with several structures the
                        // rest are not looked at.
                        var deviceInfoStructurePosition = 0;

                        var deviceInfo = new GarrotroCommWrapper.DeviceInfo();

                        var structurePosition = _garrotroWrapperProxy.GetDeviceInfo(Channel, driveNode,
                            deviceInfoStructurePosition, deviceInfo);

                        if (structurePosition == 0)
                        {
                            if (deviceInfo.InformationAvailable)
                            {
                                // The reader turns the raw structure into a value; a null result
                                // becomes an empty string through the null-conditional and
                                // coalescing operators.
                                var convertedDeviceInfo = _garrotroDeviceInfoConverter.ReadValue(deviceInfo);

                                var null_string = convertedDeviceInfo;

                                return null_string?.ToString() ?? string.Empty;
                            }

                            return string.Empty;
                        }

                        return string.Empty;
                    }

                    return string.Empty;
                }

                // Every non-success path, including a nonzero read result and a caught exception,
                // returns an empty string, so an empty result covers both a blank value and a
                // failed read.
                return string.Empty;
            }
            catch (Exception e)
            {
                _logger.Error(e.ToString());
                return string.Empty;
            }
        }


        /// <summary>
        /// Scans the drive's slots in index order and returns the type for the first slot whose
        /// chip name matches. Slots whose query fails or whose name is null or empty are skipped.
        /// Unknown comes back when none match or the slot count cannot be read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemoryChipsetType GetMemoryChipsetType(int driveNode)
        {
            ushort count;
            uint slotValue1, slotValue2, slotValue3, slotValue4, slotValue5, slotValue6,
                slotValue7,
                slotValue8;
            string chipName;

            if (!IsValid)
            {
                return MemoryChipsetType.Unknown;
            }

            if (_garrotroWrapperProxy.GetSlotCount(Channel, driveNode, out count) != 0)
            {
                return MemoryChipsetType.Unknown;
            }

            for (ushort index = 0; index < count; index++)
            {
                if (_garrotroWrapperProxy.GetSlotInfo(Channel, driveNode, index, out slotValue1, out slotValue2, out slotValue3, out slotValue4, out slotValue5, out slotValue6, out slotValue7, out slotValue8, out chipName) == 0)
                {
                    if (string.IsNullOrEmpty(chipName))
                    {
                        continue;
                    }

                    // The first check needs an exact, case-sensitive match, while the other two
                    // need only an ordinal prefix, so "macronix-x" matches but "Macronix" does
                    // not.
                    if (chipName.Equals(@"microchip"))
                    {
                        return MemoryChipsetType.Winbond_FB14;
                    }
                    else if (chipName.StartsWith(@"macronix", StringComparison.Ordinal))
                    {
                        return MemoryChipsetType.Macronix;
                    }
                    else if (chipName.StartsWith(@"hyundai", StringComparison.Ordinal))
                    {
                        return MemoryChipsetType.Winbond;
                    }
                }
            }

            return MemoryChipsetType.Unknown;
        }

        
        /// <summary>
        /// Returns true only when three things hold: the connection request gives a result other
        /// than 0 or 1, the firmware version from GetDeviceInfo comes back empty, and the device
        /// status read succeeds with faultCode equal to 0xfb14. Every other path returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsFb14FaultActive(int driveNode)
        {
            uint connectionIdentifier;

            if (!IsValid)
            {
                return false;
            }

            // The local is assigned inline and that same value is passed to the proxy; it is not
            // read afterwards.
            var requestConnectionResult = _garrotroWrapperProxy.RequestConnection(Channel, driveNode, connectionIdentifier = 1357, 0);

            if (requestConnectionResult == 0 || requestConnectionResult == 1)
            {
                return false;
            }
            else
            {
                // GetDeviceInfo returns empty both for a blank value and for a failed read, so
                // either case leads on to the status read.
                if (string.IsNullOrEmpty(GetDeviceInfo(driveNode, DevInfoCode.SW_VERSION_FW)))
                {
                    var deviceStatus = new GarrotroCommWrapper.DeviceStatus();

                    var readDeviceStatusResult = _garrotroWrapperProxy.ReadDeviceStatus(Channel, driveNode, deviceStatus);

                    if (readDeviceStatusResult == 0)
                    {
                        return deviceStatus.faultCode == 0xfb14;
                    }
                    else
                        return false;
                }

                return false;
            }
        }
        #region IDisposable

        
        /// <summary>
        /// Follows the dispose pattern; the flag turns repeat calls into no-ops. Cleanup only drops
        /// references and closes no communication, so Disconnect must be called separately.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // Releasing these references is the only cleanup; Channel and IsConnected keep
                    // their values.
                    _logger = null;
                    _garrotroWrapperProxy = null;
                    _garrotroDeviceInfoConverter = null;
                }

                _isDisposed = true;
            }
        }

        #endregion
    }
}
