/*
 * Declares a disposable launcher, initialized with a module name and window activator, that lists
 * its active view models.
 */
using System;
using Core.Lib.Interface;
using System.Collections.Generic;

namespace FirmwareManager.FSO
{
    public interface IFsoFirmwareLoaderLauncher : IDisposable
    {
        void Initialize(string moduleName, IWindowActivator activator);

        IList<IViewModel> GetActiveViewModels();
    }
}
