/*
 * Code-behind for a connection selection control that looks up a localization provider resource,
 * hooks it to the shared event aggregator, and opens a pairing instruction dialog when the pair
 * button is clicked.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.Interface;
using Core.Lib.Utils;

namespace Core.UserControls.Dialogs.ConnectionDialog {
    public partial class ConnectionSelectionDialogPro : UserControl {
        private readonly ILocalizationProvider? _localizationProvider;

        public ConnectionSelectionDialogPro() {
            // Runs before InitializeComponent, so resources declared in this control's own XAML
            // are not loaded yet; a missing resource leaves the provider null.
            _localizationProvider = TryFindResource("LocalizationProvider") as ILocalizationProvider;
            _localizationProvider?.Initialize(FactoryInstanceContainer.EventAggregator, this);

            InitializeComponent();
        }

        #region Methods

        private void PairButton_Click(object sender, RoutedEventArgs e) {
            var pairInstruction = new PairInstruction(_localizationProvider);
            pairInstruction.ShowDialog();
        }

        #endregion

    }

}
