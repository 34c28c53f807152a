/*
 * Shows the first-time motor running page, bound to its tuning view model, and fills its headers
 * and notice with translated texts looked up under this page's localization path.
 */
using Core.Lib.Utils;
using System.Collections.Generic;
using System.Windows.Controls;

namespace DCS880_Assistant.View.Pages {
    public partial class _5_FirstTimeMotorRunning {

        public _5_FirstTimeMotorRunning(DCS880_Assistant.ViewModel.Pages._5_FirstTimeMotorTuningController viewModel) : base(viewModel.Assistant) {
            DataContext = viewModel;
            // UpdateLanguage must follow InitializeComponent, since the named controls it sets
            // exist only afterwards.
            InitializeComponent();
            UpdateLanguage();
        }

        public void UpdateLanguage() {
            GeneralParameters.Header = Loc("FirstTimeMotorRunning", "General.Header");
            EmfSpeedFeedbackParameters.Header = Loc("FirstTimeMotorRunning", "EmfFspeedFbVerification.Header");
            TurnMotorInLocalModeNotice.Text = Loc("FirstTimeMotorRunning", "TurnMotorInLocalMode.Notice");
            ActualValuesParameters.Header = Loc("FirstTimeMotorRunning", "ActualValuesParameters.Header");
        }

        private string Loc(params string[] path) {
            // For example, Loc("FirstTimeMotorRunning", "General.Header") looks up
            // Pages/_5_FirstTimeMotorRunning/Content/FirstTimeMotorRunning/General.Header.
            var paths = new List<string> { "Pages", nameof(_5_FirstTimeMotorRunning), "Content" };
            paths.AddRange(path);
            return FactoryInstanceContainer.Localization.Translate(paths.ToArray());
        }
    }
}
