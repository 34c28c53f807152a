/*
 * Draws a divider as a Panel filled with the system dark control colour, carrying no value and
 * never required.
 */
using System.Drawing;
using System.Drawing.Design;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Components
{
    public class DsSeparator : DsGenericComponent<Panel, DsSeparatorConfig>
    {
        /// <summary>
        /// The setter ignores assignments, so reads always return an empty string.
        /// </summary>
        public override string Value { get => string.Empty; set { } }

        public override bool ValueRequired { get => false; set { } }

        protected override void InitializeControl()
        {
            base.InitializeControl();

            Control.BackColor = SystemColors.ControlDark;
        }
    }
}
