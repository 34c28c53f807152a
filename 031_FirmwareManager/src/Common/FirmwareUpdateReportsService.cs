/*
 * Sends a firmware update report and keeps an offline copy when sending fails. SendAsync builds a
 * drive structure model from the report and awaits the sender. If the sender returns false, it
 * loads the wizard configuration template and passes an offline report to the offline reports
 * provider. That report holds the model, the template and the current time.
 */
namespace FirmwareManager.Common
{
    using Core.Fb14Reporting.Interfaces;
    using Core.Fb14Reporting.Model;
    using Core.CustomWizard.Interfaces;
    using Core.Modules.DrivesInstalledBase.Interfaces;
    using Core.Modules.DrivesInstalledBase.Models;
    using System;

    /// <summary>
    /// Default <see cref="IFirmwareUpdateReportsService"/> implementation
    /// </summary>
    public class FirmwareUpdateReportsService : IFirmwareUpdateReportsService
    {
        /// <inheritdoc/>
        public FirmwareUpdateReportsService(
            IFirmwareUpdateWizardConfigurationProvider firmwareUpdateWizardConfigurationProvider,
            IFirmwareUpdateSender firmwareUpdateSender,
            IOfflineReportsProvider offlineReportsProvider)
        {
            _firmwareUpdateWizardConfigurationProvider = firmwareUpdateWizardConfigurationProvider;
            _firmwareUpdateSender = firmwareUpdateSender;
            _offlineReportsProvider = offlineReportsProvider;
        }

        /// <inheritdoc/>
        public async void SendAsync(FirmwareUpdateReport report)
        {
            // A null report gives a null serial number here. The model stays alive until the
            // offline report has been saved.
            using (DIBDriveStructure model = DIBDriveStructure.Factory.Create(report?.SerialNumber, report))
            {
                // Only a false result leads to offline storage; when Send returns true, nothing is
                // saved.
                if (!await _firmwareUpdateSender.Send(report))
                {
                    var configuration = _firmwareUpdateWizardConfigurationProvider.LoadTemplate();
                    // One timestamp is read once so the creation and modified dates come out
                    // equal.
                    DateTime now = DateTime.Now;
                    using (OfflineReport offlineReport = new OfflineReport
                    {
                        DibData = model,
                        Configuration = configuration,
                        CreationDate = now,
                        ModifiedDate = now,
                    })
                    {
                        // Save runs inside both using blocks, before the offline report and its
                        // model are disposed.
                        _offlineReportsProvider.Save(offlineReport);
                    }
                }
            }
        }

        private readonly IFirmwareUpdateSender _firmwareUpdateSender;
        private readonly IFirmwareUpdateWizardConfigurationProvider _firmwareUpdateWizardConfigurationProvider;
        private readonly IOfflineReportsProvider _offlineReportsProvider;
    }
}
