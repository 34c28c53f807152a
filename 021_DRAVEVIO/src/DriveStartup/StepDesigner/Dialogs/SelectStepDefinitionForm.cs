/*
 * Lists the package's step definitions by their Path and returns the one the user selects. The
 * first definition is preselected, so OK already has a choice whenever the package has any
 * definitions.
 */
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Packaging;

namespace DRAVEVIO.DriveStartup.StepDesigner
{
    /// <summary>Lets the user pick which of the package's step definitions the tested step replaces.</summary>
    public class SelectStepDefinitionForm : DRAVEVIO.DriveStartup.Forms.ScalableForm
    {
        private readonly ListBox definitions = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Path" };

        public SelectStepDefinitionForm(DriveStartupPackage package)
        {
            definitions.Items.AddRange(package.ApplicationConfiguration.StepsDefinitions);
            if (definitions.Items.Count > 0)
                definitions.SelectedIndex = 0;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(definitions);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        /// <summary>
        /// This is null when nothing is selected, for example when the package has no step
        /// definitions, or when the selected item is not a UserTypeDependantFile.
        /// </summary>
        public UserTypeDependantFile SelectedStepDefinition => definitions.SelectedItem as UserTypeDependantFile;
    }
}
