/*
 * Modal dialog whose code only loads its XAML layout.
 */
namespace Core.UserControls.Dialogs
{
    public partial class StatusListDialog : ModalDialogControl
    {
        public StatusListDialog()
        {
            InitializeComponent();
        }
    }
}
