/*
 * Declares picking one drive from a list under an owner window, returned together with its
 * connection port.
 */
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;

namespace FirmwareManager.FirmwareUpload
{
    public interface IFirmwareUploadDriveSelector : IDisposable
    {
        (IUiDrive Drive, ComPort ConnectionPort) SelectDrive(
            List<IUiDrive> drives,
            Window owner);
    }
}
