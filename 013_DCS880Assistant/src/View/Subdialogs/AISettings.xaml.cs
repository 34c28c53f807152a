/*
 * Shows the analog input settings subdialog bound to the given view model, with three input
 * headers and two unit headings filled from localized text. The constructor stores the view model,
 * sets it as data context, builds the XAML elements, then writes the texts into them.
 */
using DCS880_Assistant.ViewModel.Subdialogs;
using System.Windows;
using System.Windows.Controls;

namespace DCS880_Assistant.View.Subdialogs {
    /// <summary>
    /// Interaktionslogik für AISettings.xaml.
    /// </summary>
    public partial class AISettings : UserControlView {
        private DCS880_Assistant.ViewModel.Subdialogs.AISettings viewModel;

        public AISettings(DCS880_Assistant.ViewModel.Subdialogs.AISettings viewModel) : base(viewModel.Assistant)
        {
            this.viewModel = viewModel;
            DataContext = viewModel;
            InitializeComponent();
            // Must follow InitializeComponent, which creates the named elements written here.
            UpdateLanguage();
        }
        
        public new void UpdateLanguage() {
            ai1.Header = language("dialog.analoginput") + " " + language("briefly.one");
            ai2.Header = language("dialog.analoginput") + " " + language("briefly.two");
            ai3.Header = language("dialog.analoginput") + " " + language("briefly.three");
            AI1UnitHeading.Text = language("dialog.blocks.unit") + " " + language("percent");
            AI2UnitHeading.Text = language("dialog.blocks.unit") + " " + language("percent");
        }
        
        /// <summary>
        /// Translates key under the fixed control/subdialog/analogsettings/ai path.
        /// </summary>
        private string language(string key) {
            return Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate(
                "control",
                "subdialog",
                "analogsettings",
                "ai",
                key
            );
        }
    }
}
