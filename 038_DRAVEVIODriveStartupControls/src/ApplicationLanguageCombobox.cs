/*
 * Fills a tool-strip combo box with the application languages a service reports and preselects the
 * one flagged as default. Each language is wrapped in an item object that copies the source's
 * values once, at construction, and shows its display name as its text. SetDataSource can be
 * called again to rebuild the list.
 */
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Services.Api;
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace DRAVEVIO.DriveStartup.Controls
{
    public class ApplicationLanguageCombobox : ToolStripComboBox
    {
        public ApplicationLanguageCombobox()
        {
            
        }

        public virtual void SetDataSource(IApplicationLanguageService appLanguageService)
        {
            // Clearing first makes a repeated call replace the list rather than append to it. The
            // blank entry takes index 0, which stays selected when no language is flagged as
            // default.
            Items.Clear();
            Items.Add("");

            int showIndex = 0;

            foreach (IApplicationLanguageSourceItem appLangSourceItem in appLanguageService.ListAvailableApplicationLanguages())
            {
                ApplicationLanguageComboBoxItem cbi = new ApplicationLanguageComboBoxItem(appLangSourceItem);
                Items.Add(cbi);
                // If several items are flagged as default, the last one wins; e.g. defaults found
                // at indices 2 and 4 leave showIndex at 4. IndexOf counts the blank entry, so the
                // first language sits at index 1.
                if (appLangSourceItem.IsApplicationDefault)
                {
                    showIndex = Items.IndexOf(cbi);
                }
            }

            this.SelectedIndex = showIndex;
        }
    }

    public class ApplicationLanguageComboBoxItem
    {
        public ApplicationLanguageComboBoxItem(IApplicationLanguageSourceItem ApplicationLanguageSourceItem)
        {
            this.ApplicationLanguageSourceItem = ApplicationLanguageSourceItem;
            this.Name = ApplicationLanguageSourceItem.Name;
            this.DisplayName = ApplicationLanguageSourceItem.DisplayName;
            this.ApplicationLangauge = ApplicationLanguageSourceItem.ApplicationLanguage;
            this.CultureInfo = ApplicationLanguageSourceItem.CultureInfo;
            this.IsApplicationDefault = ApplicationLanguageSourceItem.IsApplicationDefault;
        }

        public virtual string Name { get; private set; }
        public virtual string DisplayName { get; private set; }
        public virtual IApplicationLanguageSourceItem ApplicationLanguageSourceItem { get; private set; }
        public virtual IApplicationLanguage ApplicationLangauge { get; private set; }
        public virtual System.Globalization.CultureInfo CultureInfo { get; private set; }
        public virtual bool IsApplicationDefault { get; private set; }

        /// <summary>
        /// The combo box shows this text for each item.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
