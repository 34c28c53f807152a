/*
 * Shows a dialog that lists configpkg translation entries in a read-only grid and writes the
 * listed entries to a file through the injected exporter. Whenever the form becomes visible or any
 * filter control changes, the grid is rebuilt from all translations fetched from the translation
 * service. The rebuild applies the export mode, the selected language, the two exclusion
 * checkboxes, a fixed exclusion list and the free-text filter. It then adds entries of language 1
 * that are still missing for the selected language, and resets the suggested output path. The Load
 * handler must fill the language combo box before the first rebuild, because the rebuild reads its
 * selected item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLangauge;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.StepDesigner.Core.Api;

using DRAVEVIO.DriveStartup.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
    /// <summary>
    /// A designer-style form whose grid rows are ExportConfigpkgTranslationsGridItem objects, held
    /// in Items and wrapped in an ExportConfigpkgTranslationsList for binding.
    /// </summary>
    public class ExportConfigpkgTranslationsForm : DRAVEVIO.DriveStartup.Forms.ScalableForm
    {
        protected readonly IConfigpkgLanguageService m_configpkgLanguageService;
        protected readonly IConfigpkgTranslationService m_configpkgTranslationService;

        protected IConfigpkgTranslationsExporter m_configpkgTranslationsExporter;
        /// <summary>
        /// The copy that the grid and the exporter read. It is rebuilt by the Items setter on every
        /// assignment.
        /// </summary>
        protected IList<ExportConfigpkgTranslationsGridItem> m_items;
        /// <summary>
        /// The list object exactly as it was assigned to Items. RefreshItems assigns its freshly
        /// built list here.
        /// </summary>
        protected IList<ExportConfigpkgTranslationsGridItem> m_originalCollection;
        protected ITranslationIdProvider m_translationIdProvider;
        protected INavigationService m_navigationService;
        protected IDesignerProjectManager m_projectManager;

        private System.ComponentModel.IContainer components;
        private DRAVEVIO.DriveStartup.Forms.Button cancelButton;
        private DRAVEVIO.DriveStartup.Forms.Button exportButton;
        private DRAVEVIO.DriveStartup.Forms.Panel gridPanel;
        private DRAVEVIO.DriveStartup.Forms.DataGridView translationsGrid;
        private System.Windows.Forms.BindingSource translationsBindingSource;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripLabel filterLabel;
        private System.Windows.Forms.ToolStripTextBox filterTextBox;
        private System.Windows.Forms.ToolStripLabel languageLabel;
        private DRAVEVIO.DriveStartup.Forms.ToolStripRadioButtonMenuItem textOnlyMenuItem;
        private DRAVEVIO.DriveStartup.Forms.ToolStripRadioButtonMenuItem duplicateEntriesMenuItem;
        private System.Windows.Forms.ToolStripComboBox languageComboBox;
        private DRAVEVIO.DriveStartup.Forms.Button browseButton;
        private DRAVEVIO.DriveStartup.Forms.TextBox filePathTextBox;
        private System.Windows.Forms.CheckBox excludeDriveValuesCheckBox;
        private System.Windows.Forms.CheckBox excludeNumericValuesCheckBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn communicationProfileColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn globalTranslationIdColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn languageColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn depthColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn maximumLengthColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn readOnlyColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn valueColumn;
        private System.Windows.Forms.Panel bottomPanel;
        private DRAVEVIO.DriveStartup.Forms.Panel buttonPanel;
        private DRAVEVIO.DriveStartup.Forms.Panel filterPanel;
        
        /// <summary>
        /// The setter keeps the given list and fills m_items with a new list holding the same
        /// elements, so later changes to the given list do not change m_items. A null value throws
        /// when the foreach runs.
        /// </summary>
        public IList<ExportConfigpkgTranslationsGridItem> Items
        {
            get => this.m_items;
            set
            {
                this.m_originalCollection = value;
                this.m_items = new List<ExportConfigpkgTranslationsGridItem>();
                foreach (var i in this.m_originalCollection)
                {
                    this.m_items.Add(i);
                }
            }
        }

        /// <summary>
        /// Both flags read the checkboxes live on each call, so a refresh always uses the current
        /// check state.
        /// </summary>
        protected bool ifFilteringDriveValues => excludeDriveValuesCheckBox.Checked;
        protected bool ifFilteringNumericValues => excludeNumericValuesCheckBox.Checked;


        public ExportConfigpkgTranslationsForm(IConfigpkgLanguageService configpkgLanguageService,
                                               IConfigpkgTranslationService configpkgTranslationService,
                                               IConfigpkgTranslationsExporter configpkgTranslationsExporter,
                                               ITranslationIdProvider translationIdProvider,
                                               INavigationService navigationService,
                                               IDesignerProjectManager projectManager)
        {
            // FormatGrid must run after InitializeComponent, because the grid it styles is created
            // there.
            InitializeComponent();
            FormatGrid();


            this.m_projectManager = projectManager;
            this.m_translationIdProvider = translationIdProvider;
            this.m_navigationService = navigationService;
            this.m_configpkgLanguageService = configpkgLanguageService;
            this.m_configpkgTranslationService = configpkgTranslationService;
            this.m_configpkgTranslationsExporter = configpkgTranslationsExporter;

            // Rows are first built here, when the form turns visible, not in the constructor; the
            // services assigned above must be set by then.
            this.VisibleChanged += new EventHandler(this.ExportConfigpkgTranslationsForm_VisibleChanged);
            // Replaces the designer's default captions with the translated texts.
            InitializeComponentText();
        }

        /// <summary>
        /// This method loads the component texts from the multi resource system (see resource editor to edit the text of all languages)
        /// </summary>
        public void InitializeComponentText()
        {
            // Skipped on a disposed form, because its child controls are no longer usable.
            if (this.IsDisposed) return;

            this.filterLabel.Text = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(@"906_TSL_Filter");
            this.languageLabel.Text = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(@"980_TSL_Language");
            this.textOnlyMenuItem.Text = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(@"1058_DDM_ExportTextOnly_Header");
            this.duplicateEntriesMenuItem.Text = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(@"1126_DDM_DuplicateEntries_Header");
            this.excludeDriveValuesCheckBox.Text = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(@"1204_CHB_ExcludeDriveRelatedValues");
            this.excludeNumericValuesCheckBox.Text = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(@"1308_CHB_ExcludeNumericValues");
            this.exportButton.Text = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(@"1408_BTN_Export");
            this.cancelButton.Text = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(@"1482_BTN_Edit");
            this.Text = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(@"1554_TXT_TranslationExportForm");
            this.communicationProfileColumn.HeaderText = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(@"1626_DGC_CommunicationProfile");
            this.globalTranslationIdColumn.HeaderText = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(@"1710_DGC_GlobalTranslationId");
            this.languageColumn.HeaderText = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(@"1804_DGC_Language");
            this.maximumLengthColumn.HeaderText = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(@"1896_DGC_MaximumLength");
            this.depthColumn.HeaderText = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(@"1978_DGC_IthenticationDepth");
            this.readOnlyColumn.HeaderText = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(@"2054_DGC_ReadOnly");
            this.valueColumn.HeaderText = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(@"2144_DGC_Value");
        }

        /// <summary>
        /// Setting the filter text raises TextChanged, which refreshes the grid only if the text
        /// actually changed. Assigning Checked raises no Click, so the two mode items change their
        /// marks without a refresh.
        /// </summary>
        public void Reset()
        {
            this.filterTextBox.Text = String.Empty;
            this.duplicateEntriesMenuItem.Checked = true;
            this.textOnlyMenuItem.Checked = false;
        }

        /// <summary>
        /// Parses with decimal.TryParse under the current culture; for example "42" and "-3" are
        /// numeric, while "", "abc" and "10 V" are not.
        /// </summary>
        protected bool isNumericValue(string value)
        {
            decimal trashValue;
            return decimal.TryParse(value, out trashValue);
        }

        /// <summary>
        /// The pattern accepts any non-empty string made only of word characters (letters, digits,
        /// underscore). For example "P1_0010" and "Speed" match, while "Motor speed" fails on the
        /// space.
        /// </summary>
        protected bool isParameterAddres(string value)
        {
            // A new Regex is built on every call.
            Regex rAddress = new Regex(@"^(\w*_|^)[\w]+$");
            return rAddress.Match(value).Success;
        }

        /// <summary>
        /// Returns true when the trimmed value holds no character outside the control, punctuation,
        /// separator, symbol, white-space and digit classes. For example "-- 10 %" is true, "10 V"
        /// is false at 'V', and an empty or all-blank value is true because the loop never runs.
        /// </summary>
        protected bool isSpecialValue(string value)
        {
            const int ALPHANUMERIC = 0;
            const int CONTROL = 1;
            const int PUNCTUATION = 3;
            const int SYMBOL = 4;
            const int SEPARATOR = 5;
            const int WHITE_SPACE = 6;
            const int DIGIT = 7;
            // Leading and trailing blanks are removed first, so only inner characters are
            // classified.
            var translationValue = value.Trim();
            var translationValueChars = translationValue.ToCharArray();

            for (var i = 0; i < translationValueChars.Length; i++)
            {
                var characterType = ALPHANUMERIC;
                var character = translationValueChars[i];
                if (char.IsControl(character))
                {
                    characterType = CONTROL;
                }
                else if (char.IsPunctuation(character))
                {
                    characterType = PUNCTUATION;
                }
                else if (char.IsSeparator(character))
                {
                    characterType = SEPARATOR;
                }
                else if (char.IsSymbol(character))
                {
                    characterType = SYMBOL;
                }
                else if (char.IsWhiteSpace(character))
                {
                    characterType = WHITE_SPACE;
                }
                else if (char.IsDigit(character))
                {
                    characterType = DIGIT;
                }

                // The first letter or other non-listed character ends the scan with false.
                if (characterType == CONTROL
                    || characterType == PUNCTUATION
                    || characterType == SEPARATOR
                    || characterType == SYMBOL
                    || characterType == WHITE_SPACE
                    || characterType == DIGIT)
                {
                    continue;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// An entry counts as drive related when its owner is a wizard component, not a step, whose
        /// data binding is a single word-character token per isParameterAddres.
        /// </summary>
        protected bool isTranslationDriveRelated(ITranslationEntry translation)
        {
            if (translation == null) return false;
            if (translation.OwnerComponent == null) return false;
            // Steps are excluded before the cast below; any other owner must implement
            // IWizardComponent, or the cast throws InvalidCastException.
            if (translation.OwnerComponent is IWizardStep) return false;
            var dataBinding = ((IWizardComponent)translation.OwnerComponent).DataBinding;
            if (string.IsNullOrWhiteSpace(dataBinding)) return false;
            return isParameterAddres(dataBinding);
        }

        /// <summary>
        /// Null, blank, parseable-number and special-character-only values all count as numeric, so
        /// the numeric filter drops them all.
        /// </summary>
        protected bool isTranslationNumericValue(ITranslationEntry translation)
        {
            if (translation == null) return true;
            if (string.IsNullOrWhiteSpace(translation.Value)) return true;
            if (isNumericValue(translation.Value.Trim())) return true;
            // Example: " 12.5 mm " fails the number parse and has letters, so it stays; " +/- "
            // has no letters or other characters outside the listed classes, so it is treated as
            // numeric.
            if (isSpecialValue(translation.Value.Trim())) return true;
            return false;
        }
        
        /// <summary>
        /// Null entries and the two listed translation ids are always left out of the grid,
        /// whatever the filters say.
        /// </summary>
        bool isExcludedTranslation(ITranslationEntry c)
        {
            if (c == null) return true;
            // string.Equals compares ordinally and case-sensitively, so only exact id strings
            // match.
            if (string.Equals(c.TranslationId, "1314")) return true;
            if (string.Equals(c.TranslationId, "1902")) return true;
            return false;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }


        private void browseButton_Click(object sender, EventArgs e)
        {
            // The dialog starts from the current path text; only an OK result changes the path
            // box.
            var dialog = new SaveFileDialog();
            dialog.Filter = "Configpkg (*.xml)|*.xml|All Files (*.*)|*.*";
            dialog.FileName = this.filePathTextBox.Text;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this.filePathTextBox.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// Does nothing for a blank path. On success the dialog result is OK and the form closes.
        /// Any exception from the export is swallowed and the form stays open with no message.
        /// </summary>
        private void exportButton_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrWhiteSpace(this.filePathTextBox.Text))
            {
                try
                {
                    this.ExportToFile(this.filePathTextBox.Text);
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
                catch (Exception)
                {
                    // file already in use or something like that.
                }
            }
        }

        /// <summary>
        /// Both exclusion checkboxes rebuild the whole grid from the service rather than filtering
        /// the current rows.
        /// </summary>
        private void excludeDriveValuesCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.RefreshItems();
        }

        private void excludeNumericValuesCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.RefreshItems();
        }

        private void translationsGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Applied after InitializeComponent and overrides only these few grid settings.
        /// </summary>
        private void FormatGrid()
        {
            this.translationsGrid.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.Beige;
            this.translationsGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.translationsGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.translationsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.translationsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        }

        /// <summary>
        /// Fills the language combo box and preselects the service's current working language. Load
        /// runs before the first VisibleChanged, so a language is selected when RefreshItems first
        /// reads it.
        /// </summary>
        private void ExportConfigpkgTranslationsForm_Load(object sender, EventArgs e)
        {
            // The handler is detached while the list is filled, so setting SelectedIndex below
            // does not start a refresh for each added item.
            this.languageComboBox.SelectedIndexChanged -= this.languageComboBox_SelectedIndexChanged;
            this.languageComboBox.Items.Clear();

            // load available languages
            foreach (var x in this.m_configpkgLanguageService.ListAvailableConfigpkgLanguages())
            {
                var i = new ConfigpkgLanguageComboBoxItem(x);
                this.languageComboBox.Items.Add(i);

                // The current working language is fetched again on each iteration. If no item
                // matches, SelectedIndex stays -1 and SelectedItem is null.
                if (x.ConfigpkgLanguageEnum == this.m_configpkgLanguageService.GetCurrentWorkingConfigpkgLanguage().ConfigpkgLanguageEnum)
                {
                    languageComboBox.SelectedIndex = languageComboBox.Items.IndexOf(i);
                }
            }

            // Reattached only after the list is complete, so only user changes trigger a refresh.
            this.languageComboBox.SelectedIndexChanged += this.languageComboBox_SelectedIndexChanged;
        }

        private void ExportConfigpkgTranslationsForm_Shown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Exports the current m_items copy, meaning the rows shown after filtering, not the full
        /// translation set.
        /// </summary>
        private void ExportToFile(string c)
        {
            this.m_configpkgTranslationsExporter.Export(c, this.Items, true);
        }

        /// <summary>
        /// Rebuilds the grid rows in three passes: choose entries by mode, language and exclusion
        /// filters; turn them into grid items and apply the text filter; then add missing entries
        /// from language 1. It ends by rebinding the grid and recomputing the default file path.
        /// </summary>
        private void RefreshItems()
        {
            List<ExportConfigpkgTranslationsGridItem> c = new List<ExportConfigpkgTranslationsGridItem>();
            var allTranslations = m_configpkgTranslationService.FetchAllTranslations();
            var selectedTranslations = new List<ITranslationEntry>();

            foreach (var x in allTranslations)
            {
                // In text-only mode every language passes this check; otherwise duplicate-entries
                // mode keeps only entries of the selected language.
                if (!textOnlyMenuItem.Checked)
                {
                    // With both mode items unchecked, this pass selects nothing and only the
                    // language-1 pass below fills the grid.
                    if (!duplicateEntriesMenuItem.Checked) continue;
                    // The selected item must be a ConfigpkgLanguageComboBoxItem here; a null
                    // selection throws.
                    if ((int)((ConfigpkgLanguageComboBoxItem)languageComboBox.SelectedItem).ConfigpkgLanguageEnum != x.LanguageEnum) continue;
                }
                if (ifFilteringDriveValues)
                {
                    if (isTranslationDriveRelated(x)) continue;
                }
                if (ifFilteringNumericValues)
                {
                    if (isTranslationNumericValue(x)) continue;
                }
                // The fixed exclusions apply in every mode and are tested after the optional
                // filters.
                if (isExcludedTranslation(x)) continue;
                selectedTranslations.Add(x);
            }

            foreach (var x in selectedTranslations)
            {
                var i = new ExportConfigpkgTranslationsGridItem(x, this.m_configpkgLanguageService, this.m_configpkgTranslationService, this.m_translationIdProvider);

                // A row is kept when either its owner step or its owner component text contains
                // the filter. string.Contains is ordinal, so "motor" does not match "Motor".
                if (!String.IsNullOrWhiteSpace(filterTextBox.Text))
                {
                    if (!i.OwnerStep.Contains(filterTextBox.Text))
                    {
                        if (!i.OwnerComponent.Contains(filterTextBox.Text)) continue;
                    }
                }
                c.Add(i);
            }

            // add the entries of the original language that are still missing for the selected language
            foreach (var x in allTranslations.Where(q => q.LanguageEnum == 1))
            {
                // This pass runs in every export mode and repeats the same exclusion and text
                // filters as the passes above.
                if (ifFilteringDriveValues)
                {
                    if (isTranslationDriveRelated(x)) continue;
                }
                if (ifFilteringNumericValues)
                {
                    if (isTranslationNumericValue(x)) continue;
                }
                if (isExcludedTranslation(x)) continue;

                var i = new ExportConfigpkgTranslationsGridItem(x, this.m_configpkgLanguageService, this.m_configpkgTranslationService, this.m_translationIdProvider);

                if (!String.IsNullOrWhiteSpace(filterTextBox.Text))
                {
                    if (!i.OwnerStep.Contains(filterTextBox.Text))
                    {
                        if (!i.OwnerComponent.Contains(filterTextBox.Text)) continue;
                    }
                }

                // The language-1 item is relabelled with the selected language before the
                // duplicate check, so it shows up as an entry for that language.
                i.LanguageEnum = (int)((ConfigpkgLanguageComboBoxItem)languageComboBox.SelectedItem).ConfigpkgLanguageEnum;
                // Duplicates are judged by GlobalTranslationId alone. Example: if the selected
                // language already has ids A and B and language 1 has A, B and C, only C is added
                // here. Each check scans the whole list, so the cost grows with the product of the
                // two counts.
                if (c.Contains(i, new TranslationComparerLanguageEnumEquality())) continue;
                c.Add(i);
            }

            // The setter keeps c as the original collection and binds the grid to a copy of it.
            this.Items = c;
            if (this.Items != null)
            {
                // The root steps from the navigation service are handed to the list together with
                // the items.
                this.translationsBindingSource.DataSource = new ExportConfigpkgTranslationsList(this.Items, this.m_navigationService.RootSteps);
                // False tells the binding source that only the data changed, not the item
                // properties.
                this.translationsBindingSource.ResetBindings(false);
            }

            // Every refresh replaces the path box content; a typed file name is lost, while its
            // directory is kept by GetDefaultFilePath.
            filePathTextBox.Text = this.GetDefaultFilePath();
        }

        /// <summary>
        /// Builds a path from the current box's directory, or the Personal folder, plus the project
        /// file name and the language name, with no extension. Example: box "out\a.xml", project
        /// "Line3.dsp", language name "German" gives "out\Line3_German".
        /// </summary>
        private string GetDefaultFilePath()
        {
            string fullpath;
            try
            {
                // A blank box gives no directory, which falls back to the Personal folder below.
                var directory = string.IsNullOrWhiteSpace(this.filePathTextBox.Text) ? string.Empty : Path.GetDirectoryName(this.filePathTextBox.Text);
                if (string.IsNullOrWhiteSpace(directory))
                {
                    directory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }

                // With no current project file name, the box text is returned unchanged instead of
                // a new path.
                var fileName = Path.GetFileNameWithoutExtension(this.m_projectManager.CurrentFile);
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    return this.filePathTextBox.Text;
                }

                var item = this.languageComboBox.SelectedItem as ConfigpkgLanguageComboBoxItem;
                if (item != null)
                {
                    // Without a selected language item the name gets no suffix.
                    fileName = string.Format("{0}_{1}", fileName, item.Name);
                }
                fullpath = Path.Combine(directory, fileName);
            }
            catch
            {
                // Any exception from the path calls, such as invalid characters in the box text,
                // yields an empty path.
                fullpath = string.Empty;
            }

            return fullpath;
        }

        private void languageComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.RefreshItems();
        }

        /// <summary>
        /// Text-only mode shows all languages but disables Export, so this mode is preview only;
        /// the export button comes back only through duplicateEntriesMenuItem_Click.
        /// </summary>
        private void textOnlyMenuItem_Click(object sender, EventArgs e)
        {
            this.exportButton.Enabled = false;
            this.duplicateEntriesMenuItem.Checked = false;

            this.RefreshItems();
        }

        /// <summary>
        /// Export is re-enabled only after the refresh has rebuilt the rows for this mode.
        /// </summary>
        private void duplicateEntriesMenuItem_Click(object sender, EventArgs e)
        {
            this.textOnlyMenuItem.Checked = false;

            this.RefreshItems();

            this.exportButton.Enabled = true;
        }

        private void filterTextBox_TextChanged(object sender, EventArgs e)
        {
            this.RefreshItems();
        }

        /// <summary>
        /// Refreshes only on becoming visible; hiding the form leaves the rows as they are.
        /// </summary>
        private void ExportConfigpkgTranslationsForm_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                this.RefreshItems();
            }
        }

        /// <summary>
        /// Disposes the component container, which owns the binding source; the base call disposes
        /// the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Grid columns bind to grid item properties by DataPropertyName, with
        /// AutoGenerateColumns off. The grid panel is added to Controls first, so its Fill dock
        /// takes the space left after the toolbar, filter panel and bottom panel are docked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.gridPanel = new DRAVEVIO.DriveStartup.Forms.Panel();
            this.translationsGrid = new DRAVEVIO.DriveStartup.Forms.DataGridView();
            this.communicationProfileColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.globalTranslationIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.languageColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.depthColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.maximumLengthColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.valueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.exportButton = new DRAVEVIO.DriveStartup.Forms.Button();
            this.cancelButton = new DRAVEVIO.DriveStartup.Forms.Button();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.filterLabel = new System.Windows.Forms.ToolStripLabel();
            this.filterTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.languageLabel = new System.Windows.Forms.ToolStripLabel();
            this.textOnlyMenuItem = new DRAVEVIO.DriveStartup.Forms.ToolStripRadioButtonMenuItem();
            this.duplicateEntriesMenuItem = new DRAVEVIO.DriveStartup.Forms.ToolStripRadioButtonMenuItem();
            this.languageComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.browseButton = new DRAVEVIO.DriveStartup.Forms.Button();
            this.filePathTextBox = new DRAVEVIO.DriveStartup.Forms.TextBox();
            this.excludeDriveValuesCheckBox = new System.Windows.Forms.CheckBox();
            this.excludeNumericValuesCheckBox = new System.Windows.Forms.CheckBox();
            this.readOnlyColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.translationsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.buttonPanel = new DRAVEVIO.DriveStartup.Forms.Panel();
            this.filterPanel = new DRAVEVIO.DriveStartup.Forms.Panel();
            this.gridPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.translationsGrid)).BeginInit();
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.translationsBindingSource)).BeginInit();
            this.bottomPanel.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            this.filterPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridPanel
            // 
            this.gridPanel.Controls.Add(this.translationsGrid);
            this.gridPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridPanel.Location = new System.Drawing.Point(0, 57);
            this.gridPanel.Name = "gridPanel";
            this.gridPanel.Size = new System.Drawing.Size(1029, 330);
            this.gridPanel.TabIndex = 4;
            // 
            // translationsGrid
            // 
            this.translationsGrid.AllowUserToAddRows = false;
            this.translationsGrid.AllowUserToDeleteRows = false;
            this.translationsGrid.AutoGenerateColumns = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.translationsGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.translationsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.translationsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.communicationProfileColumn,
            this.globalTranslationIdColumn,
            this.languageColumn,
            this.depthColumn,
            this.maximumLengthColumn,
            this.readOnlyColumn,
            this.valueColumn});
            this.translationsGrid.DataSource = this.translationsBindingSource;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.translationsGrid.DefaultCellStyle = dataGridViewCellStyle2;
            this.translationsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.translationsGrid.Location = new System.Drawing.Point(0, 0);
            this.translationsGrid.Name = "translationsGrid";
            this.translationsGrid.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.translationsGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.translationsGrid.Size = new System.Drawing.Size(1029, 330);
            this.translationsGrid.TabIndex = 1;
            this.translationsGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.translationsGrid_CellContentClick);
            // 
            // communicationProfileColumn
            // 
            this.communicationProfileColumn.DataPropertyName = "CommunicationProfile";
            this.communicationProfileColumn.FillWeight = 90F;
            this.communicationProfileColumn.HeaderText = "Communication profile";
            this.communicationProfileColumn.Name = "CommunicationProfile";
            this.communicationProfileColumn.ReadOnly = true;
            // 
            // globalTranslationIdColumn
            // 
            this.globalTranslationIdColumn.DataPropertyName = "GlobalTranslationId";
            this.globalTranslationIdColumn.FillWeight = 90F;
            this.globalTranslationIdColumn.HeaderText = "Global translation id";
            this.globalTranslationIdColumn.Name = "GlobalTranslationId";
            this.globalTranslationIdColumn.ReadOnly = true;
            // 
            // languageColumn
            // 
            this.languageColumn.DataPropertyName = "Language";
            this.languageColumn.FillWeight = 90F;
            this.languageColumn.HeaderText = "Language";
            this.languageColumn.Name = "Language";
            this.languageColumn.ReadOnly = true;
            // 
            // depthColumn
            // 
            this.depthColumn.DataPropertyName = "Depth";
            this.depthColumn.HeaderText = "Depth";
            this.depthColumn.Name = "Depth";
            this.depthColumn.ReadOnly = true;
            // 
            // maximumLengthColumn
            // 
            this.maximumLengthColumn.DataPropertyName = "MaximumLength";
            this.maximumLengthColumn.FillWeight = 80F;
            this.maximumLengthColumn.HeaderText = "Maximum length";
            this.maximumLengthColumn.Name = "MaximumLength";
            this.maximumLengthColumn.ReadOnly = true;
            // 
            // valueColumn
            // 
            this.valueColumn.DataPropertyName = "Value";
            this.valueColumn.FillWeight = 80F;
            this.valueColumn.HeaderText = "Value";
            this.valueColumn.Name = "Value";
            this.valueColumn.ReadOnly = true;
            // 
            // exportButton
            // 
            this.exportButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.exportButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.exportButton.Location = new System.Drawing.Point(3, 3);
            this.exportButton.Name = "exportButton";
            this.exportButton.Size = new System.Drawing.Size(75, 23);
            this.exportButton.TabIndex = 3;
            this.exportButton.Text = "Export";
            this.exportButton.UseVisualStyleBackColor = true;
            this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.Location = new System.Drawing.Point(84, 3);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.filterLabel,
            this.filterTextBox,
            this.languageLabel,
            this.textOnlyMenuItem,
            this.duplicateEntriesMenuItem,
            this.languageComboBox});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(1029, 25);
            this.toolStrip.TabIndex = 5;
            this.toolStrip.Text = "toolStrip";
            // 
            // filterLabel
            // 
            this.filterLabel.Name = "filterLabel";
            this.filterLabel.Size = new System.Drawing.Size(41, 22);
            this.filterLabel.Text = "Filter:";
            // 
            // filterTextBox
            // 
            this.filterTextBox.Name = "filterTextBox";
            this.filterTextBox.Size = new System.Drawing.Size(100, 25);
            this.filterTextBox.TextChanged += new System.EventHandler(this.filterTextBox_TextChanged);
            // 
            // languageLabel
            // 
            this.languageLabel.Name = "languageLabel";
            this.languageLabel.Size = new System.Drawing.Size(67, 22);
            this.languageLabel.Text = "Language:";
            // 
            // textOnlyMenuItem
            // 
            this.textOnlyMenuItem.CheckOnClick = true;
            this.textOnlyMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.textOnlyMenuItem.Name = "textOnlyMenuItem";
            this.textOnlyMenuItem.Size = new System.Drawing.Size(50, 25);
            this.textOnlyMenuItem.Text = "Text only";
            this.textOnlyMenuItem.ToolTipText = "Export mode";
            this.textOnlyMenuItem.Click += new System.EventHandler(this.textOnlyMenuItem_Click);
            // 
            // duplicateEntriesMenuItem
            // 
            this.duplicateEntriesMenuItem.Checked = true;
            this.duplicateEntriesMenuItem.CheckOnClick = true;
            this.duplicateEntriesMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.duplicateEntriesMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.duplicateEntriesMenuItem.Name = "duplicateEntriesMenuItem";
            this.duplicateEntriesMenuItem.Size = new System.Drawing.Size(72, 25);
            this.duplicateEntriesMenuItem.Text = "Duplicate entries";
            this.duplicateEntriesMenuItem.ToolTipText = "Export mode";
            this.duplicateEntriesMenuItem.Click += new System.EventHandler(this.duplicateEntriesMenuItem_Click);
            // 
            // languageComboBox
            // 
            this.languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.languageComboBox.Name = "languageComboBox";
            this.languageComboBox.Size = new System.Drawing.Size(200, 25);
            this.languageComboBox.SelectedIndexChanged += new System.EventHandler(this.languageComboBox_SelectedIndexChanged);
            // 
            // browseButton
            // 
            this.browseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.browseButton.Location = new System.Drawing.Point(436, 3);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(30, 23);
            this.browseButton.TabIndex = 6;
            this.browseButton.Text = "...";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // filePathTextBox
            // 
            this.filePathTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.filePathTextBox.Location = new System.Drawing.Point(6, 3);
            this.filePathTextBox.Name = "filePathTextBox";
            this.filePathTextBox.ReadOnlyBackColor = System.Drawing.Color.WhiteSmoke;
            this.filePathTextBox.Size = new System.Drawing.Size(424, 20);
            this.filePathTextBox.TabIndex = 7;
            // 
            // excludeDriveValuesCheckBox
            // 
            this.excludeDriveValuesCheckBox.AutoSize = true;
            this.excludeDriveValuesCheckBox.Location = new System.Drawing.Point(6, 7);
            this.excludeDriveValuesCheckBox.Name = "excludeDriveValuesCheckBox";
            this.excludeDriveValuesCheckBox.Size = new System.Drawing.Size(160, 17);
            this.excludeDriveValuesCheckBox.TabIndex = 8;
            this.excludeDriveValuesCheckBox.Text = "Exclude drive related values";
            this.excludeDriveValuesCheckBox.UseVisualStyleBackColor = true;
            this.excludeDriveValuesCheckBox.CheckedChanged += new System.EventHandler(this.excludeDriveValuesCheckBox_CheckedChanged);
            // 
            // excludeNumericValuesCheckBox
            // 
            this.excludeNumericValuesCheckBox.AutoSize = true;
            this.excludeNumericValuesCheckBox.Location = new System.Drawing.Point(168, 7);
            this.excludeNumericValuesCheckBox.Name = "excludeNumericValuesCheckBox";
            this.excludeNumericValuesCheckBox.Size = new System.Drawing.Size(206, 17);
            this.excludeNumericValuesCheckBox.TabIndex = 9;
            this.excludeNumericValuesCheckBox.Text = "Exclude numeric values";
            this.excludeNumericValuesCheckBox.UseVisualStyleBackColor = true;
            this.excludeNumericValuesCheckBox.CheckedChanged += new System.EventHandler(this.excludeNumericValuesCheckBox_CheckedChanged);
            // 
            // readOnlyColumn
            // 
            this.readOnlyColumn.DataPropertyName = "ReadOnly";
            this.readOnlyColumn.FillWeight = 60F;
            this.readOnlyColumn.HeaderText = "Read only";
            this.readOnlyColumn.Name = "ReadOnly";
            this.readOnlyColumn.ReadOnly = true;
            this.readOnlyColumn.Width = 75;
            // 
            // translationsBindingSource
            // 
            this.translationsBindingSource.AllowNew = false;
            this.translationsBindingSource.DataSource = typeof(ExportConfigpkgTranslationsList);
            this.translationsBindingSource.Sort = "GlobalTranslationId";
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.buttonPanel);
            this.bottomPanel.Controls.Add(this.browseButton);
            this.bottomPanel.Controls.Add(this.filePathTextBox);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 387);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(1029, 35);
            this.bottomPanel.TabIndex = 10;
            // 
            // buttonPanel
            // 
            this.buttonPanel.Controls.Add(this.exportButton);
            this.buttonPanel.Controls.Add(this.cancelButton);
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonPanel.Location = new System.Drawing.Point(862, 0);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(167, 35);
            this.buttonPanel.TabIndex = 0;
            // 
            // filterPanel
            // 
            this.filterPanel.Controls.Add(this.excludeDriveValuesCheckBox);
            this.filterPanel.Controls.Add(this.excludeNumericValuesCheckBox);
            this.filterPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.filterPanel.Location = new System.Drawing.Point(0, 25);
            this.filterPanel.Name = "filterPanel";
            this.filterPanel.Size = new System.Drawing.Size(1029, 32);
            this.filterPanel.TabIndex = 11;
            // 
            // ExportConfigpkgTranslationsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1029, 422);
            this.Controls.Add(this.gridPanel);
            this.Controls.Add(this.filterPanel);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.bottomPanel);
            this.MinimizeBox = false;
            this.Name = "ExportConfigpkgTranslationsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Export translations";
            this.Load += new System.EventHandler(this.ExportConfigpkgTranslationsForm_Load);
            this.Shown += new System.EventHandler(this.ExportConfigpkgTranslationsForm_Shown);
            this.gridPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.translationsGrid)).EndInit();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.translationsBindingSource)).EndInit();
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            this.buttonPanel.ResumeLayout(false);
            this.filterPanel.ResumeLayout(false);
            this.filterPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Treats two grid items as equal when their GlobalTranslationId values are equal, ignoring
        /// language; RefreshItems uses it to skip language-1 entries already present.
        /// </summary>
        protected class TranslationComparerLanguageEnumEquality : IEqualityComparer<ExportConfigpkgTranslationsGridItem>
        {
            public bool Equals(ExportConfigpkgTranslationsGridItem x, ExportConfigpkgTranslationsGridItem y)
            {
                // The hash code uses the same id, so Equals and GetHashCode stay consistent.
                return x.GlobalTranslationId == y.GlobalTranslationId;
            }

            public int GetHashCode(ExportConfigpkgTranslationsGridItem obj)
            {
                return obj.GlobalTranslationId.GetHashCode();
            }
        }
    }
}
