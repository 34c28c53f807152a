/*
 * Shows details of an LpPackageInfo; IsVisible can hide it.
 */
using Core.Lib.UnicosLoader.Models;
using System;

namespace FirmwareManager.FirmwareLoader
{
    public interface IPackageDetailsViewModel : IDisposable
    {
        bool IsVisible { get; set; }

        void ConfigureWithLpPackage(LpPackageInfo packageInfo);
    }
}
