namespace DRAVEVIO.DriveStartup.Controls.Views.MessageList
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using DRAVEVIO.DriveStartup.Controls.Api.Common;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
    using DRAVEVIO.DriveStartup.Forms;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
    using DRAVEVIO.DriveStartup.Services.Api;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
    using DRAVEVIO.DriveStartup.ViewManager;
    using DRAVEVIO.DriveStartup.WizardEngine;
    using DRAVEVIO.DriveStartup.WizardEngine.Events;
    using DRAVEVIO.DriveStartup.WizardEngine.Steps;

    using DRAVEVIO.WizardEngine.Api;
    using DRAVEVIO.WizardEngine.Api.Steps;

    using Microsoft.Practices.Prism.PubSubEvents;
    using DataGridViewCellStyle = System.Windows.Forms.DataGridViewCellStyle;
    using ToolStripSeparator = DRAVEVIO.DriveStartup.Forms.ToolStripSeparator;
    using ToolStripDropDownButton = DRAVEVIO.DriveStartup.Forms.ToolStripDropDownButton;
    using DataGridViewLinkColumn = DRAVEVIO.DriveStartup.Forms.DataGridViewLinkColumn;

    /// <summary>
    /// Msgs dialog
    /// </summary>
    public class MessageListDialog : ScalableForm, IWizardView, IComponentTextInitialization
    {
        /// <summary>
        /// The grid's data source
        /// </summary>
        private readonly FilterableBindingList<RowInfo> dataSource;

        /// <summary>
        /// The empty wizard step
        /// </summary>
        private readonly IEmptyWizardStep emptyWizardStep;

        /// <summary>
        /// The ds logger instance
        /// </summary>
        private readonly IDSLoggerManager loggerManager;

        /// <summary>
        /// The navigation service.
        /// </summary>
        private readonly INavigationService navigationService;

        /// <summary>
        /// The view manager
        /// </summary>
        private readonly IViewManager viewManager;

        /// <summary>
        /// The event subscribed to when the application language changes
        /// </summary>
        private ApplicationLanguageChangedEvent applicationLanguageChangedEvent;

        /// <summary>
        /// The event subscribed to when the configpkg language changes
        /// </summary>
        private ConfigpkgWorkingLanguageChangedEvent configpkgLanguageChangedEvent;

        /// <summary>
        /// The event subsctibed to when the drive default language changes
        /// </summary>
        private DriveDefaultLanguageChangedEvent driveDefaultLanguageChangedEvent;

        /// <summary>
        /// Reference to the msg filter editor control
        /// </summary>
        private MessageListFilterEditor messageFilterEditor;

        /// <summary>
        /// The event subscribed to when to application project is unloaded
        /// </summary>
        private ProjectUnloadedEvent projectUnloadedEvent;

        /// <summary>
        /// The designer components container
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The grid showing the messages
        /// </summary>
        private DRAVEVIO.DriveStartup.Forms.DataGridView MessageBindingGrid;

        /// <summary>
        /// The tool strip holding the buttons
        /// </summary>
        private DRAVEVIO.DriveStartup.Forms.ToolStrip toolStrip;

        /// <summary>
        /// The button saving the messages to a file
        /// </summary>
        private DRAVEVIO.DriveStartup.Forms.ToolStripButton ButtonSave;

        /// <summary>
        /// The separator between the tool strip buttons
        /// </summary>
        private ToolStripSeparator toolStripSeparator;

        /// <summary>
        /// The button opening the filter drop down
        /// </summary>
        private ToolStripDropDownButton ButtonFiltering;

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageListDialog" /> class
        /// </summary>
        /// <param name="navigationService">The application navigation service</param>
        /// <param name="emptyWizardStepInstance">The empty wizard step instance</param>
        /// <param name="applicationLanguageChangedEvent">The event aggregator event listened to when the applicaiton language changes</param>
        /// <param name="viewManager">The view manager</param>
        /// <param name="configpkgLanguageChangedEvent">The event aggregator event listened to when the configpkg language changes</param>
        /// <param name="driveDefaultLanguageChangedEvent">The event aggregator event listened to when the drive default language changes</param>
        /// <param name="eventAggregator">The event aggregator</param>
        /// <param name="loggerManager">The ds logger manager</param>
        public MessageListDialog(
            INavigationService navigationService,
            IEmptyWizardStep emptyWizardStepInstance,
            ApplicationLanguageChangedEvent applicationLanguageChangedEvent,
            IViewManager viewManager,
            ConfigpkgWorkingLanguageChangedEvent configpkgLanguageChangedEvent,
            DriveDefaultLanguageChangedEvent driveDefaultLanguageChangedEvent,
            IEventAggregator eventAggregator,
            IDSLoggerManager loggerManager)
        {
            // The data source must exist before InitializeGrid binds it to the grid. The logger
            // must be set before the grid can raise DataError, which uses it.
            this.dataSource = new FilterableBindingList<RowInfo>();
            this.loggerManager = loggerManager;

            // The order matters. The controls must be created before InitializeGrid and
            // InitializeComponentText touch them. The event subscriptions come last, so no handler
            // runs before the services it uses are assigned.
            this.InitializeComponent();
            this.InitializeGrid();
            this.InitializeComponentText();

            this.navigationService = navigationService;
            this.emptyWizardStep = emptyWizardStepInstance;
            this.viewManager = viewManager;

            this.applicationLanguageChangedEvent = applicationLanguageChangedEvent;
            // This subscription alone passes keepSubscriberReferenceAlive true, so Prism holds a
            // strong reference and keeps the dialog reachable until Dispose unsubscribes it. The
            // other three subscriptions use Prism's default weak reference.
            this.applicationLanguageChangedEvent.Subscribe(this.OnLanguageChanged, ThreadOption.UIThread, true);

            this.configpkgLanguageChangedEvent = configpkgLanguageChangedEvent;
            this.configpkgLanguageChangedEvent.Subscribe(this.OnConfigpkgLanguageChanged, ThreadOption.UIThread);

            this.driveDefaultLanguageChangedEvent = driveDefaultLanguageChangedEvent;
            this.driveDefaultLanguageChangedEvent.Subscribe(this.OnDriveLanguageChanged, ThreadOption.UIThread);

            this.projectUnloadedEvent = eventAggregator.GetEvent<ProjectUnloadedEvent>();
            this.projectUnloadedEvent.Subscribe(this.OnProjectUnloaded, ThreadOption.UIThread);
        }

        /// <summary>
        /// Gets the area in which the view should be shown
        /// </summary>
        public virtual ViewArea Area
        {
            get
            {
                // The message list is always placed in the main area.
                return ViewArea.MainArea;
            }
        }

        /// <summary>
        /// Gets the view control
        /// </summary>
        public virtual Control Control
        {
            get
            {
                // The dialog itself is the control the view manager hosts.
                return this;
            }
        }

        /// <summary>
        /// Sets the messages to be displayed
        /// </summary>
        public virtual IMessageInfo[] Messages
        {
            set
            {
                // Setting this replaces the whole grid content. There is no getter.
                this.SetMessages(value);
            }
        }

        /// <summary>
        /// Empties out the grid
        /// </summary>
        public virtual void Clear()
        {
            this.dataSource.Clear();
        }

        /// <summary>
        /// Initialize all components text
        /// </summary>
        public virtual void InitializeComponentText()
        {
            // Language events can arrive after the form is disposed, and touching controls then
            // would throw.
            if (this.IsDisposed)
            {
                return;
            }

            // These are resource keys passed to Translate, not display text, so they must match
            // entries in the language resources.
            this.Text = "MsgListHeader".Translate();
            this.ButtonSave.ToolTipText = "DS.SaveAll".Translate();
            this.ButtonFiltering.ToolTipText = "MsgListFilterDropDown".Translate();

            if (this.messageFilterEditor != null)
            {
                this.messageFilterEditor.InitializeComponentText();
            }

            if (this.ButtonFiltering == null)
            {
                return;
            }

            // The drop-down exists only after Load. Before that, it is not the filter editor and
            // is skipped.
            var dropDown = this.ButtonFiltering.DropDown as IComponentTextInitialization;
            if (dropDown != null)
            {
                dropDown.InitializeComponentText();
            }
        }

        /// <summary>
        /// Initializes the data grid cells content.
        /// </summary>
        public virtual void InitializeGrid()
        {
            // Setting default cell styles
            this.MessageBindingGrid.AlternatingRowsDefaultCellStyle.BackColor = Color.Beige;
            this.MessageBindingGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.MessageBindingGrid.BorderStyle = BorderStyle.None;
            this.MessageBindingGrid.CellBorderStyle = DataGridViewCellBorderStyle.None;

            // InitializeGrid is public and virtual and may run more than once. Detaching before
            // attaching keeps exactly one subscription per handler.
            this.MessageBindingGrid.VisibleChanged -= this.MessagesGridVisibleChanged;
            this.MessageBindingGrid.VisibleChanged += this.MessagesGridVisibleChanged;
            this.MessageBindingGrid.CellContentClick -= this.DataGridViewCellContentClick;
            this.MessageBindingGrid.CellContentClick += this.DataGridViewCellContentClick;
            this.MessageBindingGrid.DataError -= this.MessageBindingGrid_DataError;
            this.MessageBindingGrid.DataError += this.MessageBindingGrid_DataError;

            this.MessageBindingGrid.DataSource = this.dataSource;
            this.ReplaceLinkColumn();
        }

        /// <summary>
        /// Overridden dispose event of the Message List View - To unsubscribe from all subscribed events.
        /// </summary>
        /// <param name="disposing">Flag to indicate if the resources are getting released.</param>
        protected override void Dispose(bool disposing)
        {
            if (this.applicationLanguageChangedEvent != null)
            {
                this.applicationLanguageChangedEvent.Unsubscribe(this.OnLanguageChanged);
                this.applicationLanguageChangedEvent = null;
            }

            if (this.configpkgLanguageChangedEvent != null)
            {
                this.configpkgLanguageChangedEvent.Unsubscribe(this.OnConfigpkgLanguageChanged);
                this.configpkgLanguageChangedEvent = null;
            }

            if (this.driveDefaultLanguageChangedEvent != null)
            {
                this.driveDefaultLanguageChangedEvent.Unsubscribe(this.OnDriveLanguageChanged);
                this.driveDefaultLanguageChangedEvent = null;
            }

            if (this.projectUnloadedEvent != null)
            {
                this.projectUnloadedEvent.Unsubscribe(this.OnProjectUnloaded);
                this.projectUnloadedEvent = null;
            }

            // The grid handlers are detached here as well, so a disposed dialog does not keep
            // reacting to grid events.
            if (this.MessageBindingGrid != null)
            {
                this.MessageBindingGrid.VisibleChanged -= this.MessagesGridVisibleChanged;
                this.MessageBindingGrid.CellContentClick -= this.DataGridViewCellContentClick;
                this.MessageBindingGrid.DataError -= this.MessageBindingGrid_DataError;
            }

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Occurs when the application language changes.
        /// </summary>
        /// <param name="eventArgument">
        /// The event argument
        /// </param>
        private void OnLanguageChanged(ApplicationLanguageChangedEventArgument eventArgument)
        {
            this.InitializeComponentText();
            // Child controls that implement IComponentTextInitialization are re-translated as
            // well, because the dialog's own text setup does not reach them.
            foreach (IComponentTextInitialization textInitializable in this.GetAllSubControls<IComponentTextInitialization>())
            {
                textInitializable.InitializeComponentText();
            }
        }

        /// <summary>
        /// Triggered when a filter property changes. Notifies the message grid, it must ereform a filter.
        /// </summary>
        private void OnFilterPropertyChange()
        {
            // This is reached only through the editor's Apply event. That event is wired in
            // OpenFilterDrop right after messageFilterEditor is assigned, so OnWorkFilter sees a
            // non-null editor when it runs from here.
            this.dataSource.ApplyFilter(this.GetFilterPredicate());
        }

        /// <summary>
        /// Adds a new column containing a link to the message grid.
        /// </summary>
        /// <returns>The data grid view link column</returns>
        private DataGridViewLinkColumn NewDataGridViewLinkColumn()
        {
            var toolStripButtonColumn = new DataGridViewLinkColumn();
            toolStripButtonColumn.Name = "Link".Translate();
            // The header name is translated, but DataPropertyName must stay "Link" because it
            // binds to the RowInfo property of that name.
            toolStripButtonColumn.DataPropertyName = "Link";
            toolStripButtonColumn.ActiveLinkColor = Color.Black;
            toolStripButtonColumn.LinkBehavior = LinkBehavior.HoverUnderline;
            toolStripButtonColumn.LinkColor = Color.Black;
            // All link states use black, so visited links look the same as unvisited ones.
            toolStripButtonColumn.TrackVisitedState = true;
            toolStripButtonColumn.VisitedLinkColor = Color.Black;
            return toolStripButtonColumn;
        }

        /// <summary>
        /// Sends details of a data error to the logger.
        /// </summary>
        /// <param name="sender">The data error sender</param>
        /// <param name="e">The event args</param>
        private void MessageBindingGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Data errors are only logged. The grid's default error dialog is not suppressed here.
            this.loggerManager.DebugLog(e.Exception);
        }

        /// <summary>
        /// Gets the predicate used to filter the grid rows.
        /// </summary>
        /// <returns>The filter predicate</returns>
        private Predicate<RowInfo> GetFilterPredicate()
        {
            return this.OnWorkFilter;
        }

        /// <summary>
        /// Called when a filter is triggered.
        /// </summary>
        /// <param name="rowInfo">The info on which to filter.</param>
        /// <returns>True if the info passes the filter, otherwise false</returns>
        private bool OnWorkFilter(RowInfo rowInfo)
        {
            // The filter is treated as a set of flags. A row passes when its type shares at least
            // one bit with the selected filter. For example, if the filter holds two message type
            // flags, a row of either type gives a non-zero AND and stays visible, while a row of
            // any other type is hidden.
            var i = this.messageFilterEditor.Filter;
            return (rowInfo.Type & (MessageType)i) != 0;
        }

        /// <summary>
        /// Occurs when the drive updated default language.
        /// </summary>
        /// <param name="eventArgument">The driver default language changed event arguments.</param>
        private void OnDriveLanguageChanged(DriveLanguageChangedEventArgument eventArgument)
        {
            if (this.IsDisposed)
            {
                return;
            }

            // Clearing through the Messages setter also resets the filter editor. Because the list
            // is empty, SelectDownTabPage finds no non-success message and does not bring the view
            // forward.
            this.Messages = new IMessageInfo[] { };
        }

        /// <summary>
        /// Occurs when the configpkg content changes.
        /// </summary>
        /// <param name="eventArgument">The configpkg language changed event argument</param>
        private void OnConfigpkgLanguageChanged(ConfigpkgLanguageChangedEventArgument eventArgument)
        {
            if (this.IsDisposed)
            {
                return;
            }

            this.Messages = new IMessageInfo[] { };
        }

        /// <summary>
        /// Creates the filter drop down when the dialog is loaded.
        /// </summary>
        /// <param name="sender">The control that invoked the event</param>
        /// <param name="e">The event arguments</param>
        private void OpenFilterDrop(object sender, EventArgs e)
        {
            // A fresh drop-down editor is built on every Load. Removing the handler before adding
            // it therefore has nothing to remove on the new instance, but it keeps Apply wired
            // exactly once.
            var outerEditor = new ToolStripDropDownEditor<MessageListFilterEditor>();
            this.ButtonFiltering.DropDown = outerEditor;
            outerEditor.Apply -= this.OnFilterApplied;
            outerEditor.Apply += this.OnFilterApplied;
            // From here on, OnWorkFilter and InitializeFilterDrop use this editor instance.
            this.messageFilterEditor = outerEditor.Editor;
        }

        /// <summary>
        /// Called from the filter editor when a filter is applied.
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void OnFilterApplied(object sender, EventArgs e)
        {
            this.OnFilterPropertyChange();
        }

        /// <summary>
        /// Sets the messages to be displayed in the message grid.
        /// </summary>
        /// <param name="messages">
        /// The messages to set
        /// </param>
        private void SetMessages(IEnumerable<IMessageInfo> messages)
        {
            // The list is rebuilt from scratch, so each assignment replaces the earlier messages
            // rather than appending to them. An empty sequence simply leaves the grid empty.
            this.dataSource.Clear();
            foreach (var messageInfo in messages)
            {
                this.dataSource.Add(new RowInfo(messageInfo));
            }

            // A single reset after all rows are added lets the grid refresh once for the whole
            // batch.
            this.dataSource.ResetBindings();
            // The filter editor is returned to its initial state for every new message set. It is
            // skipped while the editor does not exist yet, which is the case before the form's
            // Load event.
            this.InitializeFilterDrop();
            this.SelectDownTabPage();
        }

        /// <summary>
        /// Occurs when the current project is unloaded.
        /// </summary>
        /// <param name="projectInfo">
        /// The project of the currentl
        ///     unloaded project
        /// </param>
        private void OnProjectUnloaded(ProjectInfo projectInfo)
        {
            if (this.IsDisposed)
            {
                return;
            }

            this.Messages = new IMessageInfo[] { };
        }

        /// <summary>
        /// Does various things to the message grid to make it look and sound as wanted.
        /// </summary>
        private void MessagesGridVisibleChanged(object sender, EventArgs e)
        {
            // Columns exist only after binding, and sizing a hidden grid has no effect. This is
            // why the width is fixed only once the grid is visible and has columns.
            if (this.MessageBindingGrid.Visible && (this.MessageBindingGrid.Columns.Count > 0))
            {
                this.MessageBindingGrid.Columns[0].AutoSizeMode =
                    DataGridViewAutoSizeColumnMode.None;
                // The first column is pinned to 40 pixels instead of filling, so the remaining
                // width goes to the other columns.
                this.MessageBindingGrid.Columns[0].Width = 40;
            }
        }

        /// <summary>
        /// Cell content click event - handles clicks made on message grid cells.
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The click event args</param>
        private void DataGridViewCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // A false result means the click was outside the link column or on no data row, so
            // there is nothing to open.
            if (this.TryGettingStep(e, out var relatedStep))
            {
                // Rows without a step, or rows pointing at the placeholder empty step, have
                // nowhere to navigate to.
                if (relatedStep == null || relatedStep == this.emptyWizardStep)
                {
                    return;
                }

                this.navigationService.MoveTo(relatedStep);
            }
        }

        /// <summary>
        /// Determines if the data passed by a cell that is clicked is acceptable to continue work with.
        /// </summary>
        /// <param name="cellEventArgs">
        /// The event args from the grid
        /// </param>
        /// <param name="relatedStep">
        /// The step that was clicked
        /// </param>
        /// <returns>A boolean so show whether work can be continued</returns>
        private bool TryGettingStep(DataGridViewCellEventArgs cellEventArgs, out IWizardStep relatedStep)
        {
            relatedStep = null;

            if (cellEventArgs.ColumnIndex != 2)
            {
                return false;
            }

            // Clicks on the column header report a row index of -1.
            if (cellEventArgs.RowIndex <= -1)
            {
                return false;
            }

            // This guards against a row index that no longer maps into the data source, for
            // example after the list was cleared.
            if (cellEventArgs.RowIndex >= this.dataSource.Count)
            {
                return false;
            }

            // The row's related step must implement IWizardStep, otherwise the cast throws
            // InvalidCastException.
            relatedStep = this.dataSource[cellEventArgs.RowIndex].RelatedStep;

            return true;
        }

        /// <summary>
        /// Replaces the third grid column with a link column.
        /// </summary>
        private void ReplaceLinkColumn()
        {
            // The designer auto-generates columns from RowInfo when the data source is bound, so
            // the third generated column is dropped here and a link column is appended in its
            // place. TryGettingStep only reacts to clicks in column index 2, so this only lines up
            // while RowInfo yields exactly three columns. With more columns, the appended link
            // column lands after them and no longer sits at index 2.
            this.MessageBindingGrid.Columns.RemoveAt(2);
            this.MessageBindingGrid.Columns.Add(this.NewDataGridViewLinkColumn());
        }

        /// <summary>
        /// Resets the filter editor.
        /// </summary>
        private void InitializeFilterDrop()
        {
            if (this.messageFilterEditor != null)
            {
                this.messageFilterEditor.Reset();
            }
        }

        /// <summary>
        /// Handles the event when the save button is clicked.
        /// </summary>
        /// <param name="sender">The control that invoked the event</param>
        /// <param name="e">The click event args</param>
        private void ButtonSaveClick(object sender, EventArgs e)
        {
            this.SaveMessages();
        }

        /// <summary>
        /// Exports the content of the message grid to a txt file.
        /// </summary>
        private void SaveMessages()
        {
            // The date is formatted as year_month_day. Saves made on the same day therefore
            // produce the same file name.
            string fileName = $"MessageLogList_{DateTime.Now:yyyy_MM_dd}.txt";

            // Export to TXT:
            this.MessageBindingGrid.SaveToTxt<IMessageInfo>(fileName);
        }

        /// <summary>
        /// Shows this view when there are messages other than success messages.
        /// </summary>
        private void SelectDownTabPage()
        {
            // The view is brought forward only when at least one message is not a success message.
            // An empty or all-success list leaves the current view as it is.
            if (this.dataSource.Any(x => x.Type != MessageType.Information))
            {
                this.viewManager.ShowView(this.Text);
            }
        }

        /// <summary>
        /// Creates and lays out the dialog controls.
        /// </summary>
        private void InitializeComponent()
        {
            var dataGridViewCellStyle1 = new DataGridViewCellStyle();
            var resources = new ComponentResourceManager(typeof(MessageListDialog));
            this.MessageBindingGrid = new DRAVEVIO.DriveStartup.Forms.DataGridView();
            this.toolStrip = new DRAVEVIO.DriveStartup.Forms.ToolStrip();
            this.ButtonSave = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this.toolStripSeparator = new ToolStripSeparator();
            this.ButtonFiltering = new ToolStripDropDownButton();
            ((ISupportInitialize)this.MessageBindingGrid).BeginInit();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();

            this.MessageBindingGrid.AllowUserToAddRows = false;
            this.MessageBindingGrid.AllowUserToDeleteRows = false;
            this.MessageBindingGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)238);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = Color.FromArgb(181, 186, 214);
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.MessageBindingGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.MessageBindingGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.MessageBindingGrid.Dock = DockStyle.Fill;
            this.MessageBindingGrid.Location = new Point(0, 25);
            this.MessageBindingGrid.Name = "MessageBindingGrid";
            this.MessageBindingGrid.ReadOnly = true;
            this.MessageBindingGrid.Size = new Size(382, 159);
            this.MessageBindingGrid.TabIndex = 1;

            this.toolStrip.Items.AddRange(new ToolStripItem[] { this.ButtonSave, this.toolStripSeparator, this.ButtonFiltering });
            this.toolStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip.Location = new Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new Size(382, 25);
            this.toolStrip.TabIndex = 2;
            this.toolStrip.Text = "toolStrip";

            this.ButtonSave.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.ButtonSave.Image = (Image)resources.GetObject("ButtonSave.Image");
            this.ButtonSave.ImageTransparentColor = Color.Magenta;
            this.ButtonSave.Name = "ButtonSave";
            this.ButtonSave.Size = new Size(23, 22);
            this.ButtonSave.ToolTipText = "Save";
            this.ButtonSave.Click += this.ButtonSaveClick;

            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new Size(6, 25);

            this.ButtonFiltering.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.ButtonFiltering.Image = (Image)resources.GetObject("ButtonFiltering.Image");
            this.ButtonFiltering.ImageTransparentColor = Color.Magenta;
            this.ButtonFiltering.Name = "ButtonFiltering";
            this.ButtonFiltering.Size = new Size(29, 22);
            this.ButtonFiltering.ToolTipText = "Filter";

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(382, 184);
            this.Controls.Add(this.MessageBindingGrid);
            this.Controls.Add(this.toolStrip);
            this.Name = "MessageListDialog";
            this.Text = "Messages";
            this.Load += this.OpenFilterDrop;
            ((ISupportInitialize)this.MessageBindingGrid).EndInit();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
