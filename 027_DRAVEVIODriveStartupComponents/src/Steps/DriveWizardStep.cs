using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Core.Api;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.StepDesigner.Core;
using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.Components.Steps
{
    /// <summary>
    /// Wizard step that implements <see cref="IDriveStep"/>
    /// </summary>
    public class DriveWizardStep : GenericWizardStep, IDriveStep
    {
        /// <summary>
        /// Returns any custom configuration of this step
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual DriveWizardStepConfig Config => (DriveWizardStepConfig)base.Config;

        /// <summary>
        /// Create the necessary configuration for this step
        /// </summary>
        /// <returns><see cref="IComponentConfig"/></returns>
        protected override IComponentConfig CreateConfig()
        {
            // The Config property casts base.Config to DriveWizardStepConfig, so a subclass
            // overriding this method must return that type or a subclass of it, or reading Config
            // throws InvalidCastException.
            return new DriveWizardStepConfig();
        }
    }
}
