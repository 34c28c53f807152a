/*
 * Checks one loader package against a drive and returns a CompatibilityCheckResult;
 * implementations are disposable.
 */
using Core.Lib.Interface;
using Core.Lib.UnicosLoader.Models;
using FirmwareManager.Common.Models;
using System;

namespace FirmwareManager.Common.Providers
{
    public interface ICompatibilityFinder : IDisposable
    {
        CompatibilityCheckResult IsPackageCompatibleWithDrive(IUiDrive drive, LpPackageInfo package);
    }
}
