/*
 * Loads stored offline firmware-update reports, keeps those carrying DIB data and forwards them in
 * one batch to the firmware update sender. CanSend must run before Send, because it caches the
 * filtered list in a field that Send reads. After sending, each item the sender returns is passed
 * to the provider's Remove.
 */
using Core.Fb14Reporting.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Core.Modules.StartupSenderService
{
  /// <summary>
  /// <para>Gets the FirmwareUpdate Offline Reports and sends them to the FB14-Service.</para>
  /// </summary>
  internal class FirmwareUpdateOfflineReportSender : IStartupSender
  {
    private readonly IFirmwareUpdateSender firmwareUpdateSender;

    private readonly IOfflineReportsProvider offlineReportsProvider;

    /// <summary>
    /// Set by CanSend. Send does nothing while it is still null.
    /// </summary>
    private IList<OfflineReport> offlineReportsProviderList;
    
    public FirmwareUpdateOfflineReportSender(
        IOfflineReportsProvider offlineReportsProvider,
        IFirmwareUpdateSender firmwareUpdateDibSender)
    {
      this.firmwareUpdateSender = firmwareUpdateDibSender;
      this.offlineReportsProvider = offlineReportsProvider;
    }

    /// <inheritdoc cref="IStartupSender"/>
    public async Task<bool> CanSend()
    {
      var offlineReports = await this.LoadOfflineReports();

      this.offlineReportsProviderList = offlineReports;
      // LoadOfflineReports never returns null, so an empty store, or one with no report holding
      // DIB data, yields false.
      if (offlineReports != null && offlineReports.Count != 0)
      {
        return true;
      }

      return false;
    }

    /// <inheritdoc cref="IStartupSender"/>
    public async void Send()
    {
      if (this.offlineReportsProviderList != null)
      {
        // Only the items returned by SendMany are removed below, so reports it leaves out stay
        // stored.
        var dibList = await this.firmwareUpdateSender.SendMany(this.offlineReportsProviderList);

        if (dibList != null)
        {
          foreach (var item in dibList)
          {
            this.offlineReportsProvider.Remove(item);
          }
        }
      }
    }

    private async Task<List<OfflineReport>> LoadOfflineReports()
    {
      var reports = await this.offlineReportsProvider.LoadAsync();

      var filteredReports = new List<OfflineReport>();
      if (reports != null)
      {
        // Drops null reports and reports without DibData. For example, three loaded reports with
        // one lacking DibData give two.
        foreach (var report in reports.Where(x => x?.DibData != null))
        {
          filteredReports.Add(report);
        }
      }
      return filteredReports;
    }
  }
}
