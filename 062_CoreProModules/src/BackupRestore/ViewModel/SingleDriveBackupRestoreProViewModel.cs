/*
 * Extends the single-drive backup/restore view model so that a chosen subset of backup items can
 * be restored. LoadLeftListBoxData reads a backup file through a resolved RestoreBackup and builds
 * styled list entries. It fills standardBackupItems in the same order as those entries. The view
 * then adds items to or removes them from advancedBackupItems by command name. Restore passes that
 * selection to the base restore only in advanced mode. Both lists are emptied on every load that
 * gets past the drive and server check, and on dispose.
 */
using Core.Backup;
using Core.Common;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Modules.BackupRestore.ViewModel;
using Core.Modules.OpcServer.Wrapper;
using CorePro.Modules.BackupRestore.View;
using Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CorePro.Modules.BackupRestore.ViewModel
{
    public partial class SingleDriveBackupRestoreProViewModel : SingleDriveBackupRestoreViewModel
    {
        /// <summary>
        /// The view isn't initialized in Constructor.
        /// So fire up the binding on demand.
        /// </summary>
        public override IView View
        {
            get => viewElement;
        }

        /// <summary>
        /// Called by View when Chechbox is changed.
        /// Adds (re-adds) backup items to the *common* list.
        /// Common list can be restored into any device.
        /// </summary>
        /// <param name="cmdIdText"></param>
        public void AddToAddvancedList(String cmdIdText)
        {
            // Looks up by the raw CommandName and takes the first match; an unknown name is
            // ignored. There is no duplicate check, so adding the same name twice stores the item
            // twice.
            var backupItem = standardBackupItems.FirstOrDefault(x => x.CommandName == cmdIdText);

            if (backupItem != null)
                advancedBackupItems.Add(backupItem);
        }

        public bool IsRestoreAllowed(String cmdIdText)
        {
            var backupItem = standardBackupItems.FirstOrDefault(x => x.CommandName == cmdIdText);

            // Once any single-restore item is selected, nothing more is allowed. Otherwise an
            // empty selection or an unknown name allows anything, and a non-empty selection allows
            // only items that are not single-restore. Example: with the selection {A, normal},
            // asking about B, single-restore, returns false.
            if (advancedBackupItems.Any(x => x.IsSingleRestoreItem)) return false;

            if (backupItem == null || !advancedBackupItems.Any()) return true;

            return !backupItem.IsSingleRestoreItem;
        }

        /// <summary>
        /// Called by Base class.
        /// Loads backup file into the left ListBox.
        /// </summary>
        /// <param name="uffFile"></param>
        public new ArrayList LoadLeftListBoxData(String uffFile)
        {
            try
            {
                // Returns early without clearing either list, so an earlier selection survives
                // when there is no drive or the server is a fake.
                if (Drive == null || Server is FakeOpcServer || Server is FakeOpcServerFromFile) return null;

                ArrayList aList = new ArrayList();

                IEnumerable<BackupFileItem> backupItems =
                    Container.Resolve<RestoreBackup>().GetBackupItems(uffFile, Server, ParameterSource, Drive.Channel, Drive.DriveNode);

                // Cleared before the null check, so a null result from GetBackupItems still leaves
                // both lists empty.
                standardBackupItems.Clear();
                advancedBackupItems.Clear();

                if (backupItems == null) return null;

                String indent = "";

                foreach (BackupFileItem bfi in backupItems)
                {
                    // These items are neither shown nor added to standardBackupItems, so they can
                    // never be selected by name.
                    if (bfi.GroupId == 0 && (bfi.CommandId == 1 || bfi.CommandId == 2)) continue;

                    var li = new ListBoxItem
                    {
                        Background = Brushes.White
                    };

                    // Headers are unindented on grey and bold. Other items are indented by two
                    // spaces and greyed when restore is unsupported. Lookups elsewhere use
                    // CommandName, not this padded content.
                    if (bfi.IsGroupHeader)
                    {
                        indent = "";
                        li.Foreground = Brushes.Black;
                        li.Background = Brushes.LightGray;
                        li.FontWeight = FontWeights.DemiBold;
                    }
                    else
                    {
                        indent = "  ";
                        li.Foreground = bfi.RestoreSupported ? Brushes.Black : Brushes.LightGray;
                    }

                    li.Content = indent + bfi.CommandName;

                    aList.Add(li);

                    standardBackupItems.Add(bfi);
                }

                return aList;
            }
            catch (Exception ex)
            {
                // Logs the error and shows a dialog, then falls through to return null. The lists
                // may be left partly filled.
                String msg = ex.Message;
                Logger.Warn(msg);
                MessageWindowService.Show(DialogType.Error,
                    new DialogConfiguration(
                        message: msg,
                        caption: LocalizationProvider.GetTranslation("5622"),
                        automationId: default, // "8000" is no Guid
                        buttonLayout: System.Windows.MessageBoxButton.OK));
            }

            return null;
        }

        /// <summary>
        /// Called by View when Checkbox is changed.
        /// Removes backup items from the *common* list.
        /// Removed items can be restored into individual devices.
        /// </summary>
        /// <param name="cmdIdText"></param>
        public void RemoveFromAddvancedList(String cmdIdText)
        {
            var backupItem = standardBackupItems.FirstOrDefault(x => x.CommandName == cmdIdText);

            // List.Remove drops only the first occurrence of a duplicated item.
            if (backupItem != null)
                advancedBackupItems.Remove(backupItem);
        }

        /// <summary>
        /// Called by Export command.
        /// Hands over "force restore" param.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="advanced"></param>
        public new void Restore(String path, bool advanced)
        {
            // In non-advanced mode, null is passed instead of the selection.
            base.Restore(path, advanced, advanced ? advancedBackupItems : null);
        }

        #region Protected Methods

        protected override void DisableView(Boolean disable)
        {
            // Posted to the dispatcher, so the enabled state changes later on the UI thread rather
            // than before this call returns.
            dispatcherProxy.BeginInvoke(new Action(() => { viewElement.IsEnabled = !disable; }));
        }

        protected override void Dispose(Boolean disposing)
        {
            // Detaches the view's bindings before the base class disposes.
            if (viewElement != null) viewElement.DataContext = null;

            base.Dispose(disposing);

            standardBackupItems.Clear();
            advancedBackupItems.Clear();
        }

        protected override void RefreshButtons()
        {
            dispatcherProxy.BeginInvoke(new Action(() => { viewElement.RefreshButtonsAvailability(); }));
        }

        #endregion Protected Methods

        #region Private Methods

        private bool IsCloseAllowed()
        {
            return CanClose;
        }

        #endregion Private Methods
    }
}
