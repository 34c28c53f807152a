/*
 * Wraps a TabPage, hidden from the toolbox, with no value of its own; it scrolls automatically
 * when its content overflows and shows its translated description as the tab's tooltip.
 */
using System.ComponentModel;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Components
{
    [ToolboxItem(false)]
    [ComponentConfigurator(typeof(DsTabPageConfigurator))]
    [ReportElement("Section")]
    public class DsTabPage : DsGenericComponent<TabPage, DsTabPageConfig>
    {
        public override string Value { get => string.Empty; set { } }

        public override bool ValueRequired { get => false; }

        public override void RefreshTranslatedTexts()
        {
            base.RefreshTranslatedTexts();

            // The check skips the tooltip update while no control exists, but the base texts are
            // still refreshed first.
            if (Control != null)
            {
                Control.ToolTipText = TranslatedDescription;
            }
        }

        protected override void InitializeControl()
        {
            base.InitializeControl();

            Control.AutoScroll = true;
        }
    }
}
