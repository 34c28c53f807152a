/*
 * Code-behind for a single-drive backup and restore view. The Backup and Restore buttons show a
 * monitoring warning first, then pick a .tar path through a file dialog if the path box is empty,
 * and pass the path to the view model taken from DataContext. The Advanced button opens a panel.
 * It loads the entries of the chosen restore file into the left list, and the Add and Remove
 * buttons copy entries to and from the right list and the view model's advanced list, so the two
 * stay in step. The evenCall field records whether that panel is open and filled. On load, labels
 * are translated first and then button availability is applied.
 */
namespace CorePro.Modules.BackupRestore.View
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using Core.Lib.BaseClass;
    using Core.Lib.Events;
    using Core.Lib.Interface;
    using Core.UserControls.Dialogs;
    using Core.Utils;
    using CorePro.Modules.BackupRestore.ViewModel;

    /// <summary>
    /// Interaction logic for SingleView.xaml.
    /// </summary>
    public partial class SingleView : UserControl, IViewWithClosing, IView
    {
        /// <summary>
        /// Backing value for IsActive; the setter assigns it only after raising ActivityChanged, so
        /// handlers run while it still holds the old value.
        /// </summary>
        private bool activity;

        /// <summary>
        /// Delegate list behind the ActivityChanged accessors; it is null while nobody is
        /// subscribed, which RaiseActivityChanged checks before invoking it.
        /// </summary>
        private EventHandler<ContentActiveEventArgs> activity_changed;
        private Func<bool> canClose;
        private Func<object> dispose;
        private bool hasFocus;
        private string moduleName;
        private Func<object> reconnectDataSource;

        /// <summary>
        /// True while the advanced panel is shown with a list loaded from the restore file;
        /// AdvancedButton_Click uses it to make a second click hide the panel, and closeAdvanced
        /// clears it so the next click reloads.
        /// </summary>
        private bool evenCall;

        /// <summary>
        /// Subscribes to language changes so the labels get translated again, starts with the
        /// advanced panel hidden, and, when startup args are active, disables the backup path box
        /// and its browse button.
        /// </summary>
        public SingleView(ILocalizationProvider localizationProvider)
        {
            this.InitializeComponent();

            if (localizationProvider != null)
            {
                localizationProvider.LanguageChanging += this.LocalizationProvider_LanguageChanging;
            }

            this.AdvancedRestorePanel.Visibility = System.Windows.Visibility.Hidden;

            if ((Core.Services.GlobalInfo.Args != null) && Core.Services.GlobalInfo.Args.ABStartUpArgs.IsActive)
            {
                this.btnBackupFileOpen.IsEnabled = false;
                this.txtBackupFile.IsEnabled = false;
            }
        }


        public event EventHandler<ContentActiveEventArgs> ActivityChanged
        {
            add
            {
                this.activity_changed += value;
            }

            remove
            {
                this.activity_changed -= value;
            }
        }

        public Func<bool> CanClose
        {
            get
            {
                return this.canClose;
            }

            set
            {
                this.canClose = value;
            }
        }

        public Func<object> Dispose
        {
            get
            {
                return this.dispose;
            }

            set
            {
                this.dispose = value;
            }
        }

        public bool HasFocus
        {
            get
            {
                return this.hasFocus;
            }

            set
            {
                this.hasFocus = value;
            }
        }

        public bool IsActive
        {
            get
            {
                return this.activity;
            }

            set
            {
                // The event is raised before activity is assigned because RaiseActivityChanged
                // compares the new value with the stored one; off the UI thread, Invoke waits for
                // the handlers, so the field still changes only after them. Example: stored false,
                // set true raises once; setting true again raises nothing.
                if (this.Dispatcher.CheckAccess())
                {
                    this.RaiseActivityChanged(value);
                }
                else
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => this.RaiseActivityChanged(value)));
                }

                this.activity = value;
            }
        }

        public string ModuleName
        {
            get
            {
                return this.moduleName;
            }

            set
            {
                this.moduleName = value;
            }
        }

        public Func<object> ReconnectDataSource
        {
            get
            {
                return this.reconnectDataSource;
            }

            set
            {
                this.reconnectDataSource = value;
            }
        }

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

        /// <summary>
        /// Reads the view model from DataContext on every call and yields null when DataContext is
        /// unset or of another type, which most callers check before use.
        /// </summary>
        private SingleDriveBackupRestoreProViewModel SingleDriveBackupRestoreProViewModel()
        {
            return this.DataContext as SingleDriveBackupRestoreProViewModel;
        }

        private void RaiseActivityChanged(bool value)
        {
            if ((this.activity_changed != null) && (this.activity != value))
            {
                this.activity_changed(this, new ContentActiveEventArgs { IsActive = value });
            }
        }

        /// <summary>
        /// Updates the GUI according to the user's rights.
        /// </summary>
        public void RefreshButtonsAvailability()
        {
            // A null view model or a null answer both fall back to DriveAccessibility.Unlocked,
            // and each button's tooltip is replaced by that value's description.
            SingleDriveBackupRestoreProViewModel proViewModel = this.SingleDriveBackupRestoreProViewModel();

            // If restore is allowed for this drive
            DriveAccessibility driveAccessibility = (proViewModel != null ? proViewModel.IsRestoreEnabledForDrive() : null) ?? DriveAccessibility.Unlocked;
            this.btnRestore.IsEnabled = driveAccessibility.IsAccessible;
            this.btnRestore.ToolTip = driveAccessibility.Description;
            // The advanced button follows the restore answer, so both ways of restoring are
            // enabled or disabled together.
            this.AdvancedButton.IsEnabled = driveAccessibility.IsAccessible;
            this.AdvancedButton.ToolTip = driveAccessibility.Description;

            // If backup is allowed for this drive
            driveAccessibility = (proViewModel != null ? proViewModel.IsBackupEnabledForDrive() : null) ?? DriveAccessibility.Unlocked;
            this.btnBackup.IsEnabled = driveAccessibility.IsAccessible;
            this.btnBackup.ToolTip = driveAccessibility.Description;
        }

        public UserControl ToUserControl()
        {
            return this;
        }

        internal void closeAdvanced()
        {
            // Hides the panel and clears evenCall, so the next Advanced click loads the restore
            // file's list again, and then hides the disabled item notice.
            this.AdvancedRestorePanel.Visibility = System.Windows.Visibility.Hidden;
            this.evenCall = false;
            this.disabledItemInfoDisplay();
        }

        /// <summary>
        /// Event that fires when the Add button is clicked.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            // An item passes only if its Foreground is the Brushes.Black object and its Background
            // is not the Brushes.LightGray object (== on brushes compares references), it is not
            // already in the right list, and the view model allows its restore.
            foreach (ListBoxItem item in this.LeftListBox.SelectedItems)
            {
                // We need to make sure to only add valid items (to RightListBox)
                if (item.Foreground == System.Windows.Media.Brushes.Black)
                {
                    if (item.Background != System.Windows.Media.Brushes.LightGray)
                    {
                        if (!this.RightListContains(item.Content.ToString()) &&
                            this.SingleDriveBackupRestoreProViewModel().IsRestoreAllowed(item.Content.ToString()))
                        {
                            // The text goes to both the right list box and the view model's
                            // advanced list; RemoveButton_Click takes it out of both.
                            this.RightListBox.Items.Add(item.Content.ToString());
                            this.SingleDriveBackupRestoreProViewModel().AddToAddvancedList(item.Content.ToString());
                            // The left list is refreshed after each addition, so every left item's
                            // enabled state is set again against the right list as it now stands.
                            this.refreshLeftListItems();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event that fires when the Advanced button is clicked.
        /// </summary>
        private void AdvancedButton_Click(object sender, RoutedEventArgs e)
        {
            // A click while the panel is open only hides it; the right list, the view model's
            // advanced list and the disabled item notice are left as they are.
            if (this.evenCall)
            {
                this.AdvancedRestorePanel.Visibility = System.Windows.Visibility.Hidden;
                this.evenCall = false;
                return;
            }

            // With no restore file chosen, the file dialog opens first; if the user cancels it,
            // the next check returns and the panel stays hidden.
            if (string.IsNullOrEmpty(this.txtRestoreFile.Text))
            {
                this.selectRestoreFile();
            }

            if (string.IsNullOrEmpty(this.txtRestoreFile.Text) || (this.SingleDriveBackupRestoreProViewModel() == null))
            {
                return;
            }

            // The right list is emptied before the new file's entries are loaded into the left
            // list.
            this.RightListBox.Items.Clear();
            this.AdvancedRestorePanel.Visibility = System.Windows.Visibility.Visible;
            string loadingText = Core.Utils.InstanceContainer.Localization.GetTranslation("LoadDrive");
            IProgressWindow progressDialog = Core.Lib.Utils.FactoryInstanceContainer.ProgressDialog;
            // The progress dialog stays up while the list loads synchronously on the UI thread and
            // is closed once the load returns.
            progressDialog.CreateAndShowDialog(loadingText, System.Windows.Visibility.Visible, false);
            // The items this yields must be ListBoxItem objects, since refreshLeftListItems and
            // check_for_show_disabled_view cast them to that type.
            this.LeftListBox.ItemsSource = this.SingleDriveBackupRestoreProViewModel().LoadLeftListBoxData(this.txtRestoreFile.Text);
            progressDialog.Close();
            // Set last, so evenCall is true only when the panel was both shown and filled.
            this.evenCall = true;
        }

        /// <summary>
        /// Event that fires when the AdvancedRestore button is clicked.
        /// </summary>
        private void AdvancedRestoreButton_Click(object sender, RoutedEventArgs e)
        {
            // Only Closed and Cancel stop the operation. Stop stops monitoring before going
            // on, and any other result goes on with monitoring left as it is.
            var result = MonitoringWarningBackupRestore.ShowMonitoringWarning();

            switch (result)
            {
                case MonitorWarningOptions.Closed:
                case MonitorWarningOptions.Cancel:
                    return;
                case MonitorWarningOptions.Stop:
                    InstanceContainer.MonitorModuleInstance.StopMonitor();
                    break;
            }

            // Restore gets true here and false in btnRestore_Click; afterwards the path box is
            // cleared so the next restore asks for a file, and the panel is closed.
            if (this.SingleDriveBackupRestoreProViewModel() != null)
            {
                this.SingleDriveBackupRestoreProViewModel().Restore(this.txtRestoreFile.Text, true);

                this.txtRestoreFile.Text = string.Empty;

                this.closeAdvanced();
            }
        }

        /// <summary>
        /// This method handles the click event of the btnBackup control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void btnBackup_Click(object sender, RoutedEventArgs e)
        {
            // As in AdvancedRestoreButton_Click, Closed and Cancel end the click, Stop stops
            // monitoring before the backup, and any other result goes on.
            var result = MonitoringWarningBackupRestore.ShowMonitoringWarning();

            switch (result)
            {
                case MonitorWarningOptions.Closed:
                case MonitorWarningOptions.Cancel:
                    return;
                case MonitorWarningOptions.Stop:
                    InstanceContainer.MonitorModuleInstance.StopMonitor();
                    break;
            }

            // With startup args active, the backup file controls were disabled in the constructor,
            // and the backup runs with an empty path instead of asking the user. As in the
            // constructor, this line checks Args for null first.
            if ((Core.Services.GlobalInfo.Args != null) && Core.Services.GlobalInfo.Args.ABStartUpArgs.IsActive)
            {
                if (this.SingleDriveBackupRestoreProViewModel() != null)
                {
                    this.SingleDriveBackupRestoreProViewModel().Backup(string.Empty);
                }

                return;
            }

            // With an empty path box the save dialog is offered; if it is cancelled the box stays
            // empty and the check below skips the backup. The path is kept after a backup, so
            // later clicks reuse it without asking.
            if (string.IsNullOrEmpty(this.txtBackupFile.Text))
            {
                this.selectBackupFile();
            }

            if ((this.SingleDriveBackupRestoreProViewModel() != null) &&
                (!string.IsNullOrEmpty(this.txtBackupFile.Text)))
            {
                this.SingleDriveBackupRestoreProViewModel().Backup(this.txtBackupFile.Text);
            }
        }

        private void btnBackupFileOpen_Click(object sender, RoutedEventArgs e)
        {
            this.selectBackupFile();
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // Same warning handling as btnBackup_Click; the restore starts only after a result
            // other than Closed or Cancel.
            var result = MonitoringWarningBackupRestore.ShowMonitoringWarning();

            switch (result)
            {
                case MonitorWarningOptions.Closed:
                case MonitorWarningOptions.Cancel:
                    return;
                case MonitorWarningOptions.Stop:
                    InstanceContainer.MonitorModuleInstance.StopMonitor();
                    break;
            }

            if (string.IsNullOrEmpty(this.txtRestoreFile.Text))
            {
                this.selectRestoreFile();
            }

            if ((this.SingleDriveBackupRestoreProViewModel() != null) &&
                (!string.IsNullOrEmpty(this.txtRestoreFile.Text)))
            {
                this.SingleDriveBackupRestoreProViewModel().Restore(this.txtRestoreFile.Text, false);
                // The path is cleared after a restore, so the next Restore click opens the file
                // dialog again.
                this.txtRestoreFile.Text = string.Empty;
            }
        }

        private void btnRestoreFileOpen_Click(object sender, RoutedEventArgs e)
        {
            this.selectRestoreFile();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // closeAdvanced hides the notice as well, so this first call repeats that step.
            this.disabledItemInfoDisplay();
            this.closeAdvanced();
        }

        private void disabledItemInfoDisplay()
        {
            this.DisabledItemInfo.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void LocalizationProvider_LanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            this.updateControlContent();
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.SingleDriveBackupRestoreProViewModel() != null)
            {
                // The selection is copied first because removing from Items also changes
                // SelectedItems, and changing a collection while a foreach enumerates it throws.
                System.Collections.ArrayList removeList = new System.Collections.ArrayList();

                foreach (var item in this.RightListBox.SelectedItems)
                {
                    removeList.Add(item);
                }

                // Each entry is cast to string, which holds because AddButton_Click adds only
                // strings to the right list.
                foreach (string item in removeList)
                {
                    this.RightListBox.Items.Remove(item);
                    this.SingleDriveBackupRestoreProViewModel().RemoveFromAddvancedList(item);
                }

                // One refresh after all removals lets the left items re-check against the
                // shortened right list.
                this.refreshLeftListItems();
            }
        }

        private bool RightListContains(string element)
        {
            // Items.Contains compares with Equals, so for these strings it matches by value;
            // AddButton_Click relies on this to keep duplicates out of the right list.
            if (!this.RightListBox.Items.Contains(element))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lets the user pick the file to restore from.
        /// </summary>
        private void selectRestoreFile()
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            // Only .tar files are offered, and only one can be picked.
            openFileDialog.Filter = "TAR Files (.tar)|*.tar";
            openFileDialog.DefaultExt = ".tar";
            openFileDialog.Multiselect = false;

            // Args is checked for null here, as in the constructor.
            if ((Core.Services.GlobalInfo.Args != null) && Core.Services.GlobalInfo.Args.ABStartUpArgs.IsActive)
            {
                // With startup args active, the dialog opens in the folder they name, but only if
                // that folder exists; otherwise the dialog keeps its default folder.
                var startUpArgs = Core.Services.GlobalInfo.Args.ABStartUpArgs;
                var initialDirectory = startUpArgs.ParameterFileOpenLocation;

                if (System.IO.Directory.Exists(initialDirectory))
                {
                    openFileDialog.InitialDirectory = initialDirectory;
                }
            }

            var result = openFileDialog.ShowDialog();

            // ShowDialog returns a nullable bool, and comparing it with true treats false and null
            // alike, so a cancelled dialog leaves the box unchanged.
            if (result == true)
            {
                this.txtRestoreFile.Text = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Lets the user pick the file to back up to.
        /// </summary>
        private void selectBackupFile()
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = "TAR Files (.tar)|*.tar";
            saveFileDialog.DefaultExt = ".tar";
            // CheckFileExists off lets the user type a new file name, while OverwritePrompt asks
            // before an existing file is chosen.
            saveFileDialog.CheckFileExists = false;
            saveFileDialog.OverwritePrompt = true;

            var result = saveFileDialog.ShowDialog();
            if (result == true)
            {
                this.txtBackupFile.Text = saveFileDialog.FileName;
            }
        }

        private void updateControlContent()
        {
            // These tooltips overwrite the ones RefreshButtonsAvailability set on the backup,
            // restore and advanced buttons, so after a language change those buttons show
            // translated tooltips and no longer show the accessibility descriptions.
            this.btnBackup.Content = Core.Utils.InstanceContainer.Localization.GetTranslation("Backup");
            this.btnBackup.ToolTip = Core.Utils.InstanceContainer.Localization.GetTranslation("BackupToolTip");
            this.btnRestore.Content = Core.Utils.InstanceContainer.Localization.GetTranslation("Restore");
            this.btnRestore.ToolTip = Core.Utils.InstanceContainer.Localization.GetTranslation("RestoreToolTip");
            this.AdvancedButton.Content = Core.Utils.InstanceContainer.Localization.GetTranslation("RestoreFromFile");
            this.AdvancedButton.ToolTip = Core.Utils.InstanceContainer.Localization.GetTranslation("RestoreFromFileToolTip");
            this.btnBackupFileOpen.ToolTip = Core.Utils.InstanceContainer.Localization.GetTranslation("Browse");
            this.btnRestoreFileOpen.ToolTip = Core.Utils.InstanceContainer.Localization.GetTranslation("Browse");
            this.AdvancedRestoreButton.Content = Core.Utils.InstanceContainer.Localization.GetTranslation("RestoreFromList");
            this.AdvancedRestoreButton.ToolTip = Core.Utils.InstanceContainer.Localization.GetTranslation("RestoreFromListToolTip");
            this.CloseButton.Content = Core.Utils.InstanceContainer.Localization.GetTranslation("CloseButton");
            this.CloseButton.ToolTip = Core.Utils.InstanceContainer.Localization.GetTranslation("CloseButtonToolTip");
            this.leftTextBoxLabel.Content = Core.Utils.InstanceContainer.Localization.GetTranslation("LeftListTitle");
            this.rightTextBoxLabel.Content = Core.Utils.InstanceContainer.Localization.GetTranslation("RightListTitle");
            this.txtItemSelectionInfo.Text = Core.Utils.InstanceContainer.Localization.GetTranslation("LegacyBackupRestoreProRestoreFilePickingInfo");
        }

        /// <summary>
        /// Event that fires when the window is loaded.
        /// </summary>
        private void SingleView_Loaded(object sender, RoutedEventArgs e)
        {
            // Translation runs first and availability second, so the buttons end up with the
            // accessibility descriptions as their tooltips.
            this.updateControlContent();
            this.RefreshButtonsAvailability();
        }

        private void closing(object sender, RoutedEventArgs e)
        {
            // Only the disabled item notice is hidden; the panel and evenCall keep their state.
            this.disabledItemInfoDisplay();
        }

        private void refreshLeftListItems()
        {
            foreach (ListBoxItem item in this.LeftListBox.Items)
            {
                // Only items not in the right list that pass the same brush test as
                // AddButton_Click get IsEnabled from the view model; all others keep their state.
                // Example: with "A" in the right list, "A" is skipped while "B" is set by
                // IsRestoreAllowed("B").
                if (!this.RightListContains(item.Content.ToString()) &&
                    (item.Foreground == System.Windows.Media.Brushes.Black) &&
                    (item.Background != System.Windows.Media.Brushes.LightGray))
                {
                    item.IsEnabled = this.SingleDriveBackupRestoreProViewModel().IsRestoreAllowed(item.Content.ToString());
                }
            }

            this.check_for_show_disabled_view();
        }

        private void check_for_show_disabled_view()
        {
            // Any disabled item in ItemsSource counts, including items that refreshLeftListItems
            // skipped; if one exists the notice is shown, and if every item is enabled the notice
            // is collapsed.
            var disabledItem = this.LeftListBox.ItemsSource.Cast<ListBoxItem>().Where(item => item.IsEnabled == false).FirstOrDefault();

            this.DisabledItemInfo.Visibility = disabledItem != null ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
