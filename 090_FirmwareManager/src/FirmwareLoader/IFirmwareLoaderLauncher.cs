/*
 * Declares a disposable launcher, initialized with module name and window activator, listing
 * active view models.
 */
using Core.Lib.Interface;
using System;
using System.Collections.Generic;

namespace FirmwareManager.FirmwareLoader
{
    public interface IFirmwareLoaderLauncher : IDisposable
    {
        IList<IViewModel> GetActiveViewModels();

        void Initialize(string moduleName,
            IWindowActivator activator);
    }
}
