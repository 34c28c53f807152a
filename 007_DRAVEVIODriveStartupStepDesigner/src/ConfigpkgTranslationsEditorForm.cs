/*
 * Edits a working list of translation entries in a grid that is filtered by language and by
 * translation-ID search text. The Collection setter copies the caller's list into m_collection.
 * Filter changes, adds, deletes and showing the form all funnel into UpdateDataGridViewSource,
 * which rebuilds the bound list, cell editability, button state and the Add menu. That menu offers
 * the English IDs and PropertiesIncludedInTranslation names that the selected non-English language
 * lacks. Initialize must fill the language combo before language filtering can show any rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.WizardEngine.Api;
using Button = DRAVEVIO.DriveStartup.Forms.Button;
using Label = DRAVEVIO.DriveStartup.Forms.Label;
using ContextMenu = System.Windows.Forms.ContextMenu;
using DataGridViewCheckBoxCell = System.Windows.Forms.DataGridViewCheckBoxCell;
using DataGridViewColumn = System.Windows.Forms.DataGridViewColumn;
using DataGridViewRow = System.Windows.Forms.DataGridViewRow;
using MenuItem = System.Windows.Forms.MenuItem;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
	public partial class ConfigpkgTranslationsEditorForm : ScalableForm
	{
		/// <summary>
		/// Treats two entries as the same translation when both their language number and their
		/// translation ID match, ignoring value and timestamps; AddItem and
		/// AddTranslationsForSelectedLanguage use it to reject duplicates.
		/// </summary>
		protected class TranslationEntryLanguageEnumEquality : IEqualityComparer<ITranslationEntry>
		{
			internal TranslationEntryLanguageEnumEquality()
			{
			}

			public bool Equals(ITranslationEntry x, ITranslationEntry y)
			{
				// string.Equals is ordinal and case-sensitive, so "Title" and "title" are
				// different IDs, while two null IDs compare equal.
				return x.LanguageEnum == y.LanguageEnum && string.Equals(x.TranslationId, y.TranslationId);
			}

			public int GetHashCode(ITranslationEntry obj)
			{
				// Hashes the same pair that Equals compares, so equal entries always hash alike;
				// for example, language 3 with ID "Title" hashes the string "3_Title", and a null
				// ID formats as empty, giving "3_".
				return string.Format("{0}_{1}", obj.LanguageEnum, obj.TranslationId).GetHashCode();
			}
		}

		protected readonly IConfigpkgLanguageService configpkgLanguageService;
		protected readonly IConfigpkgTranslationService configpkgTranslationService;
		/// <summary>
		/// Working copy that the grid shows and that add and delete change; m_originalCollection
		/// keeps the list the caller passed in.
		/// </summary>
		protected IList<ITranslationEntry> m_collection;
		protected IList<ITranslationEntry> m_originalCollection;
		private IList<string> _propertiesIncludedInTranslation;
		public DRAVEVIO.DriveStartup.WizardEngine.Api.IWizardComponent Component;
		private string _m_displayName;
		private string _m_description;

		public ConfigpkgTranslationsEditorForm(IConfigpkgLanguageService configpkgLanguageService, IConfigpkgTranslationService configpkgTranslationService)
		{
			// Controls must exist before InitializeComponentText overwrites their designer texts.
			InitializeComponent();
			this.configpkgLanguageService = configpkgLanguageService;
			this.configpkgTranslationService = configpkgTranslationService;
			InitializeComponentText();
			// Rebuilds the grid each time the form becomes visible, so state set before Show is
			// reflected.
			VisibleChanged += OnVisibleChanged;
		}

		public void InitializeComponentText()
		{
			// Called again from outside to re-translate, so it returns quietly once the controls
			// are gone.
			if (IsDisposed)
			{
				return;
			}

			toolStripLabelSearch.Text = Translator.Translate("##Search:");
			toolStripLabelShow.Text = Translator.Translate("##Show:");
			menuItemShowAll.Text = Translator.Translate("##All");
			menuItemFilterByLanguage.Text = Translator.Translate("##Language");
			buttonClose.Text = Translator.Translate("##Close");
			buttonCancel.Text = Translator.Translate("##Cancel");
			dropDownButtonTranslations.Text = Translator.Translate("##Add");
			deleteToolStripButton.Text = Translator.Translate("##Delete");
			labelTitle.Text = Translator.Translate("##Translations");
			labelDescription.Text = Translator.Translate("##Description");
			labelTranslations.Text = Translator.Translate("##Translations:");
			Text = Translator.Translate("##Configuration package translations");
			columnLanguage.HeaderText = Translator.Translate("##Language");
			columnValue.HeaderText = Translator.Translate("##Value");
			columnTranslationId.HeaderText = Translator.Translate("##Translation ID");
			columnIsDefault.HeaderText = Translator.Translate("##Default");
			columnLastModified.HeaderText = Translator.Translate("##Last modified");
			columnComponent.HeaderText = Translator.Translate("##Component");
		}

		public IList<string> PropertiesIncludedInTranslation
		{
			get => _propertiesIncludedInTranslation;
			set => _propertiesIncludedInTranslation = value;
		}

		public IList<ITranslationEntry> Collection
		{
			get => m_collection;
			// Copies the element references into a new list, so Delete and Add change only
			// m_collection; the entries themselves are not cloned here. A null value throws in the
			// foreach.
			set
			{
				m_originalCollection = value;
				m_collection = new List<ITranslationEntry>();
				foreach (var col in m_originalCollection)
				{
					m_collection.Add(col);
				}
				UpdateDataGridViewSource();
			}
		}

		public string DisplayName
		{
			get => _m_displayName;
			set => _m_displayName = value;
		}

		public string Description
		{
			get => _m_description;
			set => _m_description = value;
		}

		protected ContextMenu DropDownMenu
		{
			get => dropDownButtonTranslations.DropDownMenu;
			set => dropDownButtonTranslations.DropDownMenu = value;
		}

		private void UpdateDataGridViewSource()
		{
			// Styling is reapplied on every refresh; it runs before the empty checks so even an
			// empty collection gets it.
			dataGridViewTranslatedEntries.AlternatingRowsDefaultCellStyle.BackColor = Color.Beige;
			dataGridViewTranslatedEntries.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dataGridViewTranslatedEntries.BorderStyle = BorderStyle.None;
			dataGridViewTranslatedEntries.CellBorderStyle = DataGridViewCellBorderStyle.None;
			dataGridViewTranslatedEntries.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			dataGridViewTranslatedEntries.AllowUserToDeleteRows = false;
			dataGridViewTranslatedEntries.AllowUserToAddRows = false;
			// Runs before the early returns so Add and Delete reflect the current filter mode even
			// with no entries.
			UpdateButtonsActivation();

			if (m_collection == null)
			{
				return;
			}

			if (m_collection.Count() <= 0)
			{
				return;
			}

			var ourCollection = new List<ITranslationEntry>();
			foreach (var q in m_collection)
			{
				// In Show All mode the language tests are skipped and only the search applies;
				// with neither mode checked, or with no language selected, every entry is skipped.
				if (!menuItemShowAll.Checked)
				{
					if (!menuItemFilterByLanguage.Checked)
					{
						continue;
					}

					if (comboBoxLanguageSelect.SelectedItem == null)
					{
						continue;
					}

					if ((int)((ConfigpkgLanguageComboBoxItem)comboBoxLanguageSelect.SelectedItem).ConfigpkgLanguageEnum != q.LanguageEnum)
					{
						continue;
					}
				}

				// Search is a case-sensitive substring match on TranslationId only; for example
				// "Title" matches "WindowTitle" but not "windowtitle", and blank text matches
				// everything.
				if (!string.IsNullOrWhiteSpace(textBoxSearch.Text) && !q.TranslationId.Contains(textBoxSearch.Text))
				{
					continue;
				}

				ourCollection.Add(q);
			}

			// Deferred query over m_collection; it is evaluated later, inside
			// PopulateMissingTranslationsMenu, and yields English entries whatever the current
			// filter is.
			var englishTranslationEntries = from q in m_collection
				where q.LanguageEnum == (int) ConfigpkgLanguageEnum.English
				select q;

			bindingSourceTranslations.DataSource = new ConfigpkgTranslationsList(ourCollection);
			bindingSourceTranslations.ResetBindings(false);

			// Finds the grid column bound to TranslationId; if none is found, the result is -1 and
			// every non-checkbox cell below is marked read-only.
			var columnIndex = GetIdIndexInGridView("TranslationId");

            foreach (DataGridViewRow row in dataGridViewTranslatedEntries.Rows)
            {
                // Leaves checkbox cells and the TranslationId cell editable and marks all other
                // cells read-only; CellBeginEdit adds the mode-based cancellation on top.
                row.ReadOnly = false;
                foreach (DataGridViewCell cell in row.Cells)
                {
                    if (cell is DataGridViewCheckBoxCell)
                    {
                        cell.ReadOnly = false;
                    }
                    else if (cell.ColumnIndex != columnIndex)
                    {
                        cell.ReadOnly = true;
                    }
                    else
                    {
                        cell.ReadOnly = false;
                    }
                }
            }

            // Clears the Add menu so it lists nothing unless a non-English language is being
            // filtered.
            DropDownMenu = new ContextMenu();

			if (!menuItemFilterByLanguage.Checked)
			{
				return;
			}

			if (comboBoxLanguageSelect.SelectedItem == null)
			{
				return;
			}

			// English is the reference language, so no missing-translation menu is built for it.
			if (((ConfigpkgLanguageComboBoxItem)comboBoxLanguageSelect.SelectedItem).ConfigpkgLanguageEnum == ConfigpkgLanguageEnum.English)
			{
				return;
			}

			PopulateMissingTranslationsMenu(englishTranslationEntries, ourCollection, ((ConfigpkgLanguageComboBoxItem)comboBoxLanguageSelect.SelectedItem).LanguageId);
		}
		
		/// <summary>
		/// Returns the index of the first column whose DataPropertyName matches exactly, or -1 when
		/// none does.
		/// </summary>
		private int GetIdIndexInGridView(string columnName)
		{
			var columnIndex = -1;

			foreach (DataGridViewColumn c in dataGridViewTranslatedEntries.Columns)
			{
				if (!string.Equals(c.DataPropertyName, columnName))
				{
					continue;
				}

				columnIndex = c.Index;
				break;
			}

			return columnIndex;
		}

		private void AddTranslationsForSelectedLanguage(List<ITranslationEntry> ourCollection, IEnumerable<ITranslationEntry> englishTranslationEntries)
		{
			foreach (var entry in englishTranslationEntries)
			{
				// Clones each English entry, requiring it to implement ICloneable, and relabels
				// the copy with the selected language; copies whose language and ID already appear
				// in ourCollection are not added.
				var translation = (ITranslationEntry)((ICloneable)entry).Clone();
				translation.LanguageEnum = (int)((ConfigpkgLanguageComboBoxItem)comboBoxLanguageSelect.SelectedItem).ConfigpkgLanguageEnum;

				if (!ourCollection.Contains(translation, new TranslationEntryLanguageEnumEquality()))
				{
					ourCollection.Add(translation);
				}
			}
		}

		private void PopulateMissingTranslationsMenu(IEnumerable<ITranslationEntry> englishTranslations, IEnumerable<ITranslationEntry> filteredTranslations, string languageId)
		{
			var translations = new List<ITranslationEntry>();
			// An English ID is offered when the displayed list has no entry with that ID; the
			// displayed list is also narrowed by the search text.
			translations.AddRange(englishTranslations.Where(q => !filteredTranslations.Any(f => f.TranslationId == q.TranslationId)));

			if (PropertiesIncludedInTranslation != null)
			{
				// Adds blank entries for configured property names that neither English nor the
				// displayed list has; for example, with properties "Title" and "Hint", English
				// "Title" and nothing displayed, the menu offers "Title" with its English value
				// and "Hint" with an empty value.
				translations.AddRange(from p in PropertiesIncludedInTranslation
					where !englishTranslations.Any(f => p == f.TranslationId)
					where !filteredTranslations.Any(f => p == f.TranslationId)
					select CreateDefaultTranslationEntry(p, ((ConfigpkgLanguageComboBoxItem)comboBoxLanguageSelect.SelectedItem).LanguageId));
			}

			// Each menu item captures its template entry and language ID, so clicking it adds that
			// exact entry.
			var menuItems = translations.Select(q => new MenuItem(q.TranslationId, (s, e) => AddTranslationEntry(q, languageId)));
			DropDownMenu = new ContextMenu(menuItems.ToArray());

			// Overrides the enabled state set by UpdateButtonsActivation when nothing is missing
			// for the selected language.
			if (!menuItems.Any())
			{
				dropDownButtonTranslations.Enabled = false;
			}
		}

		private void AddTranslationEntry(ITranslationEntry entry, string languageId)
		{
			// The new entry takes its Value from the template, meaning the English text or an
			// empty string, with IsDefault false and the current time; the refresh then rebuilds
			// the menu without this ID.
			AddItem(new TranslationEntry(entry.Value, entry.TranslationId, languageId, false, DateTime.Now, Component));
			UpdateDataGridViewSource();
		}

		private ITranslationEntry CreateDefaultTranslationEntry(string translationId, string languageId)
		{
			return new TranslationEntry("", translationId, languageId, false, DateTime.Now, Component);
		}

		private TranslationEntryListItem FindItemWithSameLanguage(System.Windows.Forms.ListBox.ObjectCollection items, TranslationEntryListItem compareWith)
		{
			foreach (var item in items)
			{
				var translationEntryListItem = (TranslationEntryListItem)item;
				if (translationEntryListItem.LanguageEnum != compareWith.LanguageEnum) continue;

				return translationEntryListItem;
			}

			return null;
		}

		private TranslationEntryListItem FindItemWithSameLanguage(System.Windows.Forms.ListBox.ObjectCollection items, ITranslationEntry compareWith)
		{
			foreach (var item in items)
			{
				var translationEntryListItem = (TranslationEntryListItem)item;
				if (translationEntryListItem.LanguageEnum != compareWith.LanguageEnum) continue;

				return translationEntryListItem;
			}

			return null;
		}

        protected void AddItem(ITranslationEntry item)
		{
			// Creates the list lazily so items can be added before Collection is set.
			if (m_collection == null)
			{
				m_collection = new List<ITranslationEntry>();
			}

            // Ignores an item whose language and ID already exist, so adding the same menu entry
            // twice leaves one row.
            if (m_collection.Contains(item, new TranslationEntryLanguageEnumEquality()))
            {
                return;
            }

			m_collection.Add(item);
		}

		protected virtual string GetItemsValue(object item)
		{
			return item.ToString();
		}

		protected virtual string GetDisplayTextForItem(object item)
		{
			return item.ToString();
		}

		protected virtual void SetItemsValue(object item, string value)
		{
			
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			SaveClose();
			Close();
		}

		private void SaveClose()
		{
			
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void textBoxSearch_TextChanged(object sender, EventArgs e)
		{
			UpdateDataGridViewSource();
		}

		public void Initialize()
		{
			comboBoxLanguageSelect.SelectedIndexChanged -= OnFilterTranslations;
			comboBoxLanguageSelect.Items.Clear();

			foreach (var languageSource in configpkgLanguageService.ListAvailableConfigpkgLanguages())
			{
				var cbitem = new ConfigpkgLanguageComboBoxItem(languageSource);

				comboBoxLanguageSelect.Items.Add(cbitem);

				// Selects the combo item that matches the service's current working language; if
				// several match, the last one stays selected.
				if (languageSource.ConfigpkgLanguageEnum != configpkgLanguageService.GetCurrentWorkingConfigpkgLanguage().ConfigpkgLanguageEnum)
				{
					continue;
				}

				comboBoxLanguageSelect.SelectedIndex = comboBoxLanguageSelect.Items.IndexOf(cbitem);
			}
			// OnFilterTranslations is detached while the combo is filled and reattached
			// afterwards, so the loading loop does not invoke it.
			comboBoxLanguageSelect.SelectedIndexChanged += OnFilterTranslations;
		}

		private void OnFilterTranslations(object sender, EventArgs e)
		{
			UpdateDataGridViewSource();
		}

		private ConfigpkgLanguageComboBoxItem RemoveLanguageItem(System.Windows.Forms.ListBox.ObjectCollection comboBoxLanguageSelectItems, ConfigpkgLanguageComboBoxItem compareWith)
		{
			foreach (var item in comboBoxLanguageSelectItems)
			{
				var languageItem = (ConfigpkgLanguageComboBoxItem)item;
				if (languageItem.ConfigpkgLanguageEnum != compareWith.ConfigpkgLanguageEnum) continue;

				comboBoxLanguageSelectItems.Remove(languageItem);
				return languageItem;
			}

			return null;
		}

		private ConfigpkgLanguageComboBoxItem FindLanguageItem(System.Windows.Forms.ListBox.ObjectCollection comboBoxLanguageSelectItems, ConfigpkgLanguageComboBoxItem compareWith)
		{
			foreach (var item in comboBoxLanguageSelectItems)
			{
				var languageItem = (ConfigpkgLanguageComboBoxItem)item;
				if (languageItem.ConfigpkgLanguageEnum != compareWith.ConfigpkgLanguageEnum) continue;

				return languageItem;
			}

			return null;
		}

		private bool ContainsLanguageItem(System.Windows.Forms.ListBox.ObjectCollection comboBoxLanguageSelectItems, ConfigpkgLanguageComboBoxItem compareWith)
		{
			foreach (var item in comboBoxLanguageSelectItems)
			{
				if (((ConfigpkgLanguageComboBoxItem)item).ConfigpkgLanguageEnum != compareWith.ConfigpkgLanguageEnum) continue;

				return true;
			}

			return false;
		}

		private bool ContainsLanguage(System.Windows.Forms.ListBox.ObjectCollection comboBoxLanguageSelectItems, ConfigpkgLanguageSourceItem compareWith)
		{
			foreach (var item in comboBoxLanguageSelectItems)
			{
				if (((ConfigpkgLanguageComboBoxItem)item).ConfigpkgLanguageEnum != compareWith.ConfigpkgLanguageEnum) continue;

				return true;
			}

			return false;
		}

		private void deleteToolStripButton_Click(object sender, EventArgs e)
		{
			if (dataGridViewTranslatedEntries.SelectedRows != null)
			{
				foreach (var entry in dataGridViewTranslatedEntries.SelectedRows)
				{
					// Each selected row's bound item is treated as an ITranslationEntry and
					// removed from the working list; English rows are skipped, so English entries
					// cannot be deleted here.
					var te = (ITranslationEntry)((DataGridViewRow)entry).DataBoundItem;

					if (te.LanguageEnum == (int)ConfigpkgLanguageEnum.English)
					{
						continue;
					}

					m_collection.Remove(te);
				}
				UpdateDataGridViewSource();
			}
		}

		private void comboBoxLanguageSelect_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Detaches both menu handlers so that forcing Language mode triggers one refresh, not
			// one per Checked change, and then reattaches them.
			menuItemShowAll.CheckedChanged -= menuItemShowAll_CheckedChanged;
			menuItemFilterByLanguage.CheckedChanged -= menuItemFilterByLanguage_CheckedChanged;
			menuItemShowAll.Checked = false;
			menuItemFilterByLanguage.Checked = true;
			UpdateDataGridViewSource();
			menuItemShowAll.CheckedChanged += menuItemShowAll_CheckedChanged;
			menuItemFilterByLanguage.CheckedChanged += menuItemFilterByLanguage_CheckedChanged;
		}

		private void UpdateButtonsActivation()
		{
			// Add and Delete are disabled in Show All mode and when English is the selected
			// language; otherwise both are enabled, including when no language is selected.
			if (menuItemShowAll.Checked
				|| (menuItemFilterByLanguage.Checked
					&& comboBoxLanguageSelect.SelectedItem != null
					&& ((ConfigpkgLanguageComboBoxItem)comboBoxLanguageSelect.SelectedItem).ConfigpkgLanguageEnum == ConfigpkgLanguageEnum.English))
			{
				deleteToolStripButton.Enabled = false;
				dropDownButtonTranslations.Enabled = false;
				return;
			}

			deleteToolStripButton.Enabled = true;
			dropDownButtonTranslations.Enabled = true;
		}

		private void DataGridViewCellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0)
			{
				return;
			}

			if (e.ColumnIndex < 0)
			{
				return;
			}

			if (dataGridViewTranslatedEntries.Rows[e.RowIndex].Cells[e.ColumnIndex] == null)
			{
				return;
			}

			var columnIndex = GetIdIndexInGridView("TranslationId");
			// Only a change to the TranslationId cell stamps the row's LastModified cell with the
			// current time.
			if (e.ColumnIndex != columnIndex)
			{
				return;
			}

			var lastModifiedIndex = GetIdIndexInGridView("LastModified");
			dataGridViewTranslatedEntries.Rows[e.RowIndex].Cells[lastModifiedIndex].Value = DateTime.Now;
		}

		private void dataGridTranslations_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if (dataGridViewTranslatedEntries.CurrentCell == null)
			{
				return;
			}

			// Commits checkbox clicks at once, because a checkbox cell otherwise stays dirty until
			// focus leaves it and CellValueChanged would not fire until then.
			if (!(dataGridViewTranslatedEntries.CurrentCell is DataGridViewCheckBoxCell))
			{
				return;
			}
			if (dataGridViewTranslatedEntries.IsCurrentCellDirty)
			{
				dataGridViewTranslatedEntries.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
		}

		private void dataGridTranslations_CellBeginEdit(object sender,
			DataGridViewCellCancelEventArgs e)
		{
			// Editing is blocked in Show All mode and for English, matching the disabled buttons;
			// with neither mode checked or no language selected, editing is allowed.
			if (menuItemShowAll.Checked)
			{
				e.Cancel = true;
				return;
			}

			if (!menuItemFilterByLanguage.Checked)
			{
				return;
			}

			if (comboBoxLanguageSelect.SelectedItem == null)
			{
				return;
			}

			if ((ConfigpkgLanguageEnum)((ConfigpkgLanguageComboBoxItem)comboBoxLanguageSelect.SelectedItem).ConfigpkgLanguageEnum == ConfigpkgLanguageEnum.English)
			{ e.Cancel = true; }
		}

		private void menuItemShowAll_CheckedChanged(object sender, EventArgs e)
		{
			UpdateDataGridViewSource();
		}

		private void menuItemFilterByLanguage_CheckedChanged(object sender, EventArgs e)
		{
			UpdateDataGridViewSource();
		}

		private void OnVisibleChanged(object sender, EventArgs e)
		{
			if (Visible)
			{
				UpdateDataGridViewSource();
			}
		}
	}
}
