/*
 * Main window of the drive startup wizard: a Windows Forms shell that hosts the wizard step
 * container inside a docking manager, with menus, a toolbar and a status strip, many of whose
 * items are bound to command ids through a command extender. The constructor builds the controls,
 * translates their texts, creates the docking manager, inserts the drive status indicator and
 * subscribes to language events; the command repository arrives later through
 * SetCommandRepository. Language changes arrive as Prism events on the UI thread and re-run
 * InitializeComponentText on the form and on the sub-controls that implement
 * IComponentTextInitialization. Closing is a two-stage, cancellable publish through the event
 * aggregator, and window size, location and maximized state are saved to application settings on
 * close and restored on load.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Docking;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.StepContainer;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.ViewManager;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Events;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup
{
    public partial class DriveStartupShellBase : DRAVEVIO.DriveStartup.Forms.ScalableForm, IDockingManagerHost, DRAVEVIO.DriveStartup.Forms.IShell, IComponentTextInitialization
    {
        #region Protectors
        /// <summary>
        /// Project whose name and package versions SetTitleBar shows; null means no project is
        /// open, and the title then falls back to the plain application name. Dispose clears it.
        /// </summary>
        protected WizardEngine.ProjectInfo CurrentProjectInfo;
        /// <summary>
        /// Logger supplied by the constructor; the closing handlers and HandleFormDisposed call it,
        /// so it must not be null once the form is running.
        /// </summary>
        protected Utils.IDSLoggerManager m_loggerManager = null;
        #endregion

        #region ILocalizableResource Service
        /// <summary>
        /// Source of the configuration-package languages that fill the languages combo box; in the
        /// code shown it is only read when the Debug setting is on.
        /// </summary>
        private IConfigpkgLanguageService m_ConfigpkgLanguageService = null;
        #endregion

        #region Private Fields
        /// <summary>
        /// Created in SetupDockingManager and released in Dispose; null before construction
        /// finishes and after disposal.
        /// </summary>
        private Crownwood.DotNetMagic.Docking.DockingManager m_DockingManager = null;

        /// <summary>
        /// Service dealing with connectivity between the device and a drive
        /// </summary>
        private IDriveConnectivityService m_DriveConnectivityService;

        /// <summary>
        /// Used only by PublishClosingEvent to fetch the two closing events while the form closes.
        /// </summary>
        private IEventAggregator m_eventAggregator;
        #endregion

        #region Designer Fields
        /// <summary>
        /// Designer container that owns the image list and tool tip, so disposing it in Dispose
        /// releases those components as well.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripMenuItem feedbackToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sendIssuesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewReportsToolStripMenuItem;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton saveToolStripButton;
        /// <summary>
        /// Fills the panel and becomes the docking manager's inner control; it receives the logger
        /// in the constructor and the command repository in SetCommandRepository.
        /// </summary>
        internal DRAVEVIO.DriveStartup.Controls.StepContainer.WizardStepContainerNew wizardStepContainer;
        private DRAVEVIO.DriveStartup.Forms.PictureBox logoPictureBox;
        private DRAVEVIO.DriveStartup.Forms.ToolTip toolTip;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private DRAVEVIO.DriveStartup.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem onlineHelpToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem stepDesignerToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem downloadAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton languageSettingsToolStripButton;
        internal System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        /// <summary>
        /// The constructor inserts the drive status indicator at index 0, ahead of the status
        /// label.
        /// </summary>
        internal System.Windows.Forms.StatusStrip StatusStrip;
        protected internal DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem packageManagerToolStripMenuItem;
        /// <summary>
        /// Maps menu items and toolbar buttons to DriveStartupCommands ids; its CommandRepository
        /// stays null until SetCommandRepository is called.
        /// </summary>
        private DRAVEVIO.DriveStartup.Commands.CommandExtender commandExtender;
        internal System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        protected System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        protected System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        protected internal System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem recentProjectsToolStripMenuItem;
        protected System.Windows.Forms.ToolStripButton newToolStripButton;
        protected System.Windows.Forms.ToolStripButton openToolStripButton;
        protected System.Windows.Forms.ToolStripButton downloadAllToolStripButton;
        protected internal System.Windows.Forms.ToolStripMenuItem reportsToolStripMenuItem;
        private DRAVEVIO.DriveStartup.Forms.Panel panel;
        internal System.Windows.Forms.ToolStripMenuItem driveToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem commisioningManualToolStripMenuItem;
        internal System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.ToolStripMenuItem parameterListToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem downloadParametersSettingsToolStripMenuItem;
        protected internal System.Windows.Forms.ToolStripMenuItem plotsToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        /// <summary>
        /// Hidden by the designer and shown only when the Debug setting is on; it holds the memory
        /// and control-count diagnostics handled below.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem debugToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkSelectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem controlsCounterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem consumeMemoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem freeMemoryToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem parametersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveParametersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem packagesToolStripMenuItem;
        /// <summary>
        /// Lists configuration-package languages; it is filled and shown only in debug mode and is
        /// otherwise hidden together with its label.
        /// </summary>
        private DRAVEVIO.DriveStartup.Controls.ConfigpkgLanguageCombobox m_languagesComboBox;
        private DRAVEVIO.DriveStartup.Forms.ToolStripLabel languagesToolStripLabel;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem backupManagerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem memoryConsumerToolStripMenuItem;
        protected internal System.Windows.Forms.ToolStripMenuItem dataLoggersToolStripMenuItem;
        #endregion

        #region Construction / Destruction
        /// <summary>
        /// Construction order matters: InitializeComponent must run first because the text,
        /// docking, status strip and accept-button steps all use the controls it creates. All event
        /// subscriptions pass true for keepSubscriberReferenceAlive, so each Prism event holds a
        /// strong reference to this form.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DriveStartupShellBase(IWizardContext context,
            IDriveConnectivityService iDriveConnectivityService,
            IEventAggregator eventAggregator,
            IConfigpkgLanguageService configpkgLanguageService,
            ConfigpkgWorkingLanguageChangedEvent configpkgLanguageChangedEvent,
            ConfigpkgLanguageSourceChangedEvent configpkgLanguageSourceChangedEvent,
            ApplicationLanguageChangedEvent applicationLanguageChangedEvent,
            IDSLoggerManager loggerManager,
            DriveStatusIndicator driveStatusIndicator)
            : base()
        {
            //
            // Initialize logger component
            //
            m_loggerManager = loggerManager;
            // Kept in a field and released in Dispose; nothing else in this class reads it.
            m_DriveConnectivityService = iDriveConnectivityService;
            m_eventAggregator = eventAggregator;

            //
            // Store the service - this is supposed to be a changeable service (but currently it is not!)
            //
            m_ConfigpkgLanguageService = configpkgLanguageService;

            // Creates every control and wires the designer handlers, including the combo box's
            // SelectedIndexChanged.
            InitializeComponent();
            // Passes the logger on to the step container, which exists only now that
            // InitializeComponent has run.
            this.wizardStepContainer.LoggerManager = m_loggerManager;

            // Replaces the designer's fixed texts with translated ones before the form is first
            // shown.
            InitializeComponentText();
            // Needs both the panel and the step container, so it runs after InitializeComponent.
            SetupDockingManager();

            //
            // Setup connectivity icon
            //
            StatusStrip.Items.Insert(0, driveStatusIndicator);

            // Walks the whole control tree and makes any control whose AccessibleName is
            // "AcceptButton" the form's accept button.
            SetAcceptButton(this.Controls.OfType<Control>());
            // Only logs disposal; HandleFormDisposed detaches itself again.
            this.Disposed += HandleFormDisposed;

            // Everything language-related in this branch is visible and subscribed only when the
            // Debug setting is on.
            if (Properties.Settings.Default.Debug)
            {
                this.debugToolStripMenuItem.Visible = true;

                // The handler is detached while the data source is set, so filling the combo
                // cannot fire it and change the working language; it is re-attached right after.
                this.m_languagesComboBox.SelectedIndexChanged -= this.HandleConfigpkgLanguageComboboxSelectedIndexChanged;

                this.m_languagesComboBox.SetDataSource(this.m_ConfigpkgLanguageService);

                this.m_languagesComboBox.SelectedIndexChanged += this.HandleConfigpkgLanguageComboboxSelectedIndexChanged;

                ((PubSubEvent<ConfigpkgLanguageSourceChangedEventArgument>)configpkgLanguageSourceChangedEvent).Subscribe(OnConfigpkgLanguageSourceChanged, ThreadOption.UIThread, true);

                ((PubSubEvent<ConfigpkgLanguageChangedEventArgument>)configpkgLanguageChangedEvent).Subscribe(OnConfigpkgLanguageChanged, ThreadOption.UIThread, true);
            }
            else
            {
                // Outside debug mode both the combo and its label are hidden, and the
                // language-source events are never subscribed.
                this.m_languagesComboBox.Visible = false;
                this.languagesToolStripLabel.Visible = false;
            }

            // Gives the language settings command a reference to this shell.
            context.Resolve<LanguageSettingsCommand>().Shell = this;

            ((PubSubEvent<ApplicationLanguageChangedEventArgument>)applicationLanguageChangedEvent).Subscribe(OnApplicationLanguageChanged, ThreadOption.UIThread, true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first; the managed members below are released only when
            // disposing is true, so a finalizer call (disposing false) returns right after it.
            base.Dispose(disposing);

            if (!disposing)
            {
                return;
            }

            // Releases the image list and tool tip, then clears the field so a second Dispose
            // skips this block.
            if (this.components != null)
            {
                this.components.Dispose();
                this.components = null;
            }

            // The docking manager is not in the components container, so it has to be disposed
            // here separately.
            if (this.m_DockingManager != null)
            {
                this.m_DockingManager.Dispose();
                this.m_DockingManager = null;
            }

            // The remaining references are dropped without being disposed; this form does not own
            // them.
            this.CurrentProjectInfo = null;
            this.m_ConfigpkgLanguageService = null;
            this.m_DriveConnectivityService = null;
            this.m_eventAggregator = null;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Maine form accessor propert.
        /// Concument dockable windows should use this property instead of static IOC container access
        /// </summary>
        public Crownwood.DotNetMagic.Docking.DockingManager DockingManager => this.m_DockingManager;

        /// <summary>
        /// Returns the managed main window - trough the managed form base
        /// </summary>
        public DRAVEVIO.DriveStartup.Forms.ScalableForm MainForm => this;
        #endregion /* Public properties */

        #region Properties
        /// <summary>
        /// Gets current status text
        /// </summary>
        public string Status
        {
            // Reads and writes the status label directly; InitializeComponentText resets it to the
            // translated idle text on every language change.
            get => toolStripStatusLabel.Text;
            set => toolStripStatusLabel.Text = value;
        }

        /// <summary>
        /// Gets command extender
        /// </summary>
        protected CommandExtender CommandExtender => commandExtender;
        #endregion /* Properties */

        /// <summary>
        /// Forwards the docking host's Closed event to the form's own Closed event, so subscribers
        /// are attached to the form itself.
        /// </summary>
        event EventHandler IDockingManagerHost.Closed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add { this.Closed += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove { this.Closed -= value; }
        }

        #region Public Methods

        /// <summary>
        /// Appends one entry to the Recent Projects submenu; a null command or an empty file name
        /// adds nothing and reports nothing. Calling it twice with the same file adds two entries.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddRecenProjectsMenuItem(string projectFile, ICommand command)
        {
            //
            // Check parameter
            //
            if (command == null) return;
            if (string.IsNullOrEmpty(projectFile)) return;

            DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem menuItem = new DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            menuItem.Text = projectFile;

            // The lambda captures projectFile, so each entry runs the command with its own file
            // path as the parameter.
            menuItem.Click += (s, e) => command.Execute(projectFile);

            // Enabled is updated only when the command raises CanExecuteChanged; until then the
            // new item keeps its default enabled state.
            command.CanExecuteChanged += (s, e) => menuItem.Enabled = command.CanExecute;

            this.recentProjectsToolStripMenuItem.DropDownItems.Add(menuItem);
        }

        /// <summary>
        /// Hook to allow custom texts
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitializeComponentText()
        {
            // Language events can arrive after the form has been disposed; this guard skips
            // touching controls that no longer exist.
            if (this.IsDisposed)
            {
                return;
            }

            // Resets the status line to the translated idle text, overwriting whatever status was
            // shown before the language change.
            this.Status = Translator.Translate(Resource.WindowIdle);

            this.newToolStripButton.ToolTipText = Translator.Translate(Resource.STR_Create_New_Project);
            this.openToolStripButton.ToolTipText = Translator.Translate(Resource.STR_LoadProject);
            this.saveToolStripButton.ToolTipText = Translator.Translate(Resource.STR_Create_New_Project);
            this.downloadAllToolStripButton.ToolTipText = Translator.Translate(Resource.STR_DownloadAll);
            this.languageSettingsToolStripButton.ToolTipText = Translator.Translate(Resource.STR_Create_New_Project);

            this.fileToolStripMenuItem.Text = Translator.Translate(Resource.STR_File);
            this.viewToolStripMenuItem.Text = Translator.Translate(Resource.STR_View);
            this.reportsToolStripMenuItem.Text = Translator.Translate(Resource.STR_Reports);
            this.parametersToolStripMenuItem.Text = Translator.Translate(Resource.STR_Parameters);
            this.toolsToolStripMenuItem.Text = Translator.Translate(Resource.STR_Tools);
            this.driveToolStripMenuItem.Text = Translator.Translate(Resource.STR_Drive);
            this.helpToolStripMenuItem.Text = Translator.Translate(Resource.ToolStripMenuItemHelp);

            this.newToolStripMenuItem.Text = Translator.Translate(Resource.STR_CreateNewProject);
            this.openToolStripMenuItem.Text = Translator.Translate(Resource.STR_LoadProject);
            this.stepDesignerToolStripMenuItem.Text = Translator.Translate(Resource.ToolStripMenuItemStepDesigner);
            this.saveToolStripMenuItem.Text = Translator.Translate(Resource.STR_SaveProject);
            this.recentProjectsToolStripMenuItem.Text = Translator.Translate(Resource.ToolStripMenuItemRecentProjects);
            this.exitToolStripMenuItem.Text = Translator.Translate(Resource.STR_Exit);

            this.packageManagerToolStripMenuItem.Text = Translator.Translate(Resource.ToolStripMenuItemPackageManager);
            this.plotsToolStripMenuItem.Text = Translator.Translate(Resource.ToolStripMenuItemPlotsWindow);
            this.dataLoggersToolStripMenuItem.Text = Translator.Translate(Resource.DataLoggersWindow);

            this.saveParametersToolStripMenuItem.Text = Translator.Translate(Resource.ToolStripMenuItemSaveParameters);
            this.parameterListToolStripMenuItem.Text = Translator.Translate(Resource.ToolStripMenuItemParameterList);

            this.downloadAllToolStripMenuItem.Text = Translator.Translate(Resource.STR_DownloadAll);
            this.downloadParametersSettingsToolStripMenuItem.Text = Translator.Translate(Resource.ToolStripMenuItemDownloadParams);

            this.onlineHelpToolStripMenuItem.Text = Translator.Translate(Resource.ToolStripMenuItemOnlineHelp);
            this.commisioningManualToolStripMenuItem.Text = Translator.Translate(Resource.ToolStripMenuItemCommissioningManual);
            this.feedbackToolStripMenuItem.Text = Translator.Translate(Resource.ToolStripMenuItemFeedback);
            this.sendIssuesToolStripMenuItem.Text = Translator.Translate(Resource.ToolStripMenuItemSendIssues);
            this.viewReportsToolStripMenuItem.Text = Translator.Translate(Resource.ToolStripMenuItemViewReports);
            this.packagesToolStripMenuItem.Text = Translator.Translate(Resource.ToolStripMenuItemPackages);
            this.languagesToolStripLabel.Text = Translator.Translate(Resource.ToolStripMenuItemLanguages);

            // Rebuilds the title so the default application name is also retranslated.
            SetTitleBar();

            // The translated text is stored in the Tag, not in Text; code that reads this menu
            // item's Tag gets the localized string.
            this.sendIssuesToolStripMenuItem.Tag = Translator.Translate(Resource.ToolStripMenuItemDriveStatisticReport);
        }

        /// <summary>
        /// Invokes an action on a GUI thread using the priory MainForm lazyProp
        /// </summary>
        /// <param name="action">action for GUI thread</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InvokeOnGui(Action<Control> action)
        {
            // Passes this form as the control; the action receives it as its argument, and
            // FormsExtensions decides how the call reaches the GUI thread.
            FormsExtensions.InvokeOnGui<Control>(this, action);
        }
        #endregion /* Public methods */

        #region Internal Methods
        /// <summary>
        /// This must be set from outside (from Main.cs) because of dependency cycle and order of initializating of
        /// CommandsRepository: don't really want new instancies of Settinghs, WizardEngine, Window and so forth with calling persistor service - because of validation of referenced wizard.
        /// </summary>
        /// <param name="commandRepository"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void SetCommandRepository(ICommandRepository commandRepository)
        {
            // Both the command extender and the step container must receive the same repository;
            // until this call the commands bound in InitializeComponent have no repository.
            commandExtender.CommandRepository = commandRepository;
            wizardStepContainer.CommandRepository = commandRepository;
        }
        #endregion /* Internal Methods */

        /// <summary>
        /// Set Drive Startup text into the Title Bar 
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void SetTitleBar()
        {
            String name;
            String packageVersion;
            // With no project, the title is only the translated application name, and no package
            // suffix is shown.
            if (this.CurrentProjectInfo is null)
            {
                this.SetTitleBar(Translator.Translate(Resource.WindowDriveStartup), null);
                return;
            }

            // A null or empty project name becomes an empty string, so the title then begins with
            // the package part.
            if (String.IsNullOrEmpty(this.CurrentProjectInfo.Name) == false)
            {
                name = this.CurrentProjectInfo.Name;
            }
            else
            {
                name = String.Empty;
            }
            // Joins the versions of all packages, for example versions 1.2 and 3.0 give "1.2,
            // 3.0"; with no packages the result is empty and the overload below omits the package
            // part.
            packageVersion = String.Join(", ", this.CurrentProjectInfo.PackagesInformations.Select((PackageInformation info) => info.PackageVersion).ToArray<String>());

            // Example: project "Pump" with versions "1.2, 3.0" goes to the overload below, which
            // appends the package prefix, the versions, the suffix and the product name.
            this.SetTitleBar(name, packageVersion);
        }

        /// <summary>
        /// Utility for setting the Window Title of Drive Startup
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="packageVersion"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void SetTitleBar(string projectName, string packageVersion = null)
        {
            // Example: projectName "Pump" with packageVersion "1.2" gives "Pump" +
            // STR_Package_Prefix + "1.2" + STR_Package_Suffix + " - " + ProductName; without a
            // version it gives "Pump - " + ProductName.
            string title = projectName;

            if (String.IsNullOrEmpty(packageVersion) is false)
            {
                title += Resource.STR_Package_Prefix + packageVersion + Resource.STR_Package_Suffix;
            }

            // The product name is appended to every title, even when projectName is empty.
            title = title + " - " + DRAVEVIO.DriveStartup.Utils.Branding.ProductName;

            // The assignment is posted to the GUI thread instead of being run in place, so this
            // may be called from any thread and the title changes a little later.
            FormsExtensions.BeginInvokeOnGui(this, () => this.Text = title);
        }

        /// <summary>
        /// Reacts on language shanged event - may be not the best place - probably already existing DriveStartup level already contains or should conatin such code
        /// </summary>
        /// <param name="a"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnApplicationLanguageChanged(ApplicationLanguageChangedEventArgument a)
        {
            // Retranslates the form's own menus, tooltips, status and title before the child
            // controls.
            this.InitializeComponentText();

            // Call InitializeComponentText() every ManagedFastControl and (some of) its descendants controls implementing IComponentTextInitialization interface

            var translatableControls = FormsExtensions.GetAllSubControls<IComponentTextInitialization>(this);

            // The sub-controls returned for the interface are each cast back to it and asked to
            // retranslate themselves; the using block disposes the enumerator even if one of them
            // throws.
            using (var translatableControlsEnumerator = translatableControls.GetEnumerator())
            {
                while (translatableControlsEnumerator.MoveNext())
                {
                    ((IComponentTextInitialization)translatableControlsEnumerator.Current).InitializeComponentText();
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleConfigpkgLanguageComboboxSelectedIndexChanged(object sender, EventArgs e)
        {
            // This assumes the sender is a DRAVEVIO.DriveStartup.Forms.ToolStripComboBox; any
            // other sender fails the cast.
            DRAVEVIO.DriveStartup.Forms.ToolStripComboBox toolStripComboBox = (DRAVEVIO.DriveStartup.Forms.ToolStripComboBox)sender;
            // Index 0 is ignored and no working language is set for it.
            if (toolStripComboBox.SelectedIndex == 0) return;

            // The selected entry carries the language source item that is handed to the service as
            // the new working language.
            m_ConfigpkgLanguageService.SetCurrentWorkingConfigpkgLanguage(((ConfigpkgLanguageComboBoxItem)toolStripComboBox.SelectedItem).ConfigpkgLanguageSourceItem);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnConfigpkgLanguageChanged(ConfigpkgLanguageChangedEventArgument a)
        {
            // Refills the combo from the service after the working language has changed, with the
            // selection handler detached so the refill does not loop back into
            // SetCurrentWorkingConfigpkgLanguage.
            this.m_languagesComboBox.SelectedIndexChanged -= this.HandleConfigpkgLanguageComboboxSelectedIndexChanged;

            this.m_languagesComboBox.SetDataSource(this.m_ConfigpkgLanguageService);

            this.m_languagesComboBox.SelectedIndexChanged += this.HandleConfigpkgLanguageComboboxSelectedIndexChanged;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnConfigpkgLanguageSourceChanged(ConfigpkgLanguageSourceChangedEventArgument a)
        {
            // Does the same detach, refill and re-attach as OnConfigpkgLanguageChanged, but when
            // the set of available language sources changes; the event argument is not read.
            this.m_languagesComboBox.SelectedIndexChanged -= this.HandleConfigpkgLanguageComboboxSelectedIndexChanged;

            this.m_languagesComboBox.SetDataSource(this.m_ConfigpkgLanguageService);

            this.m_languagesComboBox.SelectedIndexChanged += this.HandleConfigpkgLanguageComboboxSelectedIndexChanged;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleMemoryConsumerClick(object sender, EventArgs e)
        {
            // Debug item; MemoryConsumer defines what the count of 10000 stands for.
            MemoryConsumer.Consume(10000);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleConsumeMemoryClick(object sender, EventArgs e)
        {
            // Same call as HandleMemoryConsumerClick, with a count of 5.
            MemoryConsumer.Consume(5);
        }

        /// <summary>Debug menu: names the control that has the focus.</summary>
        private void CheckSelect(object sender, EventArgs e)
        {
            // Shows an empty message box when no control has the focus.
            MessageBox.Show(this.ActiveControl?.Name ?? string.Empty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleControlsCounterClick(object sender, EventArgs e)
        {
            // Debug item that shows the current value of the wizard steps' controls counter.
            MessageBox.Show(DRAVEVIO.DriveStartup.WizardEngine.Steps.ControlsCounter.Value.ToString());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleFormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs after closing has gone through, so geometry is saved only for closes that were
            // not cancelled.
            this.SaveFormPositionAndSize();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleFormClosing(object sender, FormClosingEventArgs e)
        {
            // Logged on every close attempt, including attempts that a subscriber later cancels.
            m_loggerManager.LogInformation(Resource.EventApplicationClosing);

            // The "before" event is published first; if any subscriber cancels it, the second
            // event is never published.
            this.PublishClosingEvent<BeforeApplicationClosingEvent>(e);
            if (e.Cancel)
            {
                return;
            }

            // Published only after the "before" stage has passed; a cancel here still leaves the
            // form open.
            this.PublishClosingEvent<ApplicationClosingEvent>(e);
            if (e.Cancel)
            {
                return;
            }

            // Reached only when neither stage cancelled, so this exit entry marks a close that is
            // actually going ahead.
            m_loggerManager.LogInformation(Resource.EventApplicationExit);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleLoad(object sender, EventArgs e)
        {
            // Closes the splash screen if it is still up, so it does not stay on top of the main
            // window.
            if (SplashScreen.IsVisible)
            {
                SplashScreen.CloseForm();
            }

            // Restores saved size, position and maximized state before the window is first shown.
            this.SetupFormContentFromPreferences();
            // Brings the window to the foreground once the splash screen has gone.
            this.Activate();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleExit(object sender, EventArgs e)
        {
            // Goes through the same FormClosing path as the window's close box, so subscribers can
            // still cancel it.
            this.Close();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetupDockingManager()
        {
            // The panel becomes the docking host; windows docked later are laid out inside it
            // around the inner control.
            this.m_DockingManager = new Crownwood.DotNetMagic.Docking.DockingManager(this.panel, Crownwood.DotNetMagic.Common.VisualStyle.IDE2005);
            this.m_DockingManager.ResetColors();
            // The step container fills whatever area docked windows leave free.
            this.m_DockingManager.InnerControl = this.wizardStepContainer;
            this.m_DockingManager.AutoResize = true;
            this.m_DockingManager.AllowResize = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleFormDisposed(object sender, EventArgs e)
        {
            // Logs the disposal and detaches itself; the handler runs at most once per form
            // instance.
            m_loggerManager.DebugLog("DriveStartup form disposed");
            this.Disposed -= HandleFormDisposed;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PublishClosingEvent<TClosingEvent>(FormClosingEventArgs e) where TClosingEvent : PubSubEvent<ApplicationClosingEventArgument>, new()
        {
            // A new argument per publish; subscribers signal a veto by setting its Cancel flag.
            var argument = new ApplicationClosingEventArgument();
            m_eventAggregator.GetEvent<TClosingEvent>().Publish(argument);
            // e.Cancel takes the argument's value, so it is true after this call only when a
            // subscriber set Cancel during the publish.
            e.Cancel = argument.Cancel;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleFreeMemoryClick(object sender, EventArgs e)
        {
            // Debug item that asks MemoryConsumer to release what the consume items took.
            MemoryConsumer.Release();
        }

        #region Window position

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool TryRestoreLocation()
        {
            // The rectangle uses the saved location with the form's current size, so Size must
            // already be restored when this runs.
            Point originalLocation = Properties.Settings.Default.Location;
            Rectangle locationOnScreen = new Rectangle(originalLocation, this.Size);
            // Collects the bounds of every attached screen to test the saved rectangle against the
            // current monitor layout.
            IEnumerable<Rectangle> allScreenBounds = Screen.AllScreens.Select(s => s.Bounds);

            // If FormVisibility.Check rejects the rectangle, for example after a monitor was
            // removed, the saved location is ignored and the default position is kept; the 20d
            // threshold is interpreted by that check.
            if (!FormVisibility.Check(locationOnScreen, allScreenBounds, 20d))
            {
                return false;
            }

            this.Location = Properties.Settings.Default.Location;
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RestoreWindowState()
        {
            string windowStateAsString;
            FormWindowState windowState;

            //
            // Restore windows state
            //
            windowStateAsString = Properties.Settings.Default.WindowState;
            // An empty setting leaves the window state unchanged.
            if (string.IsNullOrEmpty(windowStateAsString) == false)
            {
                // A string that does not name a FormWindowState member makes Enum.Parse throw.
                windowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), windowStateAsString);
                // Only Maximized is applied; a saved Normal state needs no change, and any other
                // state is ignored.
                if (windowState == FormWindowState.Maximized)
                {
                    this.WindowState = windowState;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SaveFormPositionAndSize()
        {
            // A minimized window's size and location are not its restored bounds, so nothing is
            // saved and the previous values stay in the settings.
            if (this.WindowState == FormWindowState.Minimized)
            {
                return;
            }

            // For a maximized window the maximized bounds are saved along with the state
            // "Maximized"; on the next start RestoreWindowState maximizes again.
            Properties.Settings.Default.Size = this.Size;
            Properties.Settings.Default.Location = this.Location;
            Properties.Settings.Default.WindowState = this.WindowState.ToString();
            // Writes the settings to storage; without this call the new values would be lost when
            // the application exits.
            Properties.Settings.Default.Save();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetupFormContentFromPreferences()
        {
            //
            // Restore windows rectangle
            //
            this.Size = Properties.Settings.Default.Size;

            // The maximized state is reapplied only when the saved location passed the visibility
            // check, so a window saved on a screen that is now missing opens in its default
            // position and unmaximized.
            if (this.TryRestoreLocation())
            {
                this.RestoreWindowState();
            }
        }

        #endregion /* Window position */

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetAcceptButton(IEnumerable<Control> controls)
        {
            // Searches depth-first; when several controls match, the last one visited becomes the
            // accept button.
            foreach (Control control in controls)
            {
                // The match is by AccessibleName only; a matching control's children are not
                // searched.
                if (control.AccessibleName == "AcceptButton")
                {
                    // A control with that AccessibleName that is not a Button makes this cast
                    // throw.
                    base.AcceptButton = (System.Windows.Forms.Button)control;
                }
                else
                {
                    SetAcceptButton(control.Controls.OfType<Control>());
                }
            }
        }

        /// <summary>
        /// Builds the menus, toolbar, status strip, panel and logo, attaches the handlers for Exit,
        /// the debug items, the language combo and the form's Load, FormClosing and FormClosed
        /// events, and binds menu items and toolbar buttons to command ids. Layout is suspended
        /// while the controls are configured and resumed at the end.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DriveStartupShellBase));
            this.StatusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.stepDesignerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.recentProjectsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.packageManagerToolStripMenuItem = new DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            this.plotsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.packagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataLoggersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reportsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.parametersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveParametersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.parameterListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.driveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadParametersSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.onlineHelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.commisioningManualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.feedbackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendIssuesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewReportsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.debugToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkSelectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.controlsCounterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.consumeMemoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.freeMemoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backupManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.memoryConsumerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.newToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.openToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.saveToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new DRAVEVIO.DriveStartup.Forms.ToolStripSeparator();
            this.downloadAllToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.languageSettingsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.languagesToolStripLabel = new DRAVEVIO.DriveStartup.Forms.ToolStripLabel();
            this.m_languagesComboBox = new DRAVEVIO.DriveStartup.Controls.ConfigpkgLanguageCombobox();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.panel = new DRAVEVIO.DriveStartup.Forms.Panel();
            this.wizardStepContainer = new DRAVEVIO.DriveStartup.Controls.StepContainer.WizardStepContainerNew();
            this.logoPictureBox = new DRAVEVIO.DriveStartup.Forms.PictureBox();
            this.toolTip = new DRAVEVIO.DriveStartup.Forms.ToolTip(this.components);
            this.commandExtender = new DRAVEVIO.DriveStartup.Commands.CommandExtender();
            this.StatusStrip.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // StatusStrip
            // 
            this.StatusStrip.ImageScalingSize = new System.Drawing.Size(20, 18);
            this.StatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
            this.StatusStrip.Location = new System.Drawing.Point(0, 400);
            this.StatusStrip.Name = "StatusStrip";
            this.StatusStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this.StatusStrip.ShowItemToolTips = true;
            this.StatusStrip.Size = new System.Drawing.Size(625, 22);
            this.StatusStrip.TabIndex = 0;
            this.StatusStrip.Text = "statusStrip";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Margin = new System.Windows.Forms.Padding(80, 3, 0, 2);
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(44, 17);
            this.toolStripStatusLabel.Text = "Idle";
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.reportsToolStripMenuItem,
            this.parametersToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.driveToolStripMenuItem,
            this.helpToolStripMenuItem,
            this.debugToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(625, 24);
            this.menuStrip.TabIndex = 1;
            this.menuStrip.Text = "menuStrip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.toolStripSeparator1,
            this.stepDesignerToolStripMenuItem,
            this.toolStripSeparator2,
            this.saveToolStripMenuItem,
            this.toolStripSeparator3,
            this.recentProjectsToolStripMenuItem,
            this.toolStripSeparator4,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(42, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Image = DRAVEVIO.DriveStartup.Properties.Resources.NewDocument;
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.newToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.newToolStripMenuItem.Text = "&New Project";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Image = DRAVEVIO.DriveStartup.Properties.Resources.FolderOpened;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.openToolStripMenuItem.Text = "&Open Project";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(183, 6);
            // 
            // stepDesignerToolStripMenuItem
            // 
            this.stepDesignerToolStripMenuItem.Enabled = false;
            this.stepDesignerToolStripMenuItem.Name = "stepDesignerToolStripMenuItem";
            this.stepDesignerToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.stepDesignerToolStripMenuItem.Text = "Step Designer";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(183, 6);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Enabled = false;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.saveToolStripMenuItem.Text = "&Save Project";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(183, 6);
            // 
            // recentProjectsToolStripMenuItem
            // 
            this.recentProjectsToolStripMenuItem.Name = "recentProjectsToolStripMenuItem";
            this.recentProjectsToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.recentProjectsToolStripMenuItem.Text = "Recent Projects";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(183, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.HandleExit);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.packageManagerToolStripMenuItem,
            this.plotsToolStripMenuItem,
            this.packagesToolStripMenuItem,
            this.dataLoggersToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(49, 20);
            this.viewToolStripMenuItem.Text = "&View";
            // 
            // packageManagerToolStripMenuItem
            // 
            this.packageManagerToolStripMenuItem.Image = DRAVEVIO.DriveStartup.Properties.Resources.PackageManager;
            this.packageManagerToolStripMenuItem.Name = "packageManagerToolStripMenuItem";
            this.packageManagerToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            // 
            // plotsToolStripMenuItem
            // 
            this.plotsToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("plotsToolStripMenuItem.Image")));
            this.plotsToolStripMenuItem.Name = "plotsToolStripMenuItem";
            this.plotsToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.plotsToolStripMenuItem.Text = "Plots";
            // 
            // packagesToolStripMenuItem
            // 
            this.packagesToolStripMenuItem.Name = "packagesToolStripMenuItem";
            this.packagesToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.packagesToolStripMenuItem.Text = "Packages";
            // 
            // dataLoggersToolStripMenuItem
            // 
            this.dataLoggersToolStripMenuItem.Name = "dataLoggersToolStripMenuItem";
            this.dataLoggersToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.dataLoggersToolStripMenuItem.Text = "Data Loggers";
            // 
            // reportsToolStripMenuItem
            // 
            this.reportsToolStripMenuItem.Name = "reportsToolStripMenuItem";
            this.reportsToolStripMenuItem.Size = new System.Drawing.Size(64, 20);
            this.reportsToolStripMenuItem.Text = "&Reports";
            // 
            // parametersToolStripMenuItem
            // 
            this.parametersToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveParametersToolStripMenuItem,
            this.parameterListToolStripMenuItem});
            this.parametersToolStripMenuItem.Name = "parametersToolStripMenuItem";
            this.parametersToolStripMenuItem.Size = new System.Drawing.Size(83, 20);
            this.parametersToolStripMenuItem.Text = "&Parameters";
            // 
            // saveParametersToolStripMenuItem
            // 
            this.saveParametersToolStripMenuItem.Image = DRAVEVIO.DriveStartup.Properties.Resources.browseImage;
            this.saveParametersToolStripMenuItem.Name = "saveParametersToolStripMenuItem";
            this.saveParametersToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
            this.saveParametersToolStripMenuItem.Text = "Save Parameters";
            this.saveParametersToolStripMenuItem.Visible = false;
            // 
            // parameterListToolStripMenuItem
            // 
            this.parameterListToolStripMenuItem.Image = DRAVEVIO.DriveStartup.Properties.Resources.Export;
            this.parameterListToolStripMenuItem.Name = "parameterListToolStripMenuItem";
            this.parameterListToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
            this.parameterListToolStripMenuItem.Text = "Parameter List";
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.Enabled = false;
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(53, 20);
            this.toolsToolStripMenuItem.Text = "&Tools";
            // 
            // driveToolStripMenuItem
            // 
            this.driveToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.downloadAllToolStripMenuItem,
            this.downloadParametersSettingsToolStripMenuItem});
            this.driveToolStripMenuItem.Name = "driveToolStripMenuItem";
            this.driveToolStripMenuItem.Size = new System.Drawing.Size(51, 20);
            this.driveToolStripMenuItem.Text = "&Drive";
            // 
            // downloadAllToolStripMenuItem
            // 
            this.downloadAllToolStripMenuItem.Enabled = false;
            this.downloadAllToolStripMenuItem.Image = DRAVEVIO.DriveStartup.Properties.Resources.DownloadAll;
            this.downloadAllToolStripMenuItem.Name = "downloadAllToolStripMenuItem";
            this.downloadAllToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
            this.downloadAllToolStripMenuItem.Text = "Download All";
            // 
            // downloadParametersSettingsToolStripMenuItem
            // 
            this.downloadParametersSettingsToolStripMenuItem.Enabled = false;
            this.downloadParametersSettingsToolStripMenuItem.Name = "downloadParametersSettingsToolStripMenuItem";
            this.downloadParametersSettingsToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
            this.downloadParametersSettingsToolStripMenuItem.Text = "Download Parameters Settings";
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.onlineHelpToolStripMenuItem,
            this.commisioningManualToolStripMenuItem,
            this.toolStripSeparator5,
            this.feedbackToolStripMenuItem,
            this.sendIssuesToolStripMenuItem,
            this.viewReportsToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(49, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // onlineHelpToolStripMenuItem
            // 
            this.onlineHelpToolStripMenuItem.Image = DRAVEVIO.DriveStartup.Properties.Resources.Help;
            this.onlineHelpToolStripMenuItem.Name = "onlineHelpToolStripMenuItem";
            this.onlineHelpToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.onlineHelpToolStripMenuItem.Size = new System.Drawing.Size(310, 22);
            this.onlineHelpToolStripMenuItem.Text = "Online Help";
            // 
            // commisioningManualToolStripMenuItem
            // 
            this.commisioningManualToolStripMenuItem.Image = DRAVEVIO.DriveStartup.Properties.Resources.CommissioningManual;
            this.commisioningManualToolStripMenuItem.Name = "commisioningManualToolStripMenuItem";
            this.commisioningManualToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.commisioningManualToolStripMenuItem.Size = new System.Drawing.Size(310, 22);
            this.commisioningManualToolStripMenuItem.Text = "Commissioning Manual";
            this.commisioningManualToolStripMenuItem.Visible = false;
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(307, 6);
            // 
            // feedbackToolStripMenuItem
            // 
            this.feedbackToolStripMenuItem.Name = "feedbackToolStripMenuItem";
            this.feedbackToolStripMenuItem.Size = new System.Drawing.Size(310, 22);
            this.feedbackToolStripMenuItem.Tag = 3;
            this.feedbackToolStripMenuItem.Text = "Feedback";
            // 
            // sendIssuesToolStripMenuItem
            // 
            this.sendIssuesToolStripMenuItem.Name = "sendIssuesToolStripMenuItem";
            this.sendIssuesToolStripMenuItem.Size = new System.Drawing.Size(310, 22);
            this.sendIssuesToolStripMenuItem.Text = "Send Issues";
            // 
            // viewReportsToolStripMenuItem
            // 
            this.viewReportsToolStripMenuItem.Name = "viewReportsToolStripMenuItem";
            this.viewReportsToolStripMenuItem.Size = new System.Drawing.Size(310, 22);
            this.viewReportsToolStripMenuItem.Tag = "ViewReports";
            this.viewReportsToolStripMenuItem.Text = "View Reports";
            // 
            // debugToolStripMenuItem
            // 
            this.debugToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.checkSelectToolStripMenuItem,
            this.controlsCounterToolStripMenuItem,
            this.consumeMemoryToolStripMenuItem,
            this.freeMemoryToolStripMenuItem,
            this.aboutToolStripMenuItem,
            this.backupManagerToolStripMenuItem,
            this.memoryConsumerToolStripMenuItem});
            this.debugToolStripMenuItem.Name = "debugToolStripMenuItem";
            this.debugToolStripMenuItem.Size = new System.Drawing.Size(54, 20);
            this.debugToolStripMenuItem.Text = "Debug";
            this.debugToolStripMenuItem.Visible = false;
            // 
            // checkSelectToolStripMenuItem
            // 
            this.checkSelectToolStripMenuItem.Name = "checkSelectToolStripMenuItem";
            this.checkSelectToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.checkSelectToolStripMenuItem.Text = "Check Select";
            this.checkSelectToolStripMenuItem.Click += new System.EventHandler(this.CheckSelect);
            // 
            // controlsCounterToolStripMenuItem
            // 
            this.controlsCounterToolStripMenuItem.Name = "controlsCounterToolStripMenuItem";
            this.controlsCounterToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.controlsCounterToolStripMenuItem.Text = "Controls Counter";
            this.controlsCounterToolStripMenuItem.Click += new System.EventHandler(this.HandleControlsCounterClick);
            // 
            // consumeMemoryToolStripMenuItem
            // 
            this.consumeMemoryToolStripMenuItem.Name = "consumeMemoryToolStripMenuItem";
            this.consumeMemoryToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.consumeMemoryToolStripMenuItem.Text = "Consume Memory";
            this.consumeMemoryToolStripMenuItem.Click += new System.EventHandler(this.HandleConsumeMemoryClick);
            // 
            // freeMemoryToolStripMenuItem
            // 
            this.freeMemoryToolStripMenuItem.Name = "freeMemoryToolStripMenuItem";
            this.freeMemoryToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.freeMemoryToolStripMenuItem.Text = "Free Memory";
            this.freeMemoryToolStripMenuItem.Click += new System.EventHandler(this.HandleFreeMemoryClick);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.aboutToolStripMenuItem.Text = "About";
            // 
            // backupManagerToolStripMenuItem
            // 
            this.backupManagerToolStripMenuItem.Name = "backupManagerToolStripMenuItem";
            this.backupManagerToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.backupManagerToolStripMenuItem.Text = "Backup Manager";
            // 
            // memoryConsumerToolStripMenuItem
            // 
            this.memoryConsumerToolStripMenuItem.Name = "memoryConsumerToolStripMenuItem";
            this.memoryConsumerToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.memoryConsumerToolStripMenuItem.Text = "Memory Consumer";
            this.memoryConsumerToolStripMenuItem.Click += new System.EventHandler(this.HandleMemoryConsumerClick);
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripButton,
            this.openToolStripButton,
            this.saveToolStripButton,
            this.toolStripSeparator6,
            this.downloadAllToolStripButton,
            this.toolStripSeparator7,
            this.languageSettingsToolStripButton,
            this.languagesToolStripLabel,
            this.m_languagesComboBox});
            this.toolStrip.Location = new System.Drawing.Point(0, 24);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(625, 25);
            this.toolStrip.TabIndex = 2;
            this.toolStrip.Text = "toolStrip";
            // 
            // newToolStripButton
            // 
            this.newToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.newToolStripButton.Image = DRAVEVIO.DriveStartup.Properties.Resources.NewDocument;
            this.newToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.newToolStripButton.Name = "newToolStripButton";
            this.newToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.newToolStripButton.Text = "toolStripButton1";
            this.newToolStripButton.ToolTipText = "New Project";
            // 
            // openToolStripButton
            // 
            this.openToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.openToolStripButton.Image = DRAVEVIO.DriveStartup.Properties.Resources.FolderOpened;
            this.openToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openToolStripButton.Name = "openToolStripButton";
            this.openToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.openToolStripButton.Text = "toolStripButton2";
            this.openToolStripButton.ToolTipText = "Open Project";
            // 
            // saveToolStripButton
            // 
            this.saveToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveToolStripButton.Enabled = false;
            this.saveToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripButton.Name = "saveToolStripButton";
            this.saveToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.saveToolStripButton.Text = "Save";
            this.saveToolStripButton.ToolTipText = "Save Project";
            this.saveToolStripButton.Visible = false;
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // downloadAllToolStripButton
            // 
            this.downloadAllToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.downloadAllToolStripButton.Enabled = false;
            this.downloadAllToolStripButton.Image = DRAVEVIO.DriveStartup.Properties.Resources.DownloadAll;
            this.downloadAllToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.downloadAllToolStripButton.Name = "downloadAllToolStripButton";
            this.downloadAllToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.downloadAllToolStripButton.Text = "toolStripButton1";
            this.downloadAllToolStripButton.ToolTipText = "Download All";
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // languageSettingsToolStripButton
            // 
            this.languageSettingsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.languageSettingsToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.languageSettingsToolStripButton.Name = "languageSettingsToolStripButton";
            this.languageSettingsToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.languageSettingsToolStripButton.Text = "toolStripButton2";
            this.languageSettingsToolStripButton.ToolTipText = "Language Settings";
            this.languageSettingsToolStripButton.Visible = false;
            // 
            // languagesToolStripLabel
            // 
            this.languagesToolStripLabel.Enabled = false;
            this.languagesToolStripLabel.Name = "languagesToolStripLabel";
            this.languagesToolStripLabel.Size = new System.Drawing.Size(111, 22);
            this.languagesToolStripLabel.Text = "Languages:";
            // 
            // m_languagesComboBox
            // 
            this.m_languagesComboBox.Name = "m_languagesComboBox";
            this.m_languagesComboBox.Size = new System.Drawing.Size(120, 25);
            this.m_languagesComboBox.SelectedIndexChanged += new System.EventHandler(this.HandleConfigpkgLanguageComboboxSelectedIndexChanged);
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // panel
            // 
            this.panel.Controls.Add(this.wizardStepContainer);
            this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel.Location = new System.Drawing.Point(0, 49);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(625, 351);
            this.panel.TabIndex = 5;
            // 
            // wizardStepContainer
            // 
            this.wizardStepContainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.wizardStepContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.wizardStepContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardStepContainer.Location = new System.Drawing.Point(0, 0);
            this.wizardStepContainer.MinimumSize = new System.Drawing.Size(100, 200);
            this.wizardStepContainer.Name = "wizardStepContainer";
            this.wizardStepContainer.Size = new System.Drawing.Size(625, 351);
            this.wizardStepContainer.TabIndex = 0;
            // 
            // logoPictureBox
            // 
            this.logoPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.logoPictureBox.BackColor = System.Drawing.Color.White;
            this.logoPictureBox.Image = DRAVEVIO.DriveStartup.Properties.Resources.DRAVEVIOLogo;
            this.logoPictureBox.Location = new System.Drawing.Point(538, 0);
            this.logoPictureBox.Name = "logoPictureBox";
            this.logoPictureBox.Size = new System.Drawing.Size(87, 49);
            this.logoPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.logoPictureBox.TabIndex = 4;
            this.logoPictureBox.TabStop = false;
            // 
            // commandExtender
            // 
            this.commandExtender.CommandRepository = null;
            this.commandExtender.CommandSource = typeof(DriveStartupCommands);
            // The ids name the commands of DriveStartupCommands; items for which the wizard has no command
            // (feedback, view reports, and the debug menu's about and backup manager) stay unbound.
            this.commandExtender.SetCommandId(this.newToolStripMenuItem, DriveStartupCommands.CreteProject);
            this.commandExtender.SetCommandId(this.openToolStripMenuItem, DriveStartupCommands.OpenProject);
            this.commandExtender.SetCommandId(this.packageManagerToolStripMenuItem, DriveStartupCommands.PackageManager);
            this.commandExtender.SetCommandId(this.downloadAllToolStripMenuItem, DriveStartupCommands.DownloadAllParameters);
            this.commandExtender.SetCommandId(this.newToolStripButton, DriveStartupCommands.CreteProject);
            this.commandExtender.SetCommandId(this.openToolStripButton, DriveStartupCommands.OpenProject);
            this.commandExtender.SetCommandId(this.downloadAllToolStripButton, DriveStartupCommands.DownloadAllParameters);
            this.commandExtender.SetCommandId(this.stepDesignerToolStripMenuItem, DriveStartupCommands.StepDesigner);
            this.commandExtender.SetCommandId(this.saveToolStripMenuItem, DriveStartupCommands.SaveProject);
            this.commandExtender.SetCommandId(this.onlineHelpToolStripMenuItem, DriveStartupCommands.OpenUserManual);
            this.commandExtender.SetCommandId(this.parameterListToolStripMenuItem, DriveStartupCommands.BrowseParameters);
            this.commandExtender.SetCommandId(this.sendIssuesToolStripMenuItem, DriveStartupCommands.ReportBug);
            this.commandExtender.SetCommandId(this.saveParametersToolStripMenuItem, DriveStartupCommands.ExportParameters);
            this.commandExtender.SetCommandId(this.packagesToolStripMenuItem, DriveStartupCommands.SelectPackage);
            // 
            // DriveStartupShellBase
            // 
            this.ClientSize = new System.Drawing.Size(625, 422);
            this.Controls.Add(this.panel);
            this.Controls.Add(this.logoPictureBox);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.StatusStrip);
            this.Controls.Add(this.menuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip;
            this.MinimumSize = new System.Drawing.Size(500, 400);
            this.Name = "DriveStartupShellBase";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HandleFormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.HandleFormClosed);
            this.Load += new System.EventHandler(this.HandleLoad);
            this.StatusStrip.ResumeLayout(false);
            this.StatusStrip.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
