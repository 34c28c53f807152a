/*
 * Builds a program's data section from a diagram's saved state by giving each referenced IO
 * element a data item and a numeric address. Map reads an element-to-address directory from the
 * shared Properties bag and moves the starting address past addresses already in it. Then, block
 * by block, it gathers the block's IO element states and passes them to ProcessIoElements, which
 * skips repeats, creates the items and returns the new addresses. The address counter is passed by
 * reference so numbering carries on across blocks, and the updated directory is written back to
 * Properties for later mapping steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.BooleanIoElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.DoubleIoElements;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.NumericDiagramOutputs;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection;
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;
using Dravevio.NextGenAP.Core.Converters;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.Converters.UiToBinary.NoSequencing
{
    [Export(typeof(IMappingResolver<DiagramHostState, DataSection>))]
    public class DiagramHostStateToDataSectionMapper :
        MappingResolver<DiagramHostState, DataSection>
    {
        public override void Map(DiagramHostState sourceInstance, ref DataSection targetInstance)
        {
            // The directory maps each IoState to its address; reusing the one in Properties lets
            // elements mapped by earlier calls count as already processed.
            Dictionary<IoState, UInt32> dataByAddressDirectory = null;
            UInt32 ip = 0;

            if (!Properties.ContainsKey("DataByAddressDirectory"))
            {
                dataByAddressDirectory = new Dictionary<IoState, UInt32>();
            }
            else
            {
                dataByAddressDirectory = Properties["DataByAddressDirectory"] as Dictionary<IoState, UInt32>;
            }

            // A stored value of another type makes the as-cast yield null, so a fresh directory is
            // used instead.
            if (dataByAddressDirectory == null)
            {
                dataByAddressDirectory = new Dictionary<IoState, UInt32>();
            }

            if (targetInstance.DataSectionItems == null)
            {
                targetInstance.DataSectionItems = new List<DataSectionItem>();
            }

            // Numbering starts here, and the loop below moves past it only while the directory, in
            // enumeration order, holds the current value: values 0x10000001 then 0x10000002 leave
            // ip at 0x10000003.
            ip = 0b_0001_0000_0000_0000_0000_0000_0000_0001;

            foreach (KeyValuePair<IoState, UInt32> item in dataByAddressDirectory)
            {
                if (item.Value == ip)
                {
                    ip++;
                }

                // Stop scanning once the counter passes the top of the address range.
                if (ip > 0b_0001_1111_1111_1111_1111_1111_1111_1111)
                {
                    break;
                }
            }

            foreach (BlockState block in sourceInstance.Blocks)
            {
                List<IoState> predefinedIoElementStates = new List<IoState>();

                // Elements sitting in input placeholders count only with a non-blank ShortName;
                // the placeholder's class is resolved from its stored type name.
                predefinedIoElementStates.AddRange(
                    block.PlaseholderStates
                        .Where(
                            x =>
                                x.IoElementState != null
                                && (Type.GetType(x.Type, AppDomain.CurrentDomain.Load, (source, name, b) => Type.GetType(name, false))
                                        .IsSubclassOf(typeof(BooleanInputPlaceholder))
                                    || Type.GetType(x.Type, AppDomain.CurrentDomain.Load, (source, name, b) => Type.GetType(name, false))
                                        .IsSubclassOf(typeof(NumericInputPlaceholder)))
                                && !string.IsNullOrWhiteSpace(((IoState)x.IoElementState).ShortName))
                        .Select(x => (IoState)x.IoElementState));

                // Also takes the element reached through an element's DiagramPlaceholderState,
                // whatever kind of placeholder holds it.
                predefinedIoElementStates.AddRange(
                    block.PlaseholderStates
                        .Where(
                            x =>
                                x.IoElementState != null
                                && ((IoState)x.IoElementState).DiagramPlaceholderState != null
                                && ((IoState)x.IoElementState).DiagramPlaceholderState.IoElementState != null)
                        .Select(x => (IoState)((IoState)x.IoElementState).DiagramPlaceholderState.IoElementState));

                // A new list per block, rebuilt from the directory so it includes earlier blocks'
                // results; ProcessIoElements appends to it, which also catches repeats within this
                // block.
                List<IoState> allProcessedIoElements = dataByAddressDirectory.Select(x => x.Key).ToList();

                foreach (KeyValuePair<IoState, UInt32> item in ProcessIoElements(
                    allProcessedIoElements,
                    predefinedIoElementStates,
                    targetInstance,
                    ref ip))
                {
                    // Dictionary.Add throws on a key already present, so every state returned must
                    // be new to the directory.
                    dataByAddressDirectory.Add(item.Key, item.Value);
                }
            }

            // The cast keeps only the low 16 bits: a total of 70000 would be stored as 4464.
            targetInstance.Size = (ushort)DataSectionSize(targetInstance);

            // Removing first lets Add replace an entry left by an earlier call instead of
            // throwing.
            Properties.Remove("DataByAddressDirectory");
            Properties.Add("DataByAddressDirectory", dataByAddressDirectory);
        }

        /// <summary>
        /// Creates a data item for each state that doesn't repeat an already processed one, returns
        /// each new state with the address ProcessData chose, and writes the advanced counter back
        /// through ip.
        /// </summary>
        private Dictionary<IoState, UInt32> ProcessIoElements(List<IoState> processedIoElements,
            List<IoState> ioElementStates
            , DataSection targetInstance
            , ref UInt32 ip)
        {
            Dictionary<IoState, UInt32> result = new Dictionary<IoState, UInt32>();

            UInt32 newIp = ip;

            foreach (IoState ioElementState in ioElementStates)
            {
                Type type = Type.GetType(ioElementState.Type, AppDomain.CurrentDomain.Load, (source, name, b) => Type.GetType(name, false));

                // Sameness depends on the element kind: constants match by Type and Value,
                // physical IO and plain outputs by IoElementIdentifier, parameters by
                // ParameterAddress, and state-transition outputs by Order; any other type is never
                // skipped.
                if (type == typeof(ConstantBooleanIoElement) || type == typeof(ConstantNumericIoElement))
                {
                    if (processedIoElements.Any(x =>
                        x.Type == ioElementState.Type &&
                        x.Value == ioElementState.Value))
                    {
                        continue;
                    }
                }

                if (type == typeof(DigitalIoElement) || type == typeof(AnalogIoElement)
                    || type == typeof(DigitalDiagramOutput) || type == typeof(AnalogDiagramOutput))
                {
                    if (processedIoElements.Any(x =>
                        x.Type == ioElementState.Type &&
                        x.IoElementIdentifier == ioElementState.IoElementIdentifier))
                    {
                        continue;
                    }
                }

                if (type == typeof(ParameterBooleanIoElement) || type == typeof(ParameterNumericIoElement)
                                                              || type == typeof(ParameterBooleanDiagramOutput) ||
                                                              type == typeof(ParameterNumericDiagramOutput))
                {
                    if (processedIoElements.Any(x =>
                        x.Type == ioElementState.Type &&
                        x.ParameterAddress == ioElementState.ParameterAddress))
                    {
                        continue;
                    }
                }

                if (type == typeof(StateTransitionDiagramOutput))
                {
                    if (processedIoElements.Any(x =>
                            x.Type == ioElementState.Type &&
                            x.Order == ioElementState.Order))
                    {
                        continue;
                    }
                }

                // ProcessData works on a copy so its result can be compared with the counter.
                UInt32 newIp2 = newIp;

                var currentDataSectionItem = new DataSectionItem();

                if (currentDataSectionItem.ProcessData(ioElementState, ref newIp2))
                {
                    targetInstance.DataSectionItems.Add(currentDataSectionItem);
                    result.Add(ioElementState, newIp2);

                    // Only when ProcessData leaves the address unchanged does the element use up
                    // the slot and join the processed list; an element given another address
                    // neither advances the counter nor blocks later repeats.
                    if (newIp2 == newIp)
                    {
                        newIp++;
                        processedIoElements.Add(ioElementState);
                    }
                }
            }

            // Written back so the next block continues numbering from here.
            ip = newIp;

            return result;
        }

        private uint DataSectionSize(DataSection dataSection)
        {
            uint size = 0;

            // Sums the item sizes; an empty list gives 0.
            dataSection.DataSectionItems.ForEach(x => size += x.Size);

            return size;
        }
    }
}
