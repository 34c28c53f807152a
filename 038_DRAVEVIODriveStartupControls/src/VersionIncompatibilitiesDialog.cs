/*
 * A dialog that lists, in a three-column details view, each incompatible file's name, its version
 * and the version required, with an OK button that closes it. Assigning Incompatibilities replaces
 * all rows. Column captions and the button text are translated in the constructor and on each
 * InitializeComponentText call.
 */
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Versioning;

namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>Lists the files whose version the application cannot open, with the version each needs.</summary>
    public class VersionIncompatibilitiesDialog : Forms.ScalableForm, IComponentTextInitialization
    {
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        private readonly Button okButton = new Button { DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
        /// <summary>
        /// Starts as an empty array, so the getter never returns null.
        /// </summary>
        private VersionIncompatibility[] incompatibilities = new VersionIncompatibility[0];

        public VersionIncompatibilitiesDialog()
        {
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            AcceptButton = okButton;
            // The captions stay empty here and are filled by InitializeComponentText, which
            // addresses the columns by index 0 to 2.
            list.Columns.Add(string.Empty, 200);
            list.Columns.Add(string.Empty, 100);
            list.Columns.Add(string.Empty, 100);
            Controls.Add(list);
            Controls.Add(okButton);
            InitializeComponentText();
        }

        public virtual VersionIncompatibility[] Incompatibilities
        {
            get { return incompatibilities; }
            set
            {
                // A null assignment is stored as an empty array, which clears the list.
                incompatibilities = value ?? new VersionIncompatibility[0];
                list.Items.Clear();
                // One row per entry, with sub-items in column order.
                list.Items.AddRange(incompatibilities.Select(i => new ListViewItem(new[] { i.FileName, i.FileVersion, i.RequiredVersion })).ToArray());
            }
        }

        public virtual void InitializeComponentText()
        {
            if (IsDisposed) return;
            list.Columns[0].Text = Translator.Translate("Name");
            list.Columns[1].Text = Translator.Translate("Version");
            list.Columns[2].Text = Translator.Translate("Required version");
            okButton.Text = Translator.Translate("Ok");
        }
    }
}
