/*
 * Chooses one of four injected connection validators from the loaded packages: an empty array
 * gives the loose validator, otherwise the package contents decide between the no-software,
 * multi-drive and strict validators.
 */
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection;
using DRAVEVIO.WizardEngine.Api.Packaging;
using System.Linq;

namespace DRAVEVIO.DS.DriveStartup.Core.Validation.Connection
{
    public class CommissioningConnectionValidatorFactory : IConnectionValidatorFactory
    {
        private readonly IConnectionValidator LooseConnectionValidator;
        private readonly IConnectionValidator StrictConnectionValidator;
        private readonly IConnectionValidator MultiDriveConnectionValidator;
        private readonly IConnectionValidator NoSoftwareConnectionValidator;
        public CommissioningConnectionValidatorFactory(IConnectionValidator looseConnectionValidator, IConnectionValidator strictConnectionValidator, IConnectionValidator multidriveConnectionValidator, IConnectionValidator noSoftwareConnectionValidator)
        {
            LooseConnectionValidator = looseConnectionValidator;
            StrictConnectionValidator = strictConnectionValidator;
            this.MultiDriveConnectionValidator = multidriveConnectionValidator;
            NoSoftwareConnectionValidator = noSoftwareConnectionValidator;
        }

        public IConnectionValidator GetConnectionValidator(IPackage[] packages)
        {
            if (packages.Any())
            {
                // Checked before the multi-package test, so a multi-package set with no software
                // still gets the no-software validator; All is true on an empty sequence, so an
                // array holding no DriveStartupPackage at all also lands here.
                if (packages.OfType<DriveStartupPackage>().All(x => x.SoftwarePackages.Length == 0))
                {
                    return NoSoftwareConnectionValidator;
                }
                else if (packages.OfType<DriveStartupPackage>().Any(p => p.Multipackage == true))
                {
                    return MultiDriveConnectionValidator;
                }
                else
                {
                    // Reached when some package carries software and none is marked Multipackage.
                    return StrictConnectionValidator;
                }
            }
            else
            {
                return LooseConnectionValidator;
            }
        }
    }
}
