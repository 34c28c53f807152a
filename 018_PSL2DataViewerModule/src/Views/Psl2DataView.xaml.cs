/*
 * A WPF view that loads a data file, converting UFF input to CSV first, and passes it to the view
 * model for plotting. It can also export the current plot or a copy of the CSV. A file arrives by
 * dialog or drag and drop, goes through Open_File and CreateCsvFromUff, and is then opened by the
 * view model behind a modal wait dialog, after which the fault list is refreshed. The display
 * settings (link count, selected link, single axis, current tab) live in fields here and are
 * passed to vm.updatePlot on each change. The fileLoaded flag keeps most handlers from redrawing
 * before a file is open. The hosting properties raise PropertyChanged only when their value
 * changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Win32;
using OxyPlot;
using IView = Core.Lib.Interface.IView;
using OxyPlot.Wpf;
using PSL2DataViewerModule.Models;
using PSL2DataViewerModule.ViewModels;

namespace PSL2DataViewerModule.Views
{
    public partial class Psl2DataView : IViewWithClosing, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Fixed task ids for the message dialogs. The success id and the saving-error id are
        /// shared by the CSV save and the plot save.
        /// </summary>
        private static readonly Guid SaveFileSuccessTaskId = new Guid("73205BDF-D1B6-4217-BC0C-33FF5C778F86");
        private static readonly Guid FilesSavingErrorId = new Guid("631637AC-F0C1-4139-8A6D-04EE6B3FD510");
        private static readonly Guid ConvertedFileNotFoundId = new Guid("D9681CCD-A8C0-4F08-9738-722A33EB5A72");
        private static readonly Guid CannotOpenFileId = new Guid("7ADC9AB3-1CCD-40A8-9251-645D8E6C1B3E");

        private readonly ICustomLogger logger;
        private readonly Psl2DataViewModel vm;
        private Psl2FaultView faultWindow;
        private string fileName;
        /// <summary>
        /// Count of links shown at once, starting at 1. The linkNum combo index is always this
        /// value minus one, so 12 links means index 11.
        /// </summary>
        private int numberOfLinks;
        /// <summary>
        /// Zero-based index of the link to show. The handlers here redraw for it only while
        /// numberOfLinks is 1.
        /// </summary>
        private int selectedLink;
        /// <summary>
        /// Mirrors TabControl1.SelectedIndex, which TabChange sets. It picks the plot in
        /// SavePlot_Click and is passed to every updatePlot and zoom call.
        /// </summary>
        private int currentTab;
        private bool singleAxis;
        /// <summary>
        /// Set when a fault view is created and cleared by its faultClose event. While true,
        /// showFaultLogSel_Click does nothing.
        /// </summary>
        private bool faultWindowVisible;
        /// <summary>
        /// Set only after vm.Open returns without throwing. Nothing in this view sets it back to
        /// false.
        /// </summary>
        private bool fileLoaded;
        private bool isActive;
        private readonly IEventAggregator eventAggregator;
        private readonly IMessageWindowService messageWindowService;
        private readonly ILocalizationProvider localizationProvider;
        private Func<bool> canClose;
        private Func<object> dispose;
        private bool hasFocus;
        private string moduleName;
        private Func<object> reconnectDataSource;
        /// <summary>
        /// Path of the CSV from the last successful open. It is emptied at the start of each
        /// Open_File, so a failed load leaves it empty and SaveCsv_Click then asks for a source
        /// file.
        /// </summary>
        string loadedFilePath = string.Empty;

        #endregion

        #region Events

        public event EventHandler<ContentActiveEventArgs> ActivityChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Delegate == compares the invocation targets and methods, so assigning an equal delegate
        /// raises no notification.
        /// </summary>
        public Func<bool> CanClose
        {
            get { return canClose; }
            set
            {
                if (canClose == value)
                {
                    return;
                }
                canClose = value;
                OnPropertyChanged("CanClose");
            }
        }

        public Func<object> Dispose
        {
            get { return dispose; }
            set
            {
                if (dispose == value)
                {
                    return;
                }
                dispose = value;
                OnPropertyChanged("Dispose");
            }
        }

        public bool HasFocus
        {
            get { return hasFocus; }
            set
            {
                if (hasFocus == value)
                {
                    return;
                }
                hasFocus = value;
                OnPropertyChanged("HasFocus");
            }
        }

        /// <summary>
        /// Raises PropertyChanged first and then ActivityChanged, and neither is raised when the
        /// value does not change.
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            set
            {
                if (isActive != value)
                {
                    isActive = value;
                    OnPropertyChanged("IsActive");
                    OnActivityChanged(isActive);
                }
            }
        }

        public string ModuleName
        {
            get { return moduleName; }
            set
            {
                // Ordinal comparison, so a change only in letter case still counts as a change and
                // notifies.
                if (string.Equals(moduleName, value, StringComparison.Ordinal))
                {
                    return;
                }
                moduleName = value;
                OnPropertyChanged("ModuleName");
            }
        }

        public Func<object> ReconnectDataSource
        {
            get { return reconnectDataSource; }
            set
            {
                if (reconnectDataSource == value)
                {
                    return;
                }
                reconnectDataSource = value;
                OnPropertyChanged("ReconnectDataSource");
            }
        }

        /// <summary>
        /// Explicit IView member that forwards to FrameworkElement.DataContext, so setting it
        /// through the interface rebinds the whole control.
        /// </summary>
        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        #endregion

        #region Constructor

        public Psl2DataView(IEventAggregator eventAggregator, Psl2DataViewModel vm, ICustomLogger customLogger, IMessageWindowService messageWindowService, ILocalizationProvider localizationProvider)
        {
            this.localizationProvider = localizationProvider;

            this.eventAggregator = eventAggregator;
            this.vm = vm;
            logger = customLogger;
            this.messageWindowService = messageWindowService;
            // Must run before any named control (linkNum, linkSel and others) is touched and
            // before the "loc" resource is looked up.
            InitializeComponent();

            // Default no-op disposer that returns null. A host can replace it through the
            // property.
            Dispose = () => null;

            // Runs after InitializeComponent so the XAML resources are loaded when Localization
            // looks up "loc".
            InitializeLocalizationProvider(eventAggregator);

            DataContext = vm;
            numberOfLinks = 12;
            selectedLink = 0;
            currentTab = 0;
            singleAxis = false;
            faultWindowVisible = false;
            // Limit and fault overlays start hidden to match the unchecked boxes set below.
            if (vm != null)
            {
                vm.ShowLimits = false;
                vm.ShowFaults = false;
            }

            // Starts with 12 links shown, that is index 11. linkSel stays disabled because more
            // than one link is displayed.
            linkNum.SelectedIndex = numberOfLinks - 1;
            linkSel.SelectedIndex = selectedLink;
            linkSel.IsEnabled = false;
            singleAxisSel.IsChecked = false;
            showLimitsSel.IsChecked = false;
            showFaultPlot.IsChecked = false;
        }

        #endregion

        /// <summary>
        /// If no handler is attached, returns at once. From another thread it re-enters itself
        /// synchronously on the dispatcher, so handlers always run on the UI thread.
        /// </summary>
        private void OnActivityChanged(bool value)
        {
            if (ActivityChanged == null)
            {
                return;
            }

            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(() => OnActivityChanged(value)), DispatcherPriority.Normal);
                return;
            }

            ActivityChanged(this, new ContentActiveEventArgs { IsActive = value });
        }

        public UserControl ToUserControl()
        {
            return this;
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copies the handler to a local so an unsubscribe between the null check and the call
            // cannot leave it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public Core.Lib.Localization.LocalizationProvider Localization
        {
            // Looked up on every access. TryFindResource returns null when "loc" is not found, and
            // InitializeLocalizationProvider allows for that with ?.
            get => (Core.Lib.Localization.LocalizationProvider)TryFindResource("loc");
        }


        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            Localization?.Initialize(eventAggregator, this);
        }

        private void Window_Drop(object sender, DragEventArgs e)
        {
            // Only the first path of the drop list is opened. fileName keeps its bare name for the
            // fault view title.
            if (e.Data is DataObject dataObject && dataObject.ContainsFileDropList())
            {
                var files = dataObject.GetFileDropList();

                var filePath = files[0];
                fileName = Path.GetFileName(filePath);

                Open_File(filePath);
            }
        }

        #region ContentEvents
        /// <summary>
        /// FilterIndex is 1-based, so 3 preselects the third entry of the translated filter string.
        /// </summary>
        private void Open_Click(object sender, RoutedEventArgs e)
        {
            // Let's use the currently tabbed language.
            OpenFileDialog dialog = new OpenFileDialog
            {
                Filter = Localization.GetTranslation("/PSL2DataViewerModule/Views/OpenDataFilter"),
                FilterIndex = 3
            };

            // ShowDialog returns bool?, so both false and null count as cancel.
            if (true == dialog.ShowDialog())
            {
                var filePath = dialog.FileName;
                // The bare file name is kept for the fault view title set in updateFaultWindow.
                fileName = Path.GetFileName(filePath);

                Open_File(filePath);
            }
        }

        /// <summary>
        /// The source is the loaded CSV if it still exists on disk, otherwise a file the user
        /// picks. Then the destination is chosen, the source is converted or checked, and finally
        /// it is copied.
        /// </summary>
        private async void SaveCsv_Click(object sender, RoutedEventArgs e)
        {
            var csvFilePath = loadedFilePath;

            // Also true when nothing is loaded, because loadedFilePath is then empty and
            // File.Exists returns false for an empty path.
            if (!File.Exists(csvFilePath))
            {
                // Let's use the currently tabbed language.
		        OpenFileDialog openUffDialog = new OpenFileDialog{
		            Filter = Localization.GetTranslation("/PSL2DataViewerModule/Views/OpenUffFilter"),
		            FilterIndex = 3
		        };
		
		        if (openUffDialog.ShowDialog() != true)
		        {
		            return;
		        }
		        csvFilePath = openUffDialog.FileName;
                
            }

            // Let's use the currently tabbed language.
            SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = Localization.GetTranslation("/PSL2DataViewerModule/Views/OpenCsvFilter"),
                DefaultExt = ".csv",
                OverwritePrompt = true
            };

            // A cancelled destination dialog returns before any conversion starts, so no UFF file
            // is processed for nothing.
            if (true != dialog.ShowDialog())
            {
                return;
            }

            // Returns a .csv input unchanged, or the path of the CSV converted from a .uff input,
            // or an empty string after CreateCsvFromUff has already shown its own error dialog.
            var createdCsvFilePath = await CreateCsvFromUff(csvFilePath);

            if (string.IsNullOrEmpty(createdCsvFilePath))
            {
                return;
            }

            try
            {
                // The comparison ignores case. When the chosen destination is the source CSV
                // itself, no copy is made and only success is reported.
                if (string.Compare(createdCsvFilePath, dialog.FileName, true) != 0)
                {
                    // Overwrite is allowed because the dialog's OverwritePrompt has already asked
                    // the user.
                    File.Copy(createdCsvFilePath, dialog.FileName, true);
                }

                string textMessage = string.Format(Localization.GetTranslation("/PSL2DataViewerModule/Views/FileSaved"), dialog.FileName);
                string title = Localization.GetTranslation("/PSL2DataViewerModule/Success");
                messageWindowService.ShowDialog(DialogType.Success, new DialogConfiguration(textMessage, title, SaveFileSuccessTaskId,
                    MessageBoxButton.OK),
                    tasks: null);
            }
            catch (Exception exception)
            {
                // A failed copy is logged with its full exception text, and the user sees only the
                // generic saving-failed dialog.
                logger?.Error(exception.ToString());
                string textMessage = Localization.GetTranslation("/PSL2DataViewerModule/Views/FileSavingFailed");
                string title = Localization.GetTranslation("/PSL2DataViewerModule/Error");
                messageWindowService.ShowDialog(DialogType.Error,
                    new DialogConfiguration(textMessage, title, FilesSavingErrorId, MessageBoxButton.OK),
                    tasks: null);
            }
        }

        private async Task<string> CreateCsvFromUff(string filePath)
        {
            // The extension is taken as the text after the last '.' and compared in lower case, so
            // "run.UFF" ends in "UFF" and is converted. A path with no dot ends in the whole path
            // and falls into the error branch.
            var fileNameSplit = filePath.Split('.');

            if (fileNameSplit[fileNameSplit.Length - 1].ToLower() == "uff")
            {
                // convert the file to csv
                await PerformActionWithWaitMessage(() =>
                {
                    try
                    {
                        // The converter is expected to write its CSV beside the input. Success is
                        // judged only by the File.Exists check below, and the using block disposes
                        // the converter.
                        using (Wrapper.UffWrapper converter = new Wrapper.UffWrapper(filePath, "Internal"))
                        {
                            converter.processUffFile();
                        }

                    }
                    catch (Exception ex)
                    {
                        // Conversion errors are logged but not rethrown, so the wait dialog closes
                        // normally and the missing-output check below reports the failure.
                        logger?.Error(ex.ToString());
                        Console.WriteLine(ex.Message);
                    }

                });

                // Replaces the last three characters, so "C:\data\run.UFF" becomes
                // "C:\data\run.csv".
                filePath = filePath.Remove(filePath.Length - 3, 3) + "csv";

                if (!File.Exists(filePath))
                {
                    string textMessage = string.Format(Localization.GetTranslation("/PSL2DataViewerModule/Views/ConvertedFileNotFound"), filePath);
                    string title = Localization.GetTranslation("/PSL2DataViewerModule/Error");
                    messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(textMessage, title, ConvertedFileNotFoundId, MessageBoxButton.OK),tasks: null);
                    return string.Empty;
                }
            }
            else if (fileNameSplit[fileNameSplit.Length - 1].ToLower() != "csv")
            {
                string textMessage = Localization.GetTranslation("/PSL2DataViewerModule/Views/CannotOpenFile");
                string title = Localization.GetTranslation("/PSL2DataViewerModule/Error");
                messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(textMessage, title, CannotOpenFileId, MessageBoxButton.OK),tasks: null);
                return string.Empty;
            }

            // A .csv input comes back unchanged, and a .uff input comes back as the derived CSV
            // path.
            return filePath;
        }
        private async void Open_File(string filePath)
        {
            // Cleared before anything else, so an earlier file's path is not left for
            // SaveCsv_Click if this load fails.
            loadedFilePath = string.Empty;
            var csvFilePath = await CreateCsvFromUff(filePath);

            if (string.IsNullOrEmpty(csvFilePath))
            {
                return;
            }

            //Reset settings when new file loads
            linkNum.SelectedIndex = 11;
            linkSel.SelectedIndex = 0;
            singleAxisSel.IsChecked = false;
            // The fields are reset to match the control states set just above.
            numberOfLinks = 12;
            selectedLink = 0;
            singleAxis = false;

            try
            {
                await PerformActionWithWaitMessage(() =>
                {
                    // Runs off the UI thread under the wait dialog. The link count is passed as
                    // 12, which equals numberOfLinks after the reset above. If Open throws,
                    // PerformActionWithWaitMessage rethrows and the catch below handles it.
                    vm.Open(csvFilePath, 12, selectedLink, singleAxis, currentTab); //Open the csv file given by filePath
                });
                vm.autoScale = false;
                // Set only when Open did not throw, so the fault view and redraw handlers then
                // work on real data.
                fileLoaded = true;
                loadedFilePath = csvFilePath; //Save file location so it can be saved as csv
                await PerformActionWithWaitMessage(() =>
                {
                    // updateFaultWindow touches controls, so the background action hands it back
                    // to the UI thread synchronously, and the wait dialog stays up until it
                    // finishes.
                    Core.Utils.ThreadUtil.ExecuteInUiThreadSynchronous(() =>
                    {
                        updateFaultWindow();
                    }, System.Windows.Threading.DispatcherPriority.Normal);
                });
                this.Cursor = System.Windows.Input.Cursors.Arrow; //Restore default cursor
                // The link count follows the channels found in the file. For example, 8 channels
                // select combo index 7.
                numberOfLinks = vm.ChannelsUsed;
                linkNum.SelectedIndex = numberOfLinks - 1; //Adjust the value in the dropdown menu
                // linkSel is enabled only when exactly one link is shown.
                if (numberOfLinks > 1)
                {
                    linkSel.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                // A failed open is only logged and gets no dialog. fileLoaded and loadedFilePath
                // keep the values they had before the failure.
                logger?.Error(ex.ToString());
                this.Cursor = System.Windows.Input.Cursors.Arrow; ////Restore default cursor also if open fails
            }
        }

        /// <summary>
        /// The order matters: bound text is pushed into the view model first, then the data is
        /// recalculated, then the plot is redrawn.
        /// </summary>
        private void Update_Click(object sender, RoutedEventArgs e)
        {
            //Explicitly update all textbox bindings as there is no actual focus change (no update triggered)
            CurrTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            DCTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            FiltTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            SwitchTimeBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            if (vm.Data.BAMU == true && vm.ChannelsUsed == 12)
            {
                vm.ChannelsUsed = 11; //If currents are manually changed to unequal values set channelsUsed to 11
            }

            vm.autoScale = false;
            vm.Data.Calculate(vm.CurrMeasRange, vm.DCMeasRange, vm.FiltTime, vm.ChannelsUsed, vm.SwitchTime); //Calculate new values from modified user inputs and update plot
            vm.updatePlot(numberOfLinks, selectedLink, singleAxis, currentTab);
        }

        private void Update_Enter(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The Return key in the input boxes runs the same update. KeyEventArgs derives from
            // RoutedEventArgs, so it can be passed straight through.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                Update_Click(sender, e);
            }
        }

        private void TabChange(object sender, EventArgs e)
        {
            // The outgoing tab's zoom is saved before currentTab is overwritten. Swapping these
            // two lines would save the zoom under the new tab.
            if (fileLoaded) vm.saveZoom(currentTab, numberOfLinks); //Save the zoom of tab before switching tabs
            currentTab = TabControl1.SelectedIndex;

            if (currentTab == 1) //Tab 2: Disable link selection
            {
                linkNum.IsEnabled = false;
                linkSel.IsEnabled = false;
            }
            else if (currentTab == 9) // Tab 10: Only one link possible
            {
                // Forces a single link. Leaving this tab does not restore the earlier count, which
                // stays 1 until the link count combo changes it.
                numberOfLinks = 1;
                linkNum.SelectedIndex = 0;
                linkNum.IsEnabled = false;
                linkSel.IsEnabled = true;
            }
            else
            {
                linkNum.IsEnabled = true;
                linkSel.IsEnabled = true;
            }

            // Keeps the rule that linkSel is usable only when one link is shown, after the
            // branches above may have enabled it.
            if (numberOfLinks > 1) //Restore disallowed linkSel for multiple links displayed
            {
                linkSel.IsEnabled = false;
            }

            vm.autoScale = false;
            // Redraws the newly selected tab without checking fileLoaded.
            vm.updatePlot(numberOfLinks, selectedLink, singleAxis, currentTab);
        }

        private void SavePlot_Click(object sender, RoutedEventArgs e)
        {
            // Tabs outside 0–8 keep these newly created PlotView and PlotModel objects.
            PlotView plot = new PlotView();
            PlotModel plot_model = new PlotModel();

            //Choose current plot and model from tabControl
            switch (currentTab)
            {
                case 0: plot = plot1; plot_model = vm.Mod_cur; break;
                case 1: plot = plot2; plot_model = vm.Tot_cur; break;
                case 2: plot = plot3; plot_model = vm.Sum_cur_per; break;
                case 3: plot = plot4; plot_model = vm.Sum_cur_filt; break;
                case 4: plot = plot5; plot_model = vm.Sum_cur_si; break;
                case 5: plot = plot6; plot_model = vm.Diff_uc; break;
                case 6: plot = plot7; plot_model = vm.DifA_cur; break;
                case 7: plot = plot8; plot_model = vm.DifB_cur; break;
                case 8: plot = plot9; plot_model = vm.DifC_cur; break;
            }

            if (plot_model == null) //Create a new "empty" plotModel if the view model holds no model
            {
                plot_model = new PlotModel();
            }

            // Let's use the currently tabbed language.
            SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = Localization.GetTranslation("/PSL2DataViewerModule/Views/SavePlotFilter"),
                DefaultExt = ".svg"
            };

            if (dialog.ShowDialog() == true)
            {
                try
                {
                    // The format comes from the chosen file's extension, in lower case. The size
                    // comes from the plot's current on-screen size.
                    switch (Path.GetExtension(dialog.FileName).ToLower())
                    {
                        case ".png":
                            using (var fs = File.Create(dialog.FileName))
                            {
                                new PngExporter
                                {
                                    // The casts truncate, so a plot 800.7 pixels wide is exported
                                    // 800 pixels wide.
                                    Width = (int)plot.ActualWidth,
                                    Height = (int)plot.ActualHeight,
                                    Background = OxyColors.White
                                }.Export(plot_model, fs);
                            }

                            break;
                        case ".svg":
                            using (var fs = File.Create(dialog.FileName))
                            {
                                new OxyPlot.SvgExporter { Width = plot.ActualWidth, Height = plot.ActualHeight }.Export(plot_model, fs);
                            }

                            break;
                        case ".pdf":
                            // The exporter writes to the writer's underlying file stream, and the
                            // using block closes that stream.
                            using (var stream = new StreamWriter(dialog.FileName))
                            {
                                PdfExporter.Export(plot_model, stream.BaseStream, plot.ActualWidth, plot.ActualHeight);
                            }

                            break;
                        case ".xaml":
                            // XAML export saves the on-screen PlotView control rather than
                            // plot_model.
                            plot.SaveXaml(dialog.FileName);
                            break;
                    }

                    string textMessage = string.Format(Localization.GetTranslation("/PSL2DataViewerModule/Views/FileSaved"), dialog.FileName);
                    string title = Localization.GetTranslation("/PSL2DataViewerModule/Success");
                    messageWindowService.ShowDialog(DialogType.Success, new DialogConfiguration(textMessage, title, SaveFileSuccessTaskId,
                        MessageBoxButton.OK),
                        tasks: null);
                }
                catch (Exception exception)
                {
                    logger?.Error(exception.ToString());
                    string textMessage = Localization.GetTranslation("/PSL2DataViewerModule/Views/FileSavingFailed");
                    string title = Localization.GetTranslation("/PSL2DataViewerModule/Error");
                    messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(textMessage, title, FilesSavingErrorId, MessageBoxButton.OK),
                        tasks: null);
                }
            }
        }

        /// <summary>
        /// Runs when the link count dropdown closes and acts only if the selection changed. For
        /// example, with ChannelsUsed 8 and 12 picked (index 11), the count is clamped to 8 and the
        /// combo is set back to index 7.
        /// </summary>
        private void channelNumClosed(object sender, EventArgs e)
        {
            if (linkNum.SelectedIndex + 1 != numberOfLinks)
            {
                if (linkNum.SelectedIndex + 1 > vm.ChannelsUsed) 
                {
                    numberOfLinks = vm.ChannelsUsed; //Don't allow to select more links than channelsUsed
                    linkNum.SelectedIndex = vm.ChannelsUsed-1;
                }
                else
                {
                    numberOfLinks = linkNum.SelectedIndex + 1;
                }

                // A single link enables linkSel, and any larger count disables it.
                if (numberOfLinks == 1)
                {
                    linkSel.IsEnabled = true;
                }
                else
                {
                    linkSel.IsEnabled = false;
                }

                // The count and control states are kept even with no file, but only a loaded file
                // is redrawn.
                if (!fileLoaded) return;
                vm.updatePlot(numberOfLinks, selectedLink, singleAxis, currentTab);
            }
        }

        private void linkSelClosed(object sender, EventArgs e)
        {
            if (selectedLink != linkSel.SelectedIndex)
            {
                // Clamps to the last existing link. For example, with ChannelsUsed 8 and index 10
                // picked, selectedLink becomes 7.
                if (linkSel.SelectedIndex > vm.ChannelsUsed-1) //Don't allow to select non existant links
                {
                    selectedLink = vm.ChannelsUsed-1;
                    linkSel.SelectedIndex = vm.ChannelsUsed-1;
                }
                else
                {
                    selectedLink = linkSel.SelectedIndex;
                }
                    
                // Redraws only with a file loaded and exactly one link shown.
                if (!fileLoaded || numberOfLinks != 1) return;
                vm.updatePlot(numberOfLinks, selectedLink, singleAxis, currentTab);
            }
        }

        private void singleAxisSel_Click(object sender, RoutedEventArgs e)
        {
            // Kept even before a file is loaded, though Open_File resets it to false and unchecks
            // the box.
            singleAxis = singleAxisSel.IsChecked.Value;
            if (!fileLoaded) return;
            vm.updatePlot(numberOfLinks, selectedLink, singleAxis, currentTab); //Update the plot only if a file is already loaded
        }

        private void hideBamu_Click(object sender, RoutedEventArgs e)
        {
            // GetValueOrDefault treats an indeterminate box as false. The flag is stored on the
            // view model, so it persists across file loads.
            vm.hideBamu = hideBamuPlot.IsChecked.GetValueOrDefault();
            if (!fileLoaded) return;
            vm.updatePlot(numberOfLinks, selectedLink, singleAxis, currentTab);
        }

        private void showLimitsSel_Click(object sender, RoutedEventArgs e)
        {
            vm.ShowLimits = showLimitsSel.IsChecked.GetValueOrDefault();
            if (!fileLoaded) return;
            // Saves the current tab's zoom before the redraw, the same step TabChange takes before
            // switching tabs.
            vm.saveZoom(currentTab, numberOfLinks);
            vm.updatePlot(numberOfLinks, selectedLink, singleAxis, currentTab); //Update the plot only if a file is already loaded
        }

        private void showFaultPlot_Click(object sender, RoutedEventArgs e)
        {
            vm.ShowFaults = showFaultPlot.IsChecked.GetValueOrDefault();
            if (!fileLoaded) return;
            vm.updatePlot(numberOfLinks, selectedLink, singleAxis, currentTab);
        }

        private void showFaultLogSel_Click(object sender, RoutedEventArgs e)
        {
            // A new fault view is created only when none is showing. The handler is detached from
            // the old instance first, so only the current instance can clear faultWindowVisible.
            if (!faultWindowVisible)
            {
                if (faultWindow != null)
                {
                    faultWindow.faultClose -= FaultWindow_Closing;
                }

                faultWindow = new Psl2FaultView(eventAggregator);
                faultWindowVisible = true;
                faultWindow.faultClose += FaultWindow_Closing;

                if (fileLoaded)
                {
                    updateFaultWindow();
                }
                // The fault view is handed to the view model as its sub view, and selector 1
                // switches to it.
                vm.SubView = faultWindow;
                vm.ViewTypeSelector = 1; //Select the second content to be shown
            }
        }

        /// <summary>
        /// Does nothing until a file is loaded and a fault view exists. Each call clears the view
        /// and rebuilds it completely.
        /// </summary>
        private void updateFaultWindow(){
            if (fileLoaded && faultWindow != null){
                faultWindow.clearText();
                faultWindow.Title = fileName;
                // When buFaults is empty only "No faults found." is written, and psFaults is not
                // listed at all.
                if (vm.buFaults.Count == 0){
                    faultWindow.addText("No faults found.");
                }
                else {
                    int i = 1;
                    foreach (List<Fault> faultList in vm.buFaults){
                        // Groups are numbered from 1, so buFaults[0] is headed "BU1 faults:".
                        faultWindow.addTitleText(string.Format("BU{0} faults:", i));
                        foreach (Fault fault in faultList){
                            // The time is shown with four decimals in the fault's own culture. For
                            // example, 1.5 becomes "1.5000", or "1,5000" in a culture that uses a
                            // decimal comma.
                            faultWindow.addText(fault.faultTime.ToString("f4", fault.culture) + "  " + fault.faultText);
                        }
                        faultWindow.addText("");
                        i++;
                    }
                    i = 1;
                    foreach (List<Fault> faultList in vm.psFaults){
                        faultWindow.addTitleText(String.Format("Channel {0} faults:",i));
                        foreach (Fault fault in faultList){
                            faultWindow.addText(fault.faultTime.ToString("f4", fault.culture) + "  " + fault.faultText);
                        }
                        faultWindow.addText("");
                        i++;
                    }
                }
            }
        }

        private void autoScale_Click(object sender, EventArgs e) //Scaling Tab 1
        {
            // This is the only handler that sets autoScale to true. Every other redraw path here
            // clears it first.
            vm.autoScale = true;
            vm.updatePlot(numberOfLinks, selectedLink, singleAxis, currentTab);
        }

        private void defScale_Click(object sender, EventArgs e)
        {
            vm.autoScale = false;
            // Default scaling is restored for the current tab only, before the redraw.
            vm.restoreDefScaling(currentTab);
            vm.updatePlot(numberOfLinks, selectedLink, singleAxis, currentTab);
        }

        private void updateAxis_Click(object sender, EventArgs e) //Scaling Tab 2
        {
            //Explicitly update textbox bindings
            YmaxTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            // The four axis boxes are pushed into the view model before updateScaling reads them
            // for the current tab.
            YminTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            XmaxTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            XminTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            vm.autoScale = false;
            vm.updateScaling(currentTab);
            vm.updatePlot(numberOfLinks, selectedLink, singleAxis, currentTab);
        }

        private void updateLimits(object sender, EventArgs e) //Scaling Tab 3
        {
            // The four limit boxes are pushed into the view model before updateLimits rebuilds the
            // limit lines.
            VoltagelimitTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            CurrentlimitTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            CurrentdifflimitTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            earthfaultlimitTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            vm.autoScale = false;
            vm.updateLimits(); //Update limits in Plotmodel
            vm.updatePlot(numberOfLinks, selectedLink, singleAxis, currentTab); //Update plot with new limits
        }

        private void Updatelimits_Enter(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                updateLimits(sender, e);
            }
        }

        private void Axis_Enter(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                updateAxis_Click(sender, e);
            }
        }

        private void faultWindow_faultClose(object sender, EventArgs e)
        {
        }

        private void FaultWindow_Closing(object sender, EventArgs e)
        {
            // Lets the next showFaultLogSel_Click create a fresh fault view.
            faultWindowVisible = false;
        }
        #endregion ContentEvents

        /// <summary>
        /// Runs the action on a thread pool thread while a modal wait dialog is shown. The dialog
        /// is closed and disposed through the UI thread in a continuation, so it closes even when
        /// the action throws. Such an exception is then rethrown by the continuation, so it
        /// reaches the awaiting caller.
        /// </summary>
        private async Task PerformActionWithWaitMessage(Action longAction)
        {
            // With a null action no wait dialog is shown and the returned task is already
            // complete.
            if (longAction == null)
            {
                return;
            }

            var progressDialogViewModel = new Core.UserControls.Dialogs.ProgressDialog(false, localizationProvider)
            {
                Description = Localization.GetTranslation("/PSL2DataViewerModule/Views/PleaseWaitMessage"),
                CancelButtonVisibility = Visibility.Hidden,
                ProgressBarVisibility = Visibility.Visible
            };
            // The wait window is created before the action starts, so it is up for the whole run.
            progressDialogViewModel.CreateCustomWindow();

            // ContinueWith runs whether the action finished or faulted, so the window is always
            // closed.
            await Task.Factory.StartNew(longAction).ContinueWith((t) =>
                {
                    Core.Utils.ThreadUtil.ExecuteInUiThreadSynchronous(() =>
                    {
                        progressDialogViewModel.CloseCustomWindow();
                        progressDialogViewModel.Dispose();
                    }, System.Windows.Threading.DispatcherPriority.Normal);
                    // GetResult rethrows the original exception rather than an AggregateException,
                    // so callers' catch blocks see the real error.
                    t.GetAwaiter().GetResult();
                }
            );
        }

    }

}
