/*
 * Modal dialog showing localized text about too many drives. The description's format string
 * receives MaxNumberOfSubUnit as its only argument.
 */
using Core.Lib;
using Core.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Core.UserControls.Dialogs {
    /// <summary>
    /// Interaction logic for TooManyDrivesDialog.xaml
    /// </summary>
    public partial class TooManyDrivesDialog : ModalDialogControl {
        public TooManyDrivesDialog(ConnectionSettings settings) {
            InitializeComponent();

            Title.Text = InstanceContainer.Localization.GetTranslation(this, "Dialog_TooManyDrivesDialog_Title");

            // The translation should use placeholder {0} for the limit.
            Description.Text = string.Format(InstanceContainer.Localization.GetTranslation(this, "Dialog_TooManyDrivesDialog_Description"), settings.MaxNumberOfSubUnit);
        }
    }
}
