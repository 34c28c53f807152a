/*
 * Fills the view model's palettes of available blocks, system inputs, system outputs and sequence
 * states from import results, and keeps the busy flag and wait cursor in step with an import.
 * OnBlockImportStarted turns on the busy indicator and wait cursor. One of the two
 * AvailableBlocksInitialized handlers later clears busy, checks the result, rebuilds the
 * collections through the three Initialize helpers and resets the cursor before each return. The
 * combined program-and-block handler passes several compatibility checks before it changes any
 * palette, then opens the parsed program. ImportBlockFileFromPath reads a block file into fields
 * of the view model and hands the same importer to ParseOutput.
 */
namespace Dravevio.NextGenAP.App.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using Dravevio.NextGenAP.App.Messages;
    using Dravevio.NextGenAP.Controls.Io.ElementFactories;
    using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider;
    using Dravevio.NextGenAP.Controls.Messages.AppMessages;
    using Dravevio.NextGenAP.Controls.SequenceElements;
    using Dravevio.NextGenAP.Core.Interfaces;
    using Dravevio.NextGenAP.Core.Messages.APEngineStatus;
    using Dravevio.NextGenAP.Core.Models;
    using Dravevio.Tools.Common.Messaging;

    using global::Core.Lib.Interface;
    using global::Core.Lib.UserControls.MessageWindowServices;

    using global::Core.Lib.Extensions;
    using global::Core.Lib.BaseClass;

    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        /// <summary>
        /// Messages of this type can come from any host, so only one whose ContextSequenceHostId
        /// equals this host's Id as a string replaces the selected document.
        /// </summary>
        private void OnSelectedElementDocumentChanged(SelectedElementDocumentChangedMessage message)
        {
            var hostId = this.SequenceHost.Id;
            if (string.Equals(hostId.ToString(), message.ContextSequenceHostId))
            {
                this.SelectedElementDocument = message.Document;
            }
        }

        private void InitializeAvailableOutputs(IEnumerable<Dravevio.NextGenAP.Controls.Abstract.BaseDiagramOutputElement> outputElements)
        {
            // The collection is created lazily and then cleared, so a repeated import replaces the
            // outputs instead of appending to them.
            if (this.AvailableOutputs == null)
            {
                this.AvailableOutputs = new ObservableCollection<GroupedElementViewModel<Dravevio.NextGenAP.Controls.Abstract.BaseDiagramOutputElement>>();
            }

            this.AvailableOutputs.Clear();
            if (outputElements != null && outputElements.Any())
            {
                this.AvailableOutputs.AddRange(outputElements.Select(o => new DiagramOutputElementViewModel(o)));
                // Example: visible group orders 2, 3 and 5 give a smallest order of 2. The first
                // element with order 2 supplies the group name for the expand message, so the view
                // opens that group. A smallest order of 0 sends no message.
                var smallestOutputOrder = outputElements.Where(o => o.IsVisible).Min(o => o.GroupOrder);
                var firstSystemOutput = outputElements.FirstOrDefault(o => o.GroupOrder == smallestOutputOrder);
                if (firstSystemOutput != null && smallestOutputOrder > 0)
                {
                    Messager.Instance.Publish(new ExpandOutputExpanderMessage(this.DriveSettings.Channel, this.DriveSettings.DriveNode, firstSystemOutput.GroupName));
                }
            }
        }

        private void InitializeAvailableInputs(IEnumerable<Dravevio.NextGenAP.Controls.Abstract.BaseBlockIoElement> inputElements)
        {
            // Same lazy create-then-clear pattern as the outputs, so each import starts from an
            // empty input list.
            if (this.AvailableInputs == null)
            {
                this.AvailableInputs = new ObservableCollection<GroupedElementViewModel<Dravevio.NextGenAP.Controls.Abstract.BaseBlockIoElement>>();
            }

            this.AvailableInputs.Clear();
            if (inputElements != null && inputElements.Any())
            {
                this.AvailableInputs.AddRange(inputElements.Select(i => new BlockInputElementViewModel(i)));
                // Works like the output case: the lowest visible group order picks the group to
                // expand for this channel and node, and an order of 0 sends nothing.
                var smallestInputOrder = inputElements.Where(o => o.IsVisible).Min(o => o.GroupOrder);
                var firstSystemInput = inputElements.FirstOrDefault(o => o.GroupOrder == smallestInputOrder);
                if (firstSystemInput != null && smallestInputOrder > 0)
                {
                    Messager.Instance.Publish(new ExpandInputExpanderMessage(this.DriveSettings.Channel, this.DriveSettings.DriveNode, firstSystemInput.GroupName));
                }
            }
        }

        /// <summary>
        /// Unlike inputs and outputs, states are only listed, and no expander message is published
        /// for them.
        /// </summary>
        private void InitializeAvailableStates(IEnumerable<SequenceStateElement> stateElements)
        {
            if (this.AvailableStates == null)
            {
                this.AvailableStates = new ObservableCollection<GroupedElementViewModel<SequenceStateElement>>();
            }

            this.AvailableStates.Clear();
            if (stateElements != null && stateElements.Any())
            {
                this.AvailableStates.AddRange(stateElements.Select(o => new StateElementViewModel(o)));
            }
        }

        /// <summary>
        /// Handles a combined program and block file import. Busy is cleared at once, and every
        /// return path sets the override cursor back to null so the wait cursor never stays on.
        /// </summary>
        private void AvailableBlocksInitialized(object sender, BlockFileAndProgramFileImportResult programAndBlockFile)
        {
            this.IsBusy = false;
            Mouse.OverrideCursor = Cursors.Wait;

            if (programAndBlockFile == null)
            {
                Mouse.OverrideCursor = null;
                return;
            }

            // A drive mismatch is fatal. Progress is reset and a failure dialog with a single OK
            // button is shown, and the palettes and program are left as they were.
            if (!programAndBlockFile.IsDriveMatching)
            {
                this.ResetProgress();
                this.messageWindowService.ShowDialog(
                    DialogType.Failed,
                    new DialogConfiguration(
                        Dravevio.Tools.Common.Localization.LocalizationManager.Instance["InvalidProgramFileTitle"],
                        Dravevio.Tools.Common.Localization.LocalizationManager.Instance["InvalidProgramFile"],
                        new Guid("00000000-0000-0000-0000-000000000001"), MessageBoxButton.OK,
                        new Dictionary<MessageBoxResult, string> { { MessageBoxResult.OK, Dravevio.Tools.Common.Localization.LocalizationManager.Instance["Ok"] } }));
                Mouse.OverrideCursor = null;
                return;
            }

            // A controller mismatch is not fatal by itself. It logs a warning and asks Yes/No, and
            // only a No answer aborts. Yes falls through to the firmware check.
            if (!programAndBlockFile.IsControllerMatching)
            {
                var warningMessage = Dravevio.Tools.Common.Localization.LocalizationManager.Instance["MigrateToShelf"];
                Logger.Instance.Warn(warningMessage);
                this.messageWindowService.ShowDialog(
                    DialogType.CriticalInfo,
                    new DialogConfiguration(
                        Dravevio.Tools.Common.Localization.LocalizationManager.Instance["MigrateToShelf"],
                        Dravevio.Tools.Common.Localization.LocalizationManager.Instance["IncompatibleVersion"],
                        new Guid("B59ACE9C-96BC-4061-8046-31E69EB7D25C"), MessageBoxButton.YesNo,
                        null));

                if (this.messageWindowService.Result == MessageBoxResult.No)
                {
                    this.ResetProgress();
                    Mouse.OverrideCursor = null;
                    return;
                }
            }

            // Only the major version is compared. Drive 3.1 with file 3.7 continues, but drive 3.x
            // with file 4.x aborts with an error box.
            if (this.DriveSettings.FirmwareVersion.Major != programAndBlockFile.FirmwareVersion.Major)
            {
                this.ResetProgress();
                MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["DriveVersionMismatch"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ApplicationName"], MessageBoxButton.OK, MessageBoxImage.Hand);
                Mouse.OverrideCursor = null;
                return;
            }

            // Palettes are rebuilt only while the drive is connected. OnOpen below still runs when
            // it is not, so the program opens against whatever palettes already exist.
            if (this.DriveSettings.IsConnected)
            {
                this.AvailableBlocks.Clear();
                this.AvailableBlocks.AddRange(programAndBlockFile.Blocks.Select(block => new BlockElementViewModel(block)));
                this.InitializeAvailableInputs(programAndBlockFile.SystemInputs);
                this.InitializeAvailableOutputs(programAndBlockFile.SystemOutputs);
                this.InitializeAvailableStates(programAndBlockFile.States);
                this.SequenceProgrammingSupported = programAndBlockFile.SequenceProgrammingSupported;
            }

            this.OnOpen(programAndBlockFile.ProgramBinaryParser);
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Handles an import of a block file alone. Progress is reset here only for the standalone
        /// app. A null result just restores the cursor.
        /// </summary>
        private void AvailableBlocksInitialized(object sender, BlockFileImportResult e)
        {
            this.IsBusy = false;

            if (this.StandaloneApp)
            {
                this.ResetProgress();
            }

            if (e == null)
            {
                Mouse.OverrideCursor = null;
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            this.AvailableBlocks.Clear();
            // Blocks are replaced, not merged, so block view models from an earlier import are
            // dropped.
            this.AvailableBlocks.AddRange(e.Blocks.Select(block => new BlockElementViewModel(block)));

            this.InitializeAvailableInputs(e.SystemInputs);
            this.InitializeAvailableOutputs(e.SystemOutputs);
            this.InitializeAvailableStates(e.States);
            // Runs only after blocks, inputs, outputs and states have all been rebuilt, so it sees
            // the new palettes.
            this.ExecuteStateChangedCommands();

            // Publishes an unlock message for this view model's channel and drive node with a null
            // third argument.
            Messager.Instance.Publish(new UnlockPasswordMessage(this.DriveSettings.Channel, this.DriveSettings.DriveNode, null));
            this.SequenceProgrammingSupported = e.SequenceProgrammingSupported;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Any exception while switching to busy is logged and not rethrown, so the import event
        /// itself is not interrupted.
        /// </summary>
        private void OnBlockImportStarted(object sender, CommandCancelationToken e)
        {
            try
            {
                this.BusyMessage = (Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ProgressImportLibraries"]);
                this.IsBusy = true;
                Mouse.OverrideCursor = Cursors.Wait;
            }
            catch (Exception ex)
            {
                var errorMessage = Dravevio.Tools.Common.Localization.LocalizationManager.Instance["CouldNotStartImport"];
                Logger.Instance.Error(typeof(MainViewModel), errorMessage + Environment.NewLine + ex.GetBaseException());
            }
        }

        /// <summary>
        /// Returns null when the file cannot be read. In that case progress is reset, the error is
        /// logged with its base exception and an error box is shown, so the caller must handle
        /// null.
        /// </summary>
        private BlockFileImportResult ImportBlockFileFromPath(string blockFilePath)
        {
            var blockImporter = new BlockDefinitionFileBlockFactory();

            try
            {
                // Bytes and library version are stored on the view model after a successful parse.
                // If ParseBlockFile throws, neither field is assigned.
                this._blockFileBytes = blockImporter.ParseBlockFile(blockFilePath);
                this._blockLibraryVersion = blockImporter.BlockLibraryVersion;
            }
            catch (Exception ex)
            {
                this.ResetProgress();
                var errorMessage = Dravevio.Tools.Common.Localization.LocalizationManager.Instance["CouldNotReadBlockFile"];
                Logger.Instance.Error(typeof(MainViewModel), errorMessage + Environment.NewLine + ex.GetBaseException());
                MessageBox.Show(errorMessage, Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ApplicationName"], MessageBoxButton.OK, MessageBoxImage.Hand);
                return null;
            }

            // ParseOutput gets the same importer instance that parsed the file, so it works on
            // that parse's state.
            return this.ParseOutput(blockImporter);
        }
    }
}
