/*
 * Loads block definition files and combined program archives into the main view model and
 * refreshes the palettes of blocks, system inputs, outputs and states that the editor offers. The
 * two parse methods read the files through a BlockDefinitionFileBlockFactory, store its program
 * bytes and byte count in OXoq9ExfxN and xmaqMuVLGr, and return an import result or null on
 * failure. The open handlers take such results, check validity and block file version, rebuild the
 * observable collections, and hand the parsed program to LoadProgram. The wait cursor and the
 * progress dialog are switched around this work, and the cursor is cleared on every exit of the
 * open handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Dravevio.NextGenAP.App.Common;
using Dravevio.NextGenAP.App.Enums;
using Dravevio.NextGenAP.App.Messages;
using Dravevio.NextGenAP.App.Models;
using Dravevio.NextGenAP.Controls;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Diagram;
using Dravevio.NextGenAP.Controls.DiagramElements;
using Dravevio.NextGenAP.Controls.Io;
using Dravevio.NextGenAP.Controls.Io.ElementFactories;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider;
using Dravevio.NextGenAP.Controls.Models;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Controls.ViewModels;
using Dravevio.NextGenAP.Core;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Extensions;
using Dravevio.NextGenAP.Core.Interfaces;
using Dravevio.NextGenAP.Core.Messages.APEngineStatus;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Core.ViewModels;
using Dravevio.Tools.Common.Localization;
using Dravevio.Tools.Common.Messaging;
using Core.Lib.Interface;
using Ionic.Zip;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        #region Methods

        #region RefreshSystemInputs/Outputs/States

        /// <summary>
        /// Rebuilds AvailableOutputs from the given elements, creating the collection on first use.
        /// Empty or null input leaves it cleared. The group with the smallest positive GroupOrder
        /// is then expanded by message. For example, orders 0, 3 and 2 give a minimum of 2, and the
        /// first output with order 2 supplies the group name.
        /// </summary>
        private void RefreshSystemOutputs(IEnumerable<BaseDiagramOutputElement> newSystemOutputs)
        {
            if (AvailableOutputs == null)
            {
                AvailableOutputs = new ObservableCollection<GroupedElementViewModel<BaseDiagramOutputElement>>();
            }

            AvailableOutputs.Clear();
            if (newSystemOutputs != null && newSystemOutputs.Any())
            {
                AvailableOutputs.AddRange(newSystemOutputs.Select(o => new DiagramOutputElementViewModel(o)));

                // DefaultIfEmpty makes Min return 0 instead of throwing when no output has a
                // positive order. The check below skips publishing in that case, so an order-0
                // match is never expanded.
                var smallestGroupOrder = newSystemOutputs.Where(o => o.GroupOrder > 0).Select(o => o.GroupOrder).DefaultIfEmpty().Min();
                var firstOutputOfSmallestGroup = newSystemOutputs.FirstOrDefault(e => e.GroupOrder == smallestGroupOrder);
                if (firstOutputOfSmallestGroup != null && smallestGroupOrder > 0)
                {
                    // The message carries the drive's channel and node, so only the matching
                    // drive's view acts on it.
                    Messager.Instance.Publish(new ExpandOutputExpanderMessage(DriveSettings.Channel, DriveSettings.DriveNode, firstOutputOfSmallestGroup.GroupName));
                }
            }
        }

        /// <summary>
        /// Same pattern as RefreshSystemOutputs, applied to block inputs. The collection is cleared
        /// and refilled, and the first input of the smallest positive GroupOrder has its group
        /// expanded through an input expander message.
        /// </summary>
        private void RefreshSystemInputs(IEnumerable<BaseBlockIoElement> newSystemInputs)
        {
            if (AvailableInputs == null)
            {
                AvailableInputs = new ObservableCollection<GroupedElementViewModel<BaseBlockIoElement>>();
            }

            AvailableInputs.Clear();
            if (newSystemInputs != null && newSystemInputs.Any())
            {
                AvailableInputs.AddRange(newSystemInputs.Select(i => new BlockInputElementViewModel(i)));

                // With no positive GroupOrder, Min yields 0 and the guard below suppresses the
                // expand message.
                var smallestGroupOrder = newSystemInputs.Where(i => i.GroupOrder > 0).Select(i => i.GroupOrder).DefaultIfEmpty().Min();
                var firstInputOfSmallestGroup = newSystemInputs.FirstOrDefault(e => e.GroupOrder == smallestGroupOrder);
                if (firstInputOfSmallestGroup != null && smallestGroupOrder > 0)
                {
                    Messager.Instance.Publish(new ExpandInputExpanderMessage(DriveSettings.Channel, DriveSettings.DriveNode, firstInputOfSmallestGroup.GroupName));
                }
            }
        }

        /// <summary>
        /// Rebuilds AvailableStates in the same way as inputs and outputs. States have no group
        /// expansion, so no message is published.
        /// </summary>
        private void RefreshSystemStates(IEnumerable<SequenceStateElement> newSystemStates)
        {
            if (AvailableStates == null)
            {
                AvailableStates = new ObservableCollection<GroupedElementViewModel<SequenceStateElement>>();
            }

            AvailableStates.Clear();
            if (newSystemStates != null && newSystemStates.Any())
            {
                AvailableStates.AddRange(newSystemStates.Select(state => new StateElementViewModel(state)));
            }
        }

        #endregion RefreshSystemInputs/Outputs/States

        #region ExcuteCommandHandler

        /// <summary>
        /// Handles a combined block and program import. The progress dialog is hidden first and the
        /// wait cursor is shown during the work. Every early return resets the cursor to null so
        /// the UI is not left busy.
        /// </summary>
        private void OnOpenBlockFile(object sender, BlockFileAndProgramFileImportResult result)
        {
            SetProgressDialogVisibility(false);
            Mouse.OverrideCursor = Cursors.Wait;

            if (result == null)
            {
                Mouse.OverrideCursor = null;
                return;
            }

            // An invalid result aborts before any collection is touched, leaving the current
            // palettes as they were.
            if (!result.IsValid)
            {
                SetProgressDialogVisibility();
                MessageBox.Show(this.GetLabel("unableToLoadBlockFileOrProgramFileCauseOfCommunicationFailure"), this.GetLabel("message"),
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                Mouse.OverrideCursor = null;
                return;
            }

            // Only the low byte of each version is compared. A result whose BlockFileVersion
            // differs in that byte from the drive settings is rejected.
            if ((byte)DriveSettings.BlockFileVersion != (byte)result.BlockFileVersion)
            {
                SetProgressDialogVisibility();
                MessageBox.Show(this.GetLabel("unableToLoadBlockFileOrProgramFileCauseOfInvertedInputs"), this.GetLabel("message"),
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                Mouse.OverrideCursor = null;
                return;
            }

            // The block, input, output and state palettes are replaced only when the drive is
            // offline. Online, the existing palettes stay and only the program is loaded.
            if (DriveSettings.IsOffline)
            {
                AvailableBlocks.Clear();
                AvailableBlocks.AddRange(result.Blocks.Select(blockElement => new BlockElementViewModel(blockElement)));
                RefreshSystemInputs(result.SystemInputs);
                RefreshSystemOutputs(result.SystemOutputs);
                RefreshSystemStates(result.States);
                SequenceProgrammingSupported = ValidateBlockFileVersion(result);
            }

            // Runs in both offline and online modes, after any palette refresh, so the program is
            // loaded against the current block set.
            LoadProgram(result.ProgramBinaryParser);
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Handles a block file imported without a program. Unlike OnOpenBlockFile it always
        /// replaces the palettes, then calls OnBlockFileLoaded. A standalone app shows the progress
        /// dialog again right after hiding it.
        /// </summary>
        private void OnOpenBlockFileWithoutProgram(object sender, BlockFileImportResult result)
        {
            SetProgressDialogVisibility(false);
            if (StandaloneApp)
            {
                SetProgressDialogVisibility();
            }

            if (result == null)
            {
                Mouse.OverrideCursor = null;
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            AvailableBlocks.Clear();
            AvailableBlocks.AddRange(result.Blocks.Select(blockElement => new BlockElementViewModel(blockElement)));
            RefreshSystemInputs(result.SystemInputs);
            RefreshSystemOutputs(result.SystemOutputs);
            RefreshSystemStates(result.States);
            // Called after all four palettes are rebuilt, so it sees the new blocks, inputs,
            // outputs and states.
            OnBlockFileLoaded();

            // Publishes an unlock message with a null third argument for this drive's channel and
            // node, after the block file has been applied.
            Messager.Instance.Publish(new UnlockPasswordMessage(DriveSettings.Channel, DriveSettings.DriveNode, null));
            // Sequence programming support is decided from the freshly imported result on every
            // load.
            SequenceProgrammingSupported = ValidateBlockFileVersion(result);
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Starts a new project behind the progress dialog. The wait cursor is set only after
        /// OpenNewProject returns. A thrown exception is logged with a localized message and no
        /// dialog is shown.
        /// </summary>
        private void OnNewProject(object sender, CommandCancelationToken cancelationToken)
        {
            try
            {
                ProgressText = this.GetLabel("creatingNewProject");
                SetProgressDialogVisibility(true);
                OpenNewProject();
                Mouse.OverrideCursor = Cursors.Wait;
            }
            catch (Exception exception)
            {
                string errorMessage = this.GetLabel("unableToCreateNewProject");
                Logger.Error.Log(exception.Message, errorMessage);
            }
        }

        /// <summary>
        /// Parses the BlockFile and return null if an error occured.
        /// </summary>
        private BlockFileImportResult GetBlockFileImportResult(string filePath)
        {
            // The importer's ItemParts is set to a fixed value here. The combined-archive import
            // sets it from the drive settings or the program version instead.
            var importer = new BlockDefinitionFileBlockFactory();
            importer.ItemParts = 33554432u;

            try
            {
                // The returned object is cast to a byte array and kept in OXoq9ExfxN, and the
                // importer's ByteCount goes into xmaqMuVLGr. Both fields are overwritten on each
                // successful parse.
                OXoq9ExfxN = (byte[])importer.GetProgram(filePath);
                xmaqMuVLGr = importer.ByteCount;
            }
            catch (Exception exception)
            {
                // A parse failure shows the progress dialog state reset, logs the exception,
                // informs the user and returns null.
                SetProgressDialogVisibility();
                var errorMessage = this.GetLabel("errorWhileParsingTheBlockFile");
                Logger.Error.Log(exception.Message, errorMessage);
                MessageBox.Show(errorMessage, this.GetLabel("message"),
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                return null;
            }

            // System info is read from the same importer after GetProgram has run on it.
            return ExtractSystemInfo(importer);
        }

        /// <summary>
        /// Parses the BlockFileAndProgramFile and returns null if an error occured.
        /// </summary>
        private BlockFileAndProgramFileImportResult GetBlockFileAndProgramFileImportResult(string filePath)
        {
            // Cleared first, so QDaqevNw2t holds metadata only when an offline load of an archive
            // with a metadata entry reaches it below.
            QDaqevNw2t = null;
            try
            {
                // The file is read as a zip archive. Any exception not caught by the inner
                // handlers is logged by the outer catch, which returns null without a message box.
                using (var archive = ZipFile.Read(filePath))
                {
                    // The program entry is the first non-directory, non-hidden entry whose name is
                    // not the metadata file name.
                    var programEntry = archive.Entries
                        .FirstOrDefault(zipEntry => !zipEntry.IsDirectory && zipEntry.Attributes != FileAttributes.Hidden && zipEntry.FileName != Program.ProgramFileMetadata.FileName);
                    var blocksFileEntry = archive.Entries
                        .FirstOrDefault(zipEntry => !zipEntry.IsDirectory && zipEntry.FileName == Program.BlocksFileName);
                    var metadataEntry = archive.Entries.FirstOrDefault(zipEntry => !zipEntry.IsDirectory && zipEntry.FileName == Program.ProgramFileMetadata.FileName);
                    // Set to true when the archive's metadata does not match the connected drive.
                    // It is inverted into ExecutionDataHasSameSystemBlocksVersion on the result.
                    var splitedProgramAndVisualizationComparisonResult = false;
                    if (metadataEntry != null)
                    {
                        var loadedMetadata = new ProgramMetadata();
                        using (var metadataStream = new MemoryStream())
                        {
                            metadataEntry.Extract(metadataStream);
                            // Extract leaves the stream positioned at its end, so it is rewound
                            // before the reader reads the XML text.
                            metadataStream.Seek(0, SeekOrigin.Begin);
                            using (var reader = new StreamReader(metadataStream))
                            {
                                loadedMetadata = (ProgramMetadata)ProgramMetadata.FromXml(reader.ReadToEnd());
                            }
                        }
                        // Online, the archive's metadata is compared with L2cqwFQTsF. The
                        // compatibility hash is used when present, and the software version is
                        // compared otherwise. Offline, the metadata is kept instead of compared.
                        if (!DriveSettings.IsOffline)
                        {
                            if (!string.IsNullOrWhiteSpace(L2cqwFQTsF.DriveMetadata.CompatiblityHash))
                            {
                                if (!AreCompatiblityHashesEqual(L2cqwFQTsF.DriveMetadata.CompatiblityHash, loadedMetadata.DriveMetadata.CompatiblityHash))
                                {
                                    splitedProgramAndVisualizationComparisonResult = true;
                                }
                            }
                            else if (L2cqwFQTsF.DriveMetadata.SoftwareVersion != loadedMetadata.DriveMetadata.SoftwareVersion)
                            {
                                splitedProgramAndVisualizationComparisonResult = true;
                            }
                        }
                        else
                        {
                            QDaqevNw2t = loadedMetadata;
                        }

                    }

                    // Both entries are extracted to memory and rewound to position 0 before they
                    // are read.
                    using (var programStream = new MemoryStream())
                    using (var blockFileStream = new MemoryStream())
                    {
                        programEntry.Extract(programStream);
                        programStream.Position = 0;
                        blocksFileEntry.Extract(blockFileStream);
                        blockFileStream.Position = 0;

                        var blockFileFactory = new BlockDefinitionFileBlockFactory();
                        // For the online path, the factory is restricted by the drive's allowed
                        // block set. The offline path overrides this with the program's version.
                        blockFileFactory.ItemParts = DriveSettings.AllowedBlockSetUid;

                        var result = new BlockFileAndProgramFileImportResult();
                        var programBinaryParser = new ProgramBinaryParser();
                        // A failed deserialization reports to the user and returns null before any
                        // block file handling runs.
                        try
                        {
                            // The binary parser is given a copy of the program entry buffer, while
                            // the blocks file goes to the block factory below.
                            using (var programBinaryStream = new MemoryStream(programStream.ToArray()))
                            {
                                programBinaryParser.Deserialize(programBinaryStream);
                            }
                        }
                        catch (Exception exception)
                        {
                            SetProgressDialogVisibility();
                            var errorMessage = this.GetLabel("errorWhileLoadingProgramFile");
                            Logger.Error.Log(exception.Message, errorMessage);
                            MessageBox.Show(errorMessage, this.GetLabel("message"),
                                MessageBoxButton.OK, MessageBoxImage.Hand);
                            return null;
                        }

                        // The program's AP engine version must be in the supported list. For the
                        // message, the low byte is shown as the major part and the next byte as
                        // the minor part, so 0x0102 displays as major 2, minor 1.
                        if (!BinaryHelper.IsVersionSupported(Constants.SupportedApEngineVersions,
                            programBinaryParser.SoftwareIdentificationBlock.Version))
                        {
                            SetProgressDialogVisibility();
                            var versionMajor = (byte)programBinaryParser.SoftwareIdentificationBlock.Version;
                            var versionMinor = (byte)(programBinaryParser.SoftwareIdentificationBlock.Version >> 8);
                            MessageBox.Show(string.Format(this.GetLabel("notSupportedApEngineVersion"), versionMajor, versionMinor),
                                this.GetLabel("message"), MessageBoxButton.OK, MessageBoxImage.Hand);
                            return null;
                        }

                        // Online, the block bytes are only loaded to obtain ByteCount, and the
                        // result's block and system lists stay unset. Offline, the program bytes
                        // are parsed and the system info is copied into the result.
                        if (!DriveSettings.IsOffline)
                        {
                            blockFileFactory.Load(blockFileStream.ToArray());
                            xmaqMuVLGr = blockFileFactory.ByteCount;
                        }
                        else
                        {
                            try
                            {
                                blockFileFactory.ItemParts = programBinaryParser.SoftwareIdentificationBlock.Version;

                                // As in GetBlockFileImportResult, the parsed bytes and byte count
                                // are stored in OXoq9ExfxN and xmaqMuVLGr.
                                OXoq9ExfxN = (byte[])blockFileFactory.GetProgram(blockFileStream.ToArray());
                                xmaqMuVLGr = blockFileFactory.ByteCount;
                            }
                            catch (Exception exception)
                            {
                                SetProgressDialogVisibility();
                                var errorMessage = this.GetLabel("errorWhileParsingTheBlockFile");
                                Logger.Error.Log(exception.Message, errorMessage);
                                MessageBox.Show(errorMessage, this.GetLabel("message"), MessageBoxButton.OK, MessageBoxImage.Hand);
                                return null;
                            }

                            var importResult = ExtractSystemInfo(blockFileFactory);
                            result.Blocks = importResult.Blocks;
                            result.SystemInputs = importResult.SystemInputs;
                            result.SystemOutputs = importResult.SystemOutputs;
                            result.States = importResult.States;
                        }

                        result.SetFromBinaryParser(programBinaryParser);
                        // BlockFileVersion is taken from the factory's ByteCount. OnOpenBlockFile
                        // compares its low byte with DriveSettings.BlockFileVersion.
                        result.BlockFileVersion = blockFileFactory.ByteCount;
                        result.SystemMetadata = blockFileFactory.ProgramMetadata;
                        result.ExecutionDataHasSameSystemBlocksVersion = !splitedProgramAndVisualizationComparisonResult;
                        return result;
                    }
                }
            }
            catch (Exception exception)
            {
                // Reached for archive read or extraction errors and any other uncaught exception.
                // The error is logged only, and the null return signals failure.
                string errorMessage = this.GetLabel("unableToLoadBlockFileAndProgramFile");
                Logger.Error.Log(exception.Message, errorMessage);
                return null;
            }
        }

        #endregion

        #endregion

    }
}
