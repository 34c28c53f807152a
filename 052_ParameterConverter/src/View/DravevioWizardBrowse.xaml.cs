/*
 * Runs the browse step of a conversion wizard. The user picks a .dwp source file, a .dcparams or
 * .dcparamsbak file and a save target. Each picked source file is checked on its own
 * BackgroundWorker: the click handler stores paths in GlobalProperties, then starts the worker.
 * The worker's DoWork hands the file to ParameterFileParser or ConversionController. Its completed
 * handler, back on the UI thread, reads IsAcceptFile800 or IsAcceptFile880 to show the accept or
 * decline icon and mark the text box. GlobalProperties.IsEnableNext becomes true only when both
 * files are accepted, a save target is set and the input path differs from the output name.
 */
namespace ParameterConverter.View {
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Win32;
    using System.Reflection;

    using Core.Lib;
    using Core.Lib.Utils;
    using Core.Lib.Localization;

    using ParameterConverter.Common;
    using ParameterConverter.Common.Logger;
    using ParameterConverter.Model;
    using ParameterConverter.View;
    using ParameterConverter.ViewModel;


    /// <summary>
    /// Interaction logic for Wizard.xaml
    /// </summary>
    public partial class DravevioWizardBrowse : UserControl, IDisposable {
        #region Fields (3) 

        /// <summary>
        /// Worker for the .dwp check started by StartThread; it is built once in the constructor,
        /// reused for every pick, and detached and set to null by Dispose.
        /// </summary>
        private BackgroundWorker DWPbackgroundWorker;
        private LocalizationProvider loc;
        /// <summary>
        /// Worker for the .dcparams/.dcparamsbak check started by StartXmlThread; it has the same
        /// lifetime as the .dwp worker.
        /// </summary>
        private BackgroundWorker xmlBackgroundWorker;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Both accept flags are reset to false so a new page starts with neither file accepted.
        /// Each worker's handlers are attached once here, so later RunWorkerAsync calls reuse them.
        /// Icons and the status label stay hidden until a check reports.
        /// </summary>
        public DravevioWizardBrowse() {
            InitializeComponent();
            // FindResource throws if no resource keyed "loc" is reachable from this control, so
            // the XAML must declare it.
            loc = (LocalizationProvider)this.FindResource("loc");
            loc.Initialize(FactoryInstanceContainer.EventAggregator, this);
            txtNewParm.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
            txtOldParm.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
            txtSaveTarget.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
            GlobalProperties.IsAcceptFile800 = false;
            GlobalProperties.IsAcceptFile880 = false;

            DWPbackgroundWorker = new BackgroundWorker() { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            DWPbackgroundWorker.DoWork += new DoWorkEventHandler(DWPbackgroundWorker_DoWork);
            DWPbackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(DWPbackgroundWorker_ProgressChanged);
            DWPbackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(DWPbackgroundWorker_RunWorkerCompleted);

            xmlBackgroundWorker = new BackgroundWorker() { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            xmlBackgroundWorker.DoWork += new DoWorkEventHandler(xmlBackgroundWorker_DoWork);
            xmlBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(xmlBackgroundWorker_ProgressChanged);
            xmlBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(xmlBackgroundWorker_RunWorkerCompleted);

            Img1Accept.Visibility = Visibility.Hidden;
            Img1Decline.Visibility = Visibility.Hidden;
            Img2Accept.Visibility = Visibility.Hidden;
            Img2Decline.Visibility = Visibility.Hidden;
            LblStatus.Visibility = Visibility.Hidden;
        }

        #endregion Constructors 

        #region Properties (4) 

        /// <summary>
        /// Returns the WInd:WizardControl Key.
        /// </summary>
        public static string KeyText {
            get { return "Browse"; }
        }
        /// <summary>
        /// Folder that holds the assembly defining ParameterConverterModule, used as the start
        /// folder of both open dialogs. The CodeBase is a file URI, so its path is unescaped (for
        /// example %20 back to a space) before the folder part is taken.
        /// </summary>
        private string ParameterConverterModuleDirectory {
            get {
                UriBuilder uri = new UriBuilder(Assembly.GetAssembly(typeof(ParameterConverterModule)).CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }

        /// <summary>
        /// Returns a header message for the actual wizard control.
        /// </summary>
        /// <value>The header description.</value>
        public string HeaderDescription {
            get { return Description.Text; }
            set { Description.Text = value; }
        }

        /// <summary>
        /// Returns a header title for the actual wizard control.
        /// </summary>
        public string HeaderTitle {
            get { return Title.Content.ToString(); }
            set { Title.Content = value; }
        }

        #endregion Properties 

        #region Methods (11) 

        // Private Methods (9) 

        private string UILocalization(string text) {
            // Looks the key up under the "/ParameterConverter/View/Browse/" prefix. Any exception
            // is logged and an empty string is returned, so callers get "" rather than an error.
            string result = "";
            try {
                result = FactoryInstanceContainer.Localization.GetTranslation("/ParameterConverter/View/Browse/" + text);
            }
            catch {
                DefaultLogger.Log.LogError("PC209:Localization Error in WizardBrowse");
            }
            return result;
        }

        /// <summary>
        /// Runs on a pool thread, so it must not touch controls. GetParameters receives the worker
        /// and the event args, through which it can report progress or mark the run cancelled.
        /// </summary>
        void xmlBackgroundWorker_DoWork(object sender, DoWorkEventArgs e) {
            BackgroundWorker worker = sender as BackgroundWorker;

            // The only caller, StartXmlThread, always passes a ConversionController, so the
            // as-cast does not yield null here.
            ConversionController Params = e.Argument as ConversionController;
            Params.GetParameters(worker, e);
        }

        /// <summary>
        /// Runs on the UI thread. UserState must be a ConversionController.CurrentState, or the
        /// cast throws.
        /// </summary>
        void xmlBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            ConversionController.CurrentState state = (ConversionController.CurrentState)e.UserState;
            Img2Accept.Opacity = 100;
            LblStatus.Content = state.AcceptanceStatus.ToString();
        }

        /// <summary>
        /// Runs on the UI thread once the check ends. An exception from DoWork is only shown in a
        /// message box and changes no flag or icon.
        /// </summary>
        void xmlBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (e.Error != null) {
                MessageBox.Show(e.Error.Message);
            }
            else if (e.Cancelled) {
                // A cancelled run with the file not accepted clears the path and marks row 2
                // declined. The version alert is skipped when DatabaseNotFoundError is set, and
                // that flag is then cleared so it does not suppress the next check's alert.
                if (!GlobalProperties.IsAcceptFile880) {
                    ValidationStatus(2, false);
                    txtNewParm.Text = "";
                    txtNewParm.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                    if (!GlobalProperties.DatabaseNotFoundError) {
                        System.Windows.MessageBox.Show(MainWindow.LocalizeText("ACS880VersionAlert"), MainWindow.LocalizeText("Title"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    GlobalProperties.DatabaseNotFoundError = false;
                }
            }
            else {
                // On normal completion, an unaccepted file also turns Next off. An accepted file
                // leads to the full step check below.
                if (!GlobalProperties.IsAcceptFile880) {
                    ValidationStatus(2, false);
                    txtNewParm.Text = "";
                    txtNewParm.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                    GlobalProperties.IsEnableNext = false;
                }
                else {
                    // Next can only be enabled when both files are accepted and a save target is
                    // chosen.
                    if (GlobalProperties.IsAcceptFile800 && GlobalProperties.IsAcceptFile880 && !string.IsNullOrEmpty(txtSaveTarget.Text)) {
                        // Equal paths would mean reading and writing the same file, so the target
                        // is cleared and marked red instead.
                        if (GlobalProperties.InputDCFilePath != GlobalProperties.OutputFileName) {
                            ValidationStatus(2, true);
                            GlobalProperties.IsEnableNext = true;
                        }
                        else {
                            System.Windows.MessageBox.Show(MainWindow.LocalizeText("FileInUse"), MainWindow.LocalizeText("Title"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            txtSaveTarget.Text = "";
                            txtSaveTarget.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                    }
                    else {
                        // The file is accepted but the other file or the target is still missing,
                        // so the row shows accepted while Next stays off.
                        ValidationStatus(2, true);
                        GlobalProperties.IsEnableNext = false;
                        txtNewParm.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
                    }
                }
            }
            // Re-enables the button that StartXmlThread disabled. It runs on every outcome,
            // including errors.
            BtnNewBrowse.IsEnabled = true;
        }

        void DWPbackgroundWorker_DoWork(object sender, DoWorkEventArgs e) {
            BackgroundWorker worker = sender as BackgroundWorker;

            ParameterFileParser Params = e.Argument as ParameterFileParser;
            Params.GetDwpFileContent(worker, e);
        }

        void DWPbackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            ParameterFileParser.CurrentState state = (ParameterFileParser.CurrentState)e.UserState;
            Img1Accept.Opacity = 100;
            LblStatus.Content = state.AcceptanceStatus1.ToString();
        }

        /// <summary>
        /// Same flow as the .dcparams completed handler, applied to the .dwp row (row 1),
        /// IsAcceptFile800 and BtnOldBrowse.
        /// </summary>
        void DWPbackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (e.Error != null) {
                MessageBox.Show(e.Error.Message);
            }
            else if (e.Cancelled) {
                // Unlike the .dcparams handler, a cancelled run here also sets IsEnableNext to
                // false.
                if (!GlobalProperties.IsAcceptFile800) {
                    txtOldParm.Text = "";
                    txtOldParm.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                    ValidationStatus(1, false);
                    GlobalProperties.IsEnableNext = false;
                    if (!GlobalProperties.DatabaseNotFoundError) {
                        System.Windows.MessageBox.Show(MainWindow.LocalizeText("ACS800VersionAlert"), MainWindow.LocalizeText("Title"));
                    }
                    GlobalProperties.DatabaseNotFoundError = false;
                }
            }
            else {
                if (!GlobalProperties.IsAcceptFile800) {
                    txtOldParm.Text = "";
                    txtOldParm.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                    ValidationStatus(1, false);
                    GlobalProperties.IsEnableNext = false;
                    if (!GlobalProperties.DatabaseNotFoundError) {
                        System.Windows.MessageBox.Show(MainWindow.LocalizeText("ACS800VersionAlert"), MainWindow.LocalizeText("Title"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    GlobalProperties.DatabaseNotFoundError = false;
                }
                else {
                    if (GlobalProperties.IsAcceptFile800 && GlobalProperties.IsAcceptFile880 && !string.IsNullOrEmpty(txtSaveTarget.Text)) {
                        if (GlobalProperties.InputDCFilePath != GlobalProperties.OutputFileName) {
                            ValidationStatus(1, true);
                            GlobalProperties.IsEnableNext = true;
                        }
                        else {
                            System.Windows.MessageBox.Show(MainWindow.LocalizeText("FileInUse"), MainWindow.LocalizeText("Title"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            txtSaveTarget.Text = "";
                            txtSaveTarget.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                    }
                    else {
                        ValidationStatus(1, true);
                        GlobalProperties.IsEnableNext = false;
                        txtOldParm.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
                    }
                }
            }
            BtnOldBrowse.IsEnabled = true;
        }

        /// <summary>
        /// Passes the chosen .dwp path to the worker inside a new ParameterFileParser. Disabling
        /// the button keeps the user from starting the worker again while it is busy, because
        /// RunWorkerAsync throws InvalidOperationException on a busy worker.
        /// </summary>
        private void StartThread() {
            ParameterFileParser file = new ParameterFileParser() {
                DwpFile = txtOldParm.Text
            };
            BtnOldBrowse.IsEnabled = false;
            DWPbackgroundWorker.RunWorkerAsync(file);
        }

        /// <summary>
        /// Same pattern for the .dcparams/.dcparamsbak path, using ConversionController and
        /// BtnNewBrowse.
        /// </summary>
        private void StartXmlThread() {
            ConversionController file = new ConversionController() {
                DcparamsFileName1 = txtNewParm.Text
            };
            BtnNewBrowse.IsEnabled = false;
            xmlBackgroundWorker.RunWorkerAsync(file);
        }

        /// <summary>
        /// Detaches the handlers and disposes both workers. Nulling the fields makes a second
        /// Dispose call do nothing.
        /// </summary>
        public void Dispose() {
            if (DWPbackgroundWorker != null) {
                // Removing with a new delegate works because delegates compare equal when they
                // have the same target and method.
                DWPbackgroundWorker.DoWork -= new DoWorkEventHandler(DWPbackgroundWorker_DoWork);
                DWPbackgroundWorker.ProgressChanged -= new ProgressChangedEventHandler(DWPbackgroundWorker_ProgressChanged);
                DWPbackgroundWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(DWPbackgroundWorker_RunWorkerCompleted);
                DWPbackgroundWorker.Dispose();
            }
            DWPbackgroundWorker = null;

            if (xmlBackgroundWorker != null) {
                xmlBackgroundWorker.DoWork -= new DoWorkEventHandler(xmlBackgroundWorker_DoWork);
                xmlBackgroundWorker.ProgressChanged -= new ProgressChangedEventHandler(xmlBackgroundWorker_ProgressChanged);
                xmlBackgroundWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(xmlBackgroundWorker_RunWorkerCompleted);
                xmlBackgroundWorker.Dispose();
            }
            xmlBackgroundWorker = null;
        }

        /// <summary>
        /// Row 1 is the .dwp file and row 2 the .dcparams file. True shows the accept icon and
        /// hides the decline icon, false does the reverse, and any other row number changes
        /// nothing.
        /// </summary>
        public void ValidationStatus(int eventTextBox, bool status) {
            switch (eventTextBox) {
                case 1:
                    if (status) {
                        Img1Accept.Visibility = Visibility.Visible;
                        Img1Decline.Visibility = Visibility.Hidden;
                    }
                    else {
                        Img1Accept.Visibility = Visibility.Hidden;
                        Img1Decline.Visibility = Visibility.Visible;
                    }
                    break;
                case 2:
                    if (status) {
                        Img2Accept.Visibility = Visibility.Visible;
                        Img2Decline.Visibility = Visibility.Hidden;
                    }
                    else {
                        Img2Accept.Visibility = Visibility.Hidden;
                        Img2Decline.Visibility = Visibility.Visible;
                    }
                    break;
            }
        }
        #endregion Methods 

        #region Handles Events

        /// <summary>
        /// NEw Browse button click
        /// Gets '*.dcparamsbak' files for converting into other .dcparams file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnNewBrowse_Click(object sender, RoutedEventArgs e) {
            // Offers .dcparams and .dcparamsbak files, starting in the module folder.
            OpenFileDialog inputFile = new OpenFileDialog() {
                InitialDirectory = ParameterConverterModuleDirectory,
                DefaultExt = "*.dcparamsbak|*.dcparamsbak",
                Filter = "Drive Parameter Files(*.dcparams,*.dcparamsbak)|*.dcparams;*.dcparamsbak|Drive Parameter bak file (.dcparamsbak)|*.dcparamsbak|Drive Parameter File (.dcparams)|*.dcparams"
            };
            if (inputFile.ShowDialog() == true) {
                txtNewParm.Text = inputFile.FileName;
                // The file name, full path and extension are kept globally for the save dialog and
                // the later steps.
                GlobalProperties.InputDCFileName = inputFile.SafeFileName;
                GlobalProperties.InputDCFilePath = inputFile.FileName;
                GlobalProperties.InputFileExtension = System.IO.Path.GetExtension(inputFile.FileName);
                
                //check with the input file extension with output file extension
                //change the extension only when input file extesion defers from output extension
                if (!string.IsNullOrEmpty(GlobalProperties.OutputFileName)
                    && GlobalProperties.InputFileExtension.Equals(".dcparams")
                    && GlobalProperties.OutputFileExtension.Equals(".dcparamsbak")) {
                    // For example, with input extension ".dcparams", a target
                    // "C:\out\x.dcparamsbak" becomes "C:\out\x.dcparams". The text box is updated
                    // the same way.
                    GlobalProperties.OutputFileName = GlobalProperties.OutputFileName.Replace(GlobalProperties.OutputFileExtension, GlobalProperties.InputFileExtension);
                    txtSaveTarget.Text = txtSaveTarget.Text.Replace(GlobalProperties.OutputFileExtension, GlobalProperties.InputFileExtension);
                    GlobalProperties.OutputFileExtension = GlobalProperties.InputFileExtension;
                }
                // The check starts right away. Its completed handler decides whether Next can be
                // enabled.
                StartXmlThread();
            }
        }

        /// <summary>
        ///Old Browse button click
        /// Gets '*.dwp' files
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOldBrowse_Click(object sender, RoutedEventArgs e) {
            // Offers only .dwp files. RestoreDirectory makes the dialog put the current directory
            // back when it closes.
            OpenFileDialog inputFile = new OpenFileDialog() {
                InitialDirectory = ParameterConverterModuleDirectory,
                DefaultExt = ".dwp",
                Filter = "Drive Parameter File (.dwp)|*.dwp",
                RestoreDirectory = true
            };

            if (inputFile.ShowDialog() == true) {
                txtOldParm.Text = inputFile.FileName;
                // The path is not stored in GlobalProperties here. It reaches the parser only
                // through txtOldParm.Text in StartThread.
                StartThread();
            }
        }

        /// <summary>
        ///Target file save destination
        /// Gets '*.dcparamsbak' and '*.dcparams' files
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSaveTarget_Click(object sender, RoutedEventArgs e) {
            // The suggested name and the filter order follow the chosen input extension. With no
            // input yet, the .dcparamsbak filter comes first.
            SaveFileDialog Savedialog = new SaveFileDialog();
            //Input File extension isn't empty
            if (!string.IsNullOrEmpty(GlobalProperties.InputFileExtension)) {
                // The suggested name is the input file name with its extension text replaced by
                // the localized NewFileTag text. That text is empty if the lookup fails.
                Savedialog.FileName = GlobalProperties.InputDCFileName.Replace(GlobalProperties.InputFileExtension, 
                    UILocalization("NewFileTag"));
                if (GlobalProperties.InputFileExtension.Equals(".dcparams")) {
                    Savedialog.DefaultExt = "*.dcparams|*.dcparams";
                    Savedialog.Filter = "Drive Parameter File (.dcparams)|*.dcparams|CSV File|*.csv";
                }
                else {
                    Savedialog.DefaultExt = "*.dcparamsbak|*.dcparamsbak";
                    Savedialog.Filter = "Drive Parameter bak file (.dcparamsbak)|*.dcparamsbak|Drive Parameter File (.dcparams)|*.dcparams|CSV File|*.csv";
                }
            }
            else {
                Savedialog.DefaultExt = "*.dcparamsbak|*.dcparamsbak";
                Savedialog.Filter = "Drive Parameter bak file (.dcparamsbak)|*.dcparamsbak|Drive Parameter File (.dcparams)|*.dcparams|CSV File|*.csv";
            }

            if (Savedialog.ShowDialog() == true) {
                txtSaveTarget.Text = Savedialog.FileName;
                GlobalProperties.OutputFileName = txtSaveTarget.Text;
                // The folder part keeps its trailing separator. For example, "C:\out\x.dcparams"
                // with safe name "x.dcparams" gives "C:\out\".
                GlobalProperties.OutputFilePath = Savedialog.FileName.Replace(Savedialog.SafeFileName, string.Empty);
                GlobalProperties.OutputFileExtension = System.IO.Path.GetExtension(Savedialog.FileName);                
            }

            // This check also runs when the dialog is cancelled, so it re-tests whatever target
            // was already chosen.
            if (GlobalProperties.IsAcceptFile800 && GlobalProperties.IsAcceptFile880 && !string.IsNullOrEmpty(txtSaveTarget.Text)) {
                if (GlobalProperties.InputDCFilePath != GlobalProperties.OutputFileName) {                    
                    // Applies the same extension alignment as BtnNewBrowse_Click before Next is
                    // enabled.
                    if (GlobalProperties.InputFileExtension.Equals(".dcparams")
                    && GlobalProperties.OutputFileExtension.Equals(".dcparamsbak")) {
                        GlobalProperties.OutputFileName = GlobalProperties.OutputFileName.Replace(GlobalProperties.OutputFileExtension, GlobalProperties.InputFileExtension);
                        txtSaveTarget.Text = txtSaveTarget.Text.Replace(GlobalProperties.OutputFileExtension, GlobalProperties.InputFileExtension);
                        GlobalProperties.OutputFileExtension = GlobalProperties.InputFileExtension;
                    }
                    GlobalProperties.IsEnableNext = true;
                    txtSaveTarget.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
                }
                else {
                    // The target equals the input file, so it is rejected and cleared, and Next
                    // keeps its previous value.
                    System.Windows.MessageBox.Show(MainWindow.LocalizeText("FileOverWriteError"), MainWindow.LocalizeText("Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    txtSaveTarget.Text = string.Empty;
                    txtSaveTarget.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                }
            }
        }
        #endregion
    }
}
