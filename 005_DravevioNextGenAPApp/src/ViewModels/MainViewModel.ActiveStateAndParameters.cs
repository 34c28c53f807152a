/*
 * Pushes live drive feedback into the diagram editor and handles requests to pick a parameter.
 * Each handler checks its message before touching any element and returns early on null or missing
 * data. The active-state handler marks which sequence state is running. The block handlers copy
 * per-pin values into a block's input elements or its single output element. The constant-lock
 * pair sets and clears the read-only flag on constant inputs of the active state's diagram. The
 * parameter handler stores the element being configured and publishes a window request whose flags
 * depend on that element's type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Extensions;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.BooleanIoElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.DoubleIoElements;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.NumericDiagramOutputs;
using Dravevio.NextGenAP.Controls.Messages;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.Messages.APEngineStatus;
using Dravevio.NextGenAP.Core.Messages.BlockConnections;
using Dravevio.NextGenAP.Core.Messages.Parameters;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel
    {
        /// <summary>
        /// Highlights the sequence state reported by the drive. It does this only in online mode
        /// and only for this drive's channel and node.
        /// </summary>
        private void OnActiveSequenceStateResult(ActiveSequenceStateResultMessage activeSequenceStateResultMessage)
        {
            if (WorkMode != ApWorkMode.Online)
                return;

            if (!IsCorrectDevice(activeSequenceStateResultMessage.Channel, activeSequenceStateResultMessage.DriveNode))
                return;

            if (activeSequenceStateResultMessage.Result == null)
                return;

            // Only the first reported index is used. An empty result leaves the current highlight
            // as it is.
            if (activeSequenceStateResultMessage.Result.Any())
            {
                ushort stateIndex = activeSequenceStateResultMessage.Result.FirstOrDefault();

                if (SequenceHost != null)
                {
                    List<SequenceStateElement> sequenceStates = SequenceHost.GetSequenceStates().ToList();

                    SequenceStateElement sSelf = sequenceStates.FirstOrDefault(t => t.StateNumber == stateIndex);

                    // If no state has the reported number, the method changes nothing, so the
                    // previous state stays highlighted. Otherwise every state is cleared first so
                    // that exactly one ends up active.
                    if (sSelf != null)
                    {
                        sequenceStates.ForEach(state =>
                        {

                            state.IsActiveState = false;
                        });
                        sSelf.IsActiveState = true;
                    }
                }
            }
        }

        /// <summary>
        /// Pins is keyed by drive node. The list for this block's node holds one nullable value per
        /// input placeholder, in placeholder order.
        /// </summary>
        private void OnBlockIoValueResultMessageResult(BlockIoValueResultMessage message, BlockElement blockElement)
        {
            if (message.Pins == null)
                return;

            if (!message.Pins.ContainsKey((int)blockElement.DriveNode))
                return;

            List<double?> list = message.Pins[(int)blockElement.DriveNode];
            if (list == null)
                return;

            // The pin index advances for every placeholder, including those that hold neither a
            // numeric nor a boolean element. This keeps list positions aligned with placeholder
            // positions.
            int currentPin = 0;

            foreach (BlockIoPlaceholder blockIoPlaceholder in blockElement.InputPlaceholders)
            {
                NumericIoElement numericIoElement = blockIoPlaceholder.GetIoElement() as NumericIoElement;
                BooleanIoElement booleanIoElement = blockIoPlaceholder.GetIoElement() as BooleanIoElement;

                if (numericIoElement != null)
                {
                    // A list shorter than the placeholder count leaves the remaining inputs
                    // unchanged. A null entry also leaves its input unchanged.
                    if (list.Count > currentPin)
                    {
                        double? value = list[currentPin];

                        if (value.HasValue)
                            numericIoElement.Value = value.Value;
                    }
                }
                else if (booleanIoElement != null)
                {
                    if (list.Count > currentPin)
                    {
                        double? value = list[currentPin];

                        // The value is truncated before the comparison. For example, 1.9 becomes 1
                        // and reads as true, while 0.9 becomes 0 and reads as false.
                        if (value.HasValue)
                            booleanIoElement.Value = (int)value.Value == 1;
                    }
                }

                currentPin++;
            }
        }

        /// <summary>
        /// Uses the same message shape as the input handler, but only the first value in the node's
        /// list is read, for the block's single output.
        /// </summary>
        private void OnBlockOutputValueResult(BlockIoValueResultMessage message, BlockElement blockElement)
        {
            if (message.Pins == null || message.Pins.Count == 0)
                return;

            if (!message.Pins.ContainsKey((int)blockElement.DriveNode))
                return;

            List<double?> list = message.Pins[(int)blockElement.DriveNode];
            if (list == null)
                return;

            if (list.Count == 0)
                return;

            double? value = list[0];

            BaseBlockIoElement ioElement = blockElement.OutputPlaceholder.GetIoElement() as BaseBlockIoElement;
            if (ioElement == null)
                return;

            NumericIoElement numericIoElement = ioElement as NumericIoElement;
            BooleanIoElement booleanIoElement = ioElement as BooleanIoElement;

            if (numericIoElement != null)
            {
                if (value.HasValue)
                    numericIoElement.Value = value.Value;
            }
            else if (booleanIoElement != null)
            {
                // Unlike the input path, this is an exact comparison with 1.0, so 1.9 reads as
                // false here.
                if (value.HasValue)
                    booleanIoElement.Value = value.Value == 1d;
            }
        }

        /// <summary>
        /// Marks every constant numeric and boolean input on the active sequence state's diagram as
        /// read-only. Placeholders that are not available are skipped. OnConstantsWorkerCompleted
        /// clears the same flags.
        /// </summary>
        private void LockConstantIoElements()
        {
            DiagramHost diagramHost = ActiveSequenceState.GetDiagramHost();
            IEnumerable<BlockElement> blockElements = diagramHost.GetBlockElements();
            // The two lists are built by separate passes over blockElements. Each pass filters by
            // its own constant type, so an element can appear in at most one of them.
            List<ConstantNumericIoElement> listGuiConstantNumeric = blockElements.SelectMany(block => block.InputPlaceholders.Where(placeholder => placeholder.IsAvailable)).Select(placeholder => placeholder.GetIoElement()).OfType<ConstantNumericIoElement>().ToList();
            List<ConstantBooleanIoElement> listGuiConstantBoolean = blockElements.SelectMany(block => block.InputPlaceholders.Where(placeholder => placeholder.IsAvailable)).Select(placeholder => placeholder.GetIoElement()).OfType<ConstantBooleanIoElement>().ToList();

            listGuiConstantNumeric.ForEach(obj =>
            {
                obj.IsReadOnly = true;
            });
            listGuiConstantBoolean.ForEach(obj =>
            {
                obj.IsReadOnly = true;
            });
        }

        /// <summary>
        /// Reverses LockConstantIoElements once the background worker finishes. It recomputes the
        /// element set from the current diagram rather than reusing an earlier list. The worker's
        /// result and any error in e are not examined.
        /// </summary>
        private void OnConstantsWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DiagramHost diagramHost = ActiveSequenceState.GetDiagramHost();
            IEnumerable<BlockElement> blockElements = diagramHost.GetBlockElements();
            List<ConstantNumericIoElement> constantNumerics = blockElements.SelectMany(block => block.InputPlaceholders.Where(placeholder => placeholder.IsAvailable)).Select(placeholder => placeholder.GetIoElement()).OfType<ConstantNumericIoElement>().ToList();
            List<ConstantBooleanIoElement> constantBooleans = blockElements.SelectMany(block => block.InputPlaceholders.Where(placeholder => placeholder.IsAvailable)).Select(placeholder => placeholder.GetIoElement()).OfType<ConstantBooleanIoElement>().ToList();

            constantNumerics.ForEach(element =>
            {
                element.IsReadOnly = false;
            });
            constantBooleans.ForEach(element =>
            {
                element.IsReadOnly = false;
            });
        }

        /// <summary>
        /// When drive settings are empty, the user gets a warning box and nothing is stored or
        /// published. Otherwise the element is kept in I9Bq8o42nj and a selection window request is
        /// published.
        /// </summary>
        private void OnParameterSelectionRequest(ParameterSelectionRequestMessage obj)
        {
            if (DriveSettings.IsEmpty)
            {
                string text = Messages.I18n_Messages_GiveVariableName;
                string caption = Messages.I18n_Messages_EnterVariable;

                MessageBox.Show(text, caption, MessageBoxButton.OK, MessageBoxImage.Hand);

                return;
            }

            // The request's Parameter must be a BaseIoElement, or this cast throws.
            I9Bq8o42nj = (BaseIoElement)obj.Parameter;

            Type type = I9Bq8o42nj.GetType();
            Type modelType = I9Bq8o42nj.GetModelType();
            string filter = string.Empty;

            // A filter that contains the toggle prefix has every occurrence of that prefix
            // removed. Any other non-empty filter is passed through as is, and a null or empty
            // filter becomes an empty string.
            if (!string.IsNullOrEmpty(obj.FilterParameters))
            {
                if (obj.FilterParameters.Contains("RobotWareToggle_"))
                    filter = obj.FilterParameters.Replace("RobotWareToggle_", string.Empty);
                else
                    filter = obj.FilterParameters;
            }

            // The type is matched exactly, so subclasses of these element types fall through and
            // no window is requested. Block inputs pass false as the first flag, and only the
            // boolean input passes true as the second.
            if (type == typeof(ParameterBooleanIoElement))
            {
                Messager.Publish(new ParameterSelectionWindowRequestMessage
                                                                ( DriveSettings.GetDriveParameters()
                                                                , DriveSettings.DravevioDataTypeProvider
                                                                , false
                                                                , true
                                                                , modelType
                                                                , filter
                                                                ));

                return;
            }

            if (type == typeof(ParameterNumericIoElement))
            {
                Messager.Publish(new ParameterSelectionWindowRequestMessage
                                                                ( DriveSettings.GetDriveParameters()
                                                                , DriveSettings.DravevioDataTypeProvider
                                                                , false
                                                                , false
                                                                , modelType
                                                                , filter
                                                                ));

                return;
            }

            // Both diagram output types pass true for the first flag and false for the second.
            if (type == typeof(ParameterBooleanDiagramOutput))
            {
                Messager.Publish(new ParameterSelectionWindowRequestMessage
                                                                ( DriveSettings.GetDriveParameters()
                                                                , DriveSettings.DravevioDataTypeProvider
                                                                , true
                                                                , false
                                                                , modelType
                                                                , filter
                                                                ));
                
                return;
            }
                
            if (type == typeof(ParameterNumericDiagramOutput))
            {
                Messager.Publish(new ParameterSelectionWindowRequestMessage
                                                                ( DriveSettings.GetDriveParameters()
                                                                , DriveSettings.DravevioDataTypeProvider
                                                                , true
                                                                , false
                                                                , modelType
                                                                , filter
                                                                ));
            }
        }
    }
}
