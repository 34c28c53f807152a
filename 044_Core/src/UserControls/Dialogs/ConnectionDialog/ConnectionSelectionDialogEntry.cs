/*
 * Code-behind for one connection-selection dialog entry that shows at most one of three sections
 * (about, COM, Bluetooth) at a time and restricts its text boxes to ASCII letters, digits and
 * underscores. Button clicks and text edits end by calling NotifyConnectionIsEnabled on the view
 * model taken from DataContext. The DataContext therefore has to be an IConnectionDialogViewModel
 * before any of these handlers run.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;

namespace Core.UserControls.Dialogs.ConnectionDialog {
    /// <summary>
    /// Interaction logic for ConnectionSelectionDialogEntry.xaml
    /// </summary>
    public partial class ConnectionSelectionDialogEntry : UserControl {
        private IConnectionDialogViewModel ViewModel { get { return DataContext as IConnectionDialogViewModel; } }

        private readonly Lib.Interface.ILocalizationProvider localizationProvider;

        /// <summary>
        /// Initializes a new instance of the ConnectionSelectionDialogEntry class.
        /// </summary>
        public ConnectionSelectionDialogEntry() {
            InitializeComponent();
            // Requires a resource keyed "Localization" implementing ILocalizationProvider; without
            // it the cast yields null and the next line throws.
            localizationProvider = TryFindResource("Localization") as Core.Lib.Interface.ILocalizationProvider;
            this.localizationProvider.Initialize(Core.Lib.Utils.FactoryInstanceContainer.EventAggregator, this);
            }

        /// <summary>
        /// Any earlier entry is discarded whenever a box gains focus.
        /// </summary>
        private void OnTextBoxGotFocus(object sender, RoutedEventArgs e) {
            (sender as TextBox).Text = string.Empty;
        }

        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e) {
            TextBox textBox = sender as TextBox;
            // Catches text that bypassed input filtering, such as pasted text. "COM_3" stays, but
            // "COM-3" is cleared entirely.
            if (textBox != null && !IsValid(textBox.Text))
                textBox.Text = string.Empty;

            ViewModel.NotifyConnectionIsEnabled();
        }

        private void OnAboutClick(object sender, RoutedEventArgs e) {
            ChangeVisibility(aboutSection, comSection, bluetoothSection);
        }

        private void OnBluetoothClick(object sender, RoutedEventArgs e) {
            ChangeVisibility(bluetoothSection, aboutSection, comSection);
        }

        /// <summary>
        /// Clicking the same button twice hides its section again. The other two sections are
        /// always collapsed.
        /// </summary>
        private void ChangeVisibility(UIElement showThis, UIElement firstOther, UIElement secondOther) {
            showThis.Visibility = (showThis.Visibility == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
            firstOther.Visibility = Visibility.Collapsed;
            secondOther.Visibility = Visibility.Collapsed;
            ViewModel.NotifyConnectionIsEnabled();
        }

        private void OnComClick(object sender, RoutedEventArgs e) {
            ChangeVisibility(comSection, aboutSection, bluetoothSection);
        }

        /// <summary>
        /// The + needs at least one character, so an empty string is invalid.
        /// </summary>
        private bool IsValid(string text) {
            Regex regex = new Regex(@"^[0-9a-zA-Z_]+$");
            return regex.IsMatch(text);
        }

        /// <summary>
        /// Focusing here also clears the box through OnTextBoxGotFocus.
        /// </summary>
        private void OnTextBoxIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if ((bool)e.NewValue)
                (sender as TextBox).Focus();
        }

        /// <summary>
        /// Rejects each typed composition that contains a disallowed character, e.g. "-".
        /// </summary>
        private void OnTextBoxPreviewTextInput(object sender, TextCompositionEventArgs e) {
            e.Handled = !IsValid(e.Text);
        }
    }
}
