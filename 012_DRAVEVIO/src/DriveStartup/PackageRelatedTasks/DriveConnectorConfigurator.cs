/*
 * Chooses the drive's default communication channel from the configured packages, both when
 * Configure runs while the drive is connected and on later connection status changes. Configure
 * stores a package query that the event handler reuses. Unconfigure resets the default channel and
 * clears that query, so the handler then does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.PackageRelatedTasks
{
    /// <summary>
    /// Sets the default communication channel for the drive.
    /// </summary>
    public class DriveConnectorConfigurator : IPackageConfigurable<PackageInformation>
    {
        private readonly IDriveConnectivityService driveConnector;
        /// <summary>
        /// Null until Configure runs and again after Unconfigure; OnConnectionStatusChanged acts
        /// only while it is non-null.
        /// </summary>
        private IEnumerable<DriveStartupPackage> packages;

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveConnectorConfigurator" /> class.
        /// </summary>
        public DriveConnectorConfigurator(IDriveConnectivityService driveConnector)
        {
            this.driveConnector = driveConnector;

            // Subscribing here lets a drive that connects after Configure still get the
            // package-based channel.
            this.driveConnector.ConnectionStatusChanged += OnConnectionStatusChanged;
        }

        /// <summary>
        /// Configures necessary configurable features of specified packages.
        /// </summary>
        /// <param name="packageInformation">The package information of packages to be configured.</param>
        public void Configure(IEnumerable<PackageInformation> packageInformation)
        {
            var pcks = packageInformation.Select(p => p.Package);
            // A deferred LINQ query rather than a copy: it is evaluated again over
            // packageInformation each time a channel is chosen, and OfType drops null packages and
            // those of other types.
            this.packages = pcks.OfType<DriveStartupPackage>();

            // When not yet connected, the channel is chosen later in OnConnectionStatusChanged.
            if (this.driveConnector.IsConnectedToDevice)
            {
                SetDefaultChannelByConfiguredSoftware();
            }
        }

        /// <summary>
        /// Unconfigures all previously configured packages.
        /// </summary>
        public void Unconfigure()
        {
            if (this.driveConnector.IsConnectedToDevice)
            {
                this.driveConnector.SetDefaultChannel();
            }

            packages = null;
        }

        private void OnConnectionStatusChanged(object sender, EventArgs e)
        {
            if (this.driveConnector.IsConnectedToDevice && packages != null)
            {
                SetDefaultChannelByConfiguredSoftware();
            }
        }

        private void SetDefaultChannelByConfiguredSoftware()
        {
            // Only a package with at least two software packages decides the channel; given
            // packages with one and two entries, the second is used. If none qualifies, the
            // current default stays.
            DriveStartupPackage tempPackage = this.packages.FirstOrDefault(p => p.SoftwarePackages.Length > 1);
            if (tempPackage == null || tempPackage.SoftwarePackages.Length <= 1)
            {
                return;
            }

            SoftwarePackage primarySoftware = tempPackage.SoftwarePackages.First();
            // The first software package's board type selects the channel: board type X picks the
            // first channel whose BoardType is X.
            IChannelInfo channel = this.driveConnector.Channels.FirstOrDefault(c => c.BoardType == primarySoftware.Info.BoardType);
            // With no matching channel the default is left unchanged.
            if (channel != null)
            {
                this.driveConnector.SetDefaultChannel(channel);
            }
        }
    }
}
