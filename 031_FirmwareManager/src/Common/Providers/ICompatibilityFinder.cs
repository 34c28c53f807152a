/*
 * Decides whether an LpPackageInfo package fits a given drive and returns a
 * CompatibilityCheckResult; implementations are disposable.
 */
using Core.Lib.Interface;
using Core.Lib.UnicosLoader.Models;
using System;
using FirmwareManager.Common.Models;

namespace FirmwareManager.Common.Providers
{
    public interface ICompatibilityFinder : IDisposable
    {
        CompatibilityCheckResult IsPackageCompatibleWithDrive(IDrive drive, LpPackageInfo package);
    }
}
