/*
 * Picks one serial device from a scan result and asks the user only when there is more than one. A
 * null or empty list shows a warning dialog. A single device is returned directly. Several devices
 * open a selection window that lists each port's display name. Every path that yields no device
 * returns SerialPortDevice.Empty, not null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using Core.Lib.UserControls.MessageWindowServices;
using Core.UserControls.SelectItemWindowServices;

namespace FirmwareManager.Common.Providers;

internal class SerialDevicesSelector : ISerialDevicesSelector
{
    private readonly string _wrongDevicesFoundError;
    private readonly string _wrongDevicesFound;
    private readonly IMessageWindowService _messageWindowService;
    private readonly ILocalizationProvider _localizationProvider;
    private readonly ISelectItemWindowService _selectItemWindowService;

    public SerialDevicesSelector(ISelectItemWindowService selectItemWindowService, IMessageWindowService messageWindowService, ILocalizationProvider localizationProvider)
    {
        _messageWindowService = messageWindowService;
        _selectItemWindowService = selectItemWindowService;
        _localizationProvider = localizationProvider;
        // These fields hold translation keys, not display text; the localization provider resolves
        // them when the warning is shown.
        _wrongDevicesFound = "FirmwareBinaryFileNotFoundErrorTitle";
        _wrongDevicesFoundError = "FirmwareBinaryFileNotFoundError";
    }

    public SerialPortDevice SelectDevice(List<SerialPortDevice> devices, Window owner)
    {
        if (devices == null || devices.Count == 0)
        {
            _messageWindowService.ShowDialog(DialogType.Warning,
                                            new DialogConfiguration(_localizationProvider.GetTranslation(_wrongDevicesFound),
                                                                    _localizationProvider.GetTranslation(_wrongDevicesFoundError)?.ToUpper(CultureInfo.InvariantCulture),
                                                                    new Guid("{10A732D5-11AC-401F-8942-B97B345C1FD2}"),
                                                                    MessageBoxButton.OK), string.Empty, owner);
            return SerialPortDevice.Empty;
        }

        if (devices.Count == 1)
            return devices.First() ?? SerialPortDevice.Empty;

        List<SelectableItem> items = devices.Select(x => new SelectableItem(x.Port.DisplayName, x)).ToList();
        // If the dialog returns null, or an item whose Value is not a SerialPortDevice, the result
        // falls back to SerialPortDevice.Empty.
        return _selectItemWindowService.ShowDialog(items, "ChooseWantedDevice", owner)?.Value as SerialPortDevice ?? SerialPortDevice.Empty;
    }
}
