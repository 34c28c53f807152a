/*
 * Sets up the main view model's commands and opens diagrams from archive files or program
 * binaries. InitializeCommands builds the import commands, each checked by Validate before it runs
 * and followed by a refresh handler, plus the save and open delegate commands. Opening a zip path
 * screens its entries and then passes the path to the zip import command. Opening a binary, given
 * as bytes or as a parser, navigates to a new model and then refreshes the undo and redo command
 * states. The download button tooltip is recomputed from two state fields.
 */
using Core.Lib.BaseClass;
using Core.Lib.BaseClass.Enum;
using Core.Lib.BaseClass.EventParameterArgs;
using Core.Lib.Factory;
using Core.Lib.Helper;
using Core.Lib.Interface;
using Ionic.Zip;
using Core.Lib.Model;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Composition;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Dravevio.NextGenAP.App.ApplicationData;
using Dravevio.NextGenAP.App.Models;
using Dravevio.NextGenAP.App.Properties;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider;
using Dravevio.NextGenAP.Core.BaseClass;
using Dravevio.NextGenAP.Core.Extensions;
using Dravevio.NextGenAP.Core.Factories;
using Dravevio.NextGenAP.Core.Interfaces;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Core.Providers;
using Dravevio.NextGenAP.App.Services;
using Dravevio.NextGenAP.Core.Controller;

using Core.Lib.Validation;
using Microsoft.Practices.Prism.Mvvm;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        #region Commands

        private void InitializeCommands()
        {
#pragma warning disable 612, 618
            InitializeGeneralCommands();

            ImportBlocksCommand = new AsyncCommandWithParameterAndResult<string, BlockFileImportResult>(FileBlockHandler);
            ImportBlocksCommand.Preview = Validate;
            ImportBlocksCommand.Completed = RefreshIfSucceeded;

            ImportBlocksAndProgramFromZipCommand = new AsyncCommandWithParameterAndResult<string, BlockFileAndProgramFileImportResult>(FileBlocksAndProgramHandler);
            ImportBlocksAndProgramFromZipCommand.Preview = Validate;
            ImportBlocksAndProgramFromZipCommand.Completed = RefreshIfBlocksAndProgramImported;

            // Unlike the two file imports, this command takes raw bytes rather than a path, but it
            // uses the same Validate check and the same refresh on completion.
            ImportBlocksFromDriveCommand = new AsyncCommandWithParameterAndResult<byte[], BlockFileImportResult>(LoadBlocksFromDrive);
            ImportBlocksFromDriveCommand.Preview = Validate;
            ImportBlocksFromDriveCommand.Completed = RefreshIfSucceeded;

            SaveToZipCommand = new DelegateCommand<string>(SaveToZipHandler, SaveToZipCanExecute);
            OpenDiagramBinaryCommand = new DelegateCommand<string>(OpenDiagramBinaryHandler, OpenDiagramBinaryCanExecute);

            InitializeAdditionalCommands();
#pragma warning restore 612, 618
        }

        private void OpenDiagramBinaryHandler(string filePath)
        {
            // When GetIsPackageFile returns true, this overload does nothing.
            if (!GetIsPackageFile(filePath))
            {
                using (var zipFile = ZipFile.Read(filePath))
                {
                    // All returns true for an archive with no entries, so an empty zip also gets
                    // the not-supported message.
                    if (zipFile.Entries.All(IsNotSupportedZipEntry))
                    {
                        // Progress is hidden on each early exit because the import command that
                        // would otherwise carry on with the operation is never run.
                        HideProgress();
                        MessageBox.Show(Settings.NotSupportedZip, Settings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    if (zipFile.Entries.All(IsNotSupportedWithApFwEntry))
                    {
                        HideProgress();
                        MessageBox.Show(Settings.Operation_Not_Supported_WithApFW, Settings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }

                // Runs after the archive has been disposed, so the import command gets only the
                // path and opens the file again itself.
                ImportBlocksAndProgramFromZipCommand.Execute(filePath);
            }
        }

        private void OpenDiagramBinaryBufferProcess(byte[] parsedProgramBinary)
        {
            var binaryParser = new ProgramBinaryParser();
            try
            {
                // The stream is disposed once LoadBinary returns, before navigation, so the parser
                // must not need the stream afterwards.
                using (var binaryStream = new MemoryStream(parsedProgramBinary))
                {
                    binaryParser.LoadBinary(binaryStream);
                }

                // The catch below covers both parsing and navigation. If navigation returns false,
                // the method leaves without touching the undo and redo state.
                if (!TryNavigateToNewModel(binaryParser))
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                HideProgress();
                var failedOpenDiagramMsg = Settings.FailedParseDiagram;
                // The failure is logged under the current operation's log id before the user sees
                // the message.
                Logger.Error(OperationContext.Current.LogGuid, ex, failedOpenDiagramMsg);
                MessageBox.Show(failedOpenDiagramMsg, Settings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Undo and redo availability is re-queried only after a successful navigation to the
            // new model.
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        private void OpenDiagramBinaryHandler(ProgramBinaryParser binaryParser)
        {
            // A null parser is ignored without any message. This overload, unlike the byte-array
            // path, shows the error without logging the exception.
            if (binaryParser != null)
            {
                try
                {
                    if (!TryNavigateToNewModel(binaryParser))
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                    HideProgress();
                    MessageBox.Show(Settings.FailedParseDiagram, Settings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                UndoCommand.RaiseCanExecuteChanged();
                RedoCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        /// <summary>
        /// Sets the download button tooltip depending on the drive accessibility
        /// and on whether the diagram is read-only.
        /// </summary>
        private void UpdateDownloadButtonState()
        {
            if (VMqqkjB4XN == DriveAccessibility.Readable)
            {
                DownloadButtonToolTip = string.Empty;
            }
            else
            {
                DownloadButtonToolTip = (string)Application.Current.TryFindResource("DownloadButtonToolTipReadOnly");
                
            }            
            // Checked after the accessibility branch, so when VSTqFRkKKd is true this tooltip
            // replaces whichever one was set above, even for a readable drive.
            if (VSTqFRkKKd)
            {
                DownloadButtonToolTip = (string)Application.Current.TryFindResource("DownloadButtonUnavailableInsidePackage");
            }
           
        }
    }
}
