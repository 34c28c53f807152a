/*
 * Declares the disclaimer dialog as a partial WPF class implementing IDisplayable, whose
 * constructor only builds its markup-defined layout.
 */
using Core.Lib.Interface;
using Core.UserControls.MessageWindowServices;
using System.Windows;
using System.Windows.Controls;

namespace Core.UserControls.DisclaimerDialogServices
{
    /// <summary>
    /// Interaction logic for DisclaimerDialog.xaml
    /// </summary>
    public partial class DisclaimerDialog : IDisplayable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DisclaimerDialog()
        {
            // Builds the controls declared in the dialog's markup. Named elements stay null until
            // this call returns.
            InitializeComponent();
        }
    }
}
