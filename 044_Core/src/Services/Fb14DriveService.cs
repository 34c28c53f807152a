/*
 * Looks for a drive on the serial ports and keeps it in Drive, where SerialPortDevice.Empty means
 * none was found. Initialize calls Scan, which narrows the available ports to those passing
 * IsDevicePresent and hands them to a scanner resolved from the container. When a drive is found,
 * a DriveRecoveryRequestEvent carrying it is published, and any exception leaves Drive empty.
 */
using Core.Lib.Events.DriveRecovery;
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Services
{
    public class Fb14DriveService : IFb14DriveService
    {
        private readonly IUnityContainer _container;
        private readonly ICustomLogger _logger;
        private readonly ISerialPortProvider _serialPortProvider;
        private IEventAggregator _eventAggregator;
        public SerialPortDevice Drive { get; private set; }

        /// <summary>
        /// Connection state depends only on Drive differing from the Empty sentinel, so every reset
        /// path assigns Empty rather than null.
        /// </summary>
        public bool IsFb14DriveConnected => Drive != SerialPortDevice.Empty;

        public Fb14DriveService(ICustomLogger logger, ISerialPortProvider serialPortProvider, IUnityContainer container,  IEventAggregator eventAggregator)
        {
            _logger = logger;
            _serialPortProvider = serialPortProvider;
            _container = container;
            _eventAggregator = eventAggregator;
            Drive = SerialPortDevice.Empty;
        }

        public void Clear()
        {
            Drive = SerialPortDevice.Empty;
        }

        public async Task Initialize()
        {
            try
            {
                // The scan cannot be cancelled from here because it gets CancellationToken.None.
                Drive = await Scan(CancellationToken.None).ConfigureAwait(false);
                if (IsFb14DriveConnected)
                    _eventAggregator.GetEvent<DriveRecoveryRequestEvent>().Publish(new DriveRecoveryRequestEventArgs(Drive));
            }
            catch (TaskCanceledException)
            {
                _logger.Debug("Scan operation cancelled during fb14");
                Drive = SerialPortDevice.Empty;
            }
            catch (Exception exception)
            {
                _logger.Error(exception.ToString());
                // Resetting keeps IsFb14DriveConnected false after a failed scan, even when an
                // earlier scan had found a drive.
                Drive = SerialPortDevice.Empty;
            }
        }

        protected internal List<ComPort> GetPorts(CancellationToken token)
        {
            var ports = new List<ComPort>();
            var availablePorts = _serialPortProvider.GetAvailableSerialPorts().ToList();
            if (availablePorts.Count == 0)
                return ports;
            foreach (var port in availablePorts)
            {
                // Cancellation is checked before each port's probe, so a cancel takes effect
                // between probes, not during one.
                token.ThrowIfCancellationRequested();
                if (IsDevicePresent(port))
                    ports.Add(port);
            }

            return ports;
        }

        protected internal async Task<SerialPortDevice> Scan(CancellationToken token)
        {
            var ports = GetPorts(token);
            if (ports.Count == 0)
                return SerialPortDevice.Empty;
            // A new scanner is resolved for each scan and disposed when the block ends.
            using (var scanner = _container.Resolve<ISerialPortDeviceScanner>())
            {
                var devices = await scanner.ScanForFb14(ports, token).ConfigureAwait(false);
                // The ?? covers FirstOrDefault returning null when no entry is non-empty, for
                // example a result of [Empty, Empty] yields Empty.
                return devices.FirstOrDefault(x => x != SerialPortDevice.Empty) ?? SerialPortDevice.Empty;
            }
        }

        private bool IsDevicePresent(ComPort port)
        {
            // Up to two access checks are made per port, and the first success returns true.
            for (int attempt = 0; attempt < 2; attempt++)
            {
                if (_serialPortProvider.IsPortAccessible(port, 0, 1000))
                    return true;
            }

            return false;
        }
    }
}
