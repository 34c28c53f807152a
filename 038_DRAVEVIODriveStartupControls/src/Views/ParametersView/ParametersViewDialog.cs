/*
 * Shows the data source's parameters in a read-only grid, filtered by address text and optionally
 * limited to the current wizard step. Step changes, data-source changes, becoming visible, a radio
 * switch and Return in the filter box all call RebindDataSource. RebindDataSource either empties
 * the grid when no live step exists or starts the background worker from the UI thread. The worker
 * reads the filter and radio state through Invoke and stores the filtered, sorted rows in
 * showedItems, and the completion handler binds that list to the grid. Language changes
 * retranslate this form and any nested controls that support it.
 */
namespace DRAVEVIO.DriveStartup.Controls.Views.ParametersView
{
    using DRAVEVIO.DriveStartup.Controls.Api.Common;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
    using DRAVEVIO.DriveStartup.Services.Api;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
    using DRAVEVIO.DriveStartup.WizardEngine;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Acts as its own wizard view: the Control property returns the form itself, so the wizard
    /// hosts this dialog directly.
    /// </summary>
    public class ParametersViewDialog : Forms.ScalableForm, IWizardView, IComponentTextInitialization
    {
        private readonly ApplicationLanguageChangedEvent eventApplicationLanguageChanged;
        private readonly IDSLoggerManager loggerManager;
        private readonly INavigationService navigationService;
        private readonly IParametersViewDialogDataSource parametersViewDialogDataSource;
        /// <summary>
        /// Result of the last load, written on the worker thread and read by the completion handler
        /// on the UI thread; null means there is nothing to bind.
        /// </summary>
        private List<ParametersViewGridItem> showedItems;
        private bool showAllParameters;
        private System.ComponentModel.IContainer components;
        private ToolStripLabel filterToolStripLabel;
        private ToolStripTextBox filterToolStripTextBox;
        private ToolStrip toolStrip;
        private DRAVEVIO.DriveStartup.Forms.DataGridView dataGridView;
        private DRAVEVIO.DriveStartup.Forms.ToolStripRadioButtonMenuItem showCurrentStepParametersToolStripMenuItem;
        private DRAVEVIO.DriveStartup.Forms.ToolStripRadioButtonMenuItem showAllParametersToolStripMenuItem;
        private BindingSource bindingSource;
        private DataGridViewTextBoxColumn groupColumn;
        private DataGridViewTextBoxColumn addressColumn;
        private DataGridViewTextBoxColumn nameColumn;
        private DataGridViewImageColumn iconColumn;
        private DataGridViewTextBoxColumn valueColumn;
        private DataGridViewTextBoxColumn unitColumn;
        private DataGridViewTextBoxColumn stepColumn;
        private DataGridViewTextBoxColumn descriptionColumn;
        /// <summary>
        /// A single worker serves every reload, and RebindDataSource skips starting it while it is
        /// busy, so at most one load runs at a time.
        /// </summary>
        private System.ComponentModel.BackgroundWorker backgroundWorker;

        /// <summary>
        /// The data source and navigation service fields are assigned before their events are
        /// subscribed, so StepChanged and DataChanged handlers never run while either field is
        /// still null.
        /// </summary>
        public ParametersViewDialog(IParametersViewDialogDataSource parametersViewDialogDataSource, INavigationService navigationService, ApplicationLanguageChangedEvent applicationLanguageChangedEvent, IDSLoggerManager loggerManager)
        {
            this.loggerManager = loggerManager;
            this.eventApplicationLanguageChanged = applicationLanguageChangedEvent;
            this.InitializeComponent();
            this.InitializeGrid();
            this.InitializeEvents();
            this.InitializeComponentText();
            // This only sets the stored flag; which radio item starts checked comes from
            // InitializeComponent, where "All" is checked.
            this.ShowAllParameters = false;
            this.parametersViewDialogDataSource = parametersViewDialogDataSource;
            this.navigationService = navigationService;
            this.navigationService.StepChanged += this.HandleAppNavigationEvent;
            this.parametersViewDialogDataSource.DataChanged += this.ParametersViewDataSource_DataChanged;
            this.VisibleChanged += this.VisibleChangedAction;
            // The last argument asks Prism to keep a strong reference to the handler, so the
            // Unsubscribe in Dispose is what releases this form from the event.
            this.eventApplicationLanguageChanged.Subscribe(this.ApplicationLanguageChangedAction, Microsoft.Practices.Prism.PubSubEvents.ThreadOption.UIThread, true);
            this.backgroundWorker.DoWork += this.backgroundWorker_DoWork;
            this.backgroundWorker.RunWorkerCompleted += this.backgroundWorker_RunWorkerCompleted;
        }

        public virtual System.Windows.Forms.Control Control
        {
            get
            {
                return this;
            }
        }

        public virtual bool ShowAllParameters
        {
            get
            {
                return this.showAllParameters;
            }

            set
            {
                this.showAllParameters = value;
            }
        }

        public virtual void InitializeComponentText()
        {
            // Retranslation is skipped once the form is disposed, because its controls can no
            // longer be updated then.
            if (this.IsDisposed)
            {
                return;
            }

            // The designer's English texts are only defaults; every language change runs this
            // again and replaces them with the translated strings.
            this.Text = Translator.Translate("165");
            this.filterToolStripLabel.Text = Translator.Translate("tsFilter");
            this.showAllParametersToolStripMenuItem.Text = Translator.Translate("tsAll");
            this.showCurrentStepParametersToolStripMenuItem.Text = Translator.Translate("tsCurrentStep");
            this.showAllParametersToolStripMenuItem.ToolTipText = Translator.Translate("tidBtnShowAllParameters");
            this.showCurrentStepParametersToolStripMenuItem.ToolTipText = Translator.Translate("tidBtnShowCurrentStepParameters");
        }

        /// <summary>
        /// Applied after InitializeComponent, so these settings override the designer's grid
        /// settings; Fill mode spreads the form width across all eight columns.
        /// </summary>
        public virtual void InitializeGrid()
        {
            this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.Beige;
            this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
        }

        /// <summary>
        /// Checking "All" raises CheckedChanged only if it was not already checked, and that
        /// triggers a rebind. Clearing the filter text alone does not reload, because the filter is
        /// applied only on Return.
        /// </summary>
        public virtual void Reset()
        {
            this.filterToolStripTextBox.Text = string.Empty;
            this.showAllParametersToolStripMenuItem.Checked = true;
        }

        /// <summary>
        /// Detaches the handlers attached in the constructor and InitializeEvents, so the
        /// navigation service, data source and language event no longer call into this form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.navigationService != null)
                {
                    this.navigationService.StepChanged -= this.HandleAppNavigationEvent;
                }

                if (this.parametersViewDialogDataSource != null)
                {
                    this.parametersViewDialogDataSource.DataChanged -= this.ParametersViewDataSource_DataChanged;
                }

                this.VisibleChanged -= this.VisibleChangedAction;

                if (this.eventApplicationLanguageChanged != null)
                {
                    this.eventApplicationLanguageChanged.Unsubscribe(this.ApplicationLanguageChangedAction);
                }

                if (this.backgroundWorker != null)
                {
                    this.backgroundWorker.DoWork -= this.backgroundWorker_DoWork;
                    this.backgroundWorker.RunWorkerCompleted -= this.backgroundWorker_RunWorkerCompleted;
                }

                if (this.showCurrentStepParametersToolStripMenuItem != null)
                {
                    this.showCurrentStepParametersToolStripMenuItem.CheckedChanged -= this.ShowAllParametersToolStripButtonCheckedChanged;
                }

                if (this.showAllParametersToolStripMenuItem != null)
                {
                    this.showAllParametersToolStripMenuItem.CheckedChanged -= this.ShowAllParametersToolStripButtonCheckedChanged;
                }

                if (this.components != null)
                {
                    this.components.Dispose();
                    this.components = null;
                }
            }

            // Without a window handle BeginInvoke cannot be used, so base disposal runs
            // immediately. Otherwise it is queued on the UI message loop and runs after the
            // messages already waiting there.
            if (!this.IsHandleCreated)
            {
                base.Dispose(disposing);
                return;
            }

            this.BeginInvoke(new Action(() => base.Dispose(disposing)));
        }

        /// <summary>
        /// Only becoming visible triggers a reload; hiding the form leaves the current rows bound.
        /// </summary>
        protected virtual void VisibleChangedAction(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                this.RebindDataSource();
            }
        }

        /// <summary>
        /// Fills showedItems only while the form is visible. RunWorkerCompleted then runs on the UI
        /// thread, because RunWorkerAsync is always called from inside BeginInvokeOnGui.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // This runs on a worker thread. Visible, the filter text and the radio state are read
            // on the UI thread through Invoke.
            if ((bool)this.Invoke(new Func<bool>(() => this.Visible)))
            {
                this.LoadDataGridValues();
            }
        }

        /// <summary>
        /// Wired to KeyDown, not TextChanged, so typing does not refilter; the filter is applied
        /// only when Return is pressed.
        /// </summary>
        private void filterToolStripTextBox_TextChanged(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                this.RebindDataSource();
            }
        }

        private void InitializeEvents()
        {
            // These direct handlers give an immediate rebind for each CheckedChanged, before the
            // throttled call below.
            this.showCurrentStepParametersToolStripMenuItem.CheckedChanged += this.ShowAllParametersToolStripButtonCheckedChanged;
            this.showAllParametersToolStripMenuItem.CheckedChanged += this.ShowAllParametersToolStripButtonCheckedChanged;

            var showCurrentStepParametersCheckedChanged = Observable.FromEventPattern(h => this.showCurrentStepParametersToolStripMenuItem.CheckedChanged += h, h => this.showCurrentStepParametersToolStripMenuItem.CheckedChanged -= h);
            var showAllParametersCheckedChanged = Observable.FromEventPattern(h => this.showAllParametersToolStripMenuItem.CheckedChanged += h, h => this.showAllParametersToolStripMenuItem.CheckedChanged -= h);
            var visibleChanged = Observable.FromEventPattern(h => this.VisibleChanged += h, h => this.VisibleChanged -= h);
            // These three events also call RebindDataSource directly through handlers wired
            // elsewhere. The throttled stream adds one more call 100 ms after the last of a burst.
            // A radio switch fires CheckedChanged on both items, and that burst collapses into a
            // single extra call. Throttle emits on a timer thread, so this call is marshalled back
            // to the UI thread.
            showCurrentStepParametersCheckedChanged.Merge(showAllParametersCheckedChanged).Merge(visibleChanged).Throttle(TimeSpan.FromMilliseconds(100)).Subscribe(value =>
            {
                this.BeginInvokeOnGui(dialog => this.RebindDataSource());
            });
        }

        /// <summary>
        /// Retranslates this form first, then every nested control that supports text
        /// initialization, so child controls follow the same language.
        /// </summary>
        private void ApplicationLanguageChangedAction(ApplicationLanguageChangedEventArgument value)
        {
            this.InitializeComponentText();

            foreach (IComponentTextInitialization studItem in this.GetAllSubControls<IComponentTextInitialization>())
            {
                studItem.InitializeComponentText();
            }
        }

        /// <summary>
        /// After an error, showedItems still holds whatever the previous load left, so those rows
        /// are bound again and the error is only logged.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                this.loggerManager.LogError(e.Error, "Error in loading data from network");
            }

            // The step is checked again here because it can end while the worker is running.
            // Dropping the rows then keeps a stale load from refilling the grid.
            if (this.navigationService.CurrentStep == null || this.navigationService.CurrentStep.IsDestroyed)
            {
                this.showedItems = null;
            }

            if (this.showedItems != null)
            {
                this.bindingSource.DataSource = new ParametersViewList(this.showedItems);
                this.bindingSource.ResetBindings(false);
                this.dataGridView.RefreshHeaders();
            }
        }

        private void ParametersViewDataSource_DataChanged(object sender, EventArgs e)
        {
            this.RebindDataSource();
        }

        private void HandleAppNavigationEvent(object sender, EventArgs e)
        {
            this.RebindDataSource();
        }

        /// <summary>
        /// This is the single entry point for all reload triggers, and it can be called from any
        /// handler on the UI thread.
        /// </summary>
        private void RebindDataSource()
        {
            // When there is no live step, the grid is emptied at once without touching the worker.
            // The completion handler drops the rows while no step is live, so a load still
            // running cannot repopulate the grid until a later rebind.
            if (this.navigationService.CurrentStep == null || this.navigationService.CurrentStep.IsDestroyed)
            {
                this.showedItems = null;
                // The clear only applies when the bound source is a BindingList of grid items;
                // with any other source it returns and leaves the rows as they are.
                var dataGridValues = this.bindingSource.DataSource as System.ComponentModel.BindingList<ParametersViewGridItem>;

                if (dataGridValues == null)
                {
                    return;
                }

                dataGridValues.Clear();
                return;
            }

            // A hidden form does not load. VisibleChangedAction reloads when the form is shown
            // again.
            if (!this.Visible)
            {
                return;
            }

            // The busy check and the start are queued together on the UI thread. A request that
            // arrives while a load is running is dropped, not queued, and that load's result is
            // what gets shown.
            this.BeginInvokeOnGui(dialog =>
            {
                if (this.backgroundWorker.IsBusy)
                {
                    return;
                }

                this.backgroundWorker.RunWorkerAsync();
            });
        }

        /// <summary>
        /// Runs on the worker thread. The Where and OrderBy calls are deferred, so GetData's
        /// sequence is only enumerated by the ToList at the end, still on this thread.
        /// </summary>
        private void LoadDataGridValues()
        {
            var showedValues = this.parametersViewDialogDataSource.GetData();
            string filterText = null;
            bool currentStepOnly = false;
            // Toolbar controls belong to the UI thread, so their state is copied into locals
            // through a blocking Invoke before filtering.
            this.Invoke(new Action(() =>
            {
                filterText = this.filterToolStripTextBox.Text;
                currentStepOnly = this.showCurrentStepParametersToolStripMenuItem.Checked;
            }));
            // The step is read once, so every item is compared against the same step even if
            // navigation changes during the load.
            var currentStep = this.navigationService.CurrentStep;

            // Matching is a case-sensitive substring test on Address; for example, the filter
            // "1.2" keeps "P1.20" and "1.2" but not "p1.2x" written as "P1.2X".
            if (!string.IsNullOrEmpty(filterText))
            {
                showedValues = showedValues.Where(item => item.Address.Contains(filterText));
            }

            // An item is kept only when its related step matches the current step on both the step
            // identifier and the configuration identifier; items with no related step are always
            // dropped in this mode.
            if (currentStepOnly)
            {
                // this is called only in context of one device
                showedValues = showedValues.Where(item =>
                    (currentStep != null) &&
                    (item.RelatedStepObj != null) &&
                    (item.RelatedStepObj.Identyfier == currentStep.Identyfier) &&
                    item.RelatedStepObj.Configuration.Identyfier == currentStep.Configuration.Identyfier);
            }

            // Rows are ordered by Address with the utility comparer before binding, and the
            // completed list is what the completion handler wraps for the grid.
            this.showedItems = showedValues.OrderBy(rowData => rowData.Address, DRAVEVIO.DriveStartup.Utils.AlphanumericComparer.Default).ToList();
        }

        /// <summary>
        /// Both radio items share this handler, so one switch causes two direct rebinds; the second
        /// one is skipped if the worker is still busy.
        /// </summary>
        private void ShowAllParametersToolStripButtonCheckedChanged(object sender, EventArgs e)
        {
            this.RebindDataSource();
        }

        /// <summary>
        /// Builds the toolbar, grid and binding source. AutoGenerateColumns is off, so the grid
        /// shows only the eight declared columns, bound by DataPropertyName. The binding source's
        /// DataSource is set to the list type so the columns resolve before any data arrives.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParametersViewDialog));
            this.filterToolStripLabel = new ToolStripLabel();
            this.filterToolStripTextBox = new ToolStripTextBox();
            this.toolStrip = new ToolStrip();
            this.showAllParametersToolStripMenuItem = new DRAVEVIO.DriveStartup.Forms.ToolStripRadioButtonMenuItem();
            this.showCurrentStepParametersToolStripMenuItem = new DRAVEVIO.DriveStartup.Forms.ToolStripRadioButtonMenuItem();
            this.dataGridView = new DRAVEVIO.DriveStartup.Forms.DataGridView();
            this.groupColumn = new DataGridViewTextBoxColumn();
            this.addressColumn = new DataGridViewTextBoxColumn();
            this.nameColumn = new DataGridViewTextBoxColumn();
            this.iconColumn = new DataGridViewImageColumn();
            this.valueColumn = new DataGridViewTextBoxColumn();
            this.unitColumn = new DataGridViewTextBoxColumn();
            this.stepColumn = new DataGridViewTextBoxColumn();
            this.descriptionColumn = new DataGridViewTextBoxColumn();
            this.bindingSource = new BindingSource(this.components);
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.dataGridView).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.bindingSource).BeginInit();
            this.SuspendLayout();

            // filterToolStripLabel
            this.filterToolStripLabel.Name = "filterToolStripLabel";
            this.filterToolStripLabel.Size = new System.Drawing.Size(41, 22);
            this.filterToolStripLabel.Text = "Filter:";

            // filterToolStripTextBox
            this.filterToolStripTextBox.Name = "filterToolStripTextBox";
            this.filterToolStripTextBox.Size = new System.Drawing.Size(100, 25);
            this.filterToolStripTextBox.KeyDown += this.filterToolStripTextBox_TextChanged;

            // toolStrip
            this.toolStrip.Items.AddRange(new ToolStripItem[]
            {
                this.filterToolStripLabel,
                this.filterToolStripTextBox,
                this.showAllParametersToolStripMenuItem,
                this.showCurrentStepParametersToolStripMenuItem
            });
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(610, 25);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Text = "toolStrip";

            // showAllParametersToolStripMenuItem
            this.showAllParametersToolStripMenuItem.Checked = true;
            this.showAllParametersToolStripMenuItem.CheckOnClick = true;
            this.showAllParametersToolStripMenuItem.CheckState = CheckState.Checked;
            this.showAllParametersToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.showAllParametersToolStripMenuItem.Name = "showAllParametersToolStripMenuItem";
            this.showAllParametersToolStripMenuItem.Size = new System.Drawing.Size(68, 25);
            this.showAllParametersToolStripMenuItem.Text = "All";
            this.showAllParametersToolStripMenuItem.ToolTipText = "Show all parameters";

            // showCurrentStepParametersToolStripMenuItem
            this.showCurrentStepParametersToolStripMenuItem.CheckOnClick = true;
            this.showCurrentStepParametersToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.showCurrentStepParametersToolStripMenuItem.Name = "showCurrentStepParametersToolStripMenuItem";
            this.showCurrentStepParametersToolStripMenuItem.Size = new System.Drawing.Size(117, 25);
            this.showCurrentStepParametersToolStripMenuItem.Text = "Current step";
            this.showCurrentStepParametersToolStripMenuItem.ToolTipText = "Show parameters of the current step";

            // dataGridView
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AutoGenerateColumns = false;
            this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new DataGridViewColumn[]
            {
                this.groupColumn,
                this.addressColumn,
                this.nameColumn,
                this.iconColumn,
                this.valueColumn,
                this.unitColumn,
                this.stepColumn,
                this.descriptionColumn
            });
            this.dataGridView.DataSource = this.bindingSource;
            this.dataGridView.Dock = DockStyle.Fill;
            this.dataGridView.Location = new System.Drawing.Point(0, 25);
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.Size = new System.Drawing.Size(610, 463);
            this.dataGridView.TabIndex = 0;

            // groupColumn
            this.groupColumn.DataPropertyName = "Group";
            this.groupColumn.HeaderText = "Group";
            this.groupColumn.Name = "groupColumn";
            this.groupColumn.ReadOnly = true;

            // addressColumn
            this.addressColumn.DataPropertyName = "Address";
            this.addressColumn.HeaderText = "Address";
            this.addressColumn.Name = "addressColumn";
            this.addressColumn.ReadOnly = true;

            // nameColumn
            this.nameColumn.DataPropertyName = "Name";
            this.nameColumn.HeaderText = "Name";
            this.nameColumn.Name = "nameColumn";
            this.nameColumn.ReadOnly = true;

            // iconColumn
            this.iconColumn.DataPropertyName = "Icon";
            this.iconColumn.HeaderText = "Icon";
            this.iconColumn.Name = "iconColumn";
            this.iconColumn.ReadOnly = true;

            // valueColumn
            this.valueColumn.DataPropertyName = "Value";
            this.valueColumn.HeaderText = "Value";
            this.valueColumn.Name = "valueColumn";
            this.valueColumn.ReadOnly = true;

            // unitColumn
            this.unitColumn.DataPropertyName = "Unit";
            this.unitColumn.HeaderText = "Unit";
            this.unitColumn.Name = "unitColumn";
            this.unitColumn.ReadOnly = true;

            // stepColumn
            this.stepColumn.DataPropertyName = "StepName";
            this.stepColumn.HeaderText = "StepName";
            this.stepColumn.Name = "stepColumn";
            this.stepColumn.ReadOnly = true;

            // descriptionColumn
            this.descriptionColumn.DataPropertyName = "Description";
            this.descriptionColumn.HeaderText = "Description";
            this.descriptionColumn.Name = "descriptionColumn";
            this.descriptionColumn.ReadOnly = true;

            // bindingSource
            this.bindingSource.AllowNew = false;
            this.bindingSource.DataSource = typeof(ParametersViewList);
            this.bindingSource.Sort = "Address";

            // ParametersViewDialog
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(610, 488);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.toolStrip);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.Name = "ParametersViewDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Parameters";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.dataGridView).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.bindingSource).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
