using System.Collections.Generic;
using Core.Fb14Reporting.Model;
using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts.Component;
using DRAVEVIO.Drives.DriveBase.DataContracts.Package;
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;

namespace Core.Modules.DrivesInstalledBase.Models
{
    /// <summary>
    /// The constructors and fillers the factory, Clone and the REST connector call: a drive read
    /// from the service gets its components, events and parameter backups added afterwards.
    /// </summary>
    public partial class DIBDriveStructure
    {
        internal DIBDriveStructure(Drive drive) : this(drive, null, null)
        {
        }

        private DIBDriveStructure(Drive drive, FirmwareUpdateReport firmwareUpdateReport) : this(drive, null, null)
        {
            FirmwareUpdate = firmwareUpdateReport;
            IsFirmwareUpdate = firmwareUpdateReport != null;
        }

        public List<PackageDetails> ParameterPackages { get; } = new List<PackageDetails>();

        /// <summary>
        /// A missing component is skipped; errorMessage is left to the caller's earlier result.
        /// </summary>
        internal void AddComponent(Component component, ref string errorMessage)
        {
            if (component != null)
            {
                Components.Add(component);
            }
        }

        internal void AddServiceEvents(List<DriveComposerServiceEvent> serviceEvents)
        {
            DriveHistory.AddRange(serviceEvents);
        }

        internal void AddParameterPackages(List<PackageDetails> packages)
        {
            ParameterPackages.AddRange(packages);
        }
    }
}
