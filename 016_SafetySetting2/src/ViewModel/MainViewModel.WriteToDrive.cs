/*
 * Writes safety parameters to a drive through an OPC server, and holds the small helpers behind
 * filtering, export, import and background actions. Write runs a fixed sequence: sanity check,
 * send an unlock key file, send the parameter file, validate it, read it back and compare, ask the
 * user to confirm, send key data, send the drive-side parameter file, check the password response,
 * then set the activate item. Each step uses files that share the keyPath prefix in the working
 * folder. Every failure shows a dialog, except one early server check, and returns false. Because
 * cancel is passed by ref, each cancel check reads its current value, so a change by the caller
 * stops the sequence at the next check.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;
using SafetySetting2.Interfaces;
using SafetySetting2.Managers;
using SafetySetting2.Models;

namespace SafetySetting2.ViewModel
{
    /// <summary>
    /// Main view model.
    /// </summary>
    internal partial class MainViewModel : ISafetySettingsViewModel, IDisposable, INotifyPropertyChanged
    {
        #region Eventhandler
        /// <summary>
        /// Write safety parameters to drive
        /// </summary>
        /// <param name="cancel">Aborts the transfer when set.</param>
        /// <returns>True if the parameters were written and activated.</returns>
        private bool Write(ref bool cancel)
        {
            // msgCaption is reused by most dialogs; on the validation-failure path it is replaced,
            // so later error dialogs on that path carry the validation caption.
            string errMsg, msgCaption;
            msgCaption = _localizationProvider.GetTranslation("SAFETY_PARAMETERS");

            // A non-empty message from the checker is only shown; the method goes on either way.
            errMsg = _checker.MakeCheckerReadyIfPossible();
            if (!string.IsNullOrEmpty(errMsg))
                _messageWindowProvider.ShowDialog(errMsg, msgCaption, MessageBoxButton.OK, MessageBoxImage.Hand);

            // Sanity errors do not stop the write on their own; only a No answer ends it.
            if (_checker.SanityErrors.Count() > 0)
            {
                errMsg = _localizationProvider.GetTranslation("SAFETY_SANITY_ERRORS_CONTINUE");
                var continueResult = _messageWindowProvider.ShowDialog(errMsg, msgCaption, MessageBoxButton.YesNo,
                    MessageBoxImage.Hand);
                if (continueResult == MessageBoxResult.No)
                    return false;
            }

            // Any server that is not an OpcServer makes Write return false without showing a
            // dialog.
            OpcServer theServer = _server as OpcServer;
            if (theServer == null)
                return false;

            // keyPath is a file-name prefix, not a folder: with Channel 1 and Node 3 it ends in
            // "\1.3.", so the files below become "1.3.PARAM_DATA_FILE", "1.3..uff" and so on, and
            // GetParent yields the working folder.
            var keyPath = Utils.GetSSWorkingFolder() + @"\" + Channel.ToString() + "." + Node.ToString() + ".";
            var directory = Directory.GetParent(keyPath);

            // A FakeOpcServerFromFile cannot take this operation, so it is refused before any file
            // is created.
            if (_server is FakeOpcServerFromFile)
            {
                errMsg = _localizationProvider.GetTranslation("ERROR_OPERATION_UNAVAILABLE_OPEN_UFF");
                _messageWindowProvider.ShowDialog(errMsg, msgCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            if (!directory.Exists)
            {
                _messageWindowProvider.ShowDialog(_localizationProvider.GetTranslation("ERROR_DIRECTORY_NOT_FOUND") + keyPath, msgCaption,
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            try
            {
                // The FSO-sourced export written here is the same PARAM_DATA_FILE that is read and
                // sent to the drive further down. The lock file bytes go out as APPL_BASIC_O_KEY
                // with mode 0 and an empty folder; any nonzero result counts as failure.
                SaveInUffFlashProm(keyPath + "PARAM_DATA_FILE", true, SafetyFuncSource.FSO);
                _serializer.CreateLockFile(keyPath + ".uff", this);
                var uffData = File.ReadAllBytes(keyPath + ".uff");
                if (theServer.WriteFile(Channel, Node, 0, "", "APPL_BASIC_O_KEY", uffData) != 0)
                {
                    errMsg = _localizationProvider.GetTranslation("ERROR_CHANGE_PASSWORD");
                    _messageWindowProvider.ShowDialog(errMsg, msgCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }
            }
            catch (Exception ex)
            {
                _messageWindowProvider.ShowDialog(ex.ToString(), msgCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            if (cancel)
                return false;

            byte[] safetyDataArray;
            try
            {
                safetyDataArray = File.ReadAllBytes(keyPath + "PARAM_DATA_FILE");
            }
            catch (Exception ex)
            {
                _messageWindowProvider.ShowDialog(ex.ToString(), msgCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            if (cancel)
                return false;

            // Up to three attempts, stopping at the first that returns 0. Cancel is checked after
            // every attempt, even a successful one.
            var written = false;
            for (var i = 0; i < 3 && !written; i++)
            {
                written = theServer.WriteFile(Channel, Node, 2, "SAFETY_PARAM", "PARAM_DATA_FILE", safetyDataArray) == 0;
                if (cancel)
                    return false;
            }

            if (!written)
            {
                errMsg = _localizationProvider.GetTranslation("ERROR_CHANGE_PASSWORD");
                _messageWindowProvider.ShowDialog(errMsg, msgCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // A failed validation response does not end the write by itself; only a Yes answer
            // lets it continue.
            if (!CheckResponseMessage(SapMsg.SAP_TUCSO_PARS_VALID_OK, SapMsg.SAP_TUCSO_PARS_VALID_OK))
            {
                msgCaption = _localizationProvider.GetTranslation("SAFETY_PARAMETERS_VALIDATION");
                errMsg = _localizationProvider.GetTranslation("SAFETY_PARAMETERS_NOT_VALID_CONTINUE");
                var validResult = _messageWindowProvider.ShowDialog(errMsg, msgCaption, MessageBoxButton.YesNo,
                    MessageBoxImage.Question);
                if (validResult != MessageBoxResult.Yes)
                    return false;
            }

            if (cancel)
                return false;

            byte[] readBack = null;
            // A nonzero return and a null buffer are checked separately, and both give the same
            // read error.
            if (theServer.ReadFile(Channel, Node, "SAFETY_PARAM", "PARAM_DATA_FILE", out readBack) != 0)
            {
                errMsg = _localizationProvider.GetTranslation("ERROR_READ_SAFETY_PARAMETERS");
                _messageWindowProvider.ShowDialog(errMsg, msgCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            if (cancel)
                return false;

            if (readBack == null)
            {
                errMsg = _localizationProvider.GetTranslation("ERROR_READ_SAFETY_PARAMETERS");
                _messageWindowProvider.ShowDialog(errMsg, msgCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // The transfer response is checked only after the read-back, and before the data is
            // compared.
            if (!CheckResponseMessage(SapMsg.SAP_TUCSO_FILE_TRANS_OK, SapMsg.SAP_TUCSO_FILE_TRANS_OK))
            {
                errMsg = _localizationProvider.GetTranslation("ERROR_SAFETY_FILE_TRANSFER");
                _messageWindowProvider.ShowDialog(errMsg, msgCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // Each byte is inverted before comparison, so the check expects the drive to return
            // the complement of what was sent: a sent 0xC3 must come back as 0x3C.
            for (var i = 0; i < readBack.Length; i++)
                readBack[i] = (byte)(readBack[i] ^ 0xFF);

            if (cancel)
                return false;

            // Lengths must match first; the loop then stops at the first differing byte.
            var identical = safetyDataArray.Length == readBack.Length;
            for (var i = 0; identical && i < safetyDataArray.Length; i++)
            {
                if (safetyDataArray[i] != readBack[i])
                    identical = false;
            }

            // Both outcomes lead to the same question, so a mismatch only changes the text shown;
            // a Yes answer continues even when the data differ.
            string resultMsg;
            if (identical)
                resultMsg = _localizationProvider.GetTranslation("SAFETY_SETTINGS_VERIFIED");
            else
                resultMsg = _localizationProvider.GetTranslation("SAFETY_SETTINGS_ERROR1");

            var questionCaption = _localizationProvider.GetTranslation("WARNING");
            errMsg = _localizationProvider.GetTranslation("SAFETY_SETTINGS_ERROR2");

            var result = _messageWindowProvider.ShowDialog(resultMsg + " " + errMsg, questionCaption, MessageBoxButton.YesNo,
                MessageBoxImage.Question);
            if (result != MessageBoxResult.Yes)
            {
                return false;
            }

            byte[] keyData;
            try
            {
                // PASSWORD_FILE is not created in this method, so it must already exist under the
                // same prefix before Write runs; its bytes are sent as KEY_DATA_FILE.
                keyData = File.ReadAllBytes(keyPath + "PASSWORD_FILE");
            }
            catch (Exception ex)
            {
                _messageWindowProvider.ShowDialog(ex.ToString(), msgCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            if (cancel)
                return false;

            if (theServer.WriteFile(Channel, Node, 2, "SAFETY_PARAM", "KEY_DATA_FILE", keyData) != 0)
            {
                errMsg = _localizationProvider.GetTranslation("ERROR_WRITE_KEY_DATA");
                _messageWindowProvider.ShowDialog(errMsg, msgCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            if (cancel)
                return false;

            try
            {
                // A second export, this time with Drive as the source, goes to
                // HARDWARESAFETYPARAMS and is sent as APPL_INFO_O_KEY.
                SaveInUffFlashProm(keyPath + "HARDWARESAFETYPARAMS", true, SafetyFuncSource.Drive);
            }
            catch (Exception ex)
            {
                _messageWindowProvider.ShowDialog(ex.ToString(), msgCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            try
            {
                var driveData = File.ReadAllBytes(keyPath + "HARDWARESAFETYPARAMS");
                if (theServer.WriteFile(Channel, Node, 0, "", "APPL_INFO_O_KEY", driveData) != 0)
                {
                    errMsg = _localizationProvider.GetTranslation("ERROR_CHANGE_PASSWORD");
                    _messageWindowProvider.ShowDialog(errMsg, msgCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other catch blocks, this one logs the exception and shows the generic
                // password message instead of the exception text.
                _logger.Info($"Unable to write safety file to drive. Exception occurred: {ex}");
                errMsg = _localizationProvider.GetTranslation("ERROR_CHANGE_PASSWORD");
                _messageWindowProvider.ShowDialog(errMsg, msgCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // The password response is the last check before activation; failure is logged as well
            // as shown.
            if (!CheckResponseMessage(SapMsg.SAP_TUCSO_PASSWD_OK, SapMsg.SAP_TUCSO_PASSWD_OK))
            {
                _logger.Info("Safety parameters could not be activated.");
                errMsg = _localizationProvider.GetTranslation("ERROR_CHANGE_PASSWORD");
                _messageWindowProvider.ShowDialog(errMsg, msgCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            if (cancel)
                return false;

            // The item name is built from the same values as keyPath, e.g.
            // "1.3.SAFETY_PARAM_ACTIVATE" for Channel 1 and Node 3, and writing 1 to it is the
            // last drive operation.
            var activateItem = string.Format("{0}.{1}.SAFETY_PARAM_ACTIVATE", Channel, Node);
            if (theServer.WriteValue(activateItem, 1) != 0)
            {
                errMsg = _localizationProvider.GetTranslation("ERROR_ACTIVATE_SAFETY_PARAMETERS");
                _messageWindowProvider.ShowDialog(errMsg, msgCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // Even after a successful activation write, a set cancel makes the method return
            // false.
            if (cancel)
                return false;

            return true;
        }
        #endregion
        #region Methods
        private async Task<bool> RequestUnlockSafetyParameterConfiguration(object a)
        {
            // Completes with true in every case, whatever is passed in.
            return await Task.Run(() => true);
        }

        private void ExecuteAction(object sender, Func<object, Task> actionToExecute)
        {
            // The task is not kept, so ExecuteAction returns at once while the action runs on a
            // thread-pool thread.
            Task.Run(() => AssignParameterSetChoiceSelectionHandler(sender, actionToExecute));
        }

        private async Task AssignParameterSetChoiceSelectionHandler(object sender, Func<object, Task> actionToExecute)
        {
            await actionToExecute(sender);
        }

        /// <summary>
        /// Saves the safety settings to a file.
        /// </summary>
        /// <param name="path">Path of the file.</param>
        /// <param name="go"></param>
        /// <param name="source">Source of the safety functions.</param>
        private void SaveInUffFlashProm(string path, bool go, SafetyFuncSource source)
        {
            // The go flag and source are passed through unchanged; the output format is decided by
            // the manager.
            _safetySettingManager.ExportToUff(this, path, go, source);
        }

        /// <summary>
        /// Applies the current filter to the filters and tiles.
        /// </summary>
        private void SetFilters()
        {
            // Selecting All marks every category selected; tiles are re-filtered on every call,
            // whatever the filter.
            if (Filter == TileFilterTypes.All)
                _filterCategories.ToList().ForEach(f => f.IsSelected = true);

            tiles.ToList().ForEach(FilterTile);
        }

        /// <summary>
        /// Handles the item checked event
        /// </summary>
        private void ItemChecked(object sender, PropertyChangedEventArgs eventArgs)
        {
            var model = sender as FilterViewModel;
            // Only a category becoming selected is handled, so setting the other categories to
            // false below raises events that return here at once instead of recursing.
            if (model == null || eventArgs.PropertyName != "IsSelected" || !model.IsSelected)
                return;

            _filterCategories.Where(f => f != model).ToList().ForEach(f => f.IsSelected = false);
            Filter = model.Filter;
        }

        private string GetCardView()
        {
            // Returns the translation looked up with the view's XAML path as key, or null when
            // CardView is unset.
            return CardView != null ? _localizationProvider.GetTranslation("/SafetySetting2;component/UI/Views/SafetySettingView.xaml") : null;
        }

        private string GetSafetyCongiguredDate()
        {
            // The whole drive state is returned as text only when its description is non-empty;
            // otherwise null.
            return !string.IsNullOrEmpty(_driveState.Description) ? _driveState.ToString() : null;
        }
        
        private void Save(string path)
        {
            // Saving writes the lock file at the given path, as Write does for its unlock key.
            _serializer.CreateLockFile(path, this);
        }
        
        private void Read()
        {
            // CanConfigure takes the import result, while read-only mode is cleared whether or not
            // the import succeeded.
            CanConfigure = _safetySettingManager.ImportFromFile(this);
            ParametersInReadOnlyMode = false;
        }
        #endregion
    }
}
