/*
 * Adds restore-item selection to a drive backup and restore view model. LoadLeftListBoxData asks a
 * RestoreBackup resolved from the container for the entries of a backup file. It turns each entry
 * into a styled list box item and records the entry in _functions_advanced_RestoreView.
 * AddToAddvancedList and RemoveFromAddvancedList then use command names to move those entries into
 * or out of _selectedBackupItems, and IsRestoreAllowed tests a candidate against that selection.
 * Work that touches the view is queued through _dispatcherProxy.BeginInvoke.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Core.Backup;
using Core.Common;
using Core.Lib.Interface;
using Core.Modules.BackupRestore.ViewModel;
using Core.Modules.OpcServer.Wrapper;
using Core.UserControls.MessageWindowServices;
using CorePro.Modules.BackupRestore.View;
using Unity;
using System.Linq;
using System.Collections.Generic;



namespace CorePro.Modules.BackupRestore.ViewModel
{
    public partial class SingleDriveBackupRestoreProViewModel : SingleDriveBackupRestoreViewModel
    {
        #region Properties

        public override IView View
        {
            get { return _view; }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Takes the first loaded entry whose command name matches; a name with no loaded entry
        /// changes nothing.
        /// </summary>
        public void AddToAddvancedList(string cmdIdText)
        {
            var restore = _functions_advanced_RestoreView.FirstOrDefault(x => x.CommandName == cmdIdText);

            if (restore != null)
            {
                _selectedBackupItems.Add(restore);
            }
        }

        /// <summary>
        /// A selected single-restore item blocks every further choice. An unknown name is allowed.
        /// A single-restore candidate is allowed only while the selection is empty, so a selection
        /// {A} with a single-restore candidate B returns false.
        /// </summary>
        public bool IsRestoreAllowed(string cmdIdText)
        {
            var restore = _functions_advanced_RestoreView.FirstOrDefault(x => x.CommandName == cmdIdText);

            if (_selectedBackupItems.Any(p => p.IsSingleRestoreItem))
                return false;

            if (restore == null)
                return true;

            if (_selectedBackupItems.Any() && restore.IsSingleRestoreItem)
                return false;

            return true;
        }

        /// <summary>
        /// Returns null when there is no drive, when the server is a fake one, when no entries come
        /// back, or after an exception has been logged and shown.
        /// </summary>
        public ArrayList LoadLeftListBoxData(string uffFile)
        {
            try
            {
                if (Drive == null)
                    return null;

                if (Server is FakeOpcServer || Server is FakeOpcServerFromFile)
                    return null;

                ArrayList lwi = new ArrayList();


                var entries = Container
                    .Resolve<RestoreBackup>()
                    .GetBackupItems(uffFile, Server, ParameterSource, Drive.Channel, Drive.DriveNode);

                // Both collections are cleared before the null check, so even an empty load drops
                // the earlier selection.
                _functions_advanced_RestoreView.Clear();
                _selectedBackupItems.Clear();

                if (entries == null)
                    return null;

                string currentGroup = "";

                foreach (var entry in entries)
                {
                    // These group-0 entries get no list item and are not recorded, so they can
                    // never be selected by name.
                    if (entry.GroupId == 0)
                    {
                        if (entry.CommandId == 1)
                            continue;

                        if (entry.CommandId == 2)
                            continue;
                    }

                    ListBoxItem lb = new ListBoxItem();
                    lb.Background = Brushes.White;

                    // Entries that do not support restore only get gray text. They are still
                    // recorded below, so they can still be selected.
                    if (entry.IsGroupHeader)
                    {
                        currentGroup = "";
                        lb.Foreground = Brushes.Black;
                        lb.Background = Brushes.LightGray;
                        lb.FontWeight = FontWeights.DemiBold;
                    }
                    else
                    {
                        currentGroup = "";
                        lb.Foreground = entry.RestoreSupported ? Brushes.Black : Brushes.LightGray;
                    }

                    // Both branches above reset currentGroup to empty, so the content is just the
                    // command name.
                    lb.Content = currentGroup + entry.CommandName;
                    lwi.Add(lb);

                    // Entries are recorded in the same order as the list items.
                    _functions_advanced_RestoreView.Add(entry);
                }

                return lwi;
            }
            catch (Exception exp)
            {
                string message = exp.Message;
                Logger.Warn(message);
                MessageWindowService.Show(DialogType.Error,
                    new DialogConfiguration(message, LocalizationProvider.GetTranslation("Error")));
            }

            return null;
        }


        public void RemoveFromAddvancedList(string cmdIdText)
        {
            var restore = _functions_advanced_RestoreView.FirstOrDefault(x => x.CommandName == cmdIdText);

            if (restore != null)
            {
                _selectedBackupItems.Remove(restore);
            }
        }

        public void Restore(string path, bool advanced)
        {
            // In non-advanced mode null is passed, so the selection is ignored.
            base.Restore(path, advanced, advanced ? _selectedBackupItems : null);
        }

        protected override void DisableView(bool disable)
        {
            // The change is queued on the dispatcher, so this returns before the view is enabled
            // or disabled.
            _dispatcherProxy.BeginInvoke(new Action(() => _view.IsEnabled = !disable));
        }

        protected override void Dispose(bool disposing)
        {
            // The view's DataContext is detached before base disposal, and the entry collections
            // are emptied afterwards.
            if (_view != null)
                _view.DataContext = null;

            base.Dispose(disposing);

            _functions_advanced_RestoreView.Clear();

            _selectedBackupItems.Clear();
        }

        protected override void RefreshButtons()
        {
            _dispatcherProxy.BeginInvoke(new Action(RefreshViewButtons));
        }

        private bool CanCloseView()
        {
            return CanClose;
        }

        private void RefreshViewButtons()
        {
            _view.RefreshButtonsAvailability();
        }
        #endregion
    }
}
