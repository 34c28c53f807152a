/*
 * Loads a block definition from raw bytes into the main view model and handles drag-and-drop
 * lookups of diagram outputs, command refresh, sequence-header hiding and delete confirmation.
 * Importing runs in two steps: the factory first decompresses the bytes, then the parse step reads
 * blocks, inputs, outputs, states and transitions from that same factory into one result. Message
 * handlers first check the channel and drive node, so only this drive's view model reacts to a
 * message. Drop and drag handlers share one hit-test helper that maps a mouse point in an
 * ItemsControl to the view model under it.
 */
using Dravevio.NextGenAP.App.Messages;
using Dravevio.NextGenAP.App.Models;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.Io.ElementFactories;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Messages.UserInterface;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Localization;
using Dravevio.Tools.Common.Messaging;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        #region Commands/Methods

        /// <summary>
        /// True only when both names have at least four characters and their first four match
        /// exactly (ordinal, case-sensitive); for example "Motor1" and "Moto_X" give true, while
        /// "Mot" gives false however the other name looks.
        /// </summary>
        private bool HasSameNamePrefix(string firstName, string secondName)
        {
            if (string.IsNullOrEmpty(firstName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(secondName))
            {
                return false;
            }
            if (firstName.Length < 4 || secondName.Length < 4)
            {
                return false;
            }
            string firstPrefix = firstName.Substring(0, 4);
            string secondPrefix = secondName.Substring(0, 4);
            return string.Equals(firstPrefix, secondPrefix);
        }

        /// <summary>
        /// On any exception the wait indicator is hidden, the error is logged and shown, and null
        /// is returned without touching IsBlockDefinitionLoaded; otherwise the flag records whether
        /// at least one block was parsed.
        /// </summary>
        private BlockFileImportResult ImportOfflineBlockDefinition(byte[] blockDefinitionBytes)
        {
            BlockDefinitionFileBlockFactory factory = new BlockDefinitionFileBlockFactory();
            // The device type is set before Decompress so the factory works for the connected
            // drive.
            factory.SetDeviceType(DriveSettings.DeviceType);
            try
            {
                // OXoq9ExfxN and xmaqMuVLGr are read here, so both fields keep their previous
                // values if Decompress throws.
                OXoq9ExfxN = factory.Decompress(blockDefinitionBytes);
                xmaqMuVLGr = factory.LansaraValue;
            }
            catch (Exception exception)
            {
                HideWaitIndicator();
                string message = LocalizationManager.Instance.GetString(this, StringConstants.Exception_sCouldNotExtractFile_s_s);
                Logger.Instance.Error(exception.Message, message);
                MessageBox.Show(message, LocalizationManager.Instance.GetString(this, StringConstants.Code_Error), MessageBoxButton.OK, MessageBoxImage.Hand);
                return null;
            }
            // Parsing runs outside the try block, so exceptions from the getters reach the caller
            // rather than the message box.
            BlockFileImportResult result = ParseBlockDefinition(factory);
            if (result == null || !result.Blocks.Any())
            {
                DriveSettings.IsBlockDefinitionLoaded = false;
            }
            else
            {
                DriveSettings.IsBlockDefinitionLoaded = true;
            }
            return result;
        }

        /// <summary>
        /// Reads from a factory that has already decompressed its data; each getter receives the
        /// application dispatcher.
        /// </summary>
        private BlockFileImportResult ParseBlockDefinition(BlockDefinitionFileBlockFactory factory)
        {
            IEnumerable<BlockElement> blocks = factory.GetBlocks(Application.Current.Dispatcher);
            IEnumerable<BaseBlockIoElement> inputs = factory.GetInputs(Application.Current.Dispatcher);
            IEnumerable<BaseDiagramOutputElement> outputs = factory.GetOutputs(Application.Current.Dispatcher);
            IEnumerable<SequenceStateElement> states = factory.GetStates(Application.Current.Dispatcher);
            IEnumerable<StateTransitionDiagramOutput> stateTransitions = factory.GetStateTransitions(Application.Current.Dispatcher);
            // The factory's output flash count and highest output count go into fields of the view
            // model, not into the result.
            DG8qahCUbY = factory.MaximumDiagramOutputFlashCount;
            FJpqplroBF = factory.HighestDiagramOutputCount;
            BlockFileImportResult blockFile = new BlockFileImportResult
            {
                Blocks = blocks,
                SystemInputs = inputs,
                SystemOutputs = outputs,
                States = states,
                StateTransitionOutputs = stateTransitions
            };
            blockFile.Version = factory.Version;
            return blockFile;
        }

        private void InitializeCommands()
        {
            // Each command pairs an action with its can-execute check; these four must be created
            // here before UpdateCommandStates calls RaiseCanExecuteChanged on them.
            StartEditingCommand = new DelegateCommand(StartEditing, CanStartEditing);
            DownloadToDriveCommand = new DelegateCommand(DownloadToDrive, CanDownloadToDrive);
            StartProgramCommand = new DelegateCommand(StartProgram, CanStartProgram);
            EraseProgramCommand = new DelegateCommand(EraseProgram, CanEraseProgram);
        }

        private bool IsDriveReadyForChanges()
        {
            // Changes need a connected and online drive, and are refused in ReadOnlyMode even
            // then.
            return DriveSettings.IsConnected && DriveSettings.IsOnline && WorkMode != ApWorkMode.ReadOnlyMode;
        }

        private bool IsNotInProgramOrServiceMode()
        {
            return WorkMode != ApWorkMode.ProgramMode && WorkMode != ApWorkMode.Service;
        }

        /// <summary>
        /// Makes bound controls query each command's can-execute check again, then tells listeners
        /// for this channel and node whether the interface is editable.
        /// </summary>
        private void UpdateCommandStates()
        {
            StartEditingCommand.RaiseCanExecuteChanged();
            DownloadToDriveCommand.RaiseCanExecuteChanged();
            StartProgramCommand.RaiseCanExecuteChanged();
            EraseProgramCommand.RaiseCanExecuteChanged();
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
            // Only EditMode and ToolMode publish true; every other work mode publishes false.
            if (WorkMode == ApWorkMode.EditMode || WorkMode == ApWorkMode.ToolMode)
            {
                Messager.Instance.Publish(new UpdateUserInterfaceMessage(DriveSettings.Channel, DriveSettings.DriveNode, true));
            }
            else
            {
                Messager.Instance.Publish(new UpdateUserInterfaceMessage(DriveSettings.Channel, DriveSettings.DriveNode, false));
            }
        }

        /// <summary>
        /// Returns the output under the mouse only if it accepts the dropped element.
        /// targetViewModel is cleared first so it is set on every path; when the hit output is
        /// incompatible it still holds the hit view model while null is returned.
        /// </summary>
        public BaseDiagramOutputElement GetDiagramOutput(ItemsControl outputItemsControl, BaseIoElement droppedOutput, Point mousePosition, out DiagramOutputElementViewModel targetViewModel)
        {
            targetViewModel = null;
            if (outputItemsControl == null || droppedOutput == null)
            {
                return null;
            }
            targetViewModel = GetDiagramOutputViewModel(outputItemsControl, mousePosition) as DiagramOutputElementViewModel;
            if (targetViewModel == null)
            {
                return null;
            }
            BaseDiagramOutputElement diagramOutput = targetViewModel.Element as BaseDiagramOutputElement;
            if (diagramOutput == null || !diagramOutput.IsCompatible(droppedOutput))
            {
                return null;
            }
            return diagramOutput;
        }

        /// <summary>
        /// Maps the visual hit at mousePosition to a view model in three ways: a Grid gives its
        /// DataContext, a TextBlock gives the DataContext of its nearest parent Grid, and an output
        /// element is matched against the control's items. Any other hit, or no hit, gives null.
        /// </summary>
        private GroupedElementViewModel GetDiagramOutputViewModel(ItemsControl outputItemsControl, Point mousePosition)
        {
            HitTestResult hitTestResult = VisualTreeHelper.HitTest(outputItemsControl, mousePosition);
            if (hitTestResult == null)
            {
                return null;
            }
            Grid grid = hitTestResult.VisualHit as Grid;
            if (grid != null)
            {
                // Gives null when the Grid's DataContext is not a GroupedElementViewModel.
                return grid.DataContext as GroupedElementViewModel;
            }
            TextBlock textBlock = hitTestResult.VisualHit as TextBlock;
            if (textBlock != null)
            {
                grid = textBlock.GetParent<Grid>();
                if (grid != null)
                {
                    return grid.DataContext as GroupedElementViewModel;
                }
                return null;
            }
            BaseDiagramOutputElement outputElement = hitTestResult.VisualHit as BaseDiagramOutputElement;
            if (outputElement == null)
            {
                return null;
            }
            // Linear search over the items; only DiagramOutputElementViewModel items whose Element
            // equals the hit element count, and the first match wins.
            foreach (object item in outputItemsControl.Items)
            {
                DiagramOutputElementViewModel viewModel = item as DiagramOutputElementViewModel;
                if (viewModel == null)
                {
                    continue;
                }
                if (Equals(viewModel.Element, outputElement))
                {
                    return viewModel;
                }
            }
            return null;
        }

        /// <summary>
        /// Handles a drop onto the output shelf: when a compatible output lies under the mouse, the
        /// drop is tracked and forwarded with the target output.
        /// </summary>
        private void OnFetchDiagramOutputFromShelf(FetchDiagramOutputFromShelfMessage message)
        {
            if (!IsCorrectDevice(message.Channel, message.DriveNode))
            {
                return;
            }
            DiagramOutputElementViewModel targetViewModel;
            BaseDiagramOutputElement diagramOutput = GetDiagramOutput(message.ItemsControl, message.DroppedElement, message.MousePosition, out targetViewModel);
            if (diagramOutput == null)
            {
                return;
            }
            UserActionTracker.Instance.Track(StringConstants.OutputDroppedToShelf, -1, -1);
            Messager.Instance.Publish(new BlockOutputDroppedToDiagramOutputShelfMessage(message.DroppedElement, diagramOutput, message.MousePosition));
        }

        private void OnFetchDraggedElement(FetchDraggedElementMessage message)
        {
            if (!IsCorrectDevice(message.Channel, message.DriveNode))
            {
                return;
            }
            // The drag start point goes through the same hit test as drops, so starting a drag in
            // an empty area does nothing.
            GroupedElementViewModel viewModel = GetDiagramOutputViewModel(message.ItemsControl, message.DraggingStartingPoint);
            if (viewModel == null)
            {
                return;
            }
            // The element must be a BaseElement, otherwise this cast throws.
            Messager.Instance.Publish(new DraggedElementFetchedMessage(message.ItemsControl, message.MouseEventArgs, (BaseElement)viewModel.Element));
        }

        private void OnIsMaximizedChanged(IsMaximizedChangedMessage message)
        {
            if (!IsCorrectDevice(message.Channel, message.DriveNode))
            {
                return;
            }
            IsMaximized = message.IsMaximized;
        }

        /// <summary>
        /// Saves the current header visibility in GNDqPRQrIs before hiding it so
        /// RestoreSequenceHeader can put it back; nothing is saved when no sequence or container
        /// exists.
        /// </summary>
        private void HideSequenceHeader()
        {
            if (SequenceHost.Sequence == null)
            {
                return;
            }
            if (SequenceHost.Sequence.Container == null)
            {
                return;
            }
            GNDqPRQrIs = SequenceHost.Sequence.Container.IsHeaderVisible;
            SequenceHost.Sequence.Container.IsHeaderVisible = false;
        }

        /// <summary>
        /// Shows the header again only if it was visible when last hidden; a header that was
        /// already hidden stays hidden. The saved flag comes from the last HideSequenceHeader that
        /// got past its null checks.
        /// </summary>
        private void RestoreSequenceHeader()
        {
            if (SequenceHost.Sequence == null)
            {
                return;
            }
            if (SequenceHost.Sequence.Container == null)
            {
                return;
            }
            if (GNDqPRQrIs)
            {
                SequenceHost.Sequence.Container.IsHeaderVisible = true;
            }
        }

        /// <summary>
        /// Asks the user to confirm; a result is published only on Yes, so any other answer leaves
        /// the state in place and sends no message.
        /// </summary>
        private void OnDeleteSequenceStateRequest(DeleteSequenceStateRequestMessage message)
        {
            if (!IsCorrectDevice(message.Channel, message.DriveNode))
            {
                return;
            }
            // The caption uses the Code_Error string even though this is a question dialog.
            if (MessageBox.Show(LocalizationManager.Instance.GetString(this, StringConstants.DeleteSequenceStateQuestion), LocalizationManager.Instance.GetString(this, StringConstants.Code_Error), MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }
            // The element must be a SequenceStateElement, otherwise this cast throws.
            Messager.Instance.Publish(new DeleteSequenceStateResultMessage((SequenceStateElement)message.Element, true));
        }

        #endregion Commands/Methods
    }
}
