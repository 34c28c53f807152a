/*
 * Gives every wizard step, reached from RootSteps through SubSteps, either multi-drive or
 * single-drive strategies, depending on whether any configured package is a multipackage.
 * Configure decides the mode once for the whole package set, then overwrites three properties on
 * each reached step: the component completion check, the configuration-changed handler and the
 * step completion check. Step completion strategies come from an index keyed by
 * PackageMultiplicity, while the other two are created new for each step. Unconfigure does
 * nothing, so steps keep the strategies from the last Configure call.
 */
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Configurators;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.Model.Package;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Steps;
using DRAVEVIO.WizardEngine.Steps;
using Autofac.Features.Indexed;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.PackageRelatedTasks
{
    /// <summary>
    /// Configurator of Wizard/Drive startup steps.
    /// </summary>
    [ExecutionOrder(Order = int.MaxValue)]
    public class DriveStartupStepsConfigurator : IPackageConfigurable<PackageInformation>
    {
        /// <summary>
        /// Supplies the step tree whose steps are reconfigured.
        /// </summary>
        private readonly WizardStepsConfigurator stepsConfigurator;
        /// <summary>
        /// Looked up by key during Configure, with MultiDrive or SingleDrive.
        /// </summary>
        private readonly IIndex<PackageMultiplicity, IWizardStepCompletitionCheckStrategy> strategies;

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveStartupStepsConfigurator"/> class.
        /// </summary>
        /// <param name="stepsConfigurator">The steps configurator.</param>
        /// <param name="strategies">The strategies.</param>
        public DriveStartupStepsConfigurator(WizardStepsConfigurator stepsConfigurator,
            IIndex<PackageMultiplicity, IWizardStepCompletitionCheckStrategy> strategies) {
            this.stepsConfigurator = stepsConfigurator;
            this.strategies = strategies;
        }

        /// <summary>
        /// Configures step properties that should be configured due to set package.
        /// </summary>
        /// <param name="packageInformation">Packages contained in current configuration.</param>
        public void Configure(IEnumerable<PackageInformation> packageInformation)
        {
            // The direct cast throws InvalidCastException for a package that is not a
            // DriveStartupPackage and is checked before a multipackage is found. An empty sequence
            // yields false, so single-drive strategies are applied.
            bool isMultidrive = packageInformation.Any(item => ((DriveStartup.Packaging.DriveStartupPackage)item.Package).Multipackage);
            this.stepsConfigurator.RootSteps.Descendants(item => item.SubSteps).ForEach((IWizardStep step) =>
            {
                if (isMultidrive)
                {
                    // Each step gets its own new instances of these two strategies.
                    step.ComponentCompletitionCheckStrategy = new MultiDriveComponentCompletitionCheckStrategy();
                    step.ConfigurationChangedHandler = new MultiDriveConfigurationChangedHandlerStrategy();
                    step.StepCompletitionCheckStrategy = this.strategies[PackageMultiplicity.MultiDrive];
                }
                else
                {
                    step.ComponentCompletitionCheckStrategy = new SingleDriveComponentCompletitionCheckStrategy();
                    step.ConfigurationChangedHandler = new SingleDriveConfigurationChangedHandlerStrategy();
                    // Both branches set the same three properties, so a later Configure with a
                    // different package set fully switches every step's mode.
                    step.StepCompletitionCheckStrategy = this.strategies[PackageMultiplicity.SingleDrive];
                }
            });
        }

        /// <summary>
        /// Unconfigures all previously confogured packages.
        /// </summary>
        public void Unconfigure()
        {
        }
    }
}
