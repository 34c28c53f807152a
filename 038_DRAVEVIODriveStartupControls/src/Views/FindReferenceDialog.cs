using System.Windows.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls.Views
{
    /// <summary>
    /// The search box of the references view: Find (or Enter) hands the phrase to the results view,
    /// which lists the steps that name it.
    /// </summary>
    public class FindReferenceDialog : DRAVEVIO.DriveStartup.Forms.ScalableForm
    {
        private readonly TextBox phrase = new TextBox { Dock = DockStyle.Fill };

        public FindReferenceDialog(FindReferenceDialogResults results)
        {
            var find = new Button { Text = "Find".Translate(), Dock = DockStyle.Right };
            find.Click += (s, e) => results.Search(phrase.Text);
            Controls.Add(phrase);
            Controls.Add(find);
            AcceptButton = find;
            Text = "Find references".Translate();
        }
    }
}
