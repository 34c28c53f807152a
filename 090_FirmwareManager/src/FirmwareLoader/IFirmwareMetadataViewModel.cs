/*
 * Metadata panel that can be shown or hidden, configured from a source with an optional
 * configuration that defaults to null.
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
