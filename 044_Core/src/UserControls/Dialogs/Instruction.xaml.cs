using System.Windows;
using Core.Lib.Interface;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// The step-by-step pairing help that PairInstruction opens; its steps come from
    /// IntructionViewModel.
    /// </summary>
    public partial class Instruction : Window
    {
        public Instruction(ILocalizationProvider localizationProvider)
        {
            InitializeComponent();
            DataContext = new IntructionViewModel(localizationProvider);
        }
    }
}
