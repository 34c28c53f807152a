/*
 * Lets the user choose a .BKP file and start a backup or a restore through the view model held in
 * DataContext. Both start buttons first show a monitoring warning, which can stop the monitor
 * first or abort the action. The file path is then taken from the text box, or from a file dialog
 * if the box is empty, and handed to the view model. Button enablement and tooltips come from the
 * view model's drive accessibility checks. Texts are reapplied from the localization service when
 * the control loads and when the language event fires. When ABStartUpArgs is active, backup uses a
 * fixed name and the restore dialog opens in a configured folder.
 */
using System;
using System.Windows;

using Core.Utils;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.BackupRestore.View;
using Core.Modules.BackupRestore.ViewModel;
using Core.Services;
using Core.UserControls;
using Core.UserControls.Dialogs;

using Microsoft.Win32;

namespace Core.Modules.BackupRestore.View
{
    /// <summary>
    /// Interaction logic for BackupSingleView.xaml
    /// </summary>
    public partial class BackupSingleView : UserControls.ViewControl, IViewWithClosing, IView
    {
        public BackupSingleView()
        {
            InitializeComponent();
            // The shared localization service calls back into this instance, so button labels
            // follow the language after the control is built.
            InstanceContainer.Localization.LanguageChanging += OnLanguageChanged;
        }


        #region private properties


        /// <summary>
        /// This is null when DataContext is unset or holds another type, so every caller checks it
        /// before use.
        /// </summary>
        private SingleDriveBackupRestoreEntryViewModel SysDrvViewModel
        {
            get
            {
                return this.DataContext as SingleDriveBackupRestoreEntryViewModel;
            }
        }

        /// <summary>
        /// Explicit implementation, so code that only knows IView can bind the view model without
        /// referencing the concrete control.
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



        #endregion


        #region public members


        /// <summary>
        /// Restore and backup are checked separately. If no view model is bound, or a check returns
        /// null, DriveAccessibility.Unlocked is used instead, so the button's state and tooltip
        /// come from that default.
        /// </summary>
        public void RefreshButtonsAvailability()
        {

            var drvViewModel = SysDrvViewModel;

            DriveAccessibility drvAccess = null;
            if (drvViewModel != null)
            {
                drvAccess = drvViewModel.IsRestoreEnabledForDrive();
            }
            if (drvAccess == null)
            {
                drvAccess = DriveAccessibility.Unlocked;
            }
            btnRestore.IsEnabled = drvAccess.IsAccessible;
            btnRestore.ToolTip = drvAccess.Description;

            var drvViewModelBackup = SysDrvViewModel;

            DriveAccessibility drvAccessBackup = null;
            if (drvViewModelBackup != null)
            {
                drvAccessBackup = drvViewModelBackup.IsBackupEnabledForDrive();
            }
            if (drvAccessBackup == null)
            {
                drvAccessBackup = DriveAccessibility.Unlocked;
            }
            btnBackup.IsEnabled = drvAccessBackup.IsAccessible;
            btnBackup.ToolTip = drvAccessBackup.Description;

        }

        #endregion


        #region events handler


        /// <summary>
        /// backup start
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBackup_Click(object sender, RoutedEventArgs e)
        {

			// The dialog's answer decides whether the backup goes ahead.
			MonitorWarningOptions monWarnOpt = MonitoringWarningBackupRestore.ShowMonitoringWarning();

			switch (monWarnOpt)
			{
				// Stopping the monitor happens before the backup starts, and execution then falls
				// through to the backup.
				case MonitorWarningOptions.Stop:
					InstanceContainer.MonitorModuleInstance.StopMonitor();
					break;

				// Cancelling or closing the warning aborts without starting anything.
				case MonitorWarningOptions.Cancel:
				case MonitorWarningOptions.Closed:
					return;

				// These answers, and any unlisted value, proceed without touching the monitor.
				case MonitorWarningOptions.NoOperation:
				case MonitorWarningOptions.Continue:
				default:
					break;
			}

			// In this mode the backup is started with the fixed name "ABBackup", and both the text
			// box and the save dialog are skipped.
			if (GlobalInfo.Args.ABStartUpArgs.IsActive)
			{
				if (SysDrvViewModel != null)
					SysDrvViewModel.Backup("ABBackup");
				return;
			}

			// An empty path opens the save dialog. The second check then stops here if the user
			// cancelled and the box is still empty.
			if (String.IsNullOrEmpty(txtBackupFile.Text))
				BackupFileOpen();

			if (String.IsNullOrEmpty(txtBackupFile.Text))
				return;

			if (SysDrvViewModel != null)
				SysDrvViewModel.Backup(txtBackupFile.Text);
		}

        /// <summary>
        /// backup file open
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBackupFileOpen_Click(object sender, RoutedEventArgs e)
        {
            BackupFileOpen();
        }

        /// <summary>
        /// restore process start
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // This is the same warning flow as for backup, but restore has no shortcut for
            // ABStartUpArgs.
            MonitorWarningOptions monWarnOpt = MonitoringWarningBackupRestore.ShowMonitoringWarning();

            switch (monWarnOpt)
            {
                case MonitorWarningOptions.Stop:
                    InstanceContainer.MonitorModuleInstance.StopMonitor();
                    break;

                case MonitorWarningOptions.Cancel:
                case MonitorWarningOptions.Closed:
                    return;

                case MonitorWarningOptions.NoOperation:
                case MonitorWarningOptions.Continue:
                default:
                    break;
            }

            // An empty path opens the open dialog, and a cancelled dialog leaves the box empty, so
            // the next check returns.
            if (String.IsNullOrEmpty(txtRestoreFile.Text))
                RestoreFileOpen();

            if (String.IsNullOrEmpty(txtRestoreFile.Text))
                return;

            if (SysDrvViewModel != null)
                SysDrvViewModel.Restore(txtRestoreFile.Text);
        }

        /// <summary>
        /// open restore file open dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRestoreFileOpen_Click(object sender, RoutedEventArgs e)
        {
            RestoreFileOpen();
        }







        #endregion


        #region event handlers


        /// <summary>
        /// handle language change
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        private void OnLanguageChanged(object Sender, Lib.Events.LanguageChangedEventArgs e)
        {
            RefreshTranslations();
        }


        /// <summary>
        /// selection dialog for the backup file
        /// </summary>
        private void BackupFileOpen()
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Backup file (*.BKP)|*.BKP";
            dlg.DefaultExt = "BKP";
            // File existence is not checked, so a new file name can be chosen, while
            // OverwritePrompt asks before an existing file is reused.
            dlg.CheckFileExists = false;
            dlg.OverwritePrompt = true;

            var filebrowserresult = dlg.ShowDialog();

            // ShowDialog returns a nullable bool, and only true (confirmed) replaces the text box
            // content.
            if (filebrowserresult == true)
            {
                txtBackupFile.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// selection dialog for the restore file
        /// </summary>
        private void RestoreFileOpen()
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Backup file (*.BKP)|*.BKP";
            dlg.DefaultExt = "BKP";
            dlg.Multiselect = false;

            // The configured folder is used only when it exists. Directory.Exists returns false
            // for null, so an unset value keeps the dialog's default folder.
            if (GlobalInfo.Args.ABStartUpArgs.IsActive)
            {
                string tempFileDirectory = (string)GlobalInfo.Args.ABStartUpArgs.ParameterFileOpenLocation;
                if (System.IO.Directory.Exists(tempFileDirectory))
                {
                    dlg.InitialDirectory = tempFileDirectory;
                }
            }

            var result2 = dlg.ShowDialog();
            if (result2 == true)
            {
                txtRestoreFile.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// refresh Texts and Tooltips with localization
        /// </summary>
        private void RefreshTranslations()
        {
            // The button tooltips set here are overwritten by the accessibility descriptions
            // whenever RefreshButtonsAvailability runs afterwards.
            btnBackup.Content = InstanceContainer.Localization.GetTranslation("TB11100iBkpStart");
            btnBackup.ToolTip = InstanceContainer.Localization.GetTranslation("TB11100iBkpStartToolTip");
            btnRestore.Content = InstanceContainer.Localization.GetTranslation("TB11200iRstStart");
            btnRestore.ToolTip = InstanceContainer.Localization.GetTranslation("TB11200iRstStartToolTip");
            btnBackupFileOpen.ToolTip = InstanceContainer.Localization.GetTranslation("TB11100iBkpFileOpenToolTip");
            btnRestoreFileOpen.ToolTip = InstanceContainer.Localization.GetTranslation("TB11200iRstFileOpenToolTip");
        }



        #endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshTranslations();

            // This runs after the translations, so the drive accessibility descriptions end up as
            // the start buttons' tooltips.
            RefreshButtonsAvailability();
        }
    }


}
