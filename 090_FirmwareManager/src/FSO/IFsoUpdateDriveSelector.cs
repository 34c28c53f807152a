/*
 * Picks one drive from a list of drives for the FSO update.
 */
using Core.Lib.Interface;
using System;
using System.Collections.Generic;

namespace FirmwareManager.FSO
{
    public interface IFsoUpdateDriveSelector : IDisposable
    {
        IUiDrive SelectDrive(List<IUiDrive> drives);
    }
}
