/*
 * Builds a lookup from startup mode to package construction strategy, so a caller can pick the
 * strategy for an installed package by that package's mode.
 */
using System;
using System.Collections.Generic;

using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Construction.Strategies;
using DRAVEVIO.DS.DriveStartup.Core.Packages.Construction.Strategies;
using DRAVEVIO.Model;
using DRAVEVIO.Model.Packages;

namespace DRAVEVIO.DS.DriveStartup.Core.Packages.Construction
{
    public class PackageConstructionStrategiesCollection : Dictionary<DriveStartupMode, PackageConstructionStrategy>
    {
        public PackageConstructionStrategiesCollection(IEnumerable<PackageConstructionStrategy> strategies)
        {
            foreach (var strategy in strategies)
            {
                // Each strategy's concrete type picks its mode; two strategies of one type make
                // Dictionary.Add throw ArgumentException, and any other type aborts construction.
                if (strategy is CommissioningPackageConstructionStrategy)
                    Add(DriveStartupMode.Commissioning, strategy);
                else if (strategy is ProductionPackageConstructionStrategy)
                    Add(DriveStartupMode.Production, strategy);
                else
                    throw new ApplicationException("Unknown package construction strategy");
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException when no strategy was registered for the package's mode.
        /// </summary>
        public PackageConstructionStrategy this[InstalledPackage package] => this[package.Mode];
    }
}
