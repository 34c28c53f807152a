/*
 * A message dialog whose two text properties read and write the Text of named elements directly;
 * ShowDialog opens it through the base class window helper.
 */
using System.Windows;
using System.Windows.Controls;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Interaction logic for TorvimexMessageBox.xaml
    /// </summary>
    public partial class TorvimexMessageBox : ModalDialogControl
    {
        public TorvimexMessageBox()
        {
            InitializeComponent();
        }

        public bool ShowDialog()
        {

            // ShowDialog returns the bool from CreateCustomWindow, and grip resizing is switched
            // off only after that call returns.
            var retVal = this.CreateCustomWindow(null, true, true);
            this.SetValue(CanResizeWithGripProperty, false);
            return retVal;
        }

        /// <summary>
        /// There is no backing field, so the getter returns whatever MessageBlock currently shows.
        /// </summary>
        public string MessageText
        {
            get { return MessageBlock.Text; }
            set { MessageBlock.Text = value;}
        }

        public string MessageText2
        {
            get { return MessageBlock1.Text; }
            set { MessageBlock1.Text = value; }
        }
    }
}
