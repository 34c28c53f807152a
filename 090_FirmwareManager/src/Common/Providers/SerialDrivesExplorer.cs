/*
 * Finds devices on serial ports: it lists the available ports, gives each port a bounded number of
 * access checks, then resolves a scanner from the container and runs a subclass's asynchronous
 * scan, blocking until it ends. Subclasses do the actual probing.
 */
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using Core.Utils.Interfaces;
using Unity;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FirmwareManager.Common.Providers
{
    abstract class SerialDrivesExplorer
    {
        private readonly IUnityContainer _container;
        private readonly ISerialPortProvider _serialPortProvider;
        private readonly IActionWithProgressProvider _actionWithProgressProvider;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly ICustomLogger _logger;

        protected IActionWithProgressProvider ActionWithProgressProvider => _actionWithProgressProvider;

        protected ILocalizationProvider LocalizationProvider => _localizationProvider;

        protected ICustomLogger Logger => _logger;

        public SerialDrivesExplorer(ICustomLogger logger, ILocalizationProvider localizationProvider, ISerialPortProvider serialPortProvider, IUnityContainer container, IActionWithProgressProvider actionWithProgressProvider)
        {
            _container = container;
            _serialPortProvider = serialPortProvider;
            _actionWithProgressProvider = actionWithProgressProvider;
            _localizationProvider = localizationProvider;
            _logger = logger;
        }

        protected internal SerialPortDevice ScanFirstDevice(CancellationToken token)
        {
            var devices = ScanDevices(token);
            // Skips Empty entries and returns Empty instead of null when nothing remains.
            return devices.FirstOrDefault(x => x != SerialPortDevice.Empty) ?? SerialPortDevice.Empty;
        }

        protected List<SerialPortDevice> ScanDevices(CancellationToken token)
        {
            var ports = _serialPortProvider.GetAvailableSerialPorts().ToList();
            // No ports means no scanner is resolved at all.
            if (ports.Count == 0)
            {
                return new List<SerialPortDevice>();
            }
            foreach (var comPort in ports)
            {
                // Cancellation is checked before each port's access checks.
                token.ThrowIfCancellationRequested();
                AwaitPortToOpen(comPort);
            }
            // The scanner is disposed once the blocking scan returns.
            using (var scanner = _container.Resolve<ISerialPortDeviceScanner>())
            {
                // Runs the subclass scan on the thread pool and blocks on Result, so its failures
                // surface wrapped in an AggregateException.
                return Task.Run(() => ScanDevices(scanner, ports, token)).Result;
            }
        }

        private void AwaitPortToOpen(ComPort e)
        {
            // Stops at the first successful check; a port still inaccessible after ten checks is
            // scanned anyway.
            for (var i = 0; i < 10; i++)
            {
                if (_serialPortProvider.IsPortAccessible(e, 1000, 1000))
                {
                    break;
                }
            }
        }

        protected abstract Task<List<SerialPortDevice>> ScanDevices(ISerialPortDeviceScanner scanner, List<ComPort> ports, CancellationToken token);
    }
}
