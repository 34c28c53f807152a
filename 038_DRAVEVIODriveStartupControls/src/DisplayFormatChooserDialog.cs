/*
 * A fixed-border modal dialog around a DisplayFormatChooser, with an OK button that closes it with
 * DialogResult.OK. SelectedFormat reads and writes straight through to the chooser. Texts are
 * translated once in the constructor and again on each InitializeComponentText call.
 */
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>Asks for a display format with a <see cref="DisplayFormatChooser"/>.</summary>
    public class DisplayFormatChooserDialog : Forms.ScalableForm, IComponentTextInitialization
    {
        private readonly DisplayFormatChooser chooser = new DisplayFormatChooser { Dock = DockStyle.Fill };
        private readonly Button okButton = new Button { DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };

        public DisplayFormatChooserDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            AcceptButton = okButton;
            // The filling chooser is added before the bottom-docked button, so layout docks the
            // button first and the chooser takes the remaining space.
            Controls.Add(chooser);
            Controls.Add(okButton);
            // Sized from the starting heights of both controls so that neither is clipped.
            ClientSize = new System.Drawing.Size(chooser.Width, chooser.Height + okButton.Height);
            InitializeComponentText();
        }

        public virtual DisplayFormat SelectedFormat
        {
            get { return chooser.SelectedFormat; }
            set { chooser.SelectedFormat = value; }
        }

        public virtual void InitializeComponentText()
        {
            if (IsDisposed) return;
            okButton.Text = Translator.Translate("Ok");
            chooser.InitializeComponentText();
        }
    }
}
