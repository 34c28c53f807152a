/*
 * Shows one FSO firmware's state, type and version, with an XPath title and additional info. The
 * short Configure overload sets only the state.
 */
using System;

namespace FirmwareManager.FSO
{
    public interface IFsoFirmwareInfoViewModel : IDisposable
    {
        bool IsVisible { get; set; }

        void Configure(FsoFirmwareState firmwareState, string firmwareType, string firmwareVersion, string titleXPath, string additionalInfoXPath);

        void Configure(FsoFirmwareState firmwareState);
    }
}
