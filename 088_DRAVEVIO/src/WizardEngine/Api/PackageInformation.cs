using DRAVEVIO.WizardEngine.Api.Packaging;
using System;

namespace DRAVEVIO.WizardEngine.Api
{
    public class PackageInformation
    {
        public PackageInformation()
        {
        }

        /// <summary>
        /// Requires a non-null package, because its Version is read here. Identyfier and
        /// StepsDefinitionVersion are left unset and must be assigned by the caller.
        /// </summary>
        public PackageInformation(IPackage package)
        {
            Package = package;
            // A new information object never starts as the primary package; a caller must opt in
            // explicitly.
            IsPrimary = false;
            PackageVersion = package.Version;
        }

        /// <summary>
        /// Gets or sets the identyfier of package to
        /// identyfy the template for which are steps created.
        /// </summary>
        public virtual string Identyfier { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether the
        /// package is primary - thus will the wizard steps.
        /// </summary>
        public virtual bool IsPrimary { get; set; }

        /// <summary>
        /// Gets or sets the package this information represents.
        /// </summary>
        public virtual IPackage Package { get; set; }

        /// <summary>
        /// Gets or sets the version of the package.
        /// </summary>
        public virtual string PackageVersion { get; set; }

        /// <summary>
        /// Gets or sets the version of the steps configuration.
        /// </summary>
        public virtual string StepsDefinitionVersion { get; set; }

        /// <summary>
        /// Creates a clone fo the <see cref="PackageInformation"/>.
        /// </summary>
        /// <returns>A new instance of the <see cref="PackageInformation"/> clone.</returns>
        public virtual PackageInformation Clone()
        {
            // The package is duplicated through its own Clone, so the copy does not share it, and
            // a null package stays null. The other members are strings or a bool, so copying their
            // values is enough.
            return new PackageInformation
            {
                Identyfier = Identyfier,
                IsPrimary = IsPrimary,
                PackageVersion = PackageVersion,
                Package = Package?.Clone(),
                StepsDefinitionVersion = StepsDefinitionVersion,
            };
        }

        public override string ToString()
        {
            return $"Identifier: {PackageVersion ?? ""}, Version: {StepsDefinitionVersion ?? ""}, Is {IsPrimary};";
        }
    }
}
