/*
 * Moves parameter choices, live pin values and constant input values between the drive messages
 * and the diagram elements of the active sequence, and adds small predicates and factories used
 * elsewhere in the view model. Parameter selection takes two steps: SelectParameterInit stores the
 * requesting element in selectedIoElement and publishes a window request, and SelectParameter
 * later publishes the chosen parameter for that stored element. Constant inputs of every block are
 * backed up by SetConstantsValue and put back by GetDefaultConstantsValue, whose signature fits a
 * BackgroundWorker's RunWorkerCompleted event. The remaining helpers match zip entries, decide
 * command availability or wrap elements in view models bound to SequenceHost.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.IOElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.BooleanIoElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.DoubleIoElements;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.NumericDiagramOutputs;
using Dravevio.NextGenAP.Controls.Messages;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core;
using Dravevio.NextGenAP.Core.Controls;
using Dravevio.NextGenAP.Core.Messages;
using Dravevio.NextGenAP.Core.Messages.BlockConnections;
using Dravevio.NextGenAP.Core.Messages.Parameters;
using Dravevio.NextGenAP.Core.Models;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Dravevio.Tools.Common.Messaging;
using Ionic.Zip;
using Microsoft.Practices.Prism.Commands;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection,
                                         IPrintableUserParameters
    {
        #region Methods

//----------------------------------------------------------------------------------------------------------------------

        private void OnBlockIoValueResult(BlockIoValueResultMessage c, BlockElement e)
        {
            // Each guard leaves the block untouched when the result carries no values for it, so a
            // partial result updates only the blocks it names.
            if (c.Pins == null)                    return;
            if (c.Pins.Count == 0)                 return;
            if (!c.Pins.ContainsKey(e.ExecutionId)) return;

            // Pin values are keyed by the block's ExecutionId; one list holds the values for one
            // block.
            var ioValues = c.Pins[e.ExecutionId];
            if (ioValues == null)                  return;
            if (ioValues.Count == 0)               return;

            // Only the first input placeholder is updated, always from the first value in the
            // list; further values are ignored.
            if (e.InputPlaceholders.FirstOrDefault()?.IoElement is BaseBlockIoElement ioElement)
            {
                if (ioElement is NumericIoElement numericIo)
                {
                    // Entries are nullable, so a pin without a value keeps the element's current
                    // value.
                    if (ioValues[0].HasValue)
                    {
                        numericIo.Value = ioValues[0].Value;
                    }
                }

                if (ioElement is BooleanIoElement booleanIo)
                {
                    if (ioValues[0].HasValue)
                    {
                        // Only exactly 1 maps to true; for example 0 or 2 both give false.
                        booleanIo.Value = ioValues[0].Value == 1;
                    }
                }
            }
        }

//----------------------------------------------------------------------------------------------------------------------

        private void SetConstantsValue()
        {
            // The active sequence state must have a diagram host.
            var blockElements = ActiveSequenceState.DiagramHost.GetBlockElements();

            // Every block's input placeholders are flattened, and OfType keeps only the constant
            // numeric elements, dropping other element kinds and null entries.
            var netNumericIos = blockElements.SelectMany(a => a.InputPlaceholders).Select(a => a.IoElement).OfType<ConstantNumericIoElement>().ToList();

            var netBooleanIos = blockElements.SelectMany(a => a.InputPlaceholders).Select(a => a.IoElement).OfType<ConstantBooleanIoElement>().ToList();

            // Backing up numeric and boolean constants lets GetDefaultConstantsValue put back the
            // values they held before the run.
            netNumericIos.ForEach(io => io.DoValueBackup());
            netBooleanIos.ForEach(io => io.DoValueBackup());
        }

//----------------------------------------------------------------------------------------------------------------------

        private void GetDefaultConstantsValue(object sender, RunWorkerCompletedEventArgs e)
        {
            // The same query as SetConstantsValue is run again instead of reusing stored lists, so
            // the two queries must stay the same for each backup to be matched by a restore.
            var blockElements = ActiveSequenceState.DiagramHost.GetBlockElements();

            var netNumericIos = blockElements.SelectMany(a => a.InputPlaceholders).Select(a => a.IoElement).OfType<ConstantNumericIoElement>().ToList();

            var netBooleanIos = blockElements.SelectMany(a => a.InputPlaceholders).Select(a => a.IoElement).OfType<ConstantBooleanIoElement>().ToList();

            netNumericIos.ForEach(io => io.RestoreValueFromBackup());
            netBooleanIos.ForEach(io => io.RestoreValueFromBackup());
        }

//----------------------------------------------------------------------------------------------------------------------

        private void SelectParameterInit(ParameterSelectionRequestMessage c)
        {
            // Offline, a localized message is shown and selectedIoElement keeps its earlier value.
            if (DriveSettings.IsOffline)
            {
                MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["SelectInput"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["SelectIOException"],
                                MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Kept in a field because SelectParameter handles the reply later and publishes it
            // against this element.
            selectedIoElement = c.Sender;

            var selectedType = selectedIoElement.GetType();
            // The cast to object lets a null address become an empty string instead of throwing.
            var message      = ((object)c.FormattedParameterAddress)?.ToString() ?? string.Empty;

            // The third argument is true for diagram outputs and false for block inputs, and the
            // fourth is true for boolean types; e.g. ParameterNumericDiagramOutput sends (true,
            // false). Types are compared exactly, so a subclass or any other type publishes
            // nothing.
            if (selectedType == typeof(ParameterBooleanIoElement))
                Messager.Instance.Publish(new ParameterSelectionWindowRequestMessage(DriveSettings.Channel, DriveSettings.DriveNode, false, true, selectedType,
                                                                             message));
            else if (selectedType == typeof(ParameterNumericIoElement))
                Messager.Instance.Publish(new ParameterSelectionWindowRequestMessage(DriveSettings.Channel, DriveSettings.DriveNode, false, false, selectedType,
                                                                             message));
            else if (selectedType == typeof(ParameterBooleanDiagramOutput))
                Messager.Instance.Publish(new ParameterSelectionWindowRequestMessage(DriveSettings.Channel, DriveSettings.DriveNode, true, true, selectedType,
                                                                             message));
            else if (selectedType == typeof(ParameterNumericDiagramOutput))
                Messager.Instance.Publish(new ParameterSelectionWindowRequestMessage(DriveSettings.Channel, DriveSettings.DriveNode, true, false, selectedType,
                                                                             message));
        }

//----------------------------------------------------------------------------------------------------------------------

        private void SelectParameter(DriveParameterSelectedMessage c)
        {
            // Replies meant for another channel or drive node are dropped.
            if (!IsCorrectDevice(c.Channel, c.DriveNode)) return;
            if (c.Parameter == null) return;

            // Plain Parameter is the default for any DriveParameterType other than the two mapped
            // below.
            var expectedType = ParameterType.Parameter;
            switch (c.Type)
            {
                case DriveParameterType.BitPointer:
                    expectedType = ParameterType.ParameterBitPointer;
                    break;
                case DriveParameterType.ParameterPointer:
                    expectedType = ParameterType.ParameterPointer;
                    break;
            }

            // The target is the element stored by the latest SelectParameterInit, so a reply that
            // comes after a newer request goes to the newer element.
            Messager.Instance.Publish(new ParameterSelectedMessage(selectedIoElement, c.Parameter.Group, c.Parameter.Index, c.Parameter.Name, c.Bit, (int) expectedType));
        }

//----------------------------------------------------------------------------------------------------------------------

        private void OnSaveToZipCommand_CanExecuteChanged(object sender, NotifyCollectionChangedEventArgs e) => SaveToZipCommand.RaiseCanExecuteChanged();

//----------------------------------------------------------------------------------------------------------------------

        private DiagramOutputElementViewModel BooleanOutputSelector(StateTransitionDiagramOutput c) => new DiagramOutputElementViewModel(c, SequenceHost);

//----------------------------------------------------------------------------------------------------------------------

        private bool AvailableBlocksExist(string c) => AvailableBlocks.Any();

//----------------------------------------------------------------------------------------------------------------------

        private bool CanStartProcess(string c) => WorkMode == ApWorkMode.DriveParameterization || WorkMode == ApWorkMode.SequenceDownload;

//----------------------------------------------------------------------------------------------------------------------

        private bool IsApBlockLibraryEntry(ZipEntry c) => c.FileName == blocksFilePath;

        /// <summary>
        /// Exact name match, unlike the EndsWith checks below, which also accept entries stored
        /// under a folder prefix.
        /// </summary>
        private bool IsConnectionsEntry(ZipEntry c) => c.FileName == programFilePath;

//----------------------------------------------------------------------------------------------------------------------

        private void SetStateHost(SequenceStateElement c) => c.SequenceHost = SequenceHost;

        /// <summary>
        /// Does the same as SetStateHost: the state is bound to the current SequenceHost.
        /// </summary>
        private void SetStateElementHost(SequenceStateElement c) => c.SequenceHost = SequenceHost;

//----------------------------------------------------------------------------------------------------------------------

        private DiagramOutputElementViewModel TransitionOutputSelector(StateTransitionDiagramOutput c) => new DiagramOutputElementViewModel(c, SequenceHost);

        /// <summary>
        /// Each selector wraps an element in its view model bound to SequenceHost, so the wrappers
        /// follow whichever host is current when they are created.
        /// </summary>
        private DiagramOutputElementViewModel DiagramOutputSelector(BaseDiagramOutputElement c) => new DiagramOutputElementViewModel(c, SequenceHost);

        private BlockInputElementViewModel BlockInputSelector(BaseBlockIoElement c) => new BlockInputElementViewModel(c, SequenceHost);

        private StateElementViewModel StateSelector(SequenceStateElement c) => new StateElementViewModel(c, SequenceHost);

        private BlockElementViewModel BlockSelector(BlockElement c) => new BlockElementViewModel(c, SequenceHost);

        private BlockElementViewModel BlockElementSelector(BlockElement c) => new BlockElementViewModel(c, SequenceHost);

//----------------------------------------------------------------------------------------------------------------------

        private bool EndsWithApBlockLibrary(ZipEntry c) => c.FileName.EndsWith(blocksFilePath);

        private bool EndsWithConnections(ZipEntry c) => c.FileName.EndsWith(programFilePath);

        /// <summary>
        /// Suffix match against the path held in NY0gS6BdiX, following the same pattern as the two
        /// checks above.
        /// </summary>
        private bool EndsWithSwFunctions(ZipEntry c) => c.FileName.EndsWith(NY0gS6BdiX);

//----------------------------------------------------------------------------------------------------------------------

        private bool CanStartRealTimeUpload() => CanExecuteDriveCommand() && WorkMode != ApWorkMode.DriveParameterization && IsWorkModeActive();

        #endregion
    }
}
