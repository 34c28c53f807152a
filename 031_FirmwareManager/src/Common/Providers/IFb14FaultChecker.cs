/*
 * Reads a drive's ServicePackStatus and tells whether Fb14 is active on it; implementations are
 * disposable.
 */
using System;
using Core.Lib.Events.ServicePack;
using Core.Lib.Interface;
using Core.Lib.UnicosLoader.Models;

namespace FirmwareManager.Common.Providers
{
    public interface IFb14FaultChecker : IDisposable
    {
        ServicePackStatus ReadStatus(IDrive drive);

        bool IsFb14Active(IDrive drive);
    }
}
