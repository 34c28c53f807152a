/*
 * Code-behind for a WPF control that picks network drives and backs them up to a folder. The add,
 * all and remove handlers pass list-box items to the NetworkBackupViewModel held in DataContext,
 * which keeps the SelectedDrives collection. The backup handler runs several gates in order: the
 * monitor warning, the ABStartUpArgs mode, choosing a folder, and a drive-name check. Only then
 * does it call BackupNetwork. The IsActive setter raises ActivityChanged on the dispatcher thread
 * before it stores the new value.
 */
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Services;
using System.Text.RegularExpressions;

namespace CorePro.Modules.BackupRestore.View
{
    using Core.Lib.Events;
    using Core.Lib.Utils;
    using Core.UserControls.Dialogs;
    using Core.Utils;
    using CorePro.Modules.BackupRestore.ViewModel;
    using Microsoft.Win32;
    using System;
    using System.Collections;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    public partial class MultiView : UserControl, IViewWithClosing
    {
        /// <summary>
        /// Supplies the tooltip texts and the text of the blocked-drive message box; it is
        /// initialized once in the constructor.
        /// </summary>
        private readonly ILocalizationProvider _localizationProvider;

        public MultiView()
        {
            InitializeComponent();

            // In ABStartUpArgs mode the folder cannot be edited, because BackupButton_Click then
            // backs up to the fixed "NetworkBackup" target and ignores txtBackupDir.
            if (GlobalInfo.Args.ABStartUpArgs.IsActive)
            {
                btnBackupLocationOpen.IsEnabled = false;
                txtBackupDir.IsEnabled = false;
            }

            // The resource key must resolve to a LocalizationProvider instance, or the cast
            // throws; Initialize must run before any GetTranslation call.
            _localizationProvider = (LocalizationProvider)FindResource("LocalizationProvider");
            _localizationProvider.Initialize(FactoryInstanceContainer.EventAggregator, this);
            BackupButton.ToolTip = _localizationProvider.GetTranslation("StartBackup");
            btnBackupLocationOpen.ToolTip = _localizationProvider.GetTranslation("Browse");
        }

        #region Properties

        public event EventHandler<ContentActiveEventArgs> ActivityChanged;
        private bool _isActive;
        /// <summary>
        /// Setting the same value twice raises nothing, because RaiseActivityChanged compares the
        /// new value against the not-yet-updated field.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                if (Dispatcher.CheckAccess())
                {
                    RaiseActivityChanged(value);
                }
                else
                {
                    // Dispatcher.Invoke is synchronous, so the event still sees the old _isActive
                    // before the assignment below runs on the calling thread.
                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => RaiseActivityChanged(value)));
                }
                _isActive = value;
            }
        }

        private void RaiseActivityChanged(bool value)
        {
            // The local copy keeps the null check and the call on the same delegate, even if a
            // subscriber detaches in between.
            var handler = ActivityChanged;
            if (handler != null && _isActive != value)
            {
                handler(this, new ContentActiveEventArgs { IsActive = value });
            }
        }

        private bool _hasFocus;
        /// <summary>
        /// Plain storage with no change notification.
        /// </summary>
        public bool HasFocus
        {
            get
            {
                return _hasFocus;
            }
            set
            {
                _hasFocus = value;
            }
        }

        private string _moduleName;
        public string ModuleName
        {
            get
            {
                return _moduleName;
            }
            set
            {
                _moduleName = value;
            }
        }

        #region Get object from UI
        /// <summary>
        /// Null whenever DataContext is missing or of another type, so each handler checks it
        /// before use.
        /// </summary>
        private NetworkBackupViewModel NetworkBackupViewModel
        {
            get
            {
                return DataContext as NetworkBackupViewModel;
            }
        }
        #endregion

        #endregion

        #region IView
        public System.Windows.Controls.UserControl ToUserControl()
        {
            return this;
        }

        /// <summary>
        /// Explicit IView member that forwards to the control's own DataContext, so setting it
        /// through the interface also rebinds the XAML.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
        #endregion // End of IView

        /// <summary>
        /// Add selected drives to the SelectedDrives collection
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            if (null == NetworkBackupViewModel)
            {
                return;
            }

            // Items that are not IDriveParameterSource are skipped silently; any handling of
            // duplicates is left to AddSelectedDrive.
            foreach (var item in LeftListBox.SelectedItems)
            {
                var driveParamSource = item as IDriveParameterSource;
                if (null != driveParamSource)
                {
                    NetworkBackupViewModel.AddSelectedDrive(driveParamSource);
                }
            }
        }

        /// <summary>
        /// Add all drives to the SelectedDrives collection
        /// </summary>
        private void AllButton_Click(object sender, RoutedEventArgs e)
        {
            if (null == NetworkBackupViewModel)
            {
                return;
            }

            // Same as AddButton_Click, but it takes every item in the left list, whether selected
            // or not.
            foreach (var item in LeftListBox.Items)
            {
                var driveParamSource = item as IDriveParameterSource;
                if (null != driveParamSource)
                {
                    NetworkBackupViewModel.AddSelectedDrive(driveParamSource);
                }
            }
        }

        /// <summary>
        /// Perform backup network drive configuration to the specified backup path.
        /// </summary>
        private void BackupButton_Click(object sender, RoutedEventArgs e)
        {
            // if PHA is running, pop up warning message box and stop PHA
            MonitorWarningOptions reply = MonitoringWarningBackupRestore.ShowMonitoringWarning();
            // Stop stops the monitor and the backup goes on. Closed and Cancel abort. Any other reply
            // goes on without stopping the monitor.
            switch (reply)
            {
                case MonitorWarningOptions.Stop:
                    InstanceContainer.MonitorModuleInstance.StopMonitor();
                    break;
                case MonitorWarningOptions.Closed:
                case MonitorWarningOptions.Cancel:
                    return;
            }

            // In this mode the backup runs without a folder prompt and without the DC_/PT_ name
            // check below.
            if (GlobalInfo.Args.ABStartUpArgs.IsActive)
            {
                if (NetworkBackupViewModel != null)
                {
                    NetworkBackupViewModel.BackupNetwork("NetworkBackup");
                }
                return;
            }

            // If the user cancels the dialog, the text stays empty and the next check ends the
            // click without a backup.
            if (string.IsNullOrEmpty(txtBackupDir.Text))
            {
                SelectFolder();
            }

            if (string.IsNullOrEmpty(txtBackupDir.Text) || NetworkBackupViewModel == null)
            {
                return;
            }

            // Any selected drive whose name starts with DC_ or PT_ blocks the whole backup. For
            // example, "PT_Line1" matches, while "XPT_1" does not, because ^ anchors the match at
            // the start.
            bool match = false;
            foreach (var s in NetworkBackupViewModel.SelectedDrives)
            {
                string drivename = s.DriveProperties.Name;
                Regex r = new Regex(@"^(DC_|PT_)");
                if (r.IsMatch(drivename))
                {
                    match = true;
                    break;
                }
            }
            if (match)
            {
                MessageBox.Show(_localizationProvider.GetTranslation("DataCatcherDriveError") + Environment.NewLine + _localizationProvider.GetTranslation("RemoveFromLeftDrives"));
                return;
            }

            // The folder text is passed as typed or chosen; its existence is not checked here.
            NetworkBackupViewModel.BackupNetwork(txtBackupDir.Text);
        }

        /// <summary>
        /// Set up a browse folder dialog to select backup folder path
        /// </summary>
        private void BackupLocationOpen_Click(object sender, RoutedEventArgs e)
        {
            SelectFolder();
        }

        #region Right Click Handlers for Adding and Removing Drives

        /// <summary>
        /// Triggered when user presses the 'Close' button
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            if (NetworkBackupViewModel != null)
            {
                NetworkBackupViewModel.CloseMultiWindow();
            }
        }

        /// <summary>
        /// These delegates are filled in by the host; nothing in this class invokes them.
        /// </summary>
        public System.Func<bool> CanClose { get; set; }
        public System.Func<object> Dispose { get; set; }
        public System.Func<object> ReconnectDataSource { get; set; }

        /// <summary>
        /// Remove selected drives from the SelectedDrives collection
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (null == NetworkBackupViewModel)
            {
                return;
            }

            // The selection is copied first, so the removal loop does not enumerate SelectedItems
            // while removals from the view model may change it.
            var selection = new ArrayList();
            foreach (var item in RightListBox.SelectedItems)
            {
                selection.Add(item);
            }

            foreach (var itemToRemove in selection)
            {
                // Items that are not IDriveParameterSource reach RemoveSelectedDrive as null.
                NetworkBackupViewModel.RemoveSelectedDrive(itemToRemove as IDriveParameterSource);
            }
        }

        #endregion // End of Right Click Handlers

        #region Helper Methods

        /// <summary>
        /// Method to set up the folder dialog
        /// </summary>
        private void SelectFolder()
        {
            // Only an OK result overwrites txtBackupDir; on cancel any earlier path is kept.
            System.Windows.Forms.FolderBrowserDialog folderDlg = new System.Windows.Forms.FolderBrowserDialog();
            if (folderDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.txtBackupDir.Text = folderDlg.SelectedPath;
            }
        }

        #endregion // End of Helper Methods
    }
}
