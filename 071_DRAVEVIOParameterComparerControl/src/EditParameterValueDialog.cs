/*
 * Builds a small fixed-size WinForms dialog in code, with a text box on top and OK and Cancel
 * buttons in a bottom strip. Value reads and writes the text box, and the result of ShowDialog
 * tells whether the edit was accepted.
 */
using System.Windows.Forms;

namespace DRAVEVIO.ParameterComparer.Controls
{
    /// <summary>
    /// Asks for the new text value of one target parameter cell; the caller sets the title.
    /// </summary>
    public class EditParameterValueDialog : DRAVEVIO.DriveStartup.Forms.ScalableForm
    {
        private readonly TextBox txtValue = new TextBox { Dock = DockStyle.Top };

        public EditParameterValueDialog()
        {
            var btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Height = 28, Dock = DockStyle.Bottom };
            buttons.Controls.AddRange(new Control[] { btnOk, btnCancel });
            Controls.AddRange(new Control[] { txtValue, buttons });
            // Enter presses OK and Escape presses Cancel. The DialogResult of each button then
            // closes the modal dialog with that result.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(360, 56);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// The edited value.
        /// </summary>
        public string Value
        {
            get => txtValue.Text;
            set => txtValue.Text = value;
        }
    }
}
