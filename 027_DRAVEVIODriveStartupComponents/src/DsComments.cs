/*
 * Wraps a CommentsControl as a wizard component whose value is the comment text. Before the
 * control exists, Value falls back to the configured value; afterwards it reads and writes the
 * control. Display hooks the control's CommentsChanged event to OnValueChanged, and Hide unhooks
 * it. Each translation refresh retitles the control and swaps in the translated default text when
 * the comments still hold a default-value translation and no configuration item is bound.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.Components
{
    [ReportParentElement("Paragraph")]
    [ReportElement("Line")]
    public class DsComments : DsGenericComponent<CommentsControl, ComponentConfig>
    {
        /// <summary>
        /// Reading never needs a control: a component not yet displayed reports its configured
        /// value, cast to string.
        /// </summary>
        public override string Value
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (!IsControlCreated)
                {
                    return (string)GetConfigValue();
                }
                return Control.Comments;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                Control.Comments = value;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DsComments()
        {
            // Done in the constructor so the fixed-size rule is already set before the first
            // Display.
            ChangeComponentWidthBehaviourToUseADefinedSize();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Display()
        {
            base.Display();
            // Removing the handler before adding it leaves a single subscription even when Display
            // runs several times, so each edit raises the value change once.
            Control.CommentsChanged -= comments_CommentsChanged;
            Control.CommentsChanged += comments_CommentsChanged;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Hide()
        {
            // Hide can run when no control was ever created; this guard keeps it from touching a
            // missing control.
            if (IsControlCreated)
            {
                Control.CommentsChanged -= comments_CommentsChanged;
            }
            base.Hide();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnApplicationLanguageChanged()
        {
            Control.Title = Translator.Translate(DefaultEntriesController.TitleLabelText);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void RefreshTranslatedTexts()
        {
            base.RefreshTranslatedTexts();
            // Control is an as-cast, so it is null when no CommentsControl exists yet, and then no
            // text is updated.
            if (Control == null)
            {
                return;
            }
            Control.Text = Config.TranslatedDisplayName;
            Control.Tooltip = TranslatedDescription;
            updateCommentsForConfigurationParameter();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void InitializeFromConfig()
        {
            base.InitializeFromConfig();
            Control.Text = Config.TranslatedDisplayName;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void comments_CommentsChanged(object sender, EventArgs e)
        {
            // Forwards the user's edits in the control to the component's value-changed
            // notification.
            OnValueChanged(e);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void updateCommentsForConfigurationParameter()
        {
            // Only text equal to the value of some DefaultValue entry among the config's
            // translations is replaced, so comments the user typed survive a language change, and
            // nothing is replaced while a ConfigurationItem is bound. Example: the entries hold
            // default texts A and B, the box shows A and no item is bound, so the box becomes
            // TranslatedDefaultValue; if the box shows C, it stays C.
            if (Config.ConfigpkgTranslations.Any((ITranslationEntry entry) => string.Equals(entry.TranslationId, "DefaultValue") && string.Equals(entry.Value, Control.Comments))
                && base.ConfigurationItem == null)
            {
                Control.Comments = Config.TranslatedDefaultValue;
            }
        }
    }
}
