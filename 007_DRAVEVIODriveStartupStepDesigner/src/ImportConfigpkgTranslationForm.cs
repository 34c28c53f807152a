/*
 * Lets the user pick a configpkg file, lists its imported translation rows in a grid, and writes
 * the rows marked for import into the configuration of the wizard step or component each row
 * belongs to, in the language chosen in the toolbar. Loading a file runs the importer, links each
 * row to a step or component from the flattened navigation tree by matching identifiers, fills in
 * timestamps of existing translations for the chosen language, then rebuilds the filtered view.
 * m_originalCollection holds every loaded row and m_viewItems the subset bound to the grid; both
 * lists share the same row objects. Changing the language, marking rows or showing the form again
 * reruns parts of this chain.
 */
namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using DRAVEVIO.DriveStartup.Forms;
    using DRAVEVIO.DriveStartup.Services.Api;
    using DRAVEVIO.DriveStartup.WizardEngine;
    using DRAVEVIO.DriveStartup.WizardEngine.Api;
    using DRAVEVIO.DriveStartup.WizardEngine.Steps;
    using DRAVEVIO.StepDesigner.Core.Api;
    using DRAVEVIO.DriveStartup.Utils.Exports;
    using DRAVEVIO.WizardEngine.Api.ProjectManagement;
    using DRAVEVIO.DriveStartup.Controls.Api.Common;
    using global::Core.Lib.Extensions;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
    using DRAVEVIO.DriveStartup.Controls;
    using DataGridViewRow = System.Windows.Forms.DataGridViewRow;

    public partial class ImportConfigpkgTranslationForm : ScalableForm, IComponentTextInitialization
    {
        #region Fields
        private readonly IConfigpkgLanguageService configpkgLanguageService;
        private readonly IConfigpkgTranslationsImporter configpkgTranslationsImporter;

        private readonly IResxToWordExporter resxToWordExporter;

        private readonly IUIService uiService;
        private readonly INavigationService navigationService;
        private readonly IWizardComponentConfiguratorProvider configuratorProvider;
        private readonly IConfigpkgTranslationService configpkgTranslationService;
        private readonly IProjectManagementService projectMgmtServ;

        /// <summary>
        /// Set only by the language combo box handler and not read by the code shown here.
        /// </summary>
        private ConfigpkgLanguageEnum selectedLanguageEnum;
        /// <summary>
        /// Language identifier passed to every translation lookup and write. It starts as
        /// Tokens.TOKEN_SD_VALUE, which UpdateOkButtonState treats as "no language chosen".
        /// </summary>
        private string selectedLanguageId;

        /// <summary>
        /// Flat list of every step reachable from the navigation root steps, rebuilt by
        /// LoadAllSteps and used to link rows to steps.
        /// </summary>
        private List<IWizardStep> allSteps;

        /// <summary>
        /// Rows currently bound to the grid: all rows, only marked rows, or none, depending on the
        /// toolbar filter. OK reads this list, not the full collection.
        /// </summary>
        protected List<ImportConfigpkgTranslationsGridItem> m_viewItems;
        /// <summary>
        /// Every row from the last loaded file, or null until a file is loaded. Marking and linking
        /// work on this list.
        /// </summary>
        protected List<ImportConfigpkgTranslationsGridItem> m_originalCollection;

        #endregion

        #region Constructors


        public ImportConfigpkgTranslationForm(IUIService uiService, IResxToWordExporter resxToWordExporter, IConfigpkgLanguageService configpkgLanguageService, IConfigpkgTranslationsImporter configpkgTranslationsImporter, INavigationService navigationService, IWizardComponentConfiguratorProvider configuratorProvider, IConfigpkgTranslationService configpkgTranslationService, IProjectManagementService projectManagementService)
        {

            this.resxToWordExporter = resxToWordExporter;
            this.uiService = uiService;
            this.configpkgLanguageService = configpkgLanguageService;
            this.configpkgTranslationsImporter = configpkgTranslationsImporter;
            this.navigationService = navigationService;
            this.configuratorProvider = configuratorProvider;
            this.selectedLanguageId = Tokens.TOKEN_SD_VALUE;
            this.configpkgTranslationService = configpkgTranslationService;
            this.projectMgmtServ = projectManagementService;
            this.allSteps = new List<IWizardStep>();
            // InitializeComponent must run first so the controls exist. LoadLanguages selects
            // index 0, which sets selectedLanguageId through the handler; UpdateTimeStamps returns
            // early there because no file is loaded yet.
            InitializeComponent();
            InitializeComponentText();
            this.LoadLanguages();
            this.SetupGridAppearance();
            this.LoadAllSteps();
            this.VisibleChanged += new EventHandler(this.ImportConfigpkgTranslationForm_VisibleChanged);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Replaces each row's TimeStamp with the timestamp of the matching translation already
        /// stored in the linked step or component for the selected language. When no such
        /// translation exists, the row keeps its current TimeStamp, which is the imported value on
        /// first load.
        /// </summary>
        private void UpdateTimeStamps()
        {
            if (string.IsNullOrWhiteSpace(this.selectedLanguageId))
            {
                return;
            }

            if (this.m_originalCollection == null)
            {
                return;
            }

            foreach (ImportConfigpkgTranslationsGridItem item in this.m_originalCollection)
            {
                if (item == null)
                {
                    continue;
                }

                // A row with a Step but no Component is step-level; a row with a Component is
                // looked up on the component. Rows with neither stay untouched.
                if (item.Step != null && item.Component == null)
                {
                    // The step is passed where an IWizardComponent is expected, so step
                    // translations are looked up through the step's own Config.
                    DateTime? stepTimestamp = this.GetTimeStamp(item.Step, item.TranslationID, this.selectedLanguageId);
                    if (stepTimestamp != null)
                    {
                        item.TimeStamp = stepTimestamp.Value;
                    }
                }
                else if (item.Component != null)
                {
                    DateTime? componentTimestamp = this.GetTimeStamp(item.Component, item.TranslationID, this.selectedLanguageId);
                    if (componentTimestamp != null)
                    {
                        item.TimeStamp = componentTimestamp.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when there is no component, no Config, or no stored translation with this
        /// id and language, so callers can tell "nothing stored" apart from a real timestamp.
        /// </summary>
        private DateTime? GetTimeStamp(IWizardComponent component, string translationId, string language)
        {
            if (component == null || component.Config == null)
            {
                return null;
            }

            DRAVEVIO.WizardEngine.Api.ITranslationEntry translation = component.Config.GetComponentTranslation(component, translationId, language);
            if (translation == null)
            {
                return null;
            }

            return translation.TranslationTimestamp;
        }

        /// <summary>
        /// Links rows to steps and components by identifier. For each step, rows whose StepID
        /// equals step.Identyfier and whose ComponentID is blank become step-level rows. Rows with
        /// a ComponentID get both Step and the component from step.ConfigurableComponents whose
        /// Identyfier matches. Rows that match no step, or no configurable component of their step,
        /// keep whatever Step and Component they already had. If two steps share an identifier, the
        /// later one in allSteps wins.
        /// </summary>
        private void AssignStepsAndComponents()
        {
            if (this.m_originalCollection == null)
            {
                return;
            }

            foreach (IWizardStep step in this.allSteps)
            {
                List<ImportConfigpkgTranslationsGridItem> stepTranslations = this.m_originalCollection.Where(i => i.StepID == step.Identyfier && string.IsNullOrWhiteSpace(i.ComponentID)).ToList();

                if (stepTranslations.Count > 0)
                {
                    foreach (ImportConfigpkgTranslationsGridItem translation in stepTranslations)
                    {
                        translation.Step = step;
                        // Clears any component left from an earlier link so the row is treated as
                        // step-level by UpdateTimeStamps and btOk_Click.
                        translation.Component = null;
                    }
                }

                List<ImportConfigpkgTranslationsGridItem> componentTranslations = this.m_originalCollection.Where(i => i.StepID == step.Identyfier && !string.IsNullOrWhiteSpace(i.ComponentID)).ToList();

                if (componentTranslations.Count > 0)
                {
                    foreach (IWizardComponent component in step.ConfigurableComponents)
                    {
                        foreach (ImportConfigpkgTranslationsGridItem translation in componentTranslations.Where(i => i.ComponentID == component.Identyfier))
                        {
                            translation.Step = step;
                            translation.Component = component;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the designer's fixed English texts with translated ones. Note that the same
        /// token is used for the OK button and the Import column header.
        /// </summary>
        public void InitializeComponentText()
        {
            this.btOk.Text = Translator.Translate(Tokens.TOKEN_SDE_IMPORT);
            this.btCancel.Text = Translator.Translate(Tokens.TOKEN_SD_CANCEL);
            this.path_lb.Text = Translator.Translate(Tokens.TOKEN_SD_CONFIGPKGFILE);
            this.browse_bt.ToolTipText = Translator.Translate(Tokens.TOKEN_SDE_TOOLTIP_BROWSE);
            this.LanguageLabel.Text = Translator.Translate(Tokens.TOKEN_SDE_SELECTED_LANGUAGE);
            this.Text = Translator.Translate(Tokens.TOKEN_SDE_EXPORT_TITLE);
            this.ModifiedColumn.HeaderText = Translator.Translate(Tokens.TIMESTAMP_HEADER_TEXT);
            this.ImportColumn.HeaderText = Translator.Translate(Tokens.TOKEN_SDE_IMPORT);
            this.Step_IDColumn.HeaderText = Translator.Translate(Tokens.TOKEN_SD_COMPONENTNAME);
            this.Param_NameColumn.HeaderText = Translator.Translate(Tokens.PARAMETER_NAME_HEADER_TEXT);
            this.Value_Column.HeaderText = Translator.Translate(Tokens.VALUE_HEADER_TEXT);
            this.TranslationIDColumn.HeaderText = Translator.Translate(Tokens.TOKEN_SDE_TRANSLATIONID);
            this.LanguageIDColumn.HeaderText = Translator.Translate(Tokens.TRANSLATION_LANGUAGE_ID);
            this.showAll_rb.Text = Translator.Translate(Tokens.TOKEN_SDE_SHOW_ALL);
            this.showMarked_rb.Text = Translator.Translate(Tokens.TOKEN_SDE_SHOW_MARKED);
            this.showAll_rb.ToolTipText = Translator.Translate(Tokens.TOKEN_SDE_TOOLTIP_SHOW_ALL);
            this.showMarked_rb.ToolTipText = Translator.Translate(Tokens.TOKEN_SDE_TOOLTIP_SHOW_MARKED);
            this.SelectionMark_btn.Text = Translator.Translate(Tokens.TOKEN_SDE_MARK_ALL);
            this.SelectionUnmark_btn.Text = Translator.Translate(Tokens.TOKEN_SDE_UNMARK_ALL);
            this.SelectionMark_btn.ToolTipText = Translator.Translate(Tokens.TOKEN_SDE_TOOLTIP_MARK_ALL);
            this.SelectionUnmark_btn.ToolTipText = Translator.Translate(Tokens.TOKEN_SDE_TOOLTIP_UNMARK_ALL);
        }

        /// <summary>
        /// Closes with DialogResult.No rather than Cancel, so callers checking for Cancel will not
        /// see it. Nothing is written to any configuration.
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.No;
            this.Close();
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            // Items are taken from the current view, and only rows marked for import are passed
            // on. Rows that are unlinked, null or IsEmpty add nothing.
            bool anyAdded = false;
            foreach (ImportConfigpkgTranslationsGridItem item in this.m_viewItems)
            {
                if (item == null || !item.Import)
                {
                    continue;
                }

                if (item.Step != null && item.Component == null)
                {
                    anyAdded |= this.AddTranslation(item.Step, item);
                }
                else if (item.Component != null)
                {
                    anyAdded |= this.AddTranslation(item.Component, item);
                }
            }

            // The project is marked dirty even when no translation was added.
            this.projectMgmtServ.MarkProjectDirty();

            // When every marked row was skipped or refused, the user is told there was nothing to
            // import, but the dialog still closes with OK.
            if (!anyAdded)
            {
                this.uiService.ShowMessage(Translator.Translate(Tokens.TOKEN_SDE_NOTHING_TO_IMPORT));
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Adds single translation to config or step base on whether current item is step or component related.
        /// Returns whether operation succeeded.
        /// </summary>
        /// <param name="component"></param>
        /// <param name="item"></param>
        private bool AddTranslation(IWizardComponent component, ImportConfigpkgTranslationsGridItem item)
        {

            // Rows with IsEmpty set, or targets without a Config, are refused without touching the
            // configuration.
            if (component == null || item == null || item.IsEmpty || component.Config == null)
            {
                return false;
            }
            else
            {
                // Adds the translation or updates it if it already exists for this id and
                // language. Its result is what the method returns.
                bool addTranslationResult = component.Config.AddOrUpdateTranslation(component, item.Value, item.TranslationID, this.selectedLanguageId, true);

                if (component.Config != null && component.Config.ConfigpkgTranslations != null)
                {
                    // After each single write, the component's whole ConfigpkgTranslations
                    // collection is handed to the translation service, so with many marked rows
                    // the same collection is passed many times.
                    this.configpkgTranslationService.AddTranslations(component.Config.ConfigpkgTranslations);
                }

                return addTranslationResult;
            }
        }

        /// <summary>
        /// OK is enabled only when the view has rows, a file path is shown, languages exist, steps
        /// exist, and a real language is selected. For example, with a file loaded but the "Marked"
        /// filter on and no rows marked, the view is empty and OK stays disabled.
        /// </summary>
        private void UpdateOkButtonState()
        {
            this.btOk.Enabled = (this.m_viewItems != null
                && this.m_viewItems.Count > 0
                && !string.IsNullOrWhiteSpace(this.path_tb.Text)
                && this.languageComboBox.Items.Count > 0
                && this.allSteps != null
                && this.allSteps.Count > 0
                && !string.IsNullOrWhiteSpace(this.selectedLanguageId)
                && !string.Equals(this.selectedLanguageId, Tokens.TOKEN_SD_VALUE));
        }

        /// <summary>
        /// Rebuilds allSteps from the navigation root steps, expanded through their SubSteps with
        /// the Descendants extension. It is called again each time the form becomes visible so
        /// linking follows the current step tree.
        /// </summary>
        private void LoadAllSteps()
        {
            IEnumerable<IWizardStep> rootSteps = this.navigationService.RootSteps;

            if (!rootSteps.Any())
            {
                this.allSteps = new List<IWizardStep>();
            }
            else
            {
                this.allSteps = rootSteps.Descendants(s => s.SubSteps).ToList();
            }
        }

        private void SetupGridAppearance()
        {
            this.dataGridView.AlternatingRowsDefaultCellStyle.BackColor = Color.Beige;
            this.dataGridView.BorderStyle = BorderStyle.None;
            this.dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        }

        /// <summary>
        /// Fills the language combo box from the language service and selects the first entry.
        /// </summary>
        private void LoadLanguages()
        {
            this.languageComboBox.SelectedIndexChanged -= new EventHandler(this.languageComboBox_SelectedIndexChanged);
            this.languageComboBox.Items.Clear();

            foreach (IConfigpkgLanguageSourceItem item in this.configpkgLanguageService.ListAllPossibleConfigpkgLanguages())
            {
                if (item.ConfigpkgLanguageEnum == ConfigpkgLanguageEnum.NotSelected)
                {
                    continue;
                }

                // Language selection is this method's precondition. The handler is detached while
                // the list is cleared and refilled so that clearing does not fire it against an
                // empty list. NotSelected and English are never offered as targets.
                if (item.ConfigpkgLanguageEnum == ConfigpkgLanguageEnum.English)
                {
                    continue;
                }

                ConfigpkgLanguageComboBoxItem cbItem = new ConfigpkgLanguageComboBoxItem(item);
                this.languageComboBox.Items.Add(cbItem);
            }

            this.languageComboBox.SelectedIndexChanged += new EventHandler(this.languageComboBox_SelectedIndexChanged);
            // Setting the index after the handler is reattached makes the handler run once, so
            // selectedLanguageId holds the first offered language instead of its initial token.
            this.languageComboBox.SelectedIndex = 0;

        }

        /// <summary>
        /// Ignores selections that are not language items. Otherwise it stores the new language and
        /// refreshes row timestamps for it. The view is not rebuilt here, so OK-button state is
        /// updated only on the next RefreshView.
        /// </summary>
        private void languageComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ConfigpkgLanguageComboBoxItem cbItem = this.languageComboBox.SelectedItem as ConfigpkgLanguageComboBoxItem;
            if (cbItem == null)
            {
                return;
            }

            this.selectedLanguageEnum = cbItem.ConfigpkgLanguageEnum;
            this.selectedLanguageId = cbItem.LanguageId;

            this.UpdateTimeStamps();
        }

        /// <summary>
        /// Replaces all rows with the importer's result for the file, then links, stamps and shows
        /// them in that order. Linking must come before stamping because timestamps are read from
        /// the linked step or component.
        /// </summary>
        private void LoadFile(string filepath)
        {
            this.m_originalCollection = new List<ImportConfigpkgTranslationsGridItem>(this.configpkgTranslationsImporter.Import(filepath));
            // path_tb is read-only, so this is the only place its text is set, and a non-empty
            // path is one of the conditions for enabling OK.
            this.path_tb.Text = filepath;
            this.AssignStepsAndComponents();
            this.UpdateTimeStamps();
            this.RefreshView();
        }

        private void browse_bt_Click(object sender, EventArgs e)
        {
            // The dialog is disposed after use; cancelling it leaves the current rows and path
            // unchanged.
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.DefaultExt = Tokens.TOKEN_SD_XML;
                dlg.Filter = Translator.Translate(Tokens.TOKEN_SD_FILE_FILTER);
                dlg.CheckFileExists = true;

                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                this.LoadFile(dlg.FileName);
            }
        }

        /// <summary>
        /// The two toolbar items act as a radio pair: clicking one unchecks the other before the
        /// view is rebuilt.
        /// </summary>
        private void showAll_rb_Click(object sender, EventArgs e)
        {
            this.showMarked_rb.Checked = false;

            this.RefreshView();
        }

        private void showMarked_rb_Click(object sender, EventArgs e)
        {
            this.showAll_rb.Checked = false;

            this.RefreshView();
        }

        /// <summary>
        /// Rebuilds m_viewItems from m_originalCollection according to the filter. With "All"
        /// checked every row is added; with "Marked" checked only rows with Import set; with
        /// neither checked the view ends empty. When no file is loaded, the list keeps its earlier
        /// contents.
        /// </summary>
        private void RefreshView()
        {
            this.dataGridView.SuspendLayout();

            if (this.m_viewItems == null)
            {
                this.m_viewItems = new List<ImportConfigpkgTranslationsGridItem>();
            }

            if (this.m_originalCollection != null)
            {
                // The same list object is cleared and refilled rather than replaced, so it stays
                // the one OK iterates.
                this.m_viewItems.Clear();

                foreach (ImportConfigpkgTranslationsGridItem item in this.m_originalCollection)
                {
                    if (this.showAll_rb.Checked)
                    {
                        this.m_viewItems.Add(item);
                        continue;
                    }

                    if (!this.showMarked_rb.Checked)
                    {
                        continue;
                    }

                    if (!item.Import)
                    {
                        continue;
                    }

                    this.m_viewItems.Add(item);
                }
            }

            // A new ImportConfigpkgTranslationsList is bound on each refresh; ResetBindings(false)
            // tells the grid the values changed but not the list's schema.
            this.bindingSource.DataSource = new ImportConfigpkgTranslationsList(this.m_viewItems, this.navigationService.RootSteps);
            this.bindingSource.ResetBindings(false);

            this.dataGridView.ResumeLayout();

            // Called last so the enabled state reflects the rebuilt view.
            this.UpdateOkButtonState();
        }

        private void SelectionMark_btn_Click(object sender, EventArgs e)
        {
            if (this.m_originalCollection != null)
            {
                // Marks every loaded row, including rows hidden by the current filter.
                this.m_originalCollection.ForEach(item => item.Import = true);
            }

            this.RefreshView();
        }

        private void SelectionUnmark_btn_Click(object sender, EventArgs e)
        {
            if (this.m_originalCollection != null)
            {
                this.m_originalCollection.ForEach(item => item.Import = false);
            }

            this.RefreshView();
        }

        /// <summary>
        /// Reacts only to edits of the Import check box. A bool value triggers a rebuild so the
        /// "Marked" filter drops rows that were just unticked and OK state follows the view.
        /// </summary>
        private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e == null || e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }

            if (this.dataGridView == null || this.dataGridView.Rows == null)
            {
                return;
            }

            DataGridViewRow row = this.dataGridView.Rows[e.RowIndex];

            if (row == null)
            {
                return;
            }

            DataGridViewCell cell = row.Cells[e.ColumnIndex];

            if (cell == null)
            {
                return;
            }

            // Looked up by the column's Name, which is "ImportColumn"; some other columns have
            // Names that differ from their field names.
            DataGridViewCell importCell = row.Cells["ImportColumn"];

            if (cell != importCell)
            {
                return;
            }

            if (cell.Value is bool)
            {
                this.RefreshView();
            }
        }

        /// <summary>
        /// Each time the form is shown, steps are reloaded and rows relinked, restamped and
        /// redisplayed, so rows loaded earlier follow any change in the step tree. Hiding the form
        /// does nothing.
        /// </summary>
        private void ImportConfigpkgTranslationForm_VisibleChanged(object sender, EventArgs e)
        {
            if (!this.Visible)
            {
                return;
            }

            this.LoadAllSteps();
            this.AssignStepsAndComponents();
            this.UpdateTimeStamps();
            this.RefreshView();
        }

        #endregion
    }
}
