/*
 * Looks up a Garrotro channel index that matches a port description, or creates one, through a
 * proxy that must be supplied by Initialize first. A COM port becomes a serial type, the name
 * "COM" and its number as address, and is passed to the general overload. That overload searches
 * existing channels and creates a new one only when none matches. It then searches again to learn
 * the new channel's index.
 */
namespace Core.Lib.Garrotro
{
    using System;

    using Lib.Interface;

    using SerialPorts;

    internal class GarrotroChannelOriginator : IGarrotroChannelOriginator
    {
        private ICustomLogger logger;

        /// <summary>
        /// Stays null until Initialize is called, and while it is null every lookup and creation
        /// returns -1.
        /// </summary>
        private IGarrotroWrapperProxy garrotroProxy;

        public GarrotroChannelOriginator(ICustomLogger logger)
        {
            this.logger = logger;
        }

        public int CreateGarrotroChannel(ComPort port)
        {
            this.logger.Debug($"Looking for Garrotro Port with Port Name {port?.Name}");

            if (ComPort.IsNullOrInvalid(port))
            {
                this.logger.Debug("Passed COM port is invalid");
                return -1;
            }

            // For example, a valid port with Number 3 becomes (Serial, "COM", "3"), and channels
            // are matched against those values.
            var portType = GarrotroPortType.Serial;
            var portTypeName = "COM";
            var portAddress = port.Number.ToString();

            return this.CreateGarrotroChannel(portType, portTypeName, portAddress);
        }

        public int CreateGarrotroChannel(GarrotroPortType portType, string portTypeName, string portAddress)
        {
            int channel;

            if (this.garrotroProxy != null)
            {
                this.logger.Debug($"Try to get a Garrotro Port with the port options: PortType {portType}, PortTypeName {portTypeName}, PortAdress {portAddress}");

                try
                {
                    // A matching channel is returned at once, so no second channel is created for
                    // the same port.
                    channel = this.GetChannel(portType, portTypeName, portAddress);

                    if (channel == -1)
                    {
                        this.garrotroProxy.CreateNewChannel(portType, portTypeName, portAddress);
                        this.logger.Debug("Garrotro Channel could not be found, a new channel has been created.");
                    }
                    else
                    {
                        this.logger.Debug($"Found Garrotro Channel {channel}.");
                        return channel;
                    }

                    // CreateNewChannel's result is not used, so a second search finds the new
                    // index; it is still -1 if the created channel does not match these options.
                    channel = this.GetChannel(portType, portTypeName, portAddress);
                }
                catch (Exception e)
                {
                    // An exception from the proxy is logged and turned into -1 instead of reaching
                    // the caller.
                    this.logger.Error(e.ToString());
                    channel = -1;
                }

                return channel;
            }
            else
            {
                this.logger.Debug("No Garrotro Channel found with the port options.");
                return -1;
            }
        }

        public int GetChannel(GarrotroPortType portType, string portTypeName, string portAddress)
        {
            this.logger.Debug($"Try to get a Garrotro Port with the port options: PortType {portType}, PortTypeName {portTypeName}, PortAdress {portAddress}");

            if (this.garrotroProxy != null)
            {
                // Channels are scanned from index 0 up and the first match is returned, so among
                // duplicates the lowest index wins; the count is read again on each pass.
                for (int iChannel = 0; iChannel < this.garrotroProxy.GetNumberOfChannels(); iChannel++)
                {
                    var _portAddress = this.garrotroProxy.Channel_GetPortAddress(iChannel);
                    // The address is checked first, then the type, then the type name, and the
                    // text checks are ordinal and ignore case, so "com" matches "COM".
                    if (!string.Equals(portAddress, _portAddress, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    var _portType = this.garrotroProxy.Channel_GetPortType(iChannel);
                    if (portType != _portType)
                    {
                        continue;
                    }

                    var _portTypeName = this.garrotroProxy.Channel_GetPortTypeName(iChannel);
                    if (!string.Equals(portTypeName, _portTypeName, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    this.logger.Debug($"Channel found. Use channel {iChannel}");
                    return iChannel;
                }

                this.logger.Debug("Channel with the given port options could not be found");
                return -1;
            }

            this.logger.Debug("No Garrotro Channel found with the port options.");
            return -1;
        }

        /// <summary>
        /// Replaces any earlier proxy, and later lookups use only the new one.
        /// </summary>
        public void Initialize(IGarrotroWrapperProxy proxy)
        {
            this.garrotroProxy = proxy;
        }
    }
}
