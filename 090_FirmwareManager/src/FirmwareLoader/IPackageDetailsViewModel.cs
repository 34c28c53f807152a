/*
 * Shows package details from an LpPackageInfo, or its initial configuration.
 */
using Core.Lib.UnicosLoader.Models;
using System;

namespace FirmwareManager.FirmwareLoader
{
    public interface IPackageDetailsViewModel : IDisposable
    {
        void Configure(LpPackageInfo packageInfo);
        void SetInitialConfiguration();
    }
}
