/*
 * Shows every possible language of the configuration package as a checked list and, on OK, brings
 * the package in line with the user's choices. The list is filled when the form is shown, and an
 * item is checked when its LanguageId is among the languages the service reports as available.
 * When the form closes with OK, Apply reads the available set again and asks the service to add or
 * remove only the languages that differ. The service is the single source of the package's
 * languages, and both steps query it.
 */
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Services.Api;

namespace DRAVEVIO.DriveStartup.StepDesigner
{
    /// <summary>
    /// The shell's "Manage languages" dialog: every possible language of the configuration package,
    /// checked when the package has it; OK adds the newly checked ones and removes the unchecked ones.
    /// </summary>
    public class ManageConfigpkgLanguagesForm : DRAVEVIO.DriveStartup.Forms.ScalableForm
    {
        private readonly IConfigpkgLanguageService configpkgLanguageService;
        private readonly CheckedListBox languagesList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, DisplayMember = "DisplayName" };

        public ManageConfigpkgLanguagesForm(IConfigpkgLanguageService configpkgLanguageService)
        {
            this.configpkgLanguageService = configpkgLanguageService;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(languagesList);
            Controls.Add(ok);
            AcceptButton = ok;
            Shown += (s, e) => FillList();
            // Apply runs only when the dialog closes with OK, so closing it any other way leaves
            // the package unchanged.
            FormClosed += (s, e) => { if (DialogResult == DialogResult.OK) Apply(); };
        }

        private void FillList()
        {
            // Languages are matched by LanguageId, not by object identity, so the possible and
            // available lists may hold different objects for the same language.
            var available = configpkgLanguageService.ListAvailableConfigpkgLanguages().Select(x => x.LanguageId).ToList();
            languagesList.Items.Clear();
            foreach (var item in configpkgLanguageService.ListAllPossibleConfigpkgLanguages())
                languagesList.Items.Add(item, available.Contains(item.LanguageId));
        }

        private void Apply()
        {
            // The available set is read again here rather than reused from FillList, so the
            // comparison uses the package's state at closing time.
            var available = configpkgLanguageService.ListAvailableConfigpkgLanguages().Select(x => x.LanguageId).ToList();
            for (int i = 0; i < languagesList.Items.Count; i++)
            {
                var item = (IConfigpkgLanguageSourceItem)languagesList.Items[i];
                bool isChecked = languagesList.GetItemChecked(i);
                // Only real changes call the service: a checked item that is already available, or
                // an unchecked item that is not, makes no call. The package's default language is
                // never removed, so unchecking it leaves it in place.
                if (isChecked && !available.Contains(item.LanguageId))
                    configpkgLanguageService.AddConfigpkgLanguage(item);
                else if (!isChecked && available.Contains(item.LanguageId) && !item.IsConfigpkgDefault)
                    configpkgLanguageService.RemoveConfigpkgLanguage(item);
            }
        }
    }
}
