/*
 * Prompts for a window name. GetName calls CreateCustomWindow and returns the typed text when that
 * returns true, otherwise an empty string. The Loaded handler sets the localized prompt, attaches
 * an Enter command that runs the OK button's command, and focuses the text box.
 */
using Core.Lib.Localization;
using Core.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Interaction logic for WindowNameDialog.xaml
    /// </summary>
    public partial class WindowNameDialog : ModalDialogControl
    {
        public string GetName()
        {
            bool result = CreateCustomWindow(null, true, true);
            if (result)
            {
                return WindowText.Text;
            }

            return string.Empty;
        }

        private void RadWindow_Loaded(object sender, RoutedEventArgs e)
        {
            WindowNameText.Text = InstanceContainer.Localization.GetTranslation("WindowNameText");

            // The command ignores its parameter and passes null to the OK command.
            WindowText.SetValue(TextBoxExt.EnterCommandProperty,
                new RelayCommand(
                    (parameter) =>
                    {
                        okBtn.Command.Execute(null);
                    }));

            // Setting logical and keyboard focus together puts the caret in the text box.
            FocusManager.SetFocusedElement(this, WindowText);
            WindowText.Focus();
            Keyboard.Focus(WindowText);
            WindowText.SelectionStart = 0;
        }
    }

}
