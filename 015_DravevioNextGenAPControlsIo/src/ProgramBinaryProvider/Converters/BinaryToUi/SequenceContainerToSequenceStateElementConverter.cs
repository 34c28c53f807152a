/*
 * Turns one sequential step read from the program binary into a UI sequence step holding copies of
 * the block templates, the wires between them and their diagram outputs. Map works in two passes
 * over the step's block containers. The first pass copies the matching block template for each
 * container, fills it through a block mapper and records it in a dictionary keyed by container.
 * The second pass uses that dictionary to wire block outputs to inputs, so a block may feed one
 * listed after it. It then attaches diagram outputs found by template, by data section parameter,
 * or as state transitions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.NumericDiagramOutputs;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.CommentSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection.DataItems;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.Converters;
using Dravevio.NextGenAP.Core.Models;
using BlockContainer = Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection.BlockContainer;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.Converters.BinaryToUi;

[Export(typeof(IMappingResolver<SequenceStateContainer, SequenceStateElement>))]
public partial class SequenceContainerToSequenceStateElementConverter : MappingResolver<SequenceStateContainer, SequenceStateElement>
{

    /// <inheritdoc />
    public override void Map(SequenceStateContainer sourceInstance, ref SequenceStateElement targetInstance)
    {
        // The state number serves both as the visible label and as the sort order, so state 3
        // becomes "Sequential step 3" with Order 3.
        targetInstance.DisplayName = $"Sequential step {sourceInstance.StateNum}";
        targetInstance.Order = sourceInstance.StateNum;

        // Without block templates only the name and order are set, and OriginalComment is left
        // untouched.
        IEnumerable<BlockElement> blockSources = Properties[DiagramConstants.CommentSection.BlockSources] as IEnumerable<BlockElement>;
        if (blockSources == null)
        {
            return;
        }

        // The nested block mapper gets the same sections and comment this resolver was given, so
        // each block is filled from the same context.
        Mapper<BlockContainer, BlockElement> blockProcessor = new Mapper<BlockContainer, BlockElement>();
        blockProcessor.Properties.Add(DiagramConstants.CommentSection.ProgramSection, Properties[DiagramConstants.CommentSection.ProgramSection]);
        blockProcessor.Properties.Add(DiagramConstants.CommentSection.DiagramOutputSources, Properties[DiagramConstants.CommentSection.DiagramOutputSources]);
        blockProcessor.Properties.Add(DiagramConstants.CommentSection.DataSection, Properties[DiagramConstants.CommentSection.DataSection]);
        blockProcessor.Properties.Add(DiagramConstants.CommentSection.CurrentComment, Properties[DiagramConstants.CommentSection.CurrentComment]);

        CommentSection commentSection = Properties[DiagramConstants.CommentSection.CurrentComment] as CommentSection;
        // Maps each source container to its new UI block; the second pass needs it to find
        // connection endpoints, and Add throws if the same container appears twice.
        Dictionary<BlockContainer, BlockElement> blockTracker = new Dictionary<BlockContainer, BlockElement>();

        foreach (BlockContainer blockContainer in sourceInstance.BlockContainers)
        {
            // Templates are matched by block identifier, and a container whose id has no template
            // stops the whole step with an ArgumentException.
            BlockElement blockSource = blockSources.FirstOrDefault(x => x.BlockIdentifier == blockContainer.BlockId);
            if (blockSource == null)
            {
                throw new ArgumentException($"No block source created for block container with id {blockContainer.BlockId}");
            }

            // Each block gets its own deep copy so that steps using the same block type do not
            // share or alter the template.
            BlockElement blockElement = blockSource.DeepCopy() as BlockElement;
            blockProcessor.Map(blockContainer, ref blockElement);

            targetInstance.DiagramHost.Items.Add(blockElement);

            blockTracker.Add(blockContainer, blockElement);
        }

        // The second pass runs only after every block exists, so an input can point to a block
        // that comes later in the list.
        foreach (BlockContainer blockContainer in sourceInstance.BlockContainers)
        {
            BlockElement blockElement = blockTracker[blockContainer];
            // Connections are added through the host that holds the block, and the code throws if
            // the element has none.
            DiagramHost diagramHost = blockElement.GetParent<DiagramHost>();

            if (diagramHost == null)
            {
                throw new Exception("DiagramHost of BlockElement is null.");
            }

            foreach (InputItem inputItem in blockContainer.InputItems)
            {
                // The input's position in the list picks the input placeholder at the same
                // position on the block.
                int inputIndex = blockContainer.InputItems.IndexOf(inputItem);
                // Only inputs fed by another block's output become wires; the other connection
                // types are skipped here.
                if (inputItem.Connection != ConnectionType.OutputOfBlock)
                {
                    continue;
                }

                // The input's value holds the execution id of the feeding block; First throws if
                // no container in this step has that id.
                BlockContainer sourceBlockContainer = sourceInstance.BlockContainers.First(x => x.ExecutionId == inputItem.IdOrValueOrAddr);
                diagramHost.AddConnection(blockTracker[sourceBlockContainer].OutputPlaceholder, blockElement.InputPlaceholders[inputIndex]);

                // An inverted boolean input is shown by selecting the inverted entry of that
                // input's value inverter.
                if (inputItem.Type == InputItem.InputType.InvertedBoolean)
                {
                    BooleanIoElement booleanTargetInput = (BooleanIoElement)blockElement.InputPlaceholders[inputIndex].IoElement;
                    booleanTargetInput.ValueInverter.SelectedItem = booleanTargetInput.ValueInverter.InverterItems.First(x => x.ValueType == ValueInverter.ValueInverterType.Inverted);
                }
            }

            // Diagram outputs are attached only when output templates are supplied; otherwise the
            // step keeps just its blocks and wires.
            IEnumerable<BaseDiagramOutputElement> diagramOutputSources = Properties[DiagramConstants.CommentSection.DiagramOutputSources] as IEnumerable<BaseDiagramOutputElement>;
            if (diagramOutputSources != null)
            {
                if (!(Properties[DiagramConstants.CommentSection.DataSection] is DataSection dataSection))
                {
                    throw new Exception("DataSection of comment section is null.");
                }

                foreach (DiagramOutputItem outputItem in blockContainer.DiagramOutputItems)
                {
                    if (!(blockElement.OutputPlaceholder.IoElement is BaseBlockIoElement blockOutput))
                    {
                        throw new Exception("Output of block element is not a block io element.");
                    }

                    // The block output's diagram output placeholder gives the element type any
                    // attached output must match.
                    BlockIoPlaceholder uiDiagramOutput = blockOutput.DiagramOutputPlaceholder;

                    // A template matches on identifier and must be a strict subclass of the
                    // placeholder type, since IsSubclassOf is false for the type itself.
                    BaseDiagramOutputElement diagramOutputSource = diagramOutputSources.FirstOrDefault(x => x.IoElementIdentifier == outputItem.IdOrAddress && x.GetType().IsSubclassOf(uiDiagramOutput.IoElementType));
                    if (diagramOutputSource != null)
                    {
                        BaseDiagramOutputElement diagramOutput = diagramOutputSource.DeepCopy() as BaseDiagramOutputElement;
                        blockElement.AddDiagramOutput(diagramOutput);
                        ProgramCommentApplier.ApplyComments(diagramOutput, commentSection, blockElement, blockContainer.ExecutionId);
                        continue;
                    }

                    // With no direct template, the address is looked up in the data section, and
                    // First throws if no item has that id.
                    DataSectionItem dataSectionItem = dataSection.DataSectionItems.First(x => x.Id == outputItem.IdOrAddress);
                    Parameter dsParameter = dataSectionItem.DataItem as Parameter;

                    // Both bounds are exclusive, so a parameter address must lie strictly between
                    // 0x10000000 and 0x20000000.
                    if (dsParameter != null && outputItem.IdOrAddress > 0x10000000 && outputItem.IdOrAddress < 0x20000000)
                    {
                        BaseDiagramOutputElement parameterOutputSource = null;
                        // The placeholder type decides whether a numeric or a boolean parameter
                        // template is used, and any other type ends in the exception below.
                        if (uiDiagramOutput.IoElementType == typeof(NumericDiagramOutput))
                        {
                            parameterOutputSource = diagramOutputSources.FirstOrDefault(x => x.GetType() == typeof(ParameterNumericDiagramOutput));
                        }
                        else if (uiDiagramOutput.IoElementType == typeof(BooleanDiagramOutput))
                        {
                            parameterOutputSource = diagramOutputSources.FirstOrDefault(x => x.GetType() == typeof(ParameterBooleanDiagramOutput));
                        }

                        if (parameterOutputSource == null)
                        {
                            throw new Exception("Found no parameter diagram output source.");
                        }

                        BaseDiagramOutputElement diagramOutput = parameterOutputSource.DeepCopy() as BaseDiagramOutputElement;
                        if (diagramOutput == null)
                        {
                            throw new Exception("Found no parameter diagram output source.");
                        }

                        // Address and address type are set before formatting, because the
                        // formatted address is built from them and then reused as the short name.
                        diagramOutput.ParameterAddress = dsParameter.ParGroupIdxBit;
                        diagramOutput.ParameterAddressType = (ushort)dataSectionItem.Type;
                        diagramOutput.FormattedParameterAddress = diagramOutput.GetFormattedParameterAddress();
                        diagramOutput.ShortName = diagramOutput.FormattedParameterAddress;

                        blockElement.AddDiagramOutput(diagramOutput);
                        // The address viewer is refreshed only after the output has been attached
                        // to the block.
                        diagramOutput.UpdateAddressViewer();
                        ProgramCommentApplier.ApplyComments(diagramOutput, commentSection, blockElement, blockContainer.ExecutionId);
                    }
                    else if (dsParameter == null && outputItem.IdOrAddress > 0x20000000 && outputItem.IdOrAddress < 0x30000000)
                    {
                        if (uiDiagramOutput.IoElementType != typeof(BooleanDiagramOutput))
                        {
                            throw new Exception("State transition output could not be created.");
                        }

                        StateTransitionDiagramOutput output = new StateTransitionDiagramOutput();

                        // The transition order comes from the address with its top byte cleared,
                        // so 0x20000005 gives Order 5.
                        output.Order = (int)OutputItemToUint32(outputItem.IdOrAddress);

                        blockElement.AddStateTransitionOutput(output);
                    }
                    else
                    {
                        // Any other address, including a parameter outside the parameter range,
                        // stops the mapping.
                        throw new Exception("Diagram output item has an unsupported address.");
                    }
                }
            }
        }

        // The comment section is kept on the step and is null if the current comment was not a
        // CommentSection.
        targetInstance.OriginalComment = commentSection;
    }

    /// <summary>
    /// Clears the most significant byte of the given number.
    /// </summary>
    /// <param name="number"></param>
    /// <returns>The number without its highest byte, or 0 if it could not be converted</returns>
    private uint OutputItemToUint32(uint number)
    {
        // On a little-endian machine index 3 holds the high byte, so for 0x20000005 the bytes 05
        // 00 00 20 become 05 00 00 00, which reads back as 5.
        byte[] tempByteArr = BitConverter.GetBytes(number);
        if (tempByteArr.Count() == 4)
        {
            tempByteArr[3] = 0;
            return BitConverter.ToUInt32(tempByteArr, 0);
        }
        else
        {
            return 0;
        }
    }
}
