/*
 * Sends a firmware update report asynchronously and returns a string; the token allows
 * cancellation.
 */
using Core.Fb14Reporting.Model;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Fb14Reporting.Interfaces
{
  public interface IFb14ReportingRestConnector : IDisposable
  {
    Task<string> SendFirmwareUpdateAsync(FirmwareUpdateReport firmwareUpdateReport,
        CancellationToken token);
  }
}
