/*
 * Wraps a FileChooser as a labeled wizard component whose value is the chosen file name. Value
 * reads the configured value until the inner control exists, then reads and writes the control's
 * FileName. Writes made before that point are dropped. Display and Hide hook and unhook the inner
 * control's ValueChanged to OnValueChanged. A translation refresh resets the tooltip and replaces
 * a file name still equal to a DefaultValue translation with the translated default.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.Components
{
    public class DsFileChooser : DsLabeledComponent<FileChooser, LabeledComponentConfig>
    {
        public override string Value
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (!IsControlCreated)
                {
                    return (string)GetConfigValue();
                }
                return InnerControl.FileName;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Without an inner control there is nowhere to store the name, so the assignment
                // is ignored and not kept for later.
                if (IsControlCreated)
                {
                    InnerControl.FileName = value;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DsFileChooser()
        {
            ChangeComponentWidthBehaviourToUseADefinedSize();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Display()
        {
            base.Display();
            // Detaching first means repeated Display calls leave exactly one handler, so each
            // change is reported once.
            InnerControl.ValueChanged -= innerControl_ValueChanged;
            InnerControl.ValueChanged += innerControl_ValueChanged;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Hide()
        {
            // Guards a Hide that comes before any control was created.
            if (IsControlCreated)
            {
                InnerControl.ValueChanged -= innerControl_ValueChanged;
            }
            base.Hide();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void RefreshTranslatedTexts()
        {
            base.RefreshTranslatedTexts();
            // With no inner control there is nothing to refresh. The tooltip goes on the outer
            // labeled Control, while the file name lives on InnerControl.
            if (InnerControl == null)
            {
                return;
            }
            Control.Tooltip = TranslatedDescription;
            updateValueForConfigurationParameter();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void innerControl_ValueChanged(object sender, EventArgs e)
        {
            OnValueChanged(e);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void updateValueForConfigurationParameter()
        {
            // A file name the user picked is left alone unless it equals the value of a
            // DefaultValue translation entry. Nothing changes while a ConfigurationItem is bound.
            if (Config.ConfigpkgTranslations.Any((ITranslationEntry entry) => string.Equals(entry.TranslationId, "DefaultValue") && string.Equals(entry.Value, InnerControl.FileName))
                && base.ConfigurationItem == null)
            {
                InnerControl.FileName = Config.TranslatedDefaultValue;
            }
        }
    }
}
