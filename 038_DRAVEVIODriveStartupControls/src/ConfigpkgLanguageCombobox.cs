/*
 * Fills a drop-down-only tool strip combo box from a language service and selects the service's
 * current working language. A placeholder entry is added first, then one wrapper item for each
 * available language. The index of any item whose enum matches the current language is recorded,
 * and that index is selected at the end.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Services.Api;

namespace DRAVEVIO.DriveStartup.Controls
{
    public partial class ConfigpkgLanguageCombobox : global::DRAVEVIO.DriveStartup.Forms.ToolStripComboBox
    {
        #region Constructor
        public ConfigpkgLanguageCombobox()
        {
            InitializeComponent();

            // DropDownList stops the user from typing free text, so only listed entries can be
            // chosen.
            ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        public virtual void SetDataSource(IConfigpkgLanguageService configpkgLanguageService)
        {
            Items.Clear();

            //Add default value as the first item
            Items.Add("-----");

            // This stays 0, the placeholder, when no language matches the current one.
            var currentConfigpkgLanguage = 0;
            foreach (var configpkgLanguageItem in configpkgLanguageService.ListAvailableConfigpkgLanguages().ToList())
            {
                var item = new ConfigpkgLanguageComboBoxItem(configpkgLanguageItem);
                Items.Add(item);

                // The current language is queried again on each pass. If several items share its
                // enum, the last one found is selected.
                if (configpkgLanguageService.GetCurrentWorkingConfigpkgLanguage().ConfigpkgLanguageEnum != configpkgLanguageItem.ConfigpkgLanguageEnum)
                {
                    continue;
                }

                // Because the placeholder sits at index 0, the first language item is at index 1.
                currentConfigpkgLanguage = Items.IndexOf(item);
            }

            SelectedIndex = currentConfigpkgLanguage;
        }
        #endregion Constructor

    }
}
