/*
 * Lists the names of the given parameter sets in a window. Clicking OK raises OnOk with the
 * selected name and closes with a true dialog result. The title is set during construction, and
 * the button and label texts are set once the window has loaded. The deletion itself is left to
 * OnOk's subscribers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Core.Lib.Interface;
using Core.Utils;

namespace Core.UserControls.Dialogs
{
    public partial class DeleteMacroDialog : Window
    {
        private ICollection<IUserParameterSet> macros;
        internal event Action<MacroDeletionParameter> OnOk;

        public DeleteMacroDialog(Window owner, ICollection<IUserParameterSet> macros)
        {
            this.InitializeComponent();
            this.Owner = owner;
            this.macros = macros;
            if (this.macros != null)
            {
                foreach (var macro in this.macros)
                {
                    this.MacrosList.Items.Add(macro.Name);
                    // This is set on every pass, so the first name stays selected. With a null or
                    // empty collection, nothing is selected.
                    this.MacrosList.SelectedIndex = 0;
                }
            }
            this.Title = InstanceContainer.Localization.GetTranslation("DELETE_MACRO_TITLE");
            this.Loaded += WrapperWindow_OnLoaded;
        }

        private void WrapperWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.OkBtn.Content = InstanceContainer.Localization.GetTranslation("BTN_OK");
            this.SelectMacroLabel.Text = InstanceContainer.Localization.GetTranslation("DELETE_MACRO_QUESTION");
            this.CancelBtn.Content = InstanceContainer.Localization.GetTranslation("BTN_CANCEL");
        }

        private void RaiseOnOk(MacroDeletionParameter parameter)
        {
            if (this.OnOk != null)
            {
                this.OnOk(parameter);
            }
        }

        private void BtnOkOnClick(object sender, RoutedEventArgs e)
        {
            string name = (string)MacrosList.SelectedItem;

            // Subscribers run before DialogResult is set, so the window is still open while they
            // handle the name.
            this.RaiseOnOk(new MacroDeletionParameter() { MacroName = name });
            this.DialogResult = true;
            this.Close();
        }
    }
}
