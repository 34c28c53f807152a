/*
 * Shows an ImageChooser that fills the form above a bottom OK button. ImageChooserItems passes the
 * item list straight to and from the chooser.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Common;

namespace DRAVEVIO.DriveStartup.Components
{
    /// <summary>
    /// Lets the user choose which of a step's saved plots the report takes.
    /// </summary>
    public class ImageChooserDialog : Form
    {
        private readonly ImageChooser _chooser = new ImageChooser { Dock = DockStyle.Fill };

        public ImageChooserDialog()
        {
            // DialogResult OK lets the button close a modal ShowDialog call, and AcceptButton maps
            // Enter to it.
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(_chooser);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public virtual List<ImageChooser.Item> ImageChooserItems
        {
            get => _chooser.Items;
            set => _chooser.Items = value;
        }
    }
}
