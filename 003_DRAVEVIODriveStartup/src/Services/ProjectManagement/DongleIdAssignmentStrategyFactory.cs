/*
 * Chooses a dongle-ID assignment strategy from an Autofac index keyed by PackageMultiplicity. The
 * key comes from the project management service's current packages. Both public methods derive the
 * key the same way and return the same strategy for the same project state.
 */
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.Model.Package;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using Autofac.Features.Indexed;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Services.ProjectManagement
{
    internal class DongleIdAssignmentStrategyFactory : IDongleIdAssignmentStrategyFactory
    {
        private readonly IProjectManagementService _projectManagementService;
        /// <summary>
        /// Holds one strategy per PackageMultiplicity value, for both SingleDrive and MultiDrive.
        /// </summary>
        private readonly IIndex<PackageMultiplicity, IDongleIdAssignmentStrategy> _strategies;

        public DongleIdAssignmentStrategyFactory(IIndex<PackageMultiplicity, IDongleIdAssignmentStrategy> strategies,
                                                 IProjectManagementService projectManagementService)
        {
            _strategies = strategies;
            _projectManagementService = projectManagementService;
        }

        public IDongleIdAssignmentStrategy GetStrategy(IEnumerable<IChannelInfo> channels, IConfigurationManager configurationManager)
        {
            // Only the first current package decides the key. It must exist and be a
            // DriveStartupPackage, because the result of FirstOrDefault is cast and dereferenced
            // directly. For example, a first package with Multipackage false selects SingleDrive
            // even if a later package is multi-drive.
            var packageMultiplicity = ((DriveStartupPackage)_projectManagementService.CurrentPackages.FirstOrDefault()).Multipackage
                ? PackageMultiplicity.MultiDrive
                : PackageMultiplicity.SingleDrive;

            // Keyed lookup into the injected index.
            return _strategies[packageMultiplicity];
        }

        public IDongleIdAssignmentStrategy GetStrategyWithoutSwCheck(IEnumerable<IChannelInfo> channels, IConfigurationManager configurationManager)
        {
            // Same selection as in GetStrategy, so this method returns the same strategy as
            // GetStrategy for the same current packages.
            var packageMultiplicity = ((DriveStartupPackage)_projectManagementService.CurrentPackages.FirstOrDefault()).Multipackage
                ? PackageMultiplicity.MultiDrive
                : PackageMultiplicity.SingleDrive;

            return _strategies[packageMultiplicity];
        }
    }
}
