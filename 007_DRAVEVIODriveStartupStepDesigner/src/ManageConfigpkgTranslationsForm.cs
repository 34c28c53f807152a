/*
 * Edits the translation entries of one component in a dialog. Setting Collection copies the
 * caller's entries into a working list and fills the list box with one wrapper per entry. It also
 * rebuilds the Add drop-down menu from the languages the service lists and selects the first row.
 * Picking a language in that menu adds a new entry unless one with the same LanguageEnum exists,
 * in which case that row is only selected. Selecting a row shows its wrapper in the property grid;
 * edited wrappers are remembered and copied onto their entries only when OK is clicked.
 */
using DRAVEVIO.DriveStartup.Services.Api;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.Controls;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
    /// <summary>
    /// Translated messageboxes contents form
    /// </summary>
    public partial class ManageConfigpkgTranslationsForm : DRAVEVIO.DriveStartup.Forms.ScalableForm
    {
        /// <summary>
        /// Working list that holds the caller's entries plus any added through the Add menu; the
        /// Collection getter returns this list, not the caller's.
        /// </summary>
        protected IList<ITranslationEntry> m_collection;
        /// <summary>
        /// The list last assigned to Collection, kept as given.
        /// </summary>
        protected IList<ITranslationEntry> m_originalCollection;
        private string componentId_;
        private string name_;
        private string description_;
        /// <summary>
        /// Wrappers changed in the property grid, each held once; ApplyChanges reads them and then
        /// empties the list.
        /// </summary>
        private readonly List<TranslationEntryListItem> editedItems_ = new List<TranslationEntryListItem>();

        public ManageConfigpkgTranslationsForm(IConfigpkgLanguageService configpkgLanguageService)
        {
            InitializeComponent();
            // Collection's setter calls this service to build list items and the Add menu, so a
            // null service makes that setter throw.
            this.configpkgLanguageService = configpkgLanguageService;
        }

        #region Public properties

        /// <summary>
        /// The collection with translations list
        /// </summary>
        public IList<ITranslationEntry> Collection
        {
            get
            {
                return m_collection;
            }
            set
            {
                // The list is a new copy, so adding entries never changes the caller's list, but
                // the entries themselves are the same objects, so edits made through the property
                // grid reach the caller's entries when OK is pressed. A null value throws here.
                m_originalCollection = value;
                // Wrappers from a previous collection are dropped so ApplyChanges never copies
                // them into entries of the new list.
                editedItems_.Clear();
                this.m_collection = new List<ITranslationEntry>();
                foreach (ITranslationEntry entry in m_originalCollection)
                {
                    this.m_collection.Add(entry);
                }
                OnAfterSetCollectionProperty();
            }
        }

        public string ComponentId { 
            get
            {
                return componentId_;
            }
            set
            {
                this.componentId_ = value;
                // Keeps the visible label in step with the stored id.
                this.componentId.Text = value;
            }
        }

        /// <summary>
        /// Passed as the first argument of every entry the Add menu creates, so it should be set
        /// before the user adds languages.
        /// </summary>
        public string DisplayName { get { return this.name_; } set { this.name_ = value; } }

        public string Description { get { return this.description_; } set { this.description_ = value; } }
        #endregion

        protected readonly IConfigpkgLanguageService configpkgLanguageService;

        /// <summary>
        /// Wraps the Add button's menu; the setter of Collection replaces it with a fresh menu each
        /// time.
        /// </summary>
        protected ContextMenu DropDownMenu
        {
            get
            {
                return this.AddButton.DropDownMenu;
            }
            set
            {
                this.AddButton.DropDownMenu = value;
            }
        }

        private void OnAfterSetCollectionProperty()
        {
            // Clearing first means assigning Collection again rebuilds the rows instead of
            // appending duplicates.
            this.translationItemsList.Items.Clear();
            foreach (var translationEntry in m_collection)
            {
                this.translationItemsList.Items.Add(new TranslationEntryListItem(translationEntry, configpkgLanguageService));
            }
            this.DropDownMenu = new ContextMenu(CreateStandardConfigpkgLanguageList().ToArray());
            if (this.translationItemsList.Items.Count > 0)
            {
                // Setting the index raises SelectedIndexChanged, which puts this first row into
                // the property grid.
                this.translationItemsList.SelectedIndex = 0;
            }
        }

        #region Private methods

        private IEnumerable<MenuItem> CreateStandardConfigpkgLanguageList()
        {
            // The NotSelected language is left out of the Add menu. Each menu item's handler captures
            // its own language item.
            return configpkgLanguageService.ListAvailableConfigpkgLanguages()
                .Where(q => q.ConfigpkgLanguageEnum != ConfigpkgLanguageEnum.NotSelected)
                .Select(q => new MenuItem(q.DisplayName, (s, e) => AddConfigpkgLanguage(q)));            
        }

        private void AddConfigpkgLanguage(IConfigpkgLanguageSourceItem c)
        {            
            // A new entry is built on every menu click, stamped with the current local time;
            // AddItem discards it when its language is already present.
            AddItem(new TranslationEntry(DisplayName, "messagebox", c.LanguageId, false, DateTime.Now));
        }
        
        /// <summary>
        /// Linear search by LanguageEnum that returns the first matching row, or null when none
        /// matches.
        /// </summary>
        TranslationEntryListItem GetListBoxItem(ListBox.ObjectCollection itemCollection, TranslationEntryListItem item)
        {
            foreach (TranslationEntryListItem s in itemCollection)
            {
                if (s.LanguageEnum == item.LanguageEnum)
                {
                    return s;
                }
            }
            return null;
        }

        TranslationEntryListItem GetListBoxItem(ListBox.ObjectCollection itemCollection, ITranslationEntry item)
        {
            foreach (TranslationEntryListItem s in itemCollection)
            {
                if (s.LanguageEnum == item.LanguageEnum)
                {
                    return s;
                }
            }
            return null;
        }
        protected void AddItem(object item)
        {
            // Duplicates are judged only by LanguageEnum; for example, with entries for languages
            // A and B present, picking B adds nothing and just selects B's row.
            if (!this.m_collection.Any(q => ((ITranslationEntry)item).LanguageEnum == q.LanguageEnum))
            {
                m_collection.Add((ITranslationEntry)item);
                this.translationItemsList.Items.Add(new TranslationEntryListItem((ITranslationEntry)item, configpkgLanguageService));
                // Selecting the new row makes the grid show it at once, ready for editing.
                this.translationItemsList.SelectedIndex = this.translationItemsList.Items.IndexOf(GetListBoxItem(this.translationItemsList.Items, (ITranslationEntry)item));
                return;
            }
            this.translationItemsList.SelectedIndex = this.translationItemsList.Items.IndexOf(GetListBoxItem(this.translationItemsList.Items, (ITranslationEntry)item));
        }        

        #endregion
        #region Protected methods
        /// <summary>
        /// Base versions return item.ToString(), and SetItemsValue does nothing; derived forms may
        /// override them.
        /// </summary>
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

        #endregion Protected methods


        private void okButton_Click(object sender, EventArgs e)
        {
            // Changes must be applied before Close, because the grid edits live only on the
            // wrappers until then.
            ApplyChanges();
            Close();
        }

        private void ApplyChanges()
        {
            // Only Value, IfTranslated and TranslationTimestamp are copied from each wrapper to
            // the entry with the same LanguageEnum; other fields of the entry are left as they
            // were.
            foreach (TranslationEntryListItem item in editedItems_)
            {
                ITranslationEntry entry = m_collection.Where(s => s.LanguageEnum == item.LanguageEnum).FirstOrDefault();
                entry.Value = item.Value;
                entry.IfTranslated = item.IfTranslated;
                entry.TranslationTimestamp = item.TranslationTimestamp;
            }
            // Emptying the list means a later call copies only edits made after this one.
            editedItems_.Clear();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Grid edits are dropped because ApplyChanges is not called, but entries added through
            // the Add menu stay in the working list that Collection returns.
            Close();
        }

        private void ManageConfigpkgTranslations_Shown(object sender, EventArgs e)
        {
        }

        private void ManageConfigpkgTranslations_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Removes the first item with a matching ConfigpkgLanguageEnum and returns it; it returns
        /// right after Remove so the collection is not enumerated further once changed.
        /// </summary>
        private ConfigpkgLanguageComboBoxItem RemoveListBoxItem(ListBox.ObjectCollection itemCollection, ConfigpkgLanguageComboBoxItem item)
        {
            foreach (ConfigpkgLanguageComboBoxItem s in itemCollection)
            {
                if (s.ConfigpkgLanguageEnum == item.ConfigpkgLanguageEnum)
                {
                    itemCollection.Remove(s);
                    return s;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first item whose ConfigpkgLanguageEnum matches, or null.
        /// </summary>
        private ConfigpkgLanguageComboBoxItem FindListBoxItem(ListBox.ObjectCollection itemCollection, ConfigpkgLanguageComboBoxItem item)
        {
            foreach (ConfigpkgLanguageComboBoxItem s in itemCollection)
            {
                if (s.ConfigpkgLanguageEnum == item.ConfigpkgLanguageEnum)
                {
                    return s;
                }
            }
            return null;
        }

        /// <summary>
        /// True as soon as any item has the same ConfigpkgLanguageEnum.
        /// </summary>
        private bool ContainsListBoxItem(ListBox.ObjectCollection itemCollection, ConfigpkgLanguageComboBoxItem item)
        {
            foreach (ConfigpkgLanguageComboBoxItem s in itemCollection)
            {
                if (s.ConfigpkgLanguageEnum == item.ConfigpkgLanguageEnum)
                {
                    return true;
                }
            }
            return false;
        }

        private bool ContainsListBoxItem(ListBox.ObjectCollection itemCollection, ConfigpkgLanguageSourceItem item)
        {
            foreach (ConfigpkgLanguageComboBoxItem s in itemCollection)
            {
                if (s.ConfigpkgLanguageEnum == item.ConfigpkgLanguageEnum)
                {
                    return true;
                }
            }
            return false;
        }

        private void vaToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void userStringToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void linksBox_DoubleClick(object sender, EventArgs e)
        {
        }

        private void linksBox_Click(object sender, EventArgs e)
        {
            // Fired on every selection change; with no row selected the grid receives null and
            // shows nothing.
            propertyGrid1.SelectedObject = translationItemsList.SelectedItem;
        }

        private void propertyGrid1_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            // The grid edits the list box wrapper, not the entry, so the changed values are copied
            // back to the entry with the same LanguageEnum when OK is pressed. This depends on every
            // list item having a matching entry in m_collection, which the setter and AddItem keep true.
            TranslationEntryListItem item = (TranslationEntryListItem)propertyGrid1.SelectedObject;
            // The check keeps each wrapper once, so ApplyChanges copies its values to the entry a
            // single time however many properties were edited.
            if (!editedItems_.Contains(item))
            {
                editedItems_.Add(item);
            }
        }
    }
}
