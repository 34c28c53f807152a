/*
 * Declares a disposable tab selector view model, initialized from a drive view model, settings
 * provider and logger.
 */
using System;
using Core.Interfaces;
using Core.Lib.Interface;

namespace FirmwareManager.FirmwareLoader
{
    public interface IFirmwareLoaderTabSelectorViewModel : IDisposable
    {
        void Initialize(IDriveViewModel driveViewModel,
            IConfigurationSettingsProvider provider,
            ICustomLogger logger);
    }
}
