/*
 * Disposable state shared by FSO work steps: the last diagnose event, dyn-dat contents from module
 * and package, and a password.
 */
using Core.Lib.BaseClass;
using System;

namespace FirmwareManager.FSO
{
    public interface IFsoWorkHandlerContext : IDisposable
    {
        FaultLogMessage LastDiagnoseEvent { get; set; }

        byte[] ModuleFsoDynDatContent { get; set; }

        byte[] PackageFsoDynContent { get; set; }

        string Password { get; set; }
    }
}
