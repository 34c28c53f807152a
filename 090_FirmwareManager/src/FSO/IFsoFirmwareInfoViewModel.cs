/*
 * Shows the FSO firmware state. One Configure overload sets only the state, and the other also
 * sets type, version, title XPath and additional-info XPath.
 */
using FirmwareManager.FirmwareLoader.Models;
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
