/*
 * Defines a group-box component that acts only as a static container: it holds no value, never
 * requires one, and sizes its control automatically.
 */
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.Forms;

namespace DRAVEVIO.DriveStartup.Components
{
    [ReportElement("Section")]
    [ComponentConfigurator(typeof(DsGroupBoxConfigurator))]
    public class DsGroupBox: DsGenericComponent<GroupBox, DsGroupBoxConfig>
    {
        public DsGroupBox()
        {
            Config.Mode = ControlMode.Static;
        }

        public override string Value
        {
            get { return string.Empty; }
            set { }
        }
        public override bool ValueRequired { get { return false; } }

        /// <inheritdoc/>
        protected override void InitializeControl()
        {
            // AutoSize is set before the base initialization runs.
            Control.AutoSize = true;
            base.InitializeControl();
        }
    }
}
