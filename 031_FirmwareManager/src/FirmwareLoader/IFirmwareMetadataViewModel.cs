/*
 * Shows firmware metadata from the package or the drive; the configuration is optional and
 * defaults to null.
 */
using FirmwareManager.Common.Models;
using System;

namespace FirmwareManager.FirmwareLoader
{
    public interface IFirmwareMetadataViewModel : IDisposable
    {
        bool IsVisible { get; set; }

        void Configure(FirmwareMetadataSource source, MetadataConfiguration configuration = null);
    }
}
