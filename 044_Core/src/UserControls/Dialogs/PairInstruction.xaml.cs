/*
 * Shows pairing instructions through a view model built from the localization provider. OK closes
 * the window. The how button opens an Instruction window modally and closes this window only after
 * that one is dismissed.
 */
using System.Windows;
using System.Windows.Input;
using Core.Lib.Interface;

namespace Core.UserControls.Dialogs
{
    public partial class PairInstruction : Window
    {
        /// <summary>
        /// Kept so that the Instruction window opened by How_click gets the same provider as this
        /// window's view model.
        /// </summary>
        private ILocalizationProvider localizationProvider;
        public PairInstruction(ILocalizationProvider localizationProvider)
        {
            InitializeComponent();

            this.localizationProvider = localizationProvider;
            this.DataContext = new PairInstructionViewModel(localizationProvider);
        }

        private void Btn_ok_click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void How_click(object sender, RoutedEventArgs e)
        {
            Instruction howDialog = new Instruction(localizationProvider);
            howDialog.ShowDialog();
            Close();
        }

        // Called when the mouse moves over the window.
        // Lets the window be dragged while the left mouse button is held.
        private void button_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
