/*
 * Shared, mutable store that FSO steps fill with drive readings: the last diagnose event, the DYN
 * .dat bytes from both module and package, and a password.
 */
using System;
using Core.Lib.BaseClass;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// The context of FSO reading operations. 
    /// </summary>
    public interface IFsoWorkHandlerContext : IDisposable
    {
        #region drive readings

        FaultLogMessage LastDiagnoseEvent { get; set; }

        byte[] ModuleFsoDynDatContent { get; set; }
        byte[] PackageFsoDynContent { get; set; }

        string Password { get; set; }

        #endregion drive readings
    }
}
