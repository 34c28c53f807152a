/*
 * Loads block diagrams and programs into the main view model from zip archives, block files, drive
 * bytes and downloaded program bytes, and sets up the commands that start those loads. Opening a
 * diagram archive first checks its entries in onOpenDiagramBinaryCommand, then hands the path to
 * ImportBlocksAndProgramFromZipCommand, whose result goes to AvailableBlocksInitialized. The
 * download and open paths both pass a ProgramBinaryParser to LoadProgram and clear the undo/redo
 * history only after it succeeds. InitializeDownloadButtonState reads the blockCountExceeded and
 * driveAccessibility fields, which are set elsewhere in the class.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using Dravevio.NextGenAP.Controls;
using Dravevio.NextGenAP.Controls.Io;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider;
using Dravevio.NextGenAP.Core;
using Dravevio.NextGenAP.Core.Converters;
using Dravevio.NextGenAP.Core.Factories;
using Dravevio.NextGenAP.Core.Interfaces;
using Dravevio.NextGenAP.Core.Models;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Ionic.Zip;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using Dravevio.NextGenAP.App.Views;
using Dravevio.Tools.Common.Messaging;
using Core.Lib.Exceptions;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        #region Initialization

        /// <summary>
        /// Sets the download button tooltip. The blockCountExceeded check runs first, so when it is true
        /// the localized message wins even if the drive is accessible. An empty tooltip means the
        /// drive can be reached; otherwise the tooltip shows driveAccessibility as text.
        /// </summary>
        private void InitializeDownloadButtonState()
        {
            if (blockCountExceeded)
            {
                DownloadButtonToolTip = (string)p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(3530);
                return;
            }

            if (driveAccessibility)
            {
                DownloadButtonToolTip = string.Empty;
                return;
            }

            DownloadButtonToolTip = driveAccessibility.ToString();
        }

        /// <summary>
        /// Builds the command objects, with AddStandardCommands first and InitializeDriveCommands
        /// last, so every import, save and open command property is assigned once this returns.
        /// </summary>
        private void InitializeCommands()
        {
            AddStandardCommands();

            // The three import commands run asynchronously. Each passes its result to a Completed
            // handler and is gated by OnBlockImportStarted through Preview. The plain file import
            // and the drive import share AvailableBlocksInitialized, because both yield a
            // BlockFileImportResult.
            ImportBlocksCommand = new AsyncCommandWithParameterAndResult<string, BlockFileImportResult>(ImportBlockFileFromPath);
            ImportBlocksCommand.Completed = result => AvailableBlocksInitialized(this, result);
            ImportBlocksCommand.Preview = token => OnBlockImportStarted(this, token);

            ImportBlocksAndProgramFromZipCommand = new AsyncCommandWithParameterAndResult<string, BlockFileAndProgramFileImportResult>(ReadBlockAndProgramBackupFile);
            ImportBlocksAndProgramFromZipCommand.Completed = result => AvailableBlocksInitialized(this, result);
            ImportBlocksAndProgramFromZipCommand.Preview = token => OnBlockImportStarted(this, token);

            ImportBlocksFromDriveCommand = new AsyncCommandWithParameterAndResult<byte[], BlockFileImportResult>(ProcessBinaryBlockFile);
            ImportBlocksFromDriveCommand.Completed = result => AvailableBlocksInitialized(this, result);
            ImportBlocksFromDriveCommand.Preview = token => OnBlockImportStarted(this, token);

            // The second delegate is the can-execute check. SaveToZipCommand is enabled only while
            // AvailableBlocksExist allows it, and OpenDiagramBinaryCommand only while
            // CanStartProcess allows it.
            SaveToZipCommand = new DelegateCommand<string>(SaveProgram, AvailableBlocksExist);

            OpenDiagramBinaryCommand = new DelegateCommand<string>(onOpenDiagramBinaryCommand, CanStartProcess);

            InitializeDriveCommands();
        }

        /// <summary>
        /// Opens the zip at filename to check its entries before any import runs, and rejects
        /// archives that hold only one kind of entry. Each rejection resets progress and shows a
        /// hand-icon message box.
        /// </summary>
        private void onOpenDiagramBinaryCommand(string filename)
        {
            // A null or empty path is ignored with no progress reset and no message.
            if (string.IsNullOrEmpty(filename))
            {
                return;
            }

            try
            {
                // The archive is disposed before the import starts, so the import command opens
                // the file again from its path.
                using (var archive = ZipFile.Read(filename))
                {
                    // Enumerable.All returns true for an empty sequence, so a zip with no entries
                    // is reported through this first branch and is never imported.
                    bool isProgramOnly = archive.Entries.All(IsConnectionsEntry);

                    if (isProgramOnly)
                    {
                        ResetProgress();
                        ShowMessageBox(p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(3610), p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(1124), MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }

                    // This is reached only when at least one entry fails IsConnectionsEntry.
                    bool isDiagramOnly = archive.Entries.All(IsApBlockLibraryEntry);
                    if (isDiagramOnly)
                    {
                        ResetProgress();
                        ShowMessageBox(p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(3668), p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(1124), MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure while reading the archive, such as a missing or unreadable zip, is
                // logged first. A Failed dialog then shows a message built with ReplaceText and
                // the filename, and no import is started.
                LogError(GetLogger(), GetExceptionMessage(exception));

                messageWindowService.ShowDialog(DialogType.Failed, new DialogConfiguration((string)ReplaceText(p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(3730), GetResourceString(3768), filename), (string)p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(3774), new System.Guid((string)GetResourceString(3796)), MessageBoxButton.OK, null, null));
                return;
            }

            // This runs only for an archive that passed both checks. The Preview and Completed
            // handlers set in InitializeCommands then apply.
            ImportBlocksAndProgramFromZipCommand.Execute(filename);
        }

        #region Software Download

        /// <summary>
        /// Parses downloaded program bytes in memory and loads the block diagram from them.
        /// Undo/redo history is cleared only when loading succeeds. If LoadProgram returns
        /// false, or an exception is thrown, the history is kept.
        /// </summary>
        private void OnImportSoftwareDownloadResultBlocks(byte[] data)
        {
            var result = new ProgramBinaryParser();
            try
            {
                // The stream wraps the caller's array. A null array makes the MemoryStream
                // constructor throw, which the catch below turns into the error message box.
                using (var mStream = new MemoryStream(data))
                {
                    result.ReadStream(mStream);
                }

                // A false result returns early without clearing the history. Any message for that
                // case comes from LoadProgram.
                if (!LoadProgram(result))
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                // Progress is reset before the modal box. The same message text is logged together
                // with the exception details.
                ResetProgress();
                var message = (string)p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(3872);
                LogError(GetLogger(), GetExceptionDetails(ex), message);
                ShowMessageBox(message, p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(1124), MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // After the stacks are cleared, CanExecuteChanged is raised so that bound undo and
            // redo controls query their state again.
            UndoRedo.Instance.ClearUndoRedoStacks();
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Open

        /// <summary>
        /// Loads a program that has already been parsed, and does nothing for a null parser. Like
        /// the download path, it clears undo/redo only after LoadProgram returns true. An exception
        /// here is not logged. It only resets progress and shows the same message resource as the
        /// download path.
        /// </summary>
        private void OnOpen(ProgramBinaryParser result)
        {
            if (result == null)
            {
                return;
            }

            try
            {
                if (!LoadProgram(result))
                {
                    return;
                }
            }
            catch (Exception)
            {
                ResetProgress();
                ShowMessageBox(p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(3872), p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(1124), MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            UndoRedo.Instance.ClearUndoRedoStacks();
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        #endregion
        #endregion

    }
}
