/*
 * Builds a block's record in a binary program image from its editor state, and writes that record
 * out or reads it back. ProcessData first finds the block type from its output placeholder. It
 * then turns each input placeholder into an InputItem whose operand is either the execution id of
 * the upstream block wired to it or an id looked up from the data-section map. Each inner output
 * placeholder becomes a DiagramOutputItem. ProcessData then sets the item counts and computes Size
 * from the same fields that WriteToFile emits. WriteToFile and Parse use one field order, and
 * Parse relies on the stored counts to know how many items follow.
 */
using Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders;
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.BooleanIoElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.DoubleIoElements;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.NumericDiagramOutputs;
using Dravevio.NextGenAP.Controls.IOGroups;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection
{
    public class BlockContainer : BaseBlockContainer
    {
        /// <summary>
        /// Stored in the record as a UInt16, so the enum keeps that underlying type.
        /// </summary>
        public enum BlockTypes : UInt16
        {
            Boolean = 0,
            Numeric = 1,
        }

        public UInt16 BlockId { get; private set; }

        public BlockTypes BlockType { get; private set; }

        public UInt32 ExecutionId { get; private set; }

        /// <summary>
        /// ProcessData always sets this to 0; only Parse can load another value.
        /// </summary>
        public float OutputVal { get; private set; }

        public UInt32 CoordX { get; set; }

        public UInt32 CoordY { get; set; }

        public UInt16 NumInputs { get; private set; }

        public UInt16 NumWritableOutputs { get; private set; }

        public List<InputItem> InputItems { get; private set; }

        public List<DiagramOutputItem> DiagramOutputItems { get; private set; }

        /// <summary>
        /// Must run before WriteToFile, because it fills both lists and Size. connections maps an
        /// input placeholder to the block feeding it. dataSectionItemIds maps an IoState to its id
        /// in the data section.
        /// </summary>
        public void ProcessData(BlockState block, IDictionary<IoPlaceholderState, BlockState> connections, Dictionary<IoState, uint> dataSectionItemIds)
        {
            this.Type = ContainerType.Block;
            this.BlockId = (UInt16)block.BlockIdentifier;

            //Identify the right type of block from the output type
            foreach (IoPlaceholderState outputStates in block.PlaseholderStates)
            {
                // If several output placeholders exist, the last one decides the type. If there
                // are none, BlockType keeps its current value, which is Boolean (0) on a new
                // instance.
                Type placeholderType = System.Type.GetType(outputStates.Type);
                if (placeholderType == typeof(NumericOutputPlaceholder))
                {
                    this.BlockType = BlockTypes.Numeric;
                }
                else if (placeholderType == typeof(BooleanOutputPlaceholder))
                {
                    this.BlockType = BlockTypes.Boolean;
                }
            }

            this.ExecutionId = block.ExecutionId;
            this.OutputVal = 0;
            this.CoordX = (UInt32)block.X;
            this.CoordY = (UInt32)block.Y;

            //Inputs
            this.InputItems = new List<InputItem>();

            //Outputs
            this.DiagramOutputItems = new List<DiagramOutputItem>();

            foreach (IoPlaceholderState io in block.PlaseholderStates)
            {
                Type placeholderType = System.Type.GetType(io.Type);
                // A placeholder whose type name Type.GetType cannot resolve adds nothing: no
                // input, no output and no history connection.
                if (placeholderType == null) continue;
                Type ioGroupType = System.Type.GetType(io.IoGroupType);

                uint executionId = this.TryGetExecutionIdFromIoPlaceholder(connections, io);
                uint valueOrAddress = this.GetValueOrAddressFromState(io.IoElementState, dataSectionItemIds);

                // A wired connection wins over a data-section value. For example, executionId 7
                // and valueOrAddress 12 give 7, while executionId 0 gives 12. An upstream block
                // whose ExecutionId is 0 is therefore indistinguishable from no connection.
                uint idOrValueOrAddr = executionId != 0 ? executionId : valueOrAddress;

                // The history-group step at the end of the loop acts on whatever item holds at
                // that point. For numeric inputs that is the new instance created in their branch.
                InputItem item = new InputItem();
                //Input placeholders
                if (placeholderType.IsSubclassOf(typeof(BooleanInputPlaceholder)))
                {
                    if (io.IoElementState != null)
                    {
                        if (io.IoElementState.ValueInverterType == (int)Dravevio.NextGenAP.Controls.Abstract.Primitives.ValueInverter.ValueInverterType.Normal)
                        {
                            item.ProcessData(io.IoElementState, InputItem.InputType.Boolean, idOrValueOrAddr);
                        }
                        else if (io.IoElementState.ValueInverterType == (int)Dravevio.NextGenAP.Controls.Abstract.Primitives.ValueInverter.ValueInverterType.Inverted)
                        {
                            item.ProcessData(io.IoElementState, InputItem.InputType.InvertedBoolean, idOrValueOrAddr);
                        }
                    }
                    else
                    {
                        // With no element state, GetValueOrAddressFromState returned 0, so the
                        // operand is either the connected block's execution id or 0.
                        item.ProcessData(io.IoElementState, InputItem.InputType.Boolean, idOrValueOrAddr);
                    }

                    this.InputItems.Add(item);
                }
                else if (placeholderType.IsSubclassOf(typeof(NumericInputPlaceholder)))
                {
                    item = new InputItem();
                    item.ProcessData(io.IoElementState, InputItem.InputType.Numeric, idOrValueOrAddr);
                    this.InputItems.Add(item);
                }
                else if (placeholderType == typeof(BooleanOutputPlaceholder) || placeholderType == typeof(NumericOutputPlaceholder))//Inner Block Outputs
                {
                    // Output placeholders reach the diagram-level element through
                    // DiagramPlaceholderState. When that link has no element, no output is
                    // recorded for this placeholder.
                    if (io.IoElementState.DiagramPlaceholderState.IoElementState == null)
                    {
                        continue;
                    }
                    uint inBlockValueOrAdress = this.GetValueOrAddressFromState(io.IoElementState.DiagramPlaceholderState.IoElementState, dataSectionItemIds);

                    var conItem = new DiagramOutputItem();
                    // A false result drops the output, so NumWritableOutputs counts only the items
                    // that were accepted.
                    bool found = conItem.ProcessData(io.IoElementState.DiagramPlaceholderState.IoElementState, inBlockValueOrAdress);

                    if (!found)
                    {
                        continue;
                    }

                    this.DiagramOutputItems.Add(conItem);
                }

                //If the placeholder belongs to a history group, the connection is set here
                if (ioGroupType != null)
                {
                    // Only HistoryIoGroup changes the connection here; any other group leaves the
                    // item's existing connection as it is.
                    if (ioGroupType == typeof(HistoryIoGroup))
                    {
                        item.SetConnection(ConnectionType.History);
                    }
                }
            }

            //Set number of inputs and Outputs
            this.NumInputs = (UInt16)this.InputItems.Count;
            // These counts are cast to UInt16 and written to the file, where Parse uses them as
            // loop bounds.
            this.NumWritableOutputs = (UInt16)this.DiagramOutputItems.Count;

            //Calculate the Size manually, since the block binary file structure has variable size 
            this.Size = (ushort)(this.CalculateEngineeringSize());
        }

        /// <summary>
        /// Returns 0 for a null state. It first tries an exact key match. If that yields 0, either
        /// because nothing matched or because the mapped id is 0, it falls back to matching by
        /// identity fields chosen by element type: constants by Type and Value, I/O elements and
        /// analog/digital diagram outputs by Type and IoElementIdentifier, parameters by Type and
        /// ParameterAddress, and state transitions by Type and Order. When nothing matches,
        /// FirstOrDefault yields a default KeyValuePair, whose Value is 0.
        /// </summary>
        private uint GetValueOrAddressFromState(IoState ioElementState, Dictionary<IoState, uint> dataSectionItemIds)
        {
            if (ioElementState == null)
            {
                return 0;
            }
            // First, look through list of Constant I/o Elements
            uint valueOrAddress = dataSectionItemIds.Where(x => x.Key == ioElementState).Select(x => x.Value).FirstOrDefault();

            if (valueOrAddress == 0)
            {
                Type typeOfState = System.Type.GetType(ioElementState.Type);

                if (typeOfState == typeof(ConstantBooleanIoElement) || typeOfState == typeof(ConstantNumericIoElement))
                {
                    var itemValue = dataSectionItemIds.FirstOrDefault(x => x.Key.Type == ioElementState.Type && x.Key.Value == ioElementState.Value);
                    return itemValue.Value;
                }
                if(typeOfState == typeof(DigitalIoElement) || typeOfState == typeof(AnalogIoElement) || typeOfState == typeof(DigitalDiagramOutput) || typeOfState == typeof(AnalogDiagramOutput))
                {
                    var itemValue = dataSectionItemIds.FirstOrDefault(x => x.Key.Type == ioElementState.Type && x.Key.IoElementIdentifier == ioElementState.IoElementIdentifier);
                    return itemValue.Value;
                }
                if(typeOfState == typeof(ParameterBooleanIoElement) || typeOfState == typeof(ParameterNumericIoElement) || typeOfState == typeof(ParameterBooleanDiagramOutput) || typeOfState == typeof(ParameterNumericDiagramOutput))
                {
                    var itemValue = dataSectionItemIds.FirstOrDefault(x => x.Key.Type == ioElementState.Type && x.Key.ParameterAddress == ioElementState.ParameterAddress);
                    return itemValue.Value;
                }
                if(typeOfState == typeof(StateTransitionDiagramOutput))
                {
                    return dataSectionItemIds.FirstOrDefault(x => x.Key.Type == ioElementState.Type && x.Key.Order == ioElementState.Order).Value;                    
                }
            }
            return valueOrAddress;
        }

        /// <summary>
        /// Returns the ExecutionId of the block wired to this placeholder, or 0 when the
        /// placeholder is not a key in connections.
        /// </summary>
        private uint TryGetExecutionIdFromIoPlaceholder(IDictionary<IoPlaceholderState, BlockState> connections, IoPlaceholderState placeholder)
        {
            uint executionId = 0;

            if (connections.Any(x => x.Key == placeholder))
            {
                executionId = connections.FirstOrDefault(x => x.Key == placeholder).Value.ExecutionId;
            }
            return executionId;
        }
        /// <summary>
        /// Counts the record's length in 32-bit units, field by field, in the same order
        /// WriteToFile writes them. The float total is truncated by the final cast to UInt32, and
        /// the caller truncates again to ushort when storing it in Size.
        /// </summary>
        private UInt32 CalculateEngineeringSize()
        {
            float size = 0;

            // Container Type
            size += BinaryHelper.GetNumberOf32BitBlocks((UInt16)this.Type);

            // Size
            size += BinaryHelper.GetNumberOf32BitBlocks(this.Size);

            // Block Id
            size += BinaryHelper.GetNumberOf32BitBlocks(this.BlockId);

            // Block Type
            size += BinaryHelper.GetNumberOf32BitBlocks((UInt16)this.BlockType);

            // Execution Id
            size += BinaryHelper.GetNumberOf32BitBlocks(this.ExecutionId);

            // Output Val
            size += BinaryHelper.GetNumberOf32BitBlocks(this.OutputVal);

            size += BinaryHelper.GetNumberOf32BitBlocks(this.NumInputs);
            size += BinaryHelper.GetNumberOf32BitBlocks(this.NumWritableOutputs);

            // The null checks cover an instance whose lists were never filled; its size then
            // covers only the fixed fields.
            if (this.InputItems != null && this.InputItems.Count > 0)
            {
                // Input Type, Connection Type, Input Address
                foreach (var inputItem in this.InputItems)
                {
                    // Each input adds its type, connection and operand, matching what
                    // InputItem.WriteToFile is expected to emit.
                    size += BinaryHelper.GetNumberOf32BitBlocks((UInt16)inputItem.Type);
                    size += BinaryHelper.GetNumberOf32BitBlocks((UInt16)inputItem.Connection);
                    size += BinaryHelper.GetNumberOf32BitBlocks(inputItem.IdOrValueOrAddr);
                }
            }

            if (this.DiagramOutputItems != null && this.DiagramOutputItems.Count > 0)
            {
                // Output Address
                foreach (var con in this.DiagramOutputItems)
                {
                    // Each output contributes only its id or address.
                    size += BinaryHelper.GetNumberOf32BitBlocks(con.IdOrAddress);
                }
            }
            return (UInt32)size;
        }
        /// <summary>
        /// The base header is written first, and the block-specific fields follow in the order
        /// CalculateEngineeringSize counted them.
        /// </summary>
        public override void WriteToFile(BinaryWriter writer)
        {
            base.WriteToFile(writer);

            // BinaryWriter writes little-endian, so on a little-endian host the pair forms one
            // 32-bit word with BlockId in the low half. On a big-endian host the pair order is
            // swapped. Parse applies the same condition, so a file reads back correctly on a host
            // of the same endianness.
            if (BitConverter.IsLittleEndian)
            {
                writer.Write(this.BlockId);
                writer.Write((UInt16)this.BlockType);
            }
            else
            {
                writer.Write((UInt16)this.BlockType);
                writer.Write(this.BlockId);
            }

            writer.Write(this.ExecutionId);
            writer.Write(this.OutputVal);

            // Same pairing rule for the two counts, so each 32-bit word keeps the first-listed
            // field in its low half on little-endian hosts.
            if (BitConverter.IsLittleEndian)
            {
                writer.Write(this.NumInputs);
                writer.Write(this.NumWritableOutputs);
            }
            else
            {
                writer.Write(this.NumWritableOutputs);
                writer.Write(this.NumInputs);
            }

            // Items are written in list order, and Parse rebuilds the lists in that same order.
            if (this.InputItems != null && this.InputItems.Count > 0)
            {
                foreach (var inputItem in this.InputItems)
                {
                    inputItem.WriteToFile(writer);
                }
            }

            //Write Diagram output items
            if (this.DiagramOutputItems != null && this.DiagramOutputItems.Count > 0)
            {
                foreach (var output in this.DiagramOutputItems)
                {
                    output.WriteToFile(writer);
                }
            }
        }
        /// <summary>
        /// Reads no base-class fields, so the reader must already be positioned just past what
        /// base.WriteToFile emitted. It leaves Type, Size and the coordinates untouched.
        /// </summary>
        public void Parse(BinaryReader reader)
        {
            if (BitConverter.IsLittleEndian)
            {
                this.BlockId = reader.ReadUInt16();
                this.BlockType = (BlockTypes)reader.ReadUInt16();
            }
            else
            {
                this.BlockType = (BlockTypes)reader.ReadUInt16();
                this.BlockId = reader.ReadUInt16();
            }

            this.ExecutionId = reader.ReadUInt32();
            this.OutputVal = reader.ReadSingle();

            if (BitConverter.IsLittleEndian)
            {
                this.NumInputs = reader.ReadUInt16();
                this.NumWritableOutputs = reader.ReadUInt16();
            }
            else
            {
                this.NumWritableOutputs = reader.ReadUInt16();
                this.NumInputs = reader.ReadUInt16();
            }

            // Parse Inputs
            this.InputItems = new List<InputItem>();
            // The count comes from the file. If it is larger than the number of items actually
            // stored, the reader throws EndOfStreamException once the stream runs out.
            for (int i = 0; i < this.NumInputs; ++i)
            {
                InputItem input = new InputItem();
                input.Parse(reader);
                this.InputItems.Add(input);
            }

            // Parse outputs
            this.DiagramOutputItems = new List<DiagramOutputItem>();
            // Output items start immediately after the last input item, so the input count must be
            // exact for the outputs to be read from the right position.
            for (int i = 0; i < this.NumWritableOutputs; ++i)
            {
                DiagramOutputItem con = new DiagramOutputItem();
                con.Parse(reader);
                this.DiagramOutputItems.Add(con);
            }
        }
    }
}
