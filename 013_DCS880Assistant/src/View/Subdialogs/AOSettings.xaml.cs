/*
 * Shows the analog output settings subdialog bound to the given view model and labels its two
 * output headers with localized text, in the same store, bind, build, label order as the input
 * dialog.
 */
using DCS880_Assistant.ViewModel.Subdialogs;
using System.Windows;
using System.Windows.Controls;

namespace DCS880_Assistant.View.Subdialogs {
    /// <summary>
    /// Interaktionslogik für AOSettings.xaml.
    /// </summary>
    public partial class AOSettings : UserControlView {
        private DCS880_Assistant.ViewModel.Subdialogs.AOSettings viewModel;

        public AOSettings(DCS880_Assistant.ViewModel.Subdialogs.AOSettings viewModel) : base(viewModel.Assistant)
        {
            this.viewModel = viewModel;
            DataContext = viewModel;
            InitializeComponent();
            UpdateLanguage();
        }
        
        /// <summary>
        /// Declared new rather than override, so a call through a UserControlView reference does
        /// not reach this method.
        /// </summary>
        public new void UpdateLanguage() {
            ao1.Header = language("dialog.analogoutput") + " " + language("briefly.one");
            ao2.Header = language("dialog.analogoutput") + " " + language("briefly.two");
        }
        
        private string language(string key) {
            return Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate(
                "control",
                "subdialog",
                "analogsettings",
                "ao",
                key
            );
        }
    }
}
