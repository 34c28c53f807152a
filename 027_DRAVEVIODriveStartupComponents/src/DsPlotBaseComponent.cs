/*
 * Serves as the base for wizard components that host a plot control. It forwards titles,
 * translations and language switches to the control once the control exists, and otherwise falls
 * back to the configuration. Connect resolves the services, subscribes to language, dongle and
 * connection events, and, when a project is open, works out the plots folder: a main absolute
 * folder plus a relative part built from the step or parent identifier, a multi-drive prefix and
 * the data binding. Saved plots live there as numbered .pls images with .txt data.
 * TryLoadOtherPlots rebuilds the list of them and the highest number, which AddPlotToReport then
 * extends. Whenever the device is connected, each data item gets its board identifier rewritten,
 * either from the detected-board mapping or from a single matching channel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Windows.Forms;

using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Properties;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;
using DRAVEVIO.DriveStartup.Controls.Ploting;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Events;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

using Core.Lib.Extensions;

using Microsoft.Practices.Prism.PubSubEvents;
using Item = DRAVEVIO.DriveStartup.Controls.Common.ImageChooser.Item;

namespace DRAVEVIO.DriveStartup.Components
{
    public abstract partial class DsPlotBaseComponent<T, TConfig> : DsGenericComponent<T, TConfig>
        where T : Plot, new()
        where TConfig : ComponentConfig, new()
    {
        protected ToolStripMenuItem m_addToReportItem;
        protected ApplicationLanguageChangedEvent m_applicationLanguageChangedEvent;
        /// <summary>
        /// Plot comments cached from the control; ValueMeaningBuilder returns them whatever value
        /// it is given.
        /// </summary>
        protected string m_comments;
        protected IDriveConnectivityService m_connectivityService;
        /// <summary>
        /// Relative part of the plots folder, for example Step1\Drive2\P5. It stays null when
        /// Connect returns early, and HasPlotsDir then reports no folder.
        /// </summary>
        protected string m_currentPlotsDirRelativePath;
        protected DongleIdSetEvent m_dongleIdSetEvent;
        protected IEventAggregator m_eventAggregator;
        protected IFileSystem m_fileSystem;
        protected IMemoryInterruptManager m_memoryInterruptManager;
        protected IMemoryUtils m_memoryUtils;
        protected string m_mainPlotsDirAbsolutePath;
        /// <summary>
        /// Saved plot images known to this component. Each item carries its number, its relative
        /// path, its full path and whether it is attached to the report.
        /// </summary>
        protected List<Item> m_otherPlots;
        /// <summary>
        /// Highest plot number found or created so far. AddPlotToReport increments it before
        /// saving, so new files never reuse a listed number.
        /// </summary>
        protected int m_otherPlotsCurrentNumber;
        protected IProjectPathProvider m_pathProvider;
        protected IPlotSerializationManager m_plotSerializationManager;
        protected ToolStripMenuItem m_plotsListItem;
        protected ISignalsPlotSubscriptionManager m_plotSubscriptionManager;
        protected IProjectManagementService m_projectManager;
        protected IUIService m_uiService;
        /// <summary>
        /// Holds the value only while the control exists; before that, Value reads from the
        /// configuration instead.
        /// </summary>
        private string m_value;

        public virtual ICollection<DataItem> DataItems
        {
            // Without a control, each read returns a fresh empty collection, so items added to it
            // are lost.
            get { return IsControlCreated ? Control.ReadOnlyDataItems : new Collection<DataItem>(); }
        }

        public override string DisplayName
        {
            set
            {
                base.DisplayName = value;
                if (IsControlCreated)
                {
                    // Uses TranslatedDisplayName rather than the raw value, so the title shows the
                    // text in the current language.
                    Control.Title = TranslatedDisplayName;
                }
            }
        }

        public virtual bool HasAnyData
        {
            get { return IsControlCreated ? Control.HasAnyData : false; }
        }

        public override string TranslatedDisplayName
        {
            set
            {
                base.TranslatedDisplayName = value;
                if (IsControlCreated)
                {
                    Control.Title = value;
                }
            }
        }

        public override string Value
        {
            // Before the control is created, the configuration is the only source of the value;
            // afterwards the field set by the owner wins.
            get { return IsControlCreated ? m_value : GetConfigValue(); }
            set { m_value = value; }
        }

        public override bool ValueRequired
        {
            // A plot never blocks the wizard for lack of a value, and assignments are ignored.
            get { return false; }
            set { }
        }

        protected virtual IEnumerable<ToolStripItem> AdditionalMenuItems
        {
            get
            {
                // Each read of this property rebuilds both menu items. The old items are unhooked
                // and disposed first, so repeated reads leave neither stray handlers nor
                // undisposed items behind.
                var toolStripItemCollection = new List<ToolStripItem>();

                if (m_plotsListItem != null)
                {
                    m_plotsListItem.Click -= LoadPlotFromFile;
                    m_plotsListItem.Dispose();
                    m_plotsListItem = null;
                }

                m_plotsListItem = new ToolStripMenuItem
                                  {
                                      Text = Translator.Translate(TextConstants.Plots), Image = Properties.Resources.PlotList
                                  };
                m_plotsListItem.Click += LoadPlotFromFile;
                toolStripItemCollection.Add(m_plotsListItem);

                if (m_addToReportItem != null)
                {
                    m_addToReportItem.Click -= AddPlotToReport;
                    m_addToReportItem.Dispose();
                    m_addToReportItem = null;
                }

                m_addToReportItem = new ToolStripMenuItem
                                    {
                                        Text = Translator.Translate(TextConstants.AttachPlotToReport),
                                        Image = Properties.Resources.AttachPlot
                                    };
                m_addToReportItem.Click += AddPlotToReport;
                toolStripItemCollection.Add(m_addToReportItem);

                // Returned as an array, so callers get a snapshot while the two fields keep the
                // live items for OnLanguageChange to retitle.
                return toolStripItemCollection.ToArray();
            }
        }

        public override bool AddOrUpdateTranslation(string translation, string translationId, string languageId, bool ifTranslated)
        {
            // The configuration's result is what callers see. The control is updated regardless
            // and stamped with the local time, and it must already exist here.
            var result = Config.AddOrUpdateTranslation(this, translation, translationId, languageId, ifTranslated);
            Control.AddOrUpdateTranslation(new TranslationEntry(translation, translationId, languageId, ifTranslated, DateTime.Now, this));
            return result;
        }

        public virtual void Clear()
        {
            Control.Clear();
        }

        public override void Connect(IWizardContext context)
        {
            // Base wiring runs first so context-dependent state is ready before the services below
            // are resolved.
            base.Connect(context);
            m_connectivityService = context.Resolve<IDriveConnectivityService>();
            m_fileSystem = context.Resolve<IFileSystem>();
            m_plotSerializationManager = context.Resolve<IPlotSerializationManager>();
            m_pathProvider = context.Resolve<IProjectPathProvider>();
            m_memoryUtils = context.Resolve<IMemoryUtils>();
            m_memoryInterruptManager = context.Resolve<IMemoryInterruptManager>();
            m_plotSubscriptionManager = context.Resolve<ISignalsPlotSubscriptionManager>();
            m_uiService = context.Resolve<IUIService>();
            m_eventAggregator = context.Resolve<IEventAggregator>();

            // These subscriptions are made on every Connect, unlike the connection event below.
            m_applicationLanguageChangedEvent = m_eventAggregator.GetEvent<ApplicationLanguageChangedEvent>();
            m_applicationLanguageChangedEvent.Subscribe(OnLanguageChange);
            m_dongleIdSetEvent = m_eventAggregator.GetEvent<DongleIdSetEvent>();
            m_dongleIdSetEvent.Subscribe(OnDongleIdSetEvent);
            // Removing before adding keeps at most one subscription from this instance, even if
            // Connect runs twice.
            m_connectivityService.ConnectionStatusChanged -= ConnectivityServiceOnConnectionStatusChanged;
            m_connectivityService.ConnectionStatusChanged += ConnectivityServiceOnConnectionStatusChanged;

            // The list is created before the early return so the menu handlers always have a list,
            // even in the designer.
            m_otherPlots = new List<Item>();
            // The designer has no project file, so there are no plot folders.
            if (IsDesignMode || !context.TryResolve(out m_projectManager))
            {
                return;
            }

            // The main path comes from the subclass and the relative path from CurrentPlotPath,
            // which needs m_pathProvider and m_projectManager set above.
            m_mainPlotsDirAbsolutePath = MainPlotPath(m_projectManager);
            m_currentPlotsDirRelativePath = CurrentPlotPath();
        }

        public override void Disconnect()
        {
            base.Disconnect();
            m_eventAggregator = null;
            if (m_connectivityService != null)
            {
                m_connectivityService.ConnectionStatusChanged -= ConnectivityServiceOnConnectionStatusChanged;
            }
            // Re-applies board identifiers to the data items. It does nothing unless a live,
            // undisposed control exists and the device is connected.
            CustomizeDataItems(true);
        }

        protected abstract void ConnectivityServiceOnConnectionStatusChanged(object sender, EventArgs eventArgs);

        protected abstract string GetDataFilePath(IProjectManagementService projectManager);

        protected abstract string MainPlotPath(IProjectManagementService projectManager);

        public override void FillDriveLanguageTranslations(IDriveLanguageTranslationsProvider driveLanguageTranslationsProvider)
        {
            base.FillDriveLanguageTranslations(driveLanguageTranslationsProvider);
            if (IsControlCreated)
            {
                Control.FillDriveLanguageTranslations(driveLanguageTranslationsProvider);
            }
        }

        public override void OnConfigpkgLanguageChanged(int configpkgLanguageEnum)
        {
            base.OnConfigpkgLanguageChanged(configpkgLanguageEnum);
            if (IsControlCreated)
            {
                Control.OnConfigpkgLanguageChanged(configpkgLanguageEnum);
            }
        }

        public override void OnDriveLanguageChanged(int driveLanguageEnum)
        {
            base.OnDriveLanguageChanged(driveLanguageEnum);
            if (IsControlCreated)
            {
                Control.OnDriveLanguageChanged(driveLanguageEnum);
            }
        }

        public override void RefreshTranslatedTexts()
        {
            base.RefreshTranslatedTexts();
            if (IsControlCreated)
            {
                Control.Title = TranslatedDisplayName;
                Control.Tooltip = TranslatedDescription;
                Control.RefreshTranslatedTexts();
            }
        }

        /// <summary>
        /// The argument is ignored; the meaning shown for any value is the plot's comment text.
        /// </summary>
        public override string ValueMeaningBuilder(string val)
        {
            return m_comments;
        }

        internal virtual void SetDataBinding(string dataBinding)
        {
            DataBinding = dataBinding;
        }

        protected virtual LiveDataItem CreateDataItem(DataItemConfig diConfig, ParameterAddress pa)
        {
            // Copies bit, offset, scale and binding from the config onto a live item addressed by
            // pa; the display name becomes its label.
            var item = new LiveDataItem(diConfig.DisplayName, pa);
            item.Bit = diConfig.Bit;
            item.Offset = diConfig.Offset;
            item.Scale = diConfig.Scale;
            item.DataBinding = diConfig.DataBinding;

            return item;
        }

        protected virtual string CurrentPlotPath()
        {
            // Builds step\prefix\binding. For example, step Step1, prefix Drive2 and binding P5
            // give Step1\Drive2\P5; an empty prefix gives Step1\P5.
            var projectName = string.Empty;
            var elementName = string.Empty;
            if (ParentStep != null)
            {
                projectName = ParentStep.Identyfier;
            }

            // The parent component's identifier is used only when the step gives none or there is
            // no step.
            if (string.IsNullOrEmpty(projectName) && ParentComponent != null)
            {
                projectName = ParentComponent.Identyfier;
            }

            elementName = m_pathProvider.GetMultiDrivePrefix(Configuration, m_projectManager.CurrentProject);

            if (!string.IsNullOrEmpty(elementName))
            {
                // The separator is added only for a non-empty prefix, so no double backslash
                // appears.
                elementName = $@"{elementName}\";
            }

            return $@"{projectName}\{elementName}{(DataBinding ?? string.Empty)}";
        }

        protected virtual string CurrentPlotPathOld()
        {
            // The path is just the data binding, with no step or drive prefix; a null binding
            // gives an empty string.
            return $@"{(DataBinding ?? string.Empty)}";
        }

        protected virtual void CustomizeDataItems(bool updateIfOpcAddressesNotAssigned = true)
        {
            // Each guard below returns quietly, so the method is harmless when called during
            // teardown or while disconnected.
            if (Control == null)
            {
                return;
            }

            if (m_connectivityService == null)
            {
                return;
            }

            if (((Control) Control).IsDisposed)
            {
                return;
            }

            if (!m_connectivityService.IsConnectedToDevice)
            {
                return;
            }

            // When detected boards are recorded, each item's relative binding is mapped to a
            // direct address, and the flag below is not consulted.
            if (Configuration.Contains(ConfigurationConstants.DetectedBoardsConfigurationItemName))
            {
                var mapping = ConfigurationHelper.GetMapping(Configuration);

                Control.ReadOnlyDataItems.ForEach(item => { CustomizeDataItem(item, mapping); });
                return;
            }

            if (updateIfOpcAddressesNotAssigned)
            {
                Control.ReadOnlyDataItems.ForEach(item =>
                {
                    // Items that already hold a valid OPC board identifier keep it.
                    if (OpcBoardIdentyfier.IsValid(((DriveAddress) item.ParameterAddress).BoardIdentyfier)) { return; }
                    var fullRowChannels = m_connectivityService.Channels.Where(ch => ch.BoardType == ((DriveAddress) item.ParameterAddress).BoardIdentyfier);
                    if(fullRowChannels == null){ return; }
                    // An identifier is set only when exactly one connected channel has a board
                    // type equal to the item's current identifier; zero or several matches leave
                    // the item unchanged. The cast assumes a drive address and throws otherwise.
                    if (fullRowChannels.Count() == 1) { SetRowDataItemBoardIdentifier(item, fullRowChannels.Single()); }
                });
            }
        }

        protected virtual void DataItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnValueChanged(e);
        }

        protected override void InitializeFromConfig()
        {
            base.InitializeFromConfig();
            // The title comes from the config here, and the comments are cached so
            // ValueMeaningBuilder works before any comment edit.
            Control.Title = Config.TranslatedDisplayName;

            m_comments = Control.Comments;
        }

        protected virtual void OnDongleIdSetEvent(DongleIdSetEventArgument e)
        {
            CustomizeDataItems(true);
        }

        protected virtual void OnLanguageChange(ApplicationLanguageChangedEventArgument languageChange)
        {
            if(IsControlCreated)
            {
                // The plot's own texts are rebuilt only when it exists, while the menu items are
                // retitled whenever they exist.
                Control.InitializeComponentText();
            }

            if (m_plotsListItem != null)
            {
                m_plotsListItem.Text = Translator.Translate(TextConstants.Plots);
            }

            if (m_addToReportItem != null)
            {
                m_addToReportItem.Text = Translator.Translate(TextConstants.AttachPlotToReport);
            }
        }

        protected virtual void Plot_DataItemPropertyMappedToViewChanged(object sender, EventArgs e)
        {
            OnValueChanged(e);
        }

        protected virtual void Plot_ViewChangedByUser(object sender, EventArgs e)
        {
            OnValueChanged(e);
        }

        protected virtual void PlotCommentsChanged(object sender, EventArgs e)
        {
            if (Control != null)
            {
                // The cache is refreshed before the value change is raised, so listeners reading
                // the meaning see the new comments.
                m_comments = Control.Comments;
            }

            OnValueChanged(e);
        }

        protected virtual string SavePlot(string plotFileName, bool serializePlot)
        {
            // For plotFileName 3 this writes 3.pls as the bitmap and 3.txt as data, and returns
            // relative\3.pls.
            var plotseriesFileName = plotFileName + ".pls";

            var fullDirPath = m_fileSystem.Path.Combine(m_mainPlotsDirAbsolutePath, m_currentPlotsDirRelativePath);
            // Creates the whole folder chain if needed, so saving works on the first plot.
            m_fileSystem.Directory.CreateDirectory(fullDirPath);

            Control.SaveToBitmap(m_fileSystem.Path.Combine(fullDirPath, plotseriesFileName), true);

            var fileName = plotFileName + ".txt";
            Control.SaveToTxtFile(m_fileSystem.Path.Combine(fullDirPath, fileName));

            if(serializePlot)
            {
                // The serialization file name is chosen by the manager; only the folder and base
                // name are passed in.
                var serializationFileName = m_plotSerializationManager.GenerateFileName(fullDirPath, plotFileName);
                Control.SerializeTo(serializationFileName);
            }

            // The path is returned relative to the main folder, matching how items and
            // configuration values store it.
            return m_fileSystem.Path.Combine(m_currentPlotsDirRelativePath, plotseriesFileName);
        }

        protected virtual void TryLoadOtherPlots()
        {
            if (!HasPlotsDir())
            {
                return;
            }

            var dir = m_fileSystem.Path.Combine(m_mainPlotsDirAbsolutePath, m_currentPlotsDirRelativePath);
            try
            {
                // The list and counter are reset before the existence check, so a vanished folder
                // leaves an empty list and numbering restarting at 1.
                m_otherPlots.Clear();
                m_otherPlotsCurrentNumber = 0;

                if (!m_fileSystem.Directory.Exists(dir))
                {
                    return;
                }

                var dirInfo = new DirectoryInfo(dir);
                var currentDirFiles = dirInfo.GetFiles("*.pls", SearchOption.TopDirectoryOnly)
                    .Where(f => System.Text.RegularExpressions.Regex.IsMatch(f.Name, @"\A\d+\.pls\z")).ToArray();

                for (var i = 0; i < currentDirFiles.Length; i++)
                {
                    var imagePathWithoutExtension = currentDirFiles[i];

                    var imageItemValue = m_fileSystem.Path.Combine(m_currentPlotsDirRelativePath, imagePathWithoutExtension.Name);

                    // A digit-only name too long for int makes Parse throw; the catch below then
                    // logs it and keeps only the items read before it.
                    var numberFromFileName = int.Parse(m_fileSystem.Path.GetFileNameWithoutExtension(imagePathWithoutExtension.Name));
                    var imageItemText = m_fileSystem.Path.Combine(m_mainPlotsDirAbsolutePath, imageItemValue);

                    // A plot is marked attached when any configuration item's value equals its
                    // relative path.
                    if(this.Configuration.Where(configItem => configItem.Value == imageItemValue).Count() > 0)
                    {
                        m_otherPlots.Add(new Item(numberFromFileName, imageItemValue, imageItemText, true));
                    }
                    else
                    {
                        m_otherPlots.Add(new Item(numberFromFileName, imageItemValue, imageItemText, false));
                    }                   

                    // With files 1.pls and 4.pls the counter ends at 4, so the next
                    // AddPlotToReport saves 5.pls.
                    if (numberFromFileName > m_otherPlotsCurrentNumber)
                        m_otherPlotsCurrentNumber = numberFromFileName;
                }
            }
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex, "Loading additional components failed. Please contact DRAVEVIO.");
            }
        }

        protected virtual void UpdateTranslations()
        {
            // Translations are loaded before the languages are switched, so the switch can find
            // the texts it needs.
            foreach(var translation in Config.ConfigpkgTranslations)
            {
                Control.AddOrUpdateTranslation(translation);
            }

            Control.FillDriveLanguageTranslations(Config.DriveLanguageTranslationsProvider);

            Control.OnConfigpkgLanguageChanged(Config.CurrentConfigpkgLanguageEnum);
            Control.OnDriveLanguageChanged(Config.CurrentDriveLanguageEnum);
        }

        private bool HasPlotsDir()
        {
            // An empty relative path means no project folder was worked out, and no disk check is
            // made.
            return !String.IsNullOrEmpty(m_currentPlotsDirRelativePath) && m_fileSystem.Directory.Exists(m_fileSystem.Path.Combine(m_mainPlotsDirAbsolutePath, m_currentPlotsDirRelativePath));
        }

        /// <summary>
        /// Saves the plot as shown under the next free number and lists it, attached, among the
        /// other plots the report takes.
        /// </summary>
        private void AddPlotToReport(object sender, EventArgs e)
        {
            // The counter moves first, so the saved file and the list item share the new number.
            m_otherPlotsCurrentNumber++;
            // false skips serialization, so only the image and text files are written.
            var value = SavePlot(m_otherPlotsCurrentNumber.ToString(), false);
            m_otherPlots.Add(new Item(m_otherPlotsCurrentNumber, value, m_fileSystem.Path.Combine(m_mainPlotsDirAbsolutePath, value), true));
            OnValueChanged(e);
        }

        /// <summary>
        /// A plot without data items leaves no configuration item behind; with clearValue its
        /// value is emptied as well.
        /// </summary>
        protected virtual void RemovePlotIfEmpty(bool clearValue)
        {
            // Nothing is removed while data items remain, while the control is missing, or when
            // there is no binding to key the configuration item.
            if (!IsControlCreated || Control.ReadOnlyDataItems.Count > 0 || string.IsNullOrEmpty(DataBinding))
            {
                return;
            }

            if (Configuration[DataBinding] != null)
            {
                Configuration.Remove(Configuration[DataBinding]);
            }

            if (clearValue)
            {
                Value = string.Empty;
            }
        }

        private void LoadPlotFromFile(object sender, EventArgs e)
        {
            using (var dlg = new ImageChooserDialog())
            {
                // The dialog edits clones, so Cancel leaves the current list untouched.
                dlg.ImageChooserItems = m_otherPlots.Select(item => (Item)item.Clone()).ToList();

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // On OK the dialog's list replaces the component's own, attachment flags
                    // included.
                    m_otherPlots = dlg.ImageChooserItems;
                    OnValueChanged(e);
                }
            }
        }

        private void CustomizeDataItem(DataItem c, ParameterAddressMapping mapping)
        {
                // The item must be a LiveDataItem with a drive address; only the board identifier
                // of the mapped direct address is copied.
                var directAddress = mapping.ChangeRelativeToDirectAddress(((LiveDataItem) c).DataBinding);
                ((DriveAddress) c.ParameterAddress).BoardIdentyfier = directAddress.BoardIdentyfier;
        }

        private void SetRowDataItemBoardIdentifier(DataItem c, IChannelInfo channelInfo)
        {
            // A null channel leaves the item's board identifier as it was.
            if (channelInfo != null)
            {
                ((DriveAddress) c.ParameterAddress).BoardIdentyfier = channelInfo.ToBoardIdentifier();
            }
        }
    }
}
