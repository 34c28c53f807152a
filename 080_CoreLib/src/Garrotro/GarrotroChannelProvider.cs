/*
 * Creates channel objects for serial ports and tears them down. The constructor passes the wrapper
 * proxy to the originator's Initialize. CreateChannel then gets a channel number from the
 * originator under a lock and resolves an IGarrotroChannel from the Unity container, overriding
 * its proxy and channel parameters. An invalid port, or a result of -1, gives
 * GarrotroChannel.Empty instead. DeleteChannels destroys the proxy's channels under the same lock.
 */
using System;
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using Unity;
using Unity.Resolution;

namespace Core.Lib.Garrotro
{
    /// <summary>
    /// Helper class to construct new garrotro channels.
    /// </summary>
    internal class GarrotroChannelProvider : IGarrotroChannelProvider, IDisposable
    {
        private readonly object _lock = new object();
        private bool _disposed;
        private ICustomLogger _logger;
        private IGarrotroChannelOriginator _garrotroChannelOriginator;
        private IGarrotroWrapperProxy _garrotroWrapperProxy;
        private IUnityContainer _unityContainer;

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="logger">Logger used to log messages.</param>
        /// <param name="unityContainer">UnityContainer used to resolve the IGarrotroChannel interface.</param>
        /// <param name="garrotroWrapperProxy">Proxy instance to pass to new channels.</param>
        /// <param name="garrotroChannelOriginator">The originator of all new garrotro channels.</param>
        public GarrotroChannelProvider(ICustomLogger logger, IUnityContainer unityContainer,
            IGarrotroWrapperProxy garrotroWrapperProxy, IGarrotroChannelOriginator garrotroChannelOriginator)
        {
            _logger = logger;
            _unityContainer = unityContainer;
            _garrotroWrapperProxy = garrotroWrapperProxy;
            _garrotroChannelOriginator = garrotroChannelOriginator;
            // Initialize runs here, before any CreateChannel call, so the originator and every new
            // channel share one proxy.
            _garrotroChannelOriginator.Initialize(_garrotroWrapperProxy);
        }

        #region Implementation of IDisposable

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion Implementation of IDisposable

        /// <summary>
        /// A repeated call returns early through _disposed. The proxy is disposed whatever
        /// disposing is, while the container and logger references are dropped only when disposing
        /// is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                _unityContainer = null;
                _logger = null;
            }

            _garrotroWrapperProxy?.Dispose();
            _garrotroWrapperProxy = null;

            _disposed = true;
        }

        /// <inheritdoc />
        public IGarrotroChannel CreateChannel(ComPort port)
        {
            int channelNumber;
            if (ComPort.IsNullOrInvalid(port))
            {
                // No port specified, return empty instance.
                return GarrotroChannel.Empty;
            }
            // This is the same lock DeleteChannels takes, so a channel is never created while the
            // channels are being destroyed.
            lock (_lock)
            {
                channelNumber = _garrotroChannelOriginator.CreateGarrotroChannel(port);
            }
            // A result of -1 means the originator made no channel, so the caller gets the Empty
            // instance rather than null.
            if (channelNumber == -1)
            {
                return GarrotroChannel.Empty;
            }
            // New channel.
            return _unityContainer.Resolve<IGarrotroChannel>(new ParameterOverride("garrotroWrapperProxy", _garrotroWrapperProxy),
                                               new ParameterOverride("channel", channelNumber));
        }

        /// <inheritdoc />
        public void DeleteChannels()
        {
            // Any exception from the proxy is logged and not rethrown.
            try
            {
                lock (_lock)
                {
                    // With no channels open, DestroyChannels is skipped.
                    if (_garrotroWrapperProxy.GetNumberOfChannels() == 0)
                        return;

                    // Destroy all channels.
                    _garrotroWrapperProxy.DestroyChannels();
                }
            }
            catch (Exception ex)
            {
                // Log the exception
                _logger.Error(ex.ToString());
            }
        }
    }
}
