using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.StepDesigner.Dialogs
{
    /// <summary>Edits the version written into the step definition file; OK keeps the typed text.</summary>
    public class FileVersionDialog : DRAVEVIO.DriveStartup.Forms.ScalableForm
    {
        private readonly TextBox versionBox = new TextBox { Dock = DockStyle.Top };

        public FileVersionDialog(string fileVersion)
        {
            versionBox.Text = fileVersion;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(versionBox);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public string FileVersion => versionBox.Text;
    }
}
