/*
 * Backs a modal dialog that has no logic of its own: the constructor only loads the XAML, leaving
 * behavior to ModalDialogControl and the markup.
 */
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Interaction logic for CloseApplicationDialog.xaml
    /// </summary>
    public partial class CloseApplicationDialog : ModalDialogControl
    {
        #region Constructor

        public CloseApplicationDialog()
        {
            InitializeComponent();
        }

        #endregion
    }
}
