/*
 * Reads a zipped backup that holds a block library, a program binary and an optional JSON metadata
 * header, and turns it into an import result after checking the header against the connected
 * drive. It can also parse standalone block library bytes and switch the simulation flag by what
 * they contain. Four drive commands share one enable rule, and ExecuteStateChangedCommands
 * refreshes them. GetDiagramOutput resolves drop targets for diagram outputs. The parsing paths
 * share state with the rest of the class: _blockFileBytes, _blockLibraryVersion,
 * _availableDriveMemorySize, internalMaxBlockCount, _isControllerMismatch, _loadedProgramMetadata
 * and DriveSettings.IsSimulation.
 */
using System;
using Core.Lib.BaseClass;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Dravevio.NextGenAP.App.Converters;
using Dravevio.NextGenAP.App.Extensions;
using Dravevio.NextGenAP.App.Messages;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.Io;
using Dravevio.NextGenAP.Controls.Io.ElementFactories;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider;
using Dravevio.NextGenAP.Controls.Models;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core;
using Dravevio.NextGenAP.Core.Extensions;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Localization;
using Dravevio.Tools.Common.Messaging;
using Core.Lib.Interface;
using Ionic.Zip;
using Microsoft.Practices.Prism.Commands;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        /// <summary>
        /// Returns null on any failure. Parse and version failures hide progress and show a popup
        /// first, while anything else only reaches the outer catch and is logged. In simulation
        /// mode the result carries blocks, inputs, outputs and states; otherwise those stay unset
        /// and only the binary parser, version and match flags are filled.
        /// </summary>
        private BlockFileAndProgramFileImportResult ReadBlockAndProgramBackupFile(string path)
        {
            // Cleared on every call so the field is set only when a header is read in simulation
            // mode; any other outcome leaves it null.
            _loadedProgramMetadata = null;
try
{
    using (ZipFile zipFile = ZipFile.Read(path))
    {
        // FirstOrDefault yields null for a missing entry. The header is checked below, but the
        // block and binary entries are used directly, so a missing one throws at Extract and ends
        // in the outer catch.
        ZipEntry blockFileEntry = zipFile.Entries.FirstOrDefault(new Func<ZipEntry, bool>(EndsWithApBlockLibrary));
        ZipEntry binaryFileEntry = zipFile.Entries.FirstOrDefault(new Func<ZipEntry, bool>(EndsWithConnections));
        ZipEntry headerEntry = zipFile.Entries.FirstOrDefault(new Func<ZipEntry, bool>(EndsWithSwFunctions));
        bool driveMismatch = false;
        // Without a header entry driveMismatch stays false, so the result reports the drive as
        // matching.
        if (headerEntry != null)
        {
            ProgramMetadata loadedHeader;
            using (MemoryStream headerStream = new MemoryStream())
            {
                headerEntry.Extract(headerStream);
                // Extract leaves the stream positioned at its end; rewinding lets the reader see
                // the whole JSON text.
                headerStream.Seek(0L, SeekOrigin.Begin);
                using (StreamReader reader = new StreamReader(headerStream))
                {
                    loadedHeader = Newtonsoft.Json.JsonConvert.DeserializeObject<ProgramMetadata>(reader.ReadToEnd());
                }
            }
            // Against a real drive the header is compared with the drive's metadata; in simulation
            // there is no drive, so the header is kept for later use instead.
            if (!DriveSettings.IsSimulation)
            {
                // If the drive has an operator code, only the first four characters must agree,
                // e.g. "ABCD12" vs "ABCD99" matches; otherwise the robot serial numbers must be
                // equal.
                if (!String.IsNullOrEmpty(_driveProgramMetadata.DriveInfo.OperatorCode))
                {
                    if (!HasSamePrefix(_driveProgramMetadata.DriveInfo.OperatorCode, loadedHeader.DriveInfo.OperatorCode))
                    {
                        driveMismatch = true;
                    }
                }
                else if (_driveProgramMetadata.DriveInfo.RobotSerialNumber != loadedHeader.DriveInfo.RobotSerialNumber)
                {
                    driveMismatch = true;
                }
                // Checked apart from the branch above: the controller counts as mismatched only
                // when serial numbers agree but controller types differ. This method only ever
                // sets the field to true.
                if (_driveProgramMetadata.DriveInfo.RobotSerialNumber == loadedHeader.DriveInfo.RobotSerialNumber && _driveProgramMetadata.DriveInfo.ControllerType != loadedHeader.DriveInfo.ControllerType)
                {
                    _isControllerMismatch = true;
                }
            }
            else
            {
                _loadedProgramMetadata = loadedHeader;
            }
        }
        using (MemoryStream blockStream = new MemoryStream())
        {
            using (MemoryStream binaryStream = new MemoryStream())
            {
                // Both entries are extracted and rewound before the parsers read them.
                blockFileEntry.Extract(blockStream);
                blockStream.Seek(0L, SeekOrigin.Begin);
                binaryFileEntry.Extract(binaryStream);
                binaryStream.Seek(0L, SeekOrigin.Begin);
                BlockDefinitionFileBlockFactory blockDefinitionFileBlockFactory = new BlockDefinitionFileBlockFactory
                {
                    ApEngineVersion = DriveSettings.EngineVersion
                };
                BlockFileAndProgramFileImportResult blockFileAndProgramFileImportResult = new BlockFileAndProgramFileImportResult();
                ProgramBinaryParser programBinaryParser = new ProgramBinaryParser();
                try
                {
                    // ToArray copies the whole buffer regardless of position, so the parser reads
                    // a fresh stream over the full binary.
                    using (MemoryStream binaryInput = new MemoryStream(binaryStream.ToArray()))
                    {
                        programBinaryParser.ReadStream(binaryInput);
                    }
                }
                catch (Exception exception)
                {
                    // Progress is hidden before the modal box so the progress display does not
                    // stay up behind it.
                    HideProgress();
                    string headerMessage = Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ProgramFileImport_PopupBodyBinary"];
                    Logger.Instance.Error(typeof(MainViewModel), headerMessage + Environment.NewLine + exception);
                    MessageBox.Show(headerMessage, Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ProgramFileImport_PopupTitle"], MessageBoxButton.OK, MessageBoxImage.Hand);
                    return null;
                }
                // The engine version comes from the parsed binary; if it is not in the supported
                // list the popup shows its major and minor bytes as the format arguments.
                if (!BinaryHelper.IsVersionSupported(Dravevio.NextGenAP.Controls.Models.Constants.SupportedApEngineVersions, programBinaryParser.ProgramInfo.EngineVersion))
                {
                    HideProgress();
                    byte major = BinaryHelper.GetMajor(programBinaryParser.ProgramInfo.EngineVersion);
                    byte minor = BinaryHelper.GetMinor(programBinaryParser.ProgramInfo.EngineVersion);
                    object[] versionArguments = new object[] { major, minor };
                    MessageBox.Show(string.Format(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ProgramFileImport_PopupBodyVersion"], versionArguments), Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ProgramFileImport_PopupTitle"], MessageBoxButton.OK, MessageBoxImage.Hand);
                    return null;
                }
                // Against a drive the block file is parsed only to learn the library version, and
                // _blockFileBytes is left untouched.
                if (!DriveSettings.IsSimulation)
                {
                    blockDefinitionFileBlockFactory.ParseBlockFile(blockStream.ToArray());
                    _blockLibraryVersion = blockDefinitionFileBlockFactory.BlockLibraryVersion;
                }
                else
                {
try
{
    // In simulation the parser uses the engine version from the program binary rather than
    // DriveSettings, so the library is read for the version the program was built with.
    blockDefinitionFileBlockFactory.ApEngineVersion = programBinaryParser.ProgramInfo.EngineVersion;
    _blockFileBytes = blockDefinitionFileBlockFactory.ParseBlockFile(blockStream.ToArray());
    _blockLibraryVersion = blockDefinitionFileBlockFactory.BlockLibraryVersion;
}
catch (Exception exception2)
{
    HideProgress();
    string errorMessage = Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ProgramFileImport_PopupBodyHeader2"];
    Logger.Instance.Error(typeof(MainViewModel), errorMessage + Environment.NewLine + exception2);
    MessageBox.Show(errorMessage, Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ProgramFileImport_PopupTitle"], MessageBoxButton.OK, MessageBoxImage.Hand);
    return null;
}
                    // ParseOutput also updates the memory size and block limit fields as a side
                    // effect.
                    BlockFileImportResult blockFileImportResult = ParseOutput(blockDefinitionFileBlockFactory);
                    blockFileAndProgramFileImportResult.Blocks = blockFileImportResult.Blocks;
                    blockFileAndProgramFileImportResult.SystemInputs = blockFileImportResult.SystemInputs;
                    blockFileAndProgramFileImportResult.SystemOutputs = blockFileImportResult.SystemOutputs;
                    blockFileAndProgramFileImportResult.States = blockFileImportResult.States;
                }
                blockFileAndProgramFileImportResult.ProgramBinaryParser = programBinaryParser;
                // ChecksumProgram and Version both take the block library version.
                blockFileAndProgramFileImportResult.ChecksumProgram = blockDefinitionFileBlockFactory.BlockLibraryVersion;
                blockFileAndProgramFileImportResult.Version = blockDefinitionFileBlockFactory.BlockLibraryVersion;
                // The result stores match flags, the inverse of the mismatch flags gathered above.
                blockFileAndProgramFileImportResult.IsDriveMatching = !driveMismatch;
                blockFileAndProgramFileImportResult.IsControllerMatching = !_isControllerMismatch;
                return blockFileAndProgramFileImportResult;
            }
        }
    }
}
catch (Exception exception3)
{
    // This catch logs only; it neither hides progress nor shows a popup.
    string headerMessage4 = Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ProgramFileImport_ReadError"];
    Logger.Instance.Error(typeof(MainViewModel), headerMessage4 + Environment.NewLine + exception3);
    return null;
}
        }
        /// <summary>
        /// Compares the first four characters ordinally and case-sensitively, e.g. "AB12X" and
        /// "AB12Y" give true, "ab12" and "AB12" give false. A null, empty or shorter-than-four
        /// string on either side gives false.
        /// </summary>
        private bool HasSamePrefix(string first, string second)
        {
            if (String.IsNullOrEmpty(first) || String.IsNullOrEmpty(second) || first.Length < 4 || second.Length < 4)
            {
                return false;
            }

            var firstPrefix = first.Substring(0, 4);
            var secondPrefix = second.Substring(0, 4);
            return string.Equals(firstPrefix, secondPrefix);
        }
        /// <summary>
        /// Parses block library bytes with the engine version from DriveSettings and stores the
        /// parsed bytes and library version. It then sets DriveSettings.IsSimulation to true when
        /// blocks were found and to false otherwise. On a parse failure it returns null and leaves
        /// IsSimulation as it was.
        /// </summary>
        private BlockFileImportResult ProcessBinaryBlockFile(byte[] data)
        {
            var blockDefinitionFileBlockFactory = new BlockDefinitionFileBlockFactory();
            blockDefinitionFileBlockFactory.ApEngineVersion = DriveSettings.EngineVersion;
            try
            {
                _blockFileBytes = blockDefinitionFileBlockFactory.ParseBlockFile(data);
                _blockLibraryVersion = blockDefinitionFileBlockFactory.BlockLibraryVersion;
            }
            catch (Exception exception)
            {
                HideProgress();
                var errorMessage = Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ProgramFileImport_PopupBodyHeader2"];
                Logger.Instance.Error(typeof(MainViewModel), errorMessage + Environment.NewLine + exception);
                MessageBox.Show(errorMessage, Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ProgramFileImport_PopupTitle"], MessageBoxButton.OK, MessageBoxImage.Hand);
                return null;
            }

            var blockFileImportResult = ParseOutput(blockDefinitionFileBlockFactory);
            if (blockFileImportResult == null || !blockFileImportResult.Blocks.Any())
            {
                DriveSettings.IsSimulation = false;
                return blockFileImportResult;
            }

            DriveSettings.IsSimulation = true;
            return blockFileImportResult;
        }
        /// <summary>
        /// Builds a BlockFileImportResult from an already parsed factory by passing the
        /// application's UI dispatcher to each getter. It also copies the available drive memory
        /// size and block limit into fields, so it must run after ParseBlockFile.
        /// </summary>
        private BlockFileImportResult ParseOutput(BlockDefinitionFileBlockFactory blockDefinitionFileBlockFactory)
        {
            var blocks = blockDefinitionFileBlockFactory.GetBlocks(Application.Current.Dispatcher);
            var systemInputs = blockDefinitionFileBlockFactory.GetInputs(Application.Current.Dispatcher);
            var systemOutputs = blockDefinitionFileBlockFactory.GetOutputs(Application.Current.Dispatcher);
            var states = blockDefinitionFileBlockFactory.GetStates(Application.Current.Dispatcher);
            var stateTransitionOutputs = blockDefinitionFileBlockFactory.GetStateTransitions(Application.Current.Dispatcher);
            _availableDriveMemorySize = blockDefinitionFileBlockFactory.AvailableDriveMemorySize;
            internalMaxBlockCount = blockDefinitionFileBlockFactory.BlockLimit;

            var blockFileImportResult = new BlockFileImportResult
            {
                Blocks = blocks,
                SystemInputs = systemInputs,
                SystemOutputs = systemOutputs,
                States = states,
                StateTransitionOutputs = stateTransitionOutputs
            };
            blockFileImportResult.Version = blockDefinitionFileBlockFactory.BlockLibraryVersion;
            return blockFileImportResult;
        }
        /// <summary>
        /// All four commands share CanExecuteDriveCommand. Prism's DelegateCommand re-queries it
        /// only when RaiseCanExecuteChanged is called, which ExecuteStateChangedCommands does.
        /// </summary>
        private void InitializeDriveCommands()
        {
            DownloadToDriveCommand = new DelegateCommand(new Action(RequestSaveToFlashStatesMessageReceived), new Func<bool>(CanExecuteDriveCommand));
            StartProgramCommand = new DelegateCommand(new Action(OnRequestRunningMode), new Func<bool>(CanExecuteDriveCommand));
            StartEditingCommand = new DelegateCommand(new Action(RequestEditMode), new Func<bool>(CanExecuteDriveCommand));
            EraseProgramCommand = new DelegateCommand(new Action(EraseProgram), new Func<bool>(CanExecuteDriveCommand));
        }
        
        private bool CanExecuteDriveCommand()
        {
            // Drive commands need both connection flags set and a work mode other than Autonomous.
            var result = DriveSettings.IsConnected && DriveSettings.IsDriveConnected && WorkMode != ApWorkMode.Autonomous;
            return result;
        }
        
        private bool IsWorkModeActive()
        {
            // True for every work mode except Teach and Unknown.
            return WorkMode != ApWorkMode.Teach && WorkMode != ApWorkMode.Unknown;
        }
        
        /// <summary>
        /// Should be called after work mode or connection state changes so the command buttons
        /// refresh. Undo and Redo are refreshed here too. The published message's final flag is
        /// true only in Run or TestRun.
        /// </summary>
        private void ExecuteStateChangedCommands()
        {
            StartEditingCommand.RaiseCanExecuteChanged();
            DownloadToDriveCommand.RaiseCanExecuteChanged();
            StartProgramCommand.RaiseCanExecuteChanged();
            EraseProgramCommand.RaiseCanExecuteChanged();
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
            if (WorkMode == ApWorkMode.Run || WorkMode == ApWorkMode.TestRun)
            {
                Messager.Instance.Publish(new UpdateUserInterfaceMessage(DriveSettings.BackupStatus, DriveSettings.BackupOperationMode, true));
            }
            else
            {
                Messager.Instance.Publish(new UpdateUserInterfaceMessage(DriveSettings.BackupStatus, DriveSettings.BackupOperationMode, false));
            }
        }
        /// <summary>
        /// Returns the output element under the mouse only if it accepts the dropped output.
        /// targetViewModel is set whenever the hovered item is a DiagramOutputElementViewModel, so
        /// a caller can get a non-null view model together with a null return. Null inputs give
        /// null for both.
        /// </summary>
        public BaseDiagramOutputElement GetDiagramOutput(ItemsControl outputItemsControl, BaseIoElement droppedOutput, Point mousePosition, out DiagramOutputElementViewModel targetViewModel)
        {
            BaseDiagramOutputElement dragDropElement;
            targetViewModel = null;
            if (outputItemsControl == null)
            {
                return null;
            }
            if (droppedOutput == null)
            {
                return null;
            }
            targetViewModel = GetHoveredGroupItem(outputItemsControl, mousePosition) as DiagramOutputElementViewModel;
            if (targetViewModel == null)
            {
                return null;
            }
            dragDropElement = targetViewModel.Element as BaseDiagramOutputElement;
            if (dragDropElement == null)
            {
                return null;
            }
            if (dragDropElement.IsValidForBlockOutput(droppedOutput))
            {
                return dragDropElement;
            }
            return null;
        }
    }
}
