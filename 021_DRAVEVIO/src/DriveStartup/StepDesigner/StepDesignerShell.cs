/*
 * Hosts the step designer: a form with a Designer tab and an XML tab, a toolbar and menus whose
 * items are bound to commands, and a status strip. The constructor builds the controls first, then
 * hooks the XML editor, the project manager and the navigation service into this form. The command
 * repository is attached only once the form is first shown. Choosing a parameter source
 * reconfigures the shared StepDesignerContext and the browse dialog. The caption shows the current
 * file and a "*" while either the project or the XML editor holds unsaved changes. Clipboard menu
 * items are refreshed on tab and surface changes, and every timer tick.
 */
using Autofac;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.StepDesigner.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.StepDesigner.Core.Api;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.Controls.Parameters;
using System.IO;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.Controls;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.StepDesigner.Controls.Controls;
using DRAVEVIO.DriveStartup.StepDesigner.Commands;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.StepDesigner.Editors;
using DRAVEVIO.DriveStartup.StepDesigner.Controls.Forms;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.StepDesigner.Controls.Menu;
using DRAVEVIO.DriveStartup.StepDesigner.Controls;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.ViewManager;
using DRAVEVIO.StepDesigner.Core.Api.Projects;
using DRAVEVIO.StepDesigner.Core.Projects;
using DRAVEVIO.StepDesigner.Core.Api.Clipboard;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands;

namespace DRAVEVIO.DriveStartup.StepDesigner
{
    public partial class StepDesignerShell : ShellBase, IDockingManagerHost
    {
        /// <summary>
        /// Supplies CurrentFile and IsDirty, which drive the caption and the warning shown when
        /// leaving the XML tab.
        /// </summary>
        private readonly IDesignerProjectManager m_designerProjectManager;
        /// <summary>
        /// Cleaned up and given the file-loaded source under the name "ParameterSource" each time a
        /// file-based parameter source is loaded.
        /// </summary>
        protected IParametersSourceFactory m_parametersSourceFactory;
        private readonly ManageConfigpkgLanguagesForm m_configpkgLanguagesForm;
        private readonly ConfigpkgDefaultLanguageChangedEvent m_configpkgDefaultLanguageChangedEvent;
        private readonly IConfigpkgLanguageService m_configpkgLanguageService;
        /// <summary>
        /// Provides the active design surface whose clipboard is used while the Designer tab (index
        /// 0) is selected.
        /// </summary>
        private readonly ICacheingDesignSurfaceManager m_designSurfaceManager;
        private readonly DriveDefaultLanguageChangedEvent m_driveDefaultLanguageChangedEvent;
        private readonly IDriveLanguageService m_driveLanguageService;
        private readonly ExportConfigpkgTranslationsForm m_exportConfigpkgTranslationsForm;
        /// <summary>
        /// Invoked anew for each error or warning prompt to obtain an IUIService.
        /// </summary>
        private readonly ServiceFactory<IUIService> m_uiServiceFactory;

        /// <summary>
        /// Inserted as the first item of the status strip by AddStatusIndicator.
        /// </summary>
        private DriveStatusIndicator driveStatusIndicator;

        /// <summary>
        /// Created in SetDockingManager over toolStripArea, with startPageParent as the inner
        /// control.
        /// </summary>
        public DockingManager DockingManager { get; set; }
        /// <summary>
        /// Language source built from the last parameter file loaded; LoadDriveLanguages replaces
        /// it, so this path keeps at most one registered.
        /// </summary>
        IDriveLanguageSource m_driveLanguageSource;

        private MenuStrip menu;
        private ToolStripMenuItem fileMenu;
        public System.Windows.Forms.ToolStripMenuItem viewsToolStripMenuItem;
        private System.Windows.Forms.Panel toolStripArea;
        private System.Windows.Forms.Panel startPageParent;
        private ToolStripMenuItem miSave;
        private ToolStrip toolStrip;
        private ToolStripButton btnSave;
        private ToolStripMenuItem miExit;
        private ToolStripButton btnNewDocument;
        private ToolStripButton btnOpen;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem miNew;
        private ToolStripMenuItem miOpen;
        private ToolStripMenuItem helpMenu;
        private DRAVEVIO.DriveStartup.Forms.PictureBox pictureBox1;
        private ToolStripButton btnCompare;
        private DRAVEVIO.DriveStartup.Forms.ToolStripLabel toolStripLabel3;
        private ParameterSourceCombobox parameterSourceCombobox;
        private CommandExtender commandExtender;
        private OpenFileDialog openFileDialog;
        private DRAVEVIO.DriveStartup.Forms.ToolStripButton btnRun;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem miOpenRecent;
        protected ToolStripMenuItem saveAsToolStripMenuItem;
        #region controls of MDI display area
        /// <summary>
        /// Tab index 0 is the Designer tab and index 1 the XML tab;
        /// GetActiveDesignsurfaceClipboardHandler relies on index 0 being the design surface.
        /// </summary>
        private DRAVEVIO.DriveStartup.Forms.TabControl mdiTabControl;
        private DesignSurfaceTabPage designSurfaceTab;
        private TabPage xmlTabPage;
        private XmlFileEditor xmlFileEditor;
        #endregion
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem miParameters;
        private ToolStripMenuItem miConfiguration;
        private ToolStripMenuItem miBackup;
        private ToolStripSeparator toolStripSeparator5;
        private DRAVEVIO.DriveStartup.Forms.ToolStripButton btnProtect;
        private ToolStripMenuItem toolsMenu;
        private ToolStripMenuItem miProtect;
        private EditMenu editMenu;
        private DRAVEVIO.DriveStartup.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.Timer timer1;
        private ToolStripMenuItem miChangeLog;
        private ToolStripMenuItem miHelp;
        private ToolStripMenuItem miTransferLog;
        private ToolStripMenuItem debugMenu;
        private ToolStripMenuItem miControlsCounter;
        private ToolStripMenuItem miSafetyModule;
        private ConfigpkgLanguageCombobox configpkgLanguageCombobox;
        private DRAVEVIO.DriveStartup.Forms.ToolStripLabel toolStripConfigpkgLanguageLabel;
        private ToolStripMenuItem configpkgLanguagesMenu;
        private ToolStripMenuItem exportConfigpkgTranlsationsToolStripMenuItem;
        private ToolStripMenuItem exportCurrentLCAppToXmlToolStripMenuItem;
        private ToolStripMenuItem manageConfigpkgLanguagesToolStripMenuItem;

        /// <summary>
        /// Keys are full file paths; they are read each time the File menu opens and saved when the
        /// form closes.
        /// </summary>
        private readonly IRecentlyUsedService<string> m_recentlyUsedService;

        /// <summary>
        /// The order matters: controls must exist before docking, the status indicator and the
        /// event hooks touch them, and the caption is set last, once the project manager field is
        /// assigned.
        /// </summary>
        public StepDesignerShell(
            IComponentContext context, 
            IEventAggregator eventAggregator,
            IDesignerProjectManager designerProjectManager,
            IEnumerable<IParameterSource> parameterSources,
            IRecentlyUsedService<string> recentlyOpenedFilesService,
            ICacheingDesignSurfaceManager cacheingDesignSurfaceManager,
            INavigationService navigationService,
            IDriveLanguageService driveLanguageService,
            DriveDefaultLanguageChangedEvent driveLanguageChangedEvent,
            IConfigpkgLanguageService configpkgLanguageService,
            ConfigpkgDefaultLanguageChangedEvent configpkgDefaultLanguageChangedEvent,
            ManageConfigpkgLanguagesForm addConfigpkgLanguageForm,
            ExportConfigpkgTranslationsForm exportConfigpkgTranslationsForm,
            ServiceFactory<IUIService> uiServiceFactory,
            IParametersSourceFactory parametersSourceFactory,
            IDSLoggerManager loggerManager,
            DriveStatusIndicator driveStatusIndicator) : base(eventAggregator, context, loggerManager)
        {
            InitializeComponent();
            // SetDockingManager uses toolStripArea and startPageParent, so it must follow
            // InitializeComponent.
            SetDockingManager();

            this.driveStatusIndicator = driveStatusIndicator;
            AddStatusIndicator(context);

            // The XML editor is created by designer code, so the container fills its properties
            // here instead of through construction.
            context.InjectProperties(xmlFileEditor);
            m_designerProjectManager = designerProjectManager;
            m_recentlyUsedService = recentlyOpenedFilesService;
            m_designSurfaceManager = cacheingDesignSurfaceManager;
            m_driveLanguageService = driveLanguageService;
            m_driveDefaultLanguageChangedEvent = driveLanguageChangedEvent;
            m_configpkgLanguageService = configpkgLanguageService;    
            m_configpkgDefaultLanguageChangedEvent = configpkgDefaultLanguageChangedEvent;
            m_configpkgLanguagesForm = addConfigpkgLanguageForm;
            m_exportConfigpkgTranslationsForm = exportConfigpkgTranslationsForm;
            m_uiServiceFactory = uiServiceFactory;
            m_parametersSourceFactory = parametersSourceFactory;
            // Removing before adding keeps a single subscription even if this line runs more than
            // once.
            this.mdiTabControl.Selecting -= TabControlSelecting;
            this.mdiTabControl.Selecting += TabControlSelecting;
            this.designSurfaceTab.OnDesignSurfaceChanged += designSurface_Changed;
            this.designSurfaceTab.Connect(context.Resolve<IWizardContext>());

            // Fills the toolbar combobox with every registered parameter source.
            this.parameterSourceCombobox.SetDataSource(parameterSources);

            this.m_designerProjectManager.PropertyChanged -= DesigersProjectManager_PropertyChanged;
            this.m_designerProjectManager.PropertyChanged += DesigersProjectManager_PropertyChanged;
            // Replaces the Run image loaded from the form resources with the drive startup icon.
            this.btnRun.Image = global::DRAVEVIO.DriveStartup.ResourcesLib.Properties.Resources.DriveStartupIcon.ToBitmap();

            // The editor is both attached as an observer of the watching subject and given it as
            // its Subject.
            var watchingSubject = context.Resolve<ProjectWatchingSubject>();
            watchingSubject.Attach(this.xmlFileEditor);
            this.xmlFileEditor.Subject = watchingSubject;

            // The schema and persister let the editor check and write step definitions; both were
            // null after InitializeComponent.
            this.xmlFileEditor.SchemaFileContent = global::DRAVEVIO.DriveStartup.ResourcesLib.Properties.Resources.StepsDefinitionSchema;
            this.xmlFileEditor.StepsPersister = context.Resolve<IWziardStepsPersister>();
            
            this.xmlFileEditor.PropertyChanged += xmlFileEditor_ContentChanged;

            // Hands this form's XML editor to the save commands and the save wizard component, and
            // this shell to the language settings command.
            context.Resolve<SaveXMLAsCommand>().Editor = this.xmlFileEditor;
            context.Resolve<SaveXMLAsWizardComponent>().Editor = this.xmlFileEditor;
            context.Resolve<SaveXMLCommand>().Editor = this.xmlFileEditor;
            context.Resolve<LanguageSettingsCommand>().Shell = this;

            // The explicit cast throws if the current step is not an IWizardStep; a null step
            // passes through and HandleStep ignores it.
            navigationService.StepChanged += (s, e) => HandleStep((IWizardStep)navigationService.CurrentStep);
            // Starts with no dirty mark, showing whatever CurrentFile holds.
            SetToBeSavedCaption(false);
        }

        /// <summary>
        /// Forwards the docking host's Closed event to the form's own Closed event.
        /// </summary>
        event EventHandler IDockingManagerHost.Closed
        {
            add { this.Closed += value; }
            remove { this.Closed -= value; }
        }

        /// <summary>
        /// The extender gets its repository only here; until the form is first shown, the bindings
        /// set in InitializeComponent have no repository (it is set to null there).
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            RegisterCommands();
            base.OnShown(e);
        }

        /// <summary>
        /// The recent files list is persisted before the base class handles closing.
        /// </summary>
        protected override void ShellFormClosing(object sender, FormClosingEventArgs e)
        {
            m_recentlyUsedService.Save();
            base.ShellFormClosing(sender, e);
        }

        /// <summary>
        /// Index 0 is skipped, so selecting the first entry changes nothing; any other entry
        /// becomes the current working configpkg language.
        /// </summary>
        private void configpkgLanguageCombobox_SelectedIndexChanged(object c, EventArgs e)
        {
            ToolStripComboBox toolstripcombobox = (ToolStripComboBox)c;
            if (toolstripcombobox.SelectedIndex != 0)
            {
                ConfigpkgLanguageComboBoxItem item = (ConfigpkgLanguageComboBoxItem)toolstripcombobox.SelectedItem;
                m_configpkgLanguageService.SetCurrentWorkingConfigpkgLanguage(item.ConfigpkgLanguageSourceItem);
            }
        }

        /// <summary>
        /// Rebuilds the parameter setup whenever the source changes. A file-based item shows its
        /// selector and loads the chosen url; any other item uses the drive's browser, the
        /// "Composite" provider and the container's persister. Either way, the browse dialog is
        /// handed the resulting browser, provider and persister at the end.
        /// </summary>
        private void parameterSourceCombobox_SelectedIndexChanged(object c, EventArgs e)
        {
            BrowseParametersDialog browseDialog = Context.Resolve<BrowseParametersDialog>();
            browseDialog.EnableMultiselection = false;
            StepDesignerContext sdContext = Context.Resolve<StepDesignerContext>();
            ToolStripComboBox combobox = (ToolStripComboBox)c;
            // Browser, source and source type are cleared first, so a cancelled or failed file
            // load leaves them null unless resetting to index 0 refills them.
            sdContext.ParameterBrowser = null;
            sdContext.ParameterSource = null;
            sdContext.ParameterSourceType = null;
            ParameterSourceComboBoxItem selectedItem = (ParameterSourceComboBoxItem)combobox.SelectedItem;

            if (selectedItem.UrlTbxEnabled)
            {
                FileUrlSelector selector = (FileUrlSelector)Activator.CreateInstance(selectedItem.SelectorType);
                // Runs before the selector is shown, so file-derived drive languages are removed
                // even when the user cancels.
                RemoveParametersExportLanguageSources();
                try
                {
                    if (selector.Display() == DialogResult.OK)
                    {
                        string url = selector.Url;
                        Type sourceType = selectedItem.ParameterSourceType;
                        // The source is matched by exact runtime type; any exception while finding
                        // or loading it is reported by the catch below.
                        IParameterSource parameterSource = Context.Resolve<IEnumerable<IParameterSource>>().Where(x => x.GetType() == sourceType).SingleOrDefault();
                        ((IParameterLoader)parameterSource).Load(url);
                        // Languages and registration are refreshed only after Load succeeds.
                        LoadDriveLanguages(parameterSource);
                        RegisterParameterSource(parameterSource);
                        sdContext.ParameterBrowser = new GroupBrowserAdapter(selectedItem.Name, parameterSource, this.m_driveLanguageService);
                        //Uses the selected parameters source to feed the parameters providers by the StepDesignerContext
                        sdContext.ParametersProvider = sdContext.ParameterBrowser as IParametersProvider;
                        sdContext.ParametersPersister = sdContext.ParameterBrowser as IParameterPersister;
                        sdContext.ParameterSourceType = selectedItem.ParameterSourceType;
                        // Only the text before the first ';' is kept, e.g. "a.xml;b.xml" gives
                        // "a.xml".
                        sdContext.ParameterSource = url.Split(new char[] { ';' }).FirstOrDefault();
                    }
                    else
                    {
                        // Setting the index raises this handler again for the first item when the
                        // index actually changes; that nested call configures the context before
                        // this one continues.
                        combobox.SelectedIndex = 0;
                    }
                }
                catch (Exception exc)
                {
                    m_uiServiceFactory().ConfirmError(exc.Message, Translator.Translate("PARAMETER_READ_ERROR"));
                }
            }
            else
            {
                sdContext.ParameterBrowser = Context.Resolve<IGroupBrowser>();
                sdContext.ParametersProvider = Context.ResolveNamed<IParametersProvider>("Composite");
                sdContext.ParametersPersister = Context.Resolve<IParameterPersister>();
                sdContext.ParameterSourceType = selectedItem.ParameterSourceType;
                // The literal "Drive" marks the live drive as the parameter source.
                sdContext.ParameterSource = "Drive";
            }
            browseDialog.SetGroupBrowser(sdContext.ParameterBrowser, sdContext.ParametersProvider, sdContext.ParametersPersister);
        }

        /// <summary>
        /// Takes a ToList snapshot before removing, so the service's list is not changed while it
        /// is being enumerated.
        /// </summary>
        private void RemoveParametersExportLanguageSources()
        {
            foreach (var source in this.m_driveLanguageService.ListLangaugeSources().Where(x => x is ParametersExportFileDriveLanguagesSource).ToList())
            {
                this.m_driveLanguageService.RemoveLangaugeSource(source);
            }
        }

        /// <summary>
        /// Wired to the Controls Counter item of the hidden Debug menu; shows the current counter
        /// value.
        /// </summary>
        private void startStepDesignerToolStripButton_Click(object sender, EventArgs e)
        {
            MessageBox.Show(ControlsCounter.Value.ToString(), "Open");
        }

        /// <summary>
        /// Wired to File &gt; Exit.
        /// </summary>
        private void stopStepDesignerToolStripButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void manageConfigpkgLanguagesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_configpkgLanguagesForm.ShowDialog();
        }
   
        /// <summary>
        /// The submenu is rebuilt each time the File menu opens, so it reflects the current recent
        /// list.
        /// </summary>
        private void recentlyOpenedFilesToolStripMenu_DropDownOpening(object sender, EventArgs e)
        {
            miOpenRecent.DropDownItems.Clear();
            foreach (string fileName in m_recentlyUsedService.ItemKeys)
            {
                string fullFilename = fileName;
                var item = new DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
                // The menu shows only the file name, while the tooltip and the command get the
                // full path.
                item.Text = Path.GetFileName(fullFilename);
                item.Click += (s, ee) =>
                {
                    // A recent file is opened through the same OpenStepDefinition command as the
                    // Open button.
                    Context.Resolve<ICommandRepository>().GetCommand(StepDesignerCommands.OpenStepDefinition).Execute(fullFilename);
                };
                item.ToolTipText = fullFilename;
                miOpenRecent.DropDownItems.Add(item);
            }
        }

        /// <summary>
        /// On any tab other than 0, the first control of that tab must be an IClipboardProvider, or
        /// the cast throws. On tab 0 the active design surface is used, and null is returned when
        /// it provides no clipboard.
        /// </summary>
        private IClipboardHandler GetActiveDesignsurfaceClipboardHandler()
        {
            if (mdiTabControl.SelectedIndex != 0)
            {
                return (IClipboardHandler)((IClipboardProvider)mdiTabControl.SelectedTab.Controls[0]).GetClipboard();
            }
            var provider = m_designSurfaceManager.ActiveDesignSurface as IClipboardProvider;
            if (provider != null)
            {
                return (IClipboardHandler)provider.GetClipboard();
            }
            return null;
        }

        /// <summary>
        /// The clipboard items are refreshed before the property grid is pointed at the new
        /// surface's host.
        /// </summary>
        private void designSurface_Changed(DesignSurface designSurface)
        {
            RefreshClipboardToolStripItems();
            HandleDesignSurface(designSurface);
        }

        /// <summary>
        /// A null surface, or one with no IDesignerHost, sets the grid's host to null, which
        /// detaches it.
        /// </summary>
        private void HandleDesignSurface(DesignSurface designSurface)
        {
            PropertiesGrid propertiesGrid = this.Context.Resolve<PropertiesGrid>();
            IDesignerHost host = null;
            if (designSurface != null)
            {
                host = designSurface.GetService(typeof(IDesignerHost)) as IDesignerHost;
            }
            if (propertiesGrid != null)
            {
                propertiesGrid.DesignerHost = host;
            }
        }

        private void RegisterCommands()
        {
            commandExtender.CommandRepository = Context.Resolve<ICommandRepository>();
        }

        private void SetDockingManager()
        {         
            // The docking area lives inside toolStripArea, and startPageParent, which holds the
            // tab control, fills the space left by docked windows.
            DockingManager = new DockingManager(toolStripArea, VisualStyle.Office2003);
            this.DockingManager.ResetColors();
            DockingManager.InnerControl = startPageParent;
            DockingManager.AutoResize = true;
            DockingManager.AllowResize = true;
        }

        /// <summary>
        /// The indicator is connected to the wizard context before it is shown, at position 0 of
        /// the status strip.
        /// </summary>
        private void AddStatusIndicator(IComponentContext context)
        {
            driveStatusIndicator.Connect(context.Resolve<IWizardContext>());
            this.statusStrip1.Items.Insert(0, driveStatusIndicator);
        }

        /// <summary>
        /// Wired to "Export Configpkg Translations..." and shows that form modally.
        /// </summary>
        private void toolStripMenuItem5_Click(object sender, EventArgs e)
        {
            m_exportConfigpkgTranslationsForm.ShowDialog();
        }

        /// <summary>
        /// Selects the step's element in the XML editor; an identifier Step1 yields the search text
        /// Id="Step1".
        /// </summary>
        private void HandleStep(IWizardStep wizardStep)
        {
            if (wizardStep != null)
            { 
                xmlFileEditor.SelectXmlTag("Id=\"" + wizardStep.Identyfier + "\"");
            }
        }

        /// <summary>
        /// IsOpen and IsDirty changes both recompute the caption from IsDirty.
        /// </summary>
        private void DesigersProjectManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsOpen")
            {
                SetToBeSavedCaption(this.m_designerProjectManager.IsDirty);
            }
            if (e.PropertyName == "IsDirty")
            {
                SetToBeSavedCaption(this.m_designerProjectManager.IsDirty);
            }
        }

        /// <summary>
        /// Drives the same caption as the project manager; whichever event fires last decides the
        /// mark.
        /// </summary>
        private void xmlFileEditor_ContentChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ContentModified"))
            {
                SetToBeSavedCaption(((XmlFileEditor)sender).ContentModified);
            }
        }

        /// <summary>
        /// Format "{0} ({2}) {1}" puts the product name between file and mark: file "a.xml", dirty,
        /// gives "a.xml (DriveStartup StepDesigner) *"; with no file, it gives " (DriveStartup
        /// StepDesigner) ".
        /// </summary>
        private void SetToBeSavedCaption(bool dirty)
        {
            string dirtyMark = dirty ? "*" : string.Empty;
            string caption = m_designerProjectManager.CurrentFile ?? string.Empty;
            caption = string.Format("{0} ({2}) {1}", caption, dirtyMark, "DriveStartup StepDesigner");
            InvokeOnGui(form => form.Text = caption);
        }

        /// <summary>
        /// Fires every 500 ms and walks the top menu items and all nested drop-down items; only
        /// ClipboardToolStripitem entries react.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            this.menu.Items.OfType<ToolStripMenuItem>().Descendants(x => x.DropDownItems.OfType<ToolStripMenuItem>()).ForEach(RefreshClipboardToolStripItem);
        }

        /// <summary>
        /// Refreshes all menu items against the clipboard handler of the active view.
        /// </summary>
        private void RefreshClipboardToolStripItems()
        {
            // The handler is looked up once and shared by every item in this pass.
            IClipboardHandler handler = GetActiveDesignsurfaceClipboardHandler();
            this.menu.Items.OfType<ToolStripMenuItem>().Descendants(x => x.DropDownItems.OfType<ToolStripMenuItem>()).ForEach(x => RefreshClipboardToolStripItem(x, handler));
        }

        /// <summary>The timer's pass: a clipboard item refreshes against the handler it last got.</summary>
        private void RefreshClipboardToolStripItem(ToolStripMenuItem item)
        {
            (item as ClipboardToolStripitem)?.Refresh();
        }

        /// <summary>
        /// Gives the item a new handler, which the timer's pass then keeps reusing.
        /// </summary>
        private void RefreshClipboardToolStripItem(ToolStripMenuItem item, IClipboardHandler handler)
        {
            (item as ClipboardToolStripitem)?.Refresh(handler);
        }

        /// <summary>
        /// Switching tabs changes which clipboard handler applies.
        /// </summary>
        private void mdiTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshClipboardToolStripItems();
        }

        /// <summary>
        /// Moving to the Designer tab checks for unsaved XML edits; moving to any other tab checks
        /// the project's IsDirty. When a check is true, a true result from ConfirmWarning cancels
        /// the switch.
        /// </summary>
        private void TabControlSelecting(object c, TabControlCancelEventArgs e)
        {
            if (e.TabPage is DesignSurfaceTabPage ? xmlFileEditor.ContentModified : m_designerProjectManager.IsDirty)
            {
                e.Cancel = m_uiServiceFactory().ConfirmWarning(Translator.Translate("SAVE_STEPS_FIRST"), Translator.Translate("SAVE_STEPS_FIRST_QUESTION"));
            }
        }

        /// <summary>
        /// Removes the previous file-based language source, then builds a new one from the
        /// parameter source's SupportedDriveLanguagesList and registers it.
        /// </summary>
        private void LoadDriveLanguages(IParameterSource parameterSource)
        {
            if (this.m_driveLanguageSource != null)
            {
                this.m_driveLanguageService.RemoveLangaugeSource(m_driveLanguageSource);
            }
            m_driveLanguageSource = new ParametersExportFileDriveLanguagesSource();
            ((IEnumerable<IDriveLanguageSourceItem>)parameterSource.SupportedDriveLanguagesList).ForEach(item => m_driveLanguageSource.Add(item));
            this.m_driveLanguageService.AddLangaugeSource(m_driveLanguageSource);
        }

        /// <summary>
        /// Cleanup runs before Register, so the factory holds only the newly loaded source under
        /// "ParameterSource".
        /// </summary>
        private void RegisterParameterSource(IParameterSource parameterSource)
        {
            m_parametersSourceFactory.Cleanup();
            m_parametersSourceFactory.Register("ParameterSource", parameterSource);
        }

        /// <summary>
        /// The components container holds timer1 (created with it), so disposing it also disposes
        /// the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
