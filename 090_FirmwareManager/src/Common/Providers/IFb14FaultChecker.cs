/*
 * Checks per drive whether FB14 is active and reads its service pack status; disposable.
 */
using Core.Lib.Events.ServicePack;
using Core.Lib.Interface;
using System;

namespace FirmwareManager.Common.Providers
{
    public interface IFb14FaultChecker : IDisposable
    {
        bool IsFb14Active(IUiDrive drive);
        ServicePackStatus ReadStatus(IUiDrive drive);
    }
}
