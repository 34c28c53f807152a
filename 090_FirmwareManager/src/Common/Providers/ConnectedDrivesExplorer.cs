/*
 * Runs a serial-port device scan behind a cancellable progress display and returns the devices
 * found. DiscoverDrivesAsync passes GetConnectedDevices to the progress provider.
 * GetConnectedDevices calls the inherited token-based ScanDevices, and the ScanDevices override
 * here forwards the ports to a scanner.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using Core.Utils.Interfaces;
using FirmwareManager.ModelsFinders;
using Unity;

namespace FirmwareManager.Common.Providers;

internal class ConnectedDrivesExplorer : SerialDrivesExplorer, IConnectedDrivesExplorer
{
    public ConnectedDrivesExplorer(ICustomLogger logger, 
                                   ILocalizationProvider localizationProvider,
                                   ISerialPortProvider serialPortProvider,
                                   IUnityContainer container, 
                                   IActionWithProgressProvider actionWithProgressProvider)
            : base(logger, localizationProvider, serialPortProvider, container, actionWithProgressProvider)
    {
    }

    public async Task<List<SerialPortDevice>> DiscoverDrivesAsync()
    {
        List<SerialPortDevice> discoveredDevices;

        try
        {
            // The lambda receives its cancellation token from the progress provider and passes it
            // on to the scan.
            discoveredDevices = await ActionWithProgressProvider.ProgressWithCancellation(current => GetConnectedDevices(current),
                                                                                          LocalizationProvider.GetTranslation("ScanningDevices"),
                                                                                          LocalizationProvider.GetTranslation("ScanningDevicesMessage"));
        }
        catch (OperationCanceledException)
        {
            // Cancellation is rethrown instead of logged, so callers can tell a cancelled scan
            // from one that found nothing.
            throw;
        }
        catch (Exception e)
        {
            // Any other failure is logged and turned into an empty list, so no scan error reaches
            // the caller.
            Logger.Error(e.ToString());
            discoveredDevices = new List<SerialPortDevice>();
        }

        return discoveredDevices;
    }

    protected override async Task<List<SerialPortDevice>> ScanDevices(ISerialPortDeviceScanner scanner, List<ComPort> ports, CancellationToken token)
    {
        // A missing scanner or port list gives an empty list instead of a null dereference.
        if (scanner is null || ports is null)
            return await Task.FromResult(new List<SerialPortDevice>());

        return await scanner.Scan(ports, token);
    }

    private List<SerialPortDevice> GetConnectedDevices(CancellationToken token) =>
        ScanDevices(token);
}
