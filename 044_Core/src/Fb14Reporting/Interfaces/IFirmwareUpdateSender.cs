/*
 * Sends firmware update reports asynchronously: a single report yields a bool, while a batch of
 * offline reports yields a list of offline reports.
 */
using Core.Fb14Reporting.Model;
using Core.Modules.DrivesInstalledBase.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Core.Fb14Reporting.Interfaces
{
  public interface IFirmwareUpdateSender : IDisposable
  {
    Task<bool> Send(FirmwareUpdateReport firmwareUpdateReport);

    Task<IList<OfflineReport>> SendMany(IList<OfflineReport> firmwareUpdateOfflineReports);
  }
}
