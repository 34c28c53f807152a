/*
 * Configured with the list of software sets to show for a package.
 */
using Core.Lib.UnicosLoader.Models;
using System;
using System.Collections.Generic;

namespace FirmwareManager.FirmwareLoader
{
    public interface IPackageSoftwareSetsViewModel : IDisposable
    {
        void Configure(IList<SoftwareSetInfo> softwareSets);
    }
}
