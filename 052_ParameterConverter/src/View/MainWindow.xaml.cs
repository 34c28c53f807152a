/*
 * Runs a multi-page WPF wizard whose pages (intro, browse, group selection with one configuration
 * page per selected group, confirmation, processing, results) are swapped into ContentGrid
 * according to the page index NextCache, while WizardStatus decides how Back rewinds.
 * btnNext_Click and btnBack_Click change the index and call GetContent, which installs the page
 * control, arranges the expanders and writes the shared GlobalProperties.IsEnableNext/IsEnableBack
 * flags. A background thread started in the constructor runs CheckNavigations, which keeps copying
 * those two flags onto the Next and Back buttons through the Dispatcher. Two BackgroundWorkers do
 * the long work: one loads the wizard parameter list after the browse page and then opens group
 * selection, the other runs the conversion and then opens the results page. The Go Home path of
 * Back resets the shared GlobalProperties and ConversionController statics so a second run starts
 * from empty data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using ParameterConverter.ViewModel;
using ParameterConverter.Common;
using System.Windows.Controls;
using System.Windows.Media;
using Core.UserControls.Dialogs;
using Core.Common;
using Core.Lib.Utils;
using System.Threading.Tasks;
using ParameterConverter.Model;
using Core.Lib.Localization;

namespace ParameterConverter.View
{
    public partial class MainWindow : Window, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Resource keys: UILocalization looks them up under the Main path for button labels,
        /// LocalizeText under the Messages path for dialog text. The Finish and GoHome checks
        /// compare button content with a fresh lookup of the same key, so both lookups must return
        /// the same text.
        /// </summary>
        private const string BackLocalization = "Back";
        private const string CancelledLocalization = "Cancelled";
        private const string CancelMessageLocalization = "CancelMessage";
        private const string ConfirmationLocalization = "Confirmation";
        private const string ExitMessageLocalization = "ExitMessage";
        private const string FinishLocalization = "Finish";
        private const string GoHomeLocalization = "GoHome";
        private const string NextLocalization = "Next";
        private const string SelectGroupLocalization = "SelectGroup";
        /// <summary>
        /// Pause between IsBusy polls in DisposeWorkers while a cancelled worker winds down.
        /// </summary>
        private const int threadSleepIntervalInMilliseconds = 200;
        private const string TitleLocalization = "Title";
        private readonly IntPtr handle;
        private readonly LocalizationProvider loc;
        /// <summary>
        /// Back mode: -1 steps NextCache down by one page; 0 means a per-group configuration page
        /// is showing and Back walks pageCount back; 1 means the configuration pages have been
        /// passed, so Back from the confirm page (NextCache 3) in wizard mode reopens the last
        /// group page.
        /// </summary>
        private int WizardStatus = -1;
        private DravevioWizardBrowse browse;
        private string Category;
        private DravevioWizardConfig config;
        private WizardConfirm confirm;
        private DravevioWizardFinish finish;
        private WizardGroupSelect GroupSelect;
        private DravevioWizardIntro intro;
        /// <summary>
        /// Runs CheckNavigations; Finish, a confirmed Cancel and Window_Unloaded abort it.
        /// </summary>
        private Thread monitorControl;
        /// <summary>
        /// Current page index given to GetContent: 0 intro, 1 browse, 2 group selection (wizard) or
        /// processing (non-wizard), 3 confirm, 4 processing, 5 results.
        /// </summary>
        private int NextCache;
        /// <summary>
        /// Runs the conversion; StartProcessThread starts it with a ConversionController argument.
        /// </summary>
        private BackgroundWorker OPbackgroundWorker;
        /// <summary>
        /// Count of group configuration pages shown so far; the page on screen is
        /// SelectedItems[pageCount - 1]. With 3 groups selected, Next on page 2 shows items 0, 1
        /// and 2 as pageCount goes 1, 2, 3; the fourth Next finds 3 &lt;= 2 false and moves to
        /// confirm.
        /// </summary>
        private int pageCount;
        //variable declaration
        private DravevioWizardProcess Process;
        /// <summary>
        /// Loads the wizard parameter list in the background; CollectWizardParameterList starts it
        /// from the browse page.
        /// </summary>
        private BackgroundWorker wizardParametersListWorker;
        /// <summary>
        /// This class sets the flag true in StartProcessThread and false only when the conversion
        /// completes without error or cancellation; btnCancel_Click uses it to choose between the
        /// cancel and exit messages.
        /// </summary>
        private bool workerStatus;
        /// <summary>
        /// Static, so its value is shared by every MainWindow instance through InputParameterFile1.
        /// </summary>
        private static string InputParameterFile = string.Empty;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Builds the controls, connects localization, shows the intro page, starts the button
        /// monitor and creates both workers with their handlers.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // The "loc" resource comes from the window's XAML; FindResource throws if it is
            // missing, so this must follow InitializeComponent.
            loc = (LocalizationProvider) FindResource("loc");
            loc.Initialize(FactoryInstanceContainer.EventAggregator, this);
            // These three pages are created once and reused on every visit; the group selection,
            // configuration, confirm and results pages are created fresh when shown.
            intro = new DravevioWizardIntro();
            browse = new DravevioWizardBrowse();
            Process = new DravevioWizardProcess();
            // Initial flags for the intro page; the monitor thread applies them to the buttons.
            GlobalProperties.IsEnableNext = true;
            GlobalProperties.IsEnableBack = false;
            // The intro is added directly here instead of through GetContent, so NextCache stays
            // at its default of 0.
            ContentGrid.Children.Add(intro);
            ExpanderIntro.Foreground = Brushes.Blue;
            ExpanderIntro.IsExpanded = true;
            // IsBackground lets the process exit even if this endless loop is never aborted.
            monitorControl = new Thread(CheckNavigations) { IsBackground = true };
            monitorControl.Start();
            // Both workers report progress and accept cancellation; DisposeWorkers and
            // ExpanderIntro_Expanded are where cancellation is requested.
            OPbackgroundWorker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            OPbackgroundWorker.DoWork += OPbackgroundWorker_DoWork;
            OPbackgroundWorker.ProgressChanged += OPbackgroundWorker_ProgressChanged;
            OPbackgroundWorker.RunWorkerCompleted += OPbackgroundWorker_RunWorkerCompleted;
            wizardParametersListWorker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            wizardParametersListWorker.DoWork += WizardParametersListWorker_DoWork;
            wizardParametersListWorker.ProgressChanged += WizardParametersListWorker_ProgressChanged;
            wizardParametersListWorker.RunWorkerCompleted += WizardParametersListWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Only stores the handle; it does not run InitializeComponent, create the pages, start the
        /// monitor thread or create the workers that the parameterless constructor sets up.
        /// </summary>
        public MainWindow(IntPtr handle)
        {
            this.handle = handle;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Static accessor over the static field, so all windows read and write one value.
        /// </summary>
        public static string InputParameterFile1 { get => InputParameterFile; set => InputParameterFile = value; }
        /// <summary>
        /// Window_Loaded sets this true; Window_Closing and Window_Unloaded set it false.
        /// </summary>
        public static bool IsOpen { get; private set; }

        public string Category1 { get => Category; set => Category = value; }

        /// <summary>
        /// Auto-property with no use in this class.
        /// </summary>
        public string ModuleName { get; set; }

        public bool WorkerStatus { get => workerStatus; set => workerStatus = value; }

        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Prefixes the key with the Messages resource path, e.g. "Title" becomes
        /// "/ParameterConverter/View/Messages/Title". On any lookup exception it logs and returns
        /// an empty string, so dialogs then show empty text instead of failing.
        /// </summary>
        public static string LocalizeText(string text)
        {
            string UIOut = string.Empty;
            try
            {
                UIOut = FactoryInstanceContainer.Localization.GetTranslation("/ParameterConverter/View/Messages/" + text);
            }
            catch
            {
                Common.Logger.DefaultLogger.Log.LogError("PC219:Localizatio data error(MainWindow) ");
            }
            return UIOut;
        }

        /// <summary>
        /// Runs forever on the monitor thread with no pause, making two synchronous
        /// Dispatcher.Invoke calls per pass. Because it keeps rewriting both buttons from
        /// GlobalProperties.IsEnableNext and IsEnableBack, any IsEnabled value set directly by a
        /// click handler lasts only until the next pass; the flags decide the lasting state.
        /// </summary>
        public void CheckNavigations()
        {
            while (true)
            {
                // The two branches for each flag cover true and false, so every pass sets both
                // buttons.
                if (GlobalProperties.IsEnableNext)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        btnNext.IsEnabled = true;
                    }
                  ));
                }
                else if (!GlobalProperties.IsEnableNext)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        btnNext.IsEnabled = false;
                    }
                  ));
                }

                if (GlobalProperties.IsEnableBack)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                       {
                           btnBack.IsEnabled = true;
                       }
                     ));
                }
                else if (!GlobalProperties.IsEnableBack)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                       {
                           btnBack.IsEnabled = false;
                       }
                     ));
                }
            }
        }

        /// <summary>
        /// Stops the workers, disposes the browse page and drops page references. DisposeWorkers is
        /// async void, so this returns before a busy worker has finished; the monitor thread is not
        /// aborted here, only its reference is cleared.
        /// </summary>
        public void Dispose()
        {
            DisposeWorkers();
            browse?.Dispose();
            browse = null;
            intro = null;
            config = null;
            GroupSelect = null;
            Process = null;
            finish = null;
            confirm = null;
            monitorControl = null;
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Shows the exception message and stack trace in a modal error box.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = (Exception)e.ExceptionObject;
            MessageBox.Show("Whoops! Please contact the developers with the following information:\n\n" + ex.Message + ex.StackTrace,
                            "Fatal Error", MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Same lookup as LocalizeText but under the Main path; used for button labels that the
        /// click handlers later compare by text. Returns an empty string after logging if the
        /// lookup throws.
        /// </summary>
        private static string UILocalization(string text)
        {
            string UIOut = string.Empty;
            try
            {
                UIOut = FactoryInstanceContainer.Localization.GetTranslation("/ParameterConverter/View/Main/" + text);
            }
            catch
            {
                Common.Logger.DefaultLogger.Log.LogError("PC218:Localization Error ");
            }
            return UIOut;
        }

        /// <summary>
        /// Advances the wizard according to NextCache; every exception is caught and logged so a
        /// failing step leaves the current page on screen.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                btnNext.IsEnabled = false;
                // The results page sets the Finish label, so this text match is how a click on the
                // last page is recognised. No return follows Close, so the switch below still runs
                // with NextCache 5, reaches default and calls GetContent(6), which only clears the
                // grid.
                if (btnNext.Content.ToString() == UILocalization(FinishLocalization))
                {
                    DisposeWorkers();
                    this.Close();
                    monitorControl.Abort();
                    browse.Dispose();
                }
                #region Intro

                // Each case moves to the next page; WizardStatus records which rewind rule Back
                // must use from there.
                switch (NextCache)
                {
                    // Intro to browse; SetContent keeps NextCache and the page in step.
                    case 0: //Intro
                        WizardStatus = -1;
                        NextCache = NextCache + 1;
                        SetContent(NextCache);
                        break;

                    #endregion Intro

                    #region Browse

                    // Leaving the browse page: wizard mode loads the parameter list in the
                    // background, other modes ask for confirmation and start converting at once.
                    case 1:
                        WizardStatus = -1;
                        var oldCursor = this.Cursor;
                        this.Cursor = Cursors.Wait;
                        btnNext.IsEnabled = false;
                        try
                        {
                            // Resets the group-page counter so the configuration pages restart
                            // from the first selected group.
                            pageCount = 0;
                            if (GlobalProperties.Wizard)
                            {
                                // NextCache moves to 2 now, but the page only changes when the
                                // list worker completes: success calls SetContent(2), an error
                                // returns to browse with SetContent(1).
                                NextCache = NextCache + 1;//For the list page
                                CollectWizardParameterList();

                            }
                            else
                            {
                                // In non-wizard mode GetContent(2) shows the processing page and
                                // starts the conversion, so a No answer leaves the user on browse.
                                if (MessageBox.Show(LocalizeText(ConfirmationLocalization), LocalizeText(TitleLocalization), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                                {
                                    WizardStatus = 1;
                                    NextCache = NextCache + 1;
                                    btnBack.IsEnabled = true;
                                    GetContent(NextCache);
                                }
                            }
                        }
                        finally
                        {
                            // Runs even when the dialog is declined; Next is re-enabled here, but
                            // the monitor thread soon applies IsEnableNext, which
                            // CollectWizardParameterList has set false while loading.
                            this.BringIntoView();
                            this.Cursor = oldCursor;
                            btnNext.IsEnabled = true;
                        }

                        break;

                    #endregion Browse

                    #region List

                    // Group selection, then one configuration page per selected group on each
                    // Next, then confirm.
                    case 2:
                        WizardStatus = -1;
                        if (GlobalProperties.Wizard)
                        {
                            // Without a group selection page there is no selection to read, so the
                            // page is built and shown instead.
                            if (GroupSelect == null)
                            {
                                SetContent(2);
                                break;
                            }
                            // Groups are read in the list view's selection order; pageCount
                            // indexes into this collection.
                            var items = GroupSelect.lv.SelectedItems;

                            if (items.Count > 0)
                            {
                                #region Comparison



                                // Builds the session parameter list from the selected groups. The
                                // first time it copies each selected group's records from
                                // WizardParameterData. Later it keeps the session records of
                                // groups still selected, pulls fresh records for newly selected
                                // groups and drops deselected ones. Example: session holds groups
                                // A and B, user now selects B and C; the result is B's session
                                // records followed by C's records from WizardParameterData, and A
                                // is gone.
                                if (GlobalProperties.ParameterDataSession == null)
                                {
                                    GlobalProperties.ParameterDataSession = new List<WizardParameterInfo>();
                                    GlobalProperties.ParameterDataSession.Clear();
                                    foreach (GroupList gl in items)
                                    {
                                        GlobalProperties.ParameterDataSession.AddRange(GlobalProperties.WizardParameterData.FindAll(x => x.GroupId == gl.GroupId));
                                    }
                                }
                                else
                                {
                                    if (GlobalProperties.ParameterDataSession != null)
                                    {
                                        List<WizardParameterInfo> tempData = new List<WizardParameterInfo>();
                                        tempData.Clear();
                                        foreach (GroupList gl in items)
                                        {
                                            if ((GlobalProperties.ParameterDataSession.FindAll(x => x.GroupId == gl.GroupId)).Count > 0)
                                            {
                                                tempData.AddRange(GlobalProperties.ParameterDataSession.FindAll(x => x.GroupId == gl.GroupId));
                                                GlobalProperties.ParameterDataSession.RemoveAll(x => x.GroupId == gl.GroupId);

                                            }
                                            else
                                            {
                                                tempData.AddRange(GlobalProperties.WizardParameterData.FindAll(x => x.GroupId == gl.GroupId));
                                            }
                                        }
                                        // Clear and AddRange refill the same list instance instead
                                        // of replacing it.
                                        GlobalProperties.ParameterDataSession.Clear();
                                        GlobalProperties.ParameterDataSession.AddRange(tempData);
                                    }
                                }


                                #endregion

                                #region Page conditions

                                // pageCount still below the selection count means another group
                                // page remains.
                                if (pageCount <= items.Count - 1)
                                {

                                    WizardStatus = 0;
                                    ContentGrid.Children.Clear();
                                    // A new configuration page is built for the group at
                                    // pageCount, from its name and id.
                                    config = new DravevioWizardConfig(((GroupList)items[pageCount]).GroupName, ((GroupList)items[pageCount]).GroupId);
                                    ContentGrid.Children.Add(config);
                                    ExpanderConfirm.IsExpanded = false;
                                    ExpanderIntro.IsExpanded = false;
                                    ExpanderConfig.IsExpanded = true;
                                    ExpanderBrowse.IsExpanded = false;
                                    ExpanderProgress.IsExpanded = false;
                                    ExpanderResults.IsExpanded = false;
                                    btnNext.IsEnabled = true;
                                    btnBack.IsEnabled = true;
                                    pageCount++;
                                }
                                else
                                {
                                    // All group pages shown: WizardStatus 1 lets Back from confirm
                                    // return to the last group page.
                                    WizardStatus = 1;
                                    NextCache = NextCache + 1;
                                    btnBack.IsEnabled = true;
                                    GetContent(NextCache);
                                }
                                #endregion
                            }
                            else
                            {
                                // Nothing selected: the message is shown and NextCache stays at 2.
                                MessageBox.Show(LocalizeText(SelectGroupLocalization), LocalizeText(TitleLocalization), MessageBoxButton.OK);
                            }
                        }
                        else
                        {
                            // Non-wizard path: moves to page 3, which GetContent fills only in
                            // wizard mode.
                            WizardStatus = 1;
                            NextCache = NextCache + 1;
                            btnBack.IsEnabled = true;
                            GetContent(NextCache);
                        }
                        break;

                    #endregion List

                    #region Confirm

                    // A Yes answer writes the confirm page's values to the session via
                    // UpdateSession before the processing page starts the conversion.
                    case 3: //Confirmation
                        if (MessageBox.Show(LocalizeText(ConfirmationLocalization), LocalizeText(TitleLocalization), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            confirm.UpdateSession();
                            NextCache = NextCache + 1;
                            GetContent(NextCache);
                        }
                        break;

                    #endregion Confirm

                    #region Process

                    // Pages 4 and above: from processing this moves to results.
                    default:
                        WizardStatus = 1;
                        NextCache = NextCache + 1;
                        GetContent(NextCache);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Logs message and stack trace of whatever the steps above threw.
                Common.Logger.DefaultLogger.Log.LogError("Localization Error: UI Localization in sqlhandler: " + ex.Message + "\r\nStack trace:\r\n" + ex.StackTrace);
            }

                #endregion Process
            }

        /// <summary>
        /// Resets every expander heading to black, removes the current page, then installs the page
        /// for the given index and highlights its expander in blue. It also sets the shared
        /// navigation flags that the monitor thread applies to the buttons. An index without a case
        /// leaves the grid empty.
        /// </summary>
        public void GetContent(int status)
        {
            ExpanderIntro.Foreground = Brushes.Black;
            ExpanderConfig.Foreground = Brushes.Black;
            ExpanderConfirm.Foreground = Brushes.Black;
            ExpanderProgress.Foreground = Brushes.Black;
            ExpanderResults.Foreground = Brushes.Black;
            ExpanderBrowse.Foreground = Brushes.Black;
            if (ContentGrid.Children.Count > 0)
            {
                ContentGrid.Children.Clear();
            }
            switch (status)
            {
                case 0:
                    // The intro instance from the constructor is reused.
                    ContentGrid.Children.Add(intro);
                    ExpanderIntro.IsEnabled = true;
                    ExpanderConfig.IsEnabled = false;
                    ExpanderIntro.IsExpanded = true;
                    ExpanderIntro.Foreground = Brushes.Blue;
                    ExpanderBrowse.IsEnabled = false;
                    ExpanderBrowse.IsExpanded = false;
                    ExpanderConfig.IsExpanded = false;
                    ExpanderConfirm.IsExpanded = false;
                    ExpanderProgress.IsExpanded = false;
                    ExpanderResults.IsExpanded = false;
                    GlobalProperties.IsEnableNext = true;
                    GlobalProperties.IsEnableBack = false;
                    // Restores the labels that the results page changed to Finish and GoHome.
                    btnNext.Content = UILocalization(NextLocalization);
                    btnBack.Content = UILocalization(BackLocalization);
                    btnCancel.Opacity = 100;
                    break;

                case 1:
                    ContentGrid.Children.Add(browse);
                    browse.LoadingParametersProgressPanel.Visibility = Visibility.Collapsed;
                    ExpanderConfig.IsEnabled = false;
                    ExpanderConfig.IsExpanded = false;
                    ExpanderBrowse.IsEnabled = true;
                    ExpanderBrowse.IsExpanded = true;
                    ExpanderBrowse.Foreground = Brushes.Blue;
                    ExpanderIntro.IsExpanded = false;
                    ExpanderConfirm.IsExpanded = false;
                    ExpanderProgress.IsExpanded = false;
                    ExpanderResults.IsExpanded = false;
                    GlobalProperties.IsEnableNext = false;
                    GlobalProperties.IsEnableBack = true;
                    btnCancel.Opacity = 100;
                    btnCancel.IsEnabled = true;
                    // Next is allowed on the browse page only once a save target has been entered.
                    if (!string.IsNullOrWhiteSpace(browse.txtSaveTarget.Text))
                    {
                        GlobalProperties.IsEnableNext = true;
                    }
                    break;

                case 2: //Group select and list
                    if (GlobalProperties.Wizard)
                    {
                        // A new group selection page is created on every visit to this index.
                        GroupSelect = new WizardGroupSelect();
                        ContentGrid.Children.Add(GroupSelect);
                        ExpanderConfig.IsExpanded = true;
                        ExpanderConfig.Foreground = Brushes.Blue;
                        ExpanderIntro.IsExpanded = false;
                        ExpanderBrowse.IsExpanded = false;
                        ExpanderConfirm.IsExpanded = false;
                        ExpanderProgress.IsExpanded = false;
                        ExpanderResults.IsExpanded = false;
                        GlobalProperties.IsEnableNext = true;
                        GlobalProperties.IsEnableBack = true;
                        btnCancel.Opacity = 100;
                    }
                    else
                    {
                        // Without the wizard, index 2 is the processing page and the conversion
                        // starts at once.
                        ContentGrid.Children.Add(Process);
                        ExpanderIntro.IsEnabled = false;
                        ExpanderConfig.IsEnabled = false;
                        ExpanderProgress.IsExpanded = true;
                        ExpanderProgress.Foreground = Brushes.Blue;
                        ExpanderBrowse.IsEnabled = false;
                        ExpanderBrowse.IsExpanded = false;
                        ExpanderIntro.IsExpanded = false;
                        ExpanderConfig.IsEnabled = false;
                        ExpanderConfig.IsExpanded = false;
                        ExpanderConfirm.IsExpanded = false;
                        ExpanderResults.IsExpanded = false;
                        GlobalProperties.IsEnableNext = false;
                        GlobalProperties.IsEnableBack = false;
                        btnCancel.Opacity = 100;
                        btnCancel.IsEnabled = true;
                        // OPbackgroundWorker must not be busy here, since RunWorkerAsync on a busy
                        // worker throws.
                        StartProcessThread();
                    }

                    break;

                case 3: //Confirm
                    if (GlobalProperties.Wizard)
                    {
                        // The confirm page is rebuilt on each visit; btnNext_Click calls
                        // UpdateSession on this instance.
                        confirm = new WizardConfirm();
                        btnNext.Content = UILocalization(NextLocalization);
                        btnBack.Content = UILocalization(BackLocalization);
                        ContentGrid.Children.Clear();
                        ContentGrid.Children.Add(confirm);
                        ExpanderConfirm.IsExpanded = true;
                        ExpanderConfirm.Foreground = Brushes.Blue;
                        ExpanderBrowse.IsExpanded = false;
                        ExpanderIntro.IsExpanded = false;
                        ExpanderConfig.IsExpanded = false;
                        ExpanderProgress.IsExpanded = false;
                        ExpanderResults.IsExpanded = false;
                        btnBack.IsEnabled = true;
                        btnNext.IsEnabled = true;
                        // Outside wizard mode this case adds nothing, leaving the grid empty.
                        btnBack.IsEnabled = true;
                        btnCancel.Opacity = 100;
                        btnCancel.IsEnabled = true;
                    }
                    break;

                case 4: //Process
                    ContentGrid.Children.Add(Process);
                    ExpanderIntro.IsEnabled = false;
                    ExpanderConfig.IsEnabled = false;
                    ExpanderProgress.IsExpanded = true;
                    ExpanderProgress.Foreground = Brushes.Blue;
                    ExpanderBrowse.IsEnabled = false;
                    ExpanderBrowse.IsExpanded = false;
                    ExpanderIntro.IsExpanded = false;
                    ExpanderConfig.IsExpanded = false;
                    ExpanderConfirm.IsExpanded = false;
                    ExpanderResults.IsExpanded = false;
                    GlobalProperties.IsEnableNext = false;
                    GlobalProperties.IsEnableBack = false;
                    btnCancel.Opacity = 100;
                    btnCancel.IsEnabled = true;
                    StartProcessThread();
                    break;

                // Results page: Cancel is hidden and the buttons become Go Home and Finish, the
                // labels that btnBack_Click and btnNext_Click match on.
                case 5: //Results
                    btnCancel.Opacity = 0;
                    btnCancel.IsEnabled = false;
                    finish = new DravevioWizardFinish();
                    ContentGrid.Children.Add(finish);
                    ExpanderResults.IsExpanded = true;
                    ExpanderResults.Foreground = Brushes.Blue;
                    ExpanderBrowse.IsExpanded = false;
                    ExpanderIntro.IsExpanded = false;
                    ExpanderIntro.IsEnabled = false;
                    ExpanderConfig.IsExpanded = false;
                    ExpanderConfirm.IsExpanded = false;
                    // In Automatic mode the configuration and confirm expanders stay disabled on
                    // the results page.
                    if (GlobalProperties.Automatic)
                    {
                        ExpanderConfig.IsEnabled = false;
                        ExpanderConfirm.IsEnabled = false;
                    }
                    else
                    {
                        ExpanderConfig.IsEnabled = true;
                        ExpanderConfirm.IsEnabled = true;
                    }
                    ExpanderProgress.IsExpanded = false;
                    btnBack.Content = UILocalization(GoHomeLocalization);
                    btnNext.Content = UILocalization(FinishLocalization);
                    GlobalProperties.IsEnableNext = true;
                    GlobalProperties.IsEnableBack = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles Go Home first, then steps back according to WizardStatus. After Go Home,
        /// WizardStatus is -1 and NextCache is 0, so the switch below shows the intro page a second
        /// time.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            btnBack.IsEnabled = false;
            if (btnBack.Content.ToString() == UILocalization(GoHomeLocalization))
            {
                // Clears the browse inputs and replaces the shared parameter data and conversion
                // sources so the next run starts without the previous run's data.
                browse.txtNewParm.Text = string.Empty;
                browse.Img1Accept.Opacity = 0;
                browse.Img2Accept.Opacity = 0;
                browse.txtOldParm.Text = string.Empty;
                browse.txtSaveTarget.Text = string.Empty;
                GlobalProperties.AvailableParameters = new List<Parameters>();
                GlobalProperties.WizardParameterData = new List<WizardParameterInfo>();
                GlobalProperties.ParameterDataSession = new List<WizardParameterInfo>();
                ConversionController.ParameterFileContent1 = new ParameterFileContent();
                ConversionController.SourceDriveparameterSource = null;
                ConversionController.TargetDriveparameterSource = null;
                GlobalProperties.IsAcceptFile800 = false;
                GlobalProperties.IsAcceptFile880 = false;
                // The progress bar is static on DravevioWizardProcess, so it is reset through the
                // type.
                DravevioWizardProcess.ConversionProgressBar1.Value = 0;
                NextCache = 0;
                WizardStatus = -1;
                GetContent(NextCache);
            }
            switch (WizardStatus)
            {
                // Ordinary pages: one index back, e.g. from group selection (2) to browse (1); at
                // 0 the intro is shown again.
                case -1:
                    if (NextCache > 0)
                    {
                        NextCache--;
                        btnNext.IsEnabled = true;
                        GetContent(NextCache);
                    }
                    else if (NextCache == 0)
                    {
                        btnBack.IsEnabled = false;
                        btnNext.IsEnabled = true;
                        GetContent(NextCache);
                    }

                    break;

                // On a group page: decrement first, then show items[pageCount - 1]. With 3 groups
                // and the third page showing (pageCount 3), pageCount becomes 2 and items[1] is
                // shown. When it reaches 0 the existing group selection page returns, so the same
                // list view instance comes back.
                case 0:
                    pageCount--;

                    var items = GroupSelect.lv.SelectedItems;
                    if (pageCount > 0)
                    {
                        WizardStatus = 0;
                        try
                        {
                            // Any exception while clearing the grid is swallowed and the step
                            // continues.
                            ContentGrid.Children.Clear();
                        }
                        catch
                        { }
                        config = new DravevioWizardConfig(((GroupList)items[pageCount - 1]).GroupName, ((GroupList)items[pageCount - 1]).GroupId);
                        ContentGrid.Children.Add(config);
                        ExpanderIntro.IsExpanded = false;
                        ExpanderConfig.IsExpanded = true;
                        ExpanderConfig.Foreground = Brushes.Blue;
                        ExpanderBrowse.IsExpanded = false;
                        ExpanderConfirm.IsExpanded = false;
                        ExpanderProgress.IsExpanded = false;
                        ExpanderResults.IsExpanded = false;
                        btnBack.IsEnabled = true;
                        btnNext.IsEnabled = true;
                        // NextCache stays 2 so Next continues through the group pages.
                        NextCache = 2;
                    }
                    else
                    {
                        if (pageCount == 0)
                        {
                            try
                            {
                                WizardStatus = -1;
                                ContentGrid.Children.Clear();
                                ContentGrid.Children.Add(GroupSelect);
                                ExpanderConfig.IsExpanded = true;
                                ExpanderConfig.Foreground = Brushes.Blue;
                                ExpanderConfirm.IsExpanded = false;
                                ExpanderIntro.IsExpanded = false;
                                ExpanderBrowse.IsExpanded = false;
                                ExpanderProgress.IsExpanded = false;
                                ExpanderResults.IsExpanded = false;
                                btnBack.IsEnabled = true;
                                btnNext.IsEnabled = true;
                                NextCache = 2;
                            }
                            catch
                            {
                            }
                        }
                    }
                    break;

                // Past the group pages: from confirm in wizard mode the last group page reopens at
                // items[pageCount - 1]; pageCount still equals the selection count, so the next
                // Next goes straight back to confirm.
                case 1:
                    if (NextCache == 3)
                    {
                        if (GlobalProperties.Wizard)
                        {
                            items = GroupSelect.lv.SelectedItems;
                            var count = GroupSelect.lv.SelectedItems.Count;
                            if (pageCount > 0)
                            {
                                WizardStatus = 0;
                                config = new DravevioWizardConfig(((GroupList)items[pageCount - 1]).GroupName, ((GroupList)items[pageCount - 1]).GroupId);
                                ContentGrid.Children.Clear();
                                ContentGrid.Children.Add(config);
                                ExpanderConfirm.IsExpanded = false;
                                ExpanderConfirm.Foreground = Brushes.Black;
                                ExpanderIntro.IsExpanded = false;
                                ExpanderConfig.IsExpanded = true;
                                ExpanderConfig.Foreground = Brushes.Blue;
                                ExpanderBrowse.IsExpanded = false;
                                ExpanderProgress.IsExpanded = false;
                                ExpanderResults.IsExpanded = false;
                                btnBack.IsEnabled = true;
                                btnNext.IsEnabled = true;
                                NextCache = 2;
                            }
                            else
                            {
                                // pageCount of 0 means no group page was counted, so the step goes
                                // back to index 2.
                                WizardStatus = -1;
                                NextCache--;
                                btnNext.IsEnabled = true;
                                GetContent(NextCache);
                            }
                        }

                        else
                        {
                            NextCache--;
                            btnNext.IsEnabled = true;
                            GetContent(NextCache);
                        }
                    }
                    else
                    {
                        // Any other index steps back one page.
                        NextCache--;
                        btnNext.IsEnabled = true;
                        GetContent(NextCache);
                    }
                    break;
            }
        }

        /// <summary>
        /// Asks for confirmation, with the cancel message while a conversion runs and the exit
        /// message otherwise; on a true result stops the workers, closes the window and aborts the
        /// monitor thread.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            bool result;
            if (WorkerStatus)
            {
                TorvimexMessageBox customDisplayDialog = new TorvimexMessageBox { DialogTitle = LocalizeText(TitleLocalization), MessageText = LocalizeText(CancelMessageLocalization), DialogWidth = 350, DialogHeight = 150 };
                // The bool returned by CreateCustomWindow is the user's answer.
                result = customDisplayDialog.CreateCustomWindow(null, true, true);
            }
            else
            {
                TorvimexMessageBox customDisplayDialog = new TorvimexMessageBox { DialogTitle = LocalizeText(TitleLocalization), MessageText = LocalizeText(ExitMessageLocalization), DialogWidth = 350, DialogHeight = 150 };
                result = customDisplayDialog.CreateCustomWindow(null, true, true);
            }
            if (result)
            {
                DisposeWorkers();
                this.Close();
                monitorControl.Abort();
            }
        }

        /// <summary>
        /// Clears both flags so the monitor disables Next and Back while the list loads, shows the
        /// browse page's progress panel from zero and starts the worker. The completion handler
        /// brings back usable buttons through SetContent.
        /// </summary>
        private void CollectWizardParameterList()
        {
            GlobalProperties.IsEnableNext = false;
            GlobalProperties.IsEnableBack = false;
            browse.LoadingParametersProgressPanel.Visibility = Visibility.Visible;
            browse.LoadingParametersProgressBar.Value = 0;
            wizardParametersListWorker.RunWorkerAsync();
        }

        /// <summary>
        /// For each worker: request cancellation if busy, poll IsBusy every 200 ms with Task.Delay
        /// so the UI thread keeps pumping, then detach the handlers so later events reach no window
        /// and dispose it. As async void, callers such as Close continue at the first await. Both
        /// fields end null, so no further list load or conversion can start afterwards.
        /// </summary>
        private async void DisposeWorkers()
        {
            if (OPbackgroundWorker != null)
            {
                if (OPbackgroundWorker.IsBusy)
                {
                    OPbackgroundWorker.CancelAsync();

                    while (OPbackgroundWorker.IsBusy)
                    {
                        await Task.Delay(threadSleepIntervalInMilliseconds);
                    }
                }
                OPbackgroundWorker.DoWork -= OPbackgroundWorker_DoWork;
                OPbackgroundWorker.ProgressChanged -= OPbackgroundWorker_ProgressChanged;
                OPbackgroundWorker.RunWorkerCompleted -= OPbackgroundWorker_RunWorkerCompleted;
                OPbackgroundWorker.Dispose();
            }
            OPbackgroundWorker = null;

            if (wizardParametersListWorker != null)
            {
                if (wizardParametersListWorker.IsBusy)
                {
                    wizardParametersListWorker.CancelAsync();
                    while (wizardParametersListWorker.IsBusy)
                    {
                        await Task.Delay(threadSleepIntervalInMilliseconds);
                    }
                }
                wizardParametersListWorker.DoWork -= WizardParametersListWorker_DoWork;
                wizardParametersListWorker.ProgressChanged -= WizardParametersListWorker_ProgressChanged;
                wizardParametersListWorker.RunWorkerCompleted -= WizardParametersListWorker_RunWorkerCompleted;
                wizardParametersListWorker.Dispose();
            }
            wizardParametersListWorker = null;
        }

        /// <summary>
        /// GetContent sets IsExpanded itself, so this handler also runs during programmatic
        /// navigation and then renders the browse page again.
        /// </summary>
        private void ExpanderBrowse_Expanded(object sender, RoutedEventArgs e)
        {
            if (ExpanderBrowse.IsExpanded)
            {
                SetContent(1);
            }
        }

        /// <summary>
        /// Jumping to group selection by expander is honoured only in Automatic mode.
        /// </summary>
        private void ExpanderConfig_Expanded(object sender, RoutedEventArgs e)
        {
            if (ExpanderConfig.IsExpanded && GlobalProperties.Automatic)
            {
                SetContent(2);
            }
        }

        private void ExpanderConfirm_Expanded(object sender, RoutedEventArgs e)
        {
            if (ExpanderConfirm.IsExpanded)
            {
                SetContent(3);
            }
        }

        /// <summary>
        /// Returning to the intro while the list is loading asks first; declining returns without
        /// changing the page, accepting requests cancellation, and the cancelled completion then
        /// changes nothing.
        /// </summary>
        private void ExpanderIntro_Expanded(object sender, RoutedEventArgs e)
        {
            if (ExpanderIntro.IsExpanded)
            {
                if (wizardParametersListWorker != null && wizardParametersListWorker.IsBusy)
                {
                    if (MessageBox.Show(LocalizeText(CancelMessageLocalization), LocalizeText(TitleLocalization), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        wizardParametersListWorker.CancelAsync();
                    }
                    else
                    {
                        return;
                    }
                }
                SetContent(0);
            }
        }

        private void ExpanderProgress_Expanded(object sender, RoutedEventArgs e)
        {
        }

        private void ExpanderResults_Expanded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on a pool thread; hands the worker and event args to the static
        /// ConversionController.GenerateOutputFile.
        /// </summary>
        private void OPbackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = (BackgroundWorker)sender;
            ConversionController conversionController = (ConversionController)e.Argument;
            ConversionController.GenerateOutputFile(bw, e);
        }

        /// <summary>
        /// Runs on the UI thread; the reported percentage goes to the static progress bar.
        /// </summary>
        private void OPbackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var state = (ConversionController.CurrentState)e.UserState;
            DravevioWizardProcess.ConversionProgressBar1.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// An error or cancellation shows a message and leaves the processing page and WorkerStatus
        /// as they are; only success fills the bar, opens results and clears WorkerStatus.
        /// </summary>
        private void OPbackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
            }
            else if (e.Cancelled)
            {
                MessageBox.Show(LocalizeText(CancelledLocalization), LocalizeText(TitleLocalization));
            }
            else
            {
                DravevioWizardProcess.ConversionProgressBar1.Value = 100;
                SetContent(5);
                WorkerStatus = false;
            }
        }

        /// <summary>
        /// Sets NextCache before rendering so Next and Back continue from the page jumped to.
        /// </summary>
        private void SetContent(int status)
        {
            NextCache = status;
            GetContent(NextCache);
        }

        /// <summary>
        /// Creates the controller with the configured output file name, marks the conversion as
        /// running and passes the controller to the worker as its argument.
        /// </summary>
        private void StartProcessThread()
        {
            ConversionController cc = new ConversionController
            {
                OutputFileName1 = GlobalProperties.OutputFileName
            };
            WorkerStatus = true;
            OPbackgroundWorker.RunWorkerAsync(cc);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            IsOpen = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IsOpen = true;
        }

        /// <summary>
        /// Also aborts the monitor thread, which would otherwise keep invoking on this window's
        /// Dispatcher.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            IsOpen = false;
            monitorControl.Abort();
        }

        /// <summary>
        /// Runs on a pool thread; collection and progress reporting happen inside
        /// ConversionController.CollectWizardParameterList.
        /// </summary>
        private void WizardParametersListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ConversionController.CollectWizardParameterList((BackgroundWorker)sender, e);
        }

        /// <summary>
        /// Updates the browse page's loading bar on the UI thread.
        /// </summary>
        private void WizardParametersListWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            browse.LoadingParametersProgressBar.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// An error returns to the browse page; success opens group selection at index 2; a
        /// cancelled load changes nothing here.
        /// </summary>
        private void WizardParametersListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                SetContent(1);
            }
            else if (!e.Cancelled)
            {
                SetContent(2);
            }
        }

        #endregion Private Methods
    }
}
