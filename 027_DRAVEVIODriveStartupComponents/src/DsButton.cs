/*
 * Exposes a button as a configuration component that holds no value: its value always reads empty
 * and writes are ignored.
 */
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Components
{
    /// <inheritdoc/>
    [ComponentConfigurator(typeof(DsButtonConfigurator))]
    public class DsButton : DsGenericComponent<Button, ComponentConfig>
    {
        /// <inheritdoc/>
        public DsButton()
            : base()
        {
            // Every new button starts in static mode, as it carries no editable value.
            Config.Mode = ControlMode.Static;
        }

        /// <inheritdoc/>
        public override string Value
        {
            get { return string.Empty; }
            set { }
        }
    }
}
