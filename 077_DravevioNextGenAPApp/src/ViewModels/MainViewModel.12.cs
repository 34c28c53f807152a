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
            // Each guard exits quietly, so a result message with no pins, no entry for this block,
            // or an empty value list leaves the shown input value unchanged instead of throwing.
            if (c.Pins == null)                    return;
            if (c.Pins.Count == 0)                 return;
            if (!c.Pins.ContainsKey(e.UniqueName)) return;

            // Only the first value in the list is used; any further values for the same block are
            // ignored.
            var ioValues = c.Pins[e.UniqueName];
            if (ioValues == null)                  return;
            if (ioValues.Count == 0)               return;

            // Only the element sitting in the block's input placeholder is refreshed, and only if
            // it is a BaseBlockIoElement; other element kinds are skipped.
            if (e.InputPlaceholder.GetIoElement() is BaseBlockIoElement ioElement)
            {
                if (ioElement is NumericIoElement numericIo)
                {
                    // A value without HasValue leaves the previous value in place rather than
                    // clearing it.
                    if (ioValues[0].HasValue)
                    {
                        numericIo.Value = ioValues[0].Value;
                    }
                }

                // This is a separate if, not an else, so an element that matched both types would
                // get both assignments.
                if (ioElement is BooleanIoElement booleanIo)
                {
                    if (ioValues[0].HasValue)
                    {
                        // Only exactly 1 maps to true; 0, 2 or -1 all give false.
                        booleanIo.Value = ioValues[0].Value == 1;
                    }
                }
            }
        }

//----------------------------------------------------------------------------------------------------------------------

        private void SetConstantsValue()
        {
            // The cast throws InvalidCastException if the active sequence state is not a
            // DiagramHost.
            var blockElements = ((DiagramHost)ActiveSequenceState).GetBlockElements();

            // Only the elements placed in block input placeholders are taken; the OfType filter
            // drops every element that is not a numeric constant, including nulls.
            var netNumericIos = blockElements.SelectMany(a => a.Placeholders).Where(a => a.GetIoType() == IoType.BlockInput).Select(a => a.GetIoElement()).OfType<ConstantNumericIoElement>().ToList();

            var netBooleanIos = blockElements.SelectMany(a => a.Placeholders).Where(a => a.GetIoType() == IoType.BlockInput).Select(a => a.GetIoElement()).OfType<ConstantBooleanIoElement>().ToList();

            // Numeric constants are handled before boolean ones; each list is built in full first,
            // so SetIoValue works over a fixed snapshot.
            netNumericIos.ForEach(io => SetIoValue(io));
            netBooleanIos.ForEach(io => SetIoValue(io));
        }

//----------------------------------------------------------------------------------------------------------------------

        private void GetDefaultConstantsValue(object sender, RunWorkerCompletedEventArgs e)
        {
            // This runs as a RunWorkerCompleted handler; sender and the event args are not read,
            // so it resets the constants even if the background work failed or was cancelled.
            var blockElements = ((DiagramHost)ActiveSequenceState).GetBlockElements();

            var netNumericIos = blockElements.SelectMany(a => a.Placeholders).Where(a => a.GetIoType() == IoType.BlockInput).Select(a => a.GetIoElement()).OfType<ConstantNumericIoElement>().ToList();

            var netBooleanIos = blockElements.SelectMany(a => a.Placeholders).Where(a => a.GetIoType() == IoType.BlockInput).Select(a => a.GetIoElement()).OfType<ConstantBooleanIoElement>().ToList();

            netNumericIos.ForEach(io => SetDefaultIoValue(io));
            netBooleanIos.ForEach(io => SetDefaultIoValue(io));
        }

//----------------------------------------------------------------------------------------------------------------------

        private void SelectParameterInit(ParameterSelectionRequestMessage c)
        {
            // Choosing a parameter needs a connected drive, so offline mode shows an error box and
            // does not store the selection.
            if (DriveSettings.IsOffline)
            {
                MessageBox.Show(this.GetLanguageString("SelectInput"), this.GetLanguageString("SelectIOException"),
                                MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // The chosen element is kept so that SelectParameter can attach the drive's answer to
            // it later.
            JmSguf9D2X = c.SelectedIo;

            var selectedType = JmSguf9D2X.GetType();
            // A null parameter turns into an empty string, so the window request always gets a
            // non-null text.
            var message      = ((object)c.Parameter)?.ToString() ?? string.Empty;

            // The exact type is compared, so subclasses of these four types publish nothing. The
            // first flag is true for diagram outputs and false for block inputs; the second is
            // true for boolean and false for numeric.
            if (selectedType == typeof(ParameterBooleanIoElement))
                Messenger.Publish(new ParameterSelectionWindowRequestMessage(DriveSettings.DriveNode, DriveSettings.Channel, false, true, JmSguf9D2X,
                                                                             message));
            else if (selectedType == typeof(ParameterNumericIoElement))
                Messenger.Publish(new ParameterSelectionWindowRequestMessage(DriveSettings.DriveNode, DriveSettings.Channel, false, false, JmSguf9D2X,
                                                                             message));
            else if (selectedType == typeof(ParameterBooleanDiagramOutput))
                Messenger.Publish(new ParameterSelectionWindowRequestMessage(DriveSettings.DriveNode, DriveSettings.Channel, true, true, JmSguf9D2X,
                                                                             message));
            else if (selectedType == typeof(ParameterNumericDiagramOutput))
                Messenger.Publish(new ParameterSelectionWindowRequestMessage(DriveSettings.DriveNode, DriveSettings.Channel, true, false, JmSguf9D2X,
                                                                             message));
        }

//----------------------------------------------------------------------------------------------------------------------

        private void SelectParameter(DriveParameterSelectedMessage c)
        {
            // Answers from another drive node or channel are ignored, so an open selection window
            // for one device cannot write to another device.
            if (!IsCorrectDevice(c.Channel, c.DriveNode)) return;
            if (c.Parameter == null) return;

            // Any drive parameter type other than the two pointer kinds falls back to a plain
            // Parameter.
            var expectedType = ParameterType.Parameter;
            switch (c.DriveParameterType)
            {
                case DriveParameterType.BitPointer:
                    expectedType = ParameterType.ParameterBitPointer;
                    break;
                case DriveParameterType.Pointer:
                    expectedType = ParameterType.ParameterPointer;
                    break;
            }

            // The answer goes to the element stored by SelectParameterInit; if none was stored, a
            // null target is published.
            Messenger.Publish(new ParameterSelectedMessage(JmSguf9D2X, c.Parameter.Number, c.Parameter.Index, c.Parameter.Name, c.Bit, (int) expectedType));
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

        private bool IsApBlockLibraryEntry(ZipEntry c) => c.FileName == bqygRQWtk4;

        /// <summary>
        /// An exact name match is required here, unlike the EndsWith checks further down, which
        /// also match entries inside folders.
        /// </summary>
        private bool IsConnectionsEntry(ZipEntry c) => c.FileName == ucAg9JwH7C;

//----------------------------------------------------------------------------------------------------------------------

        private void SetStateHost(SequenceStateElement c) => c.SetSequenceHost(SequenceHost);

        private void SetStateElementHost(SequenceStateElement c) => c.SetSequenceHost(SequenceHost);

//----------------------------------------------------------------------------------------------------------------------

        private DiagramOutputElementViewModel TransitionOutputSelector(StateTransitionDiagramOutput c) => new DiagramOutputElementViewModel(c, SequenceHost);

        private DiagramOutputElementViewModel DiagramOutputSelector(BaseDiagramOutputElement c) => new DiagramOutputElementViewModel(c, SequenceHost);

        private BlockInputElementViewModel BlockInputSelector(BaseBlockIoElement c) => new BlockInputElementViewModel(c, SequenceHost);

        private StateElementViewModel StateSelector(SequenceStateElement c) => new StateElementViewModel(c, SequenceHost);

        private BlockElementViewModel BlockSelector(BlockElement c) => new BlockElementViewModel(c, SequenceHost);

        private BlockElementViewModel BlockElementSelector(BlockElement c) => new BlockElementViewModel(c, SequenceHost);

//----------------------------------------------------------------------------------------------------------------------

        private bool EndsWithApBlockLibrary(ZipEntry c) => c.FileName.EndsWith(bqygRQWtk4);

        /// <summary>
        /// EndsWith is case sensitive and would also match a longer name that ends with the same
        /// text.
        /// </summary>
        private bool EndsWithConnections(ZipEntry c) => c.FileName.EndsWith(ucAg9JwH7C);

        private bool EndsWithSwFunctions(ZipEntry c) => c.FileName.EndsWith(NY0gS6BdiX);

//----------------------------------------------------------------------------------------------------------------------

        private bool CanStartRealTimeUpload() => g5SFN7yv7v() && WorkMode != ApWorkMode.DriveParameterization && y2rFD0wuUo();

        #endregion
    }
}
