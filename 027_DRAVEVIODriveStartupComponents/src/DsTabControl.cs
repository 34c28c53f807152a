/*
 * Hosts a TabControl that fills its parent, runs in write mode and shows the config description as
 * its tooltip, both through a mapping set at construction and on each translation refresh. As a
 * control factory it reports only the Windows Forms TabPage type as supported and swaps in the
 * TabPage type from the Forms namespace for it.
 */
using System;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Forms;

namespace DRAVEVIO.DriveStartup.Components
{
    public class DsTabControl : DsGenericComponent<TabControl, ComponentConfig>, WizardEngine.IControlFactory
    {
        public DsTabControl()
        {
            // Dock TabControl on parent
            Config.Dock = System.Windows.Forms.DockStyle.Fill;

            Config.Mode = WizardEngine.Steps.ControlMode.Write;

            Mapper.RegisterMapping(() => Control.Tooltip, () => Config.Description);
        }

        public override string Value { get => string.Empty; set { } }
        public override bool ValueRequired => false;

        public virtual Type ChangeType(Type type)
        {
            // Only an exact type match is swapped; derived TabPage types and all other types are
            // returned unchanged.
            if (type == typeof(System.Windows.Forms.TabPage))
            {
                return typeof(Forms.TabPage);
            }

            return type;
        }

        public virtual bool IsSupported(Type type)
        {
            if (type == typeof(System.Windows.Forms.TabPage))
            {
                return true;
            }

            return false;
        }

        public override void RefreshTranslatedTexts()
        {
            base.RefreshTranslatedTexts();

            if (Control != null)
            {
                Control.Tooltip = TranslatedDescription;
            }
        }
    }
}
