/*
 * Fills the dialog's rows through two Initialize overloads. Both clear Items and build every row
 * in AddRow. The first overload pairs configurations with package informations by position. The
 * second looks up each element's configuration by its Index. Every row gets the shared package
 * service and go-online flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DRAVEVIO.Configuration;
using DRAVEVIO.DriveStartup.Download;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Packaging;

namespace DRAVEVIO.DriveStartup.WpfControls.ViewModels
{
    /// <summary>
    /// The rows of the dongle id dialog: one per drive of the project, each offering the connected channels.
    /// A row starts on the channel whose dongle id the drive already holds.
    /// </summary>
    public class AssignDongleIdsViewModel
    {
        private readonly IPackageManagementService packageManagementService;
        private readonly GoOnlineShowResultDialogFlag goOnlineShowResultDialogFlag;
        private readonly IDSLoggerManager loggerManager;

        public AssignDongleIdsViewModel(IPackageManagementService packageManagementService, GoOnlineShowResultDialogFlag goOnlineShowResultDialogFlag, IDSLoggerManager loggerManager)
        {
            this.packageManagementService = packageManagementService;
            this.goOnlineShowResultDialogFlag = goOnlineShowResultDialogFlag;
            this.loggerManager = loggerManager;
        }

        public ObservableCollection<AssignmentViewModel> Items { get; } = new ObservableCollection<AssignmentViewModel>();

        /// <summary>Rows for the project's configurations, matched to its package informations by position.</summary>
        public void Initialize(IEnumerable<IChannelInfo> channels, IEnumerable<IConfiguration> configurations, IEnumerable<PackageInformation> infos)
        {
            // A null infos list becomes an empty one, so every configuration still gets a row.
            // ElementAtOrDefault returns null past the end: 3 configurations and 2 infos give a
            // third row with no identifier or software.
            var infoList = infos?.ToList() ?? new List<PackageInformation>();
            // Clearing first makes a repeated call replace the rows instead of appending to them.
            Items.Clear();
            int index = 0;
            foreach (var configuration in configurations)
            {
                // The post-increment pairs the first configuration with info 0, the second with
                // info 1, and so on.
                AddRow(channels, configuration, infoList.ElementAtOrDefault(index++));
            }
        }

        /// <summary>Rows for the given drives; each takes the configuration at its index.</summary>
        public void Initialize(IEnumerable<IChannelInfo> channels, IEnumerable<ProjectElementInfo> infos, IEnumerable<IConfiguration> configurations)
        {
            // A null configuration list, or an Index that is negative or past the end, leaves that
            // row's Configuration null instead of throwing.
            var configurationList = configurations?.ToList() ?? new List<IConfiguration>();
            Items.Clear();
            foreach (var info in infos)
            {
                AddRow(channels, configurationList.ElementAtOrDefault(info.Index), info);
            }
        }

        private void AddRow(IEnumerable<IChannelInfo> channels, IConfiguration configuration, PackageInformation info)
        {
            var row = new AssignmentViewModel(packageManagementService, goOnlineShowResultDialogFlag)
            {
                Channels = channels,
                Configuration = configuration,
                Identyfier = info?.Identyfier,
                Software = info?.PackageVersion,
                GoOnlineShowResultDialogFlag = goOnlineShowResultDialogFlag
            };
            // Only a ProjectElementInfo carries a dongle id. A plain PackageInformation gives null
            // here, and the row gets no preselection.
            var dongleId = (info as ProjectElementInfo)?.DongleId;
            if (!string.IsNullOrEmpty(dongleId))
            {
                row.InitialDongle = dongleId;
                // If no connected channel has this dongle id, SelectedItem stays null while
                // InitialDongle still records the id.
                row.SelectedItem = channels.FirstOrDefault(c => c.DongleId == dongleId);
            }
            // A row is logged even when it has no dongle id. Without a logger the line is skipped.
            loggerManager?.DebugLog($"Dongle id row {row.Identyfier}: {dongleId}");
            Items.Add(row);
        }
    }
}
