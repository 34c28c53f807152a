/*
 * Turns a parsed block definition into WPF diagram elements: blocks, input elements, output
 * elements and a starting sequence state. A ParseBlockFile overload or ParseBlockFileVersion must
 * run first. Each of them creates a fresh BlockDefinitionParser in mParser, which the Get methods
 * and the parser-backed properties then read. Every Get method except GetStateTransitions builds
 * its elements inside dispatcher.Invoke, and the methods that read parsed pins or blocks then
 * apply group names and ordering from the parser's group tables. Blocks with input pin groups also
 * get input placeholders and, where groups are additive, data for growing their input count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Io.BlockDefinitionProvider;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders;
using Dravevio.NextGenAP.Controls.IoGroups;
using Dravevio.NextGenAP.Controls.IOGroups;
using Dravevio.NextGenAP.Controls.IOElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.BooleanIoElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.DoubleIoElements;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.NumericDiagramOutputs;
using Dravevio.NextGenAP.Controls.Io.BlockDefinitionProvider.ParserEntities;
using Dravevio.NextGenAP.Controls.SequenceElements;

namespace Dravevio.NextGenAP.Controls.Io.ElementFactories
{
    public class BlockDefinitionFileBlockFactory
    {
        /// <summary>
        /// Set only by the parse methods and null until the first of them runs. Until then the Get
        /// methods that check it throw, and the parser-backed properties throw
        /// NullReferenceException.
        /// </summary>
        private BlockDefinitionParser mParser;

        public uint BlockLibraryVersion => mParser.Version;

        /// <summary>
        /// Copied into the parser when a parse method runs, so it must be set before parsing.
        /// GetInputs and GetOutputs also read it when they run, to decide whether parameter
        /// elements are added.
        /// </summary>
        public uint ApEngineVersion { get; set; }

        public uint AvailableDriveMemorySize => mParser.MemSize;

        public uint BlockLimit => mParser.BlockLimit;

        public bool SequenceProgrammingSupported => mParser.SequenceProgrammingSupported;



        public byte[] ParseBlockFile(string filePath)
        {
            // A new parser per call, so nothing from an earlier file carries over into the
            // properties or Get methods.
            mParser = new BlockDefinitionParser();
            mParser.ApEngineVersion = ApEngineVersion;
            return mParser.ReadFile(filePath);
        }

        public byte[] ParseBlockFile(byte[] data)
        {
            mParser = new BlockDefinitionParser();
            mParser.ApEngineVersion = ApEngineVersion;
            using (var ms = new System.IO.MemoryStream(data))
            {
                return mParser.ReadStream(ms, false);
            }
        }

        /// <summary>
        /// Only fills the parser's state for the properties and Get methods; whatever ReadStream
        /// returns is discarded.
        /// </summary>
        public void ParseBlockFileVersion(byte[] data)
        {
            mParser = new BlockDefinitionParser();
            mParser.ApEngineVersion = ApEngineVersion;
            using (var ms = new System.IO.MemoryStream(data))
            {
                mParser.ReadStream(ms, true);
            }
        }

        public IEnumerable<BlockElement> GetBlocks(Dispatcher dispatcher)
        {
            if (mParser == null)
            {
                throw new Exception(StringLiterals.Exception_NoParser);
            }

            var allBlocks = new List<BlockElement>();
            // Invoke runs synchronously, so allBlocks is complete when it returns. Boolean blocks
            // come before numeric ones, and that order is kept in the result.
            dispatcher.Invoke(() =>
            {
                if (mParser.BooleanBlocks != null && mParser.BooleanBlocks.Items != null)
                {
                    foreach (var o in mParser.BooleanBlocks.Items)
                    {
                        BlockElement x = new BlockElement(BlockType.Boolean);
                        CompleteBlock(x, o, mParser.BlockGroups);
                        allBlocks.Add(x);
                    }
                }

                if (mParser.NumericBlocks != null && mParser.NumericBlocks.Items != null)
                {
                    foreach (var o in mParser.NumericBlocks.Items)
                    {
                        BlockElement x = new BlockElement(BlockType.Numeric);
                        CompleteBlock(x, o, mParser.BlockGroups);
                        allBlocks.Add(x);
                    }
                }

                // Must run after every block is built, since it matches blocks by the identifiers
                // and group names set in CompleteBlock.
                CompleteBlockGroups(allBlocks, mParser.BlockGroups);
            });

            return allBlocks;
        }

        /// <summary>
        /// For the group at index i, every block whose GroupName equals the group text gets
        /// GroupOrder i, counted from zero. Each block whose identifier is the j-th ID of that
        /// group gets OrderInGroup j. Example: IDs [7, 3] give block 7 order 0 and block 3 order 1.
        /// When an ID appears in several groups, the later group wins. Only the first block with a
        /// given identifier is updated.
        /// </summary>
        private void CompleteBlockGroups(IEnumerable<BlockElement> baseBlockElements, Groups blockGroups)
        {
            if (blockGroups.Items == null)
            {
                return;
            }
            for (int i = 0; i < blockGroups.Items.Count; ++i)
            {
                var group = blockGroups.Items[i];
                foreach (var baseBlockElement in baseBlockElements)
                {
                    if (baseBlockElement.GroupName == group.TextData)
                    {
                        baseBlockElement.GroupOrder = i;
                    }
                }
                
                // NumOfIDs bounds this loop, not the length of IDdata.
                for (int j = 0; j < group.NumOfIDs; ++j)
                {
                    var inputId = group.IDdata[j];
                    var input = baseBlockElements.FirstOrDefault(x => x.BlockIdentifier == inputId);
                    if (input != null)
                    {
                        input.OrderInGroup = j;
                    }
                }
            }
        }

        public IEnumerable<BaseBlockIoElement> GetInputs(Dispatcher dispatcher)
        {
            if (mParser == null)
            {
                throw new Exception(StringLiterals.Exception_NoParser);
            }

            var inputs = new List<BaseBlockIoElement>();
            // With no parsed inputs the empty list returns at once, without constant or parameter
            // elements and without using the dispatcher.
            if (mParser.Inputs == null || mParser.Inputs.Items == null)
            {
                return inputs;
            }

            dispatcher.Invoke(() =>
            {
                foreach (var o in mParser.Inputs.Items)
                {
                    BaseBlockIoElement x;
                    string text = o.PinElement.TextData;
                    // The default title is "I" plus the element's 1-based position among the
                    // parsed inputs, so the third becomes "I3". The constant elements are added
                    // only after this loop and do not shift the numbering.
                    string title = "I" + (inputs.Count + 1);

                    // A '|' splits the pin text into text and title: "Speed|rpm" gives text
                    // "Speed" and title "rpm". Any parts after the second are ignored.
                    string[] pinNames = o.PinElement.TextData.Split('|');
                    if (pinNames.Count() > 1)
                    {
                        text = pinNames[0];
                        title = pinNames[1];
                    }

                    switch (o.PinElement.PinDataType)
                    {
                        case Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.Boolean:
                            x = new DigitalIoElement(text, title);
                            break;

                        case Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.Numeric:
                            x = new AnalogIoElement(text, title);
                            break;

                        // The only input kind that gets a preset: its inverter is set to the
                        // Inverted item. If no such item exists, SelectedItem becomes null.
                        case Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.InvertedBoolean:
                            x = new DigitalIoElement(text, title);
                            var invertedDigitalInput = x as BooleanIoElement;
                            if (invertedDigitalInput != null)
                            {
                                invertedDigitalInput.ValueInverter.SelectedItem =
                                    invertedDigitalInput.ValueInverter.InverterItems.FirstOrDefault(item =>
                                        item.ValueType == ValueInverter.ValueInverterType.Inverted);
                            }
                            break;

                        // Inverted numeric inputs become plain analog elements with no inverter
                        // preset.
                        case Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.InvertedNumeric:
                            x = new AnalogIoElement(text, title);
                            break;

                        // Any other pin type ends the whole call; the exception passes out of
                        // Invoke to the caller and no list is returned.
                        default:
                            throw new System.IO.FileFormatException(StringLiterals.ParameterBlockDefinition_Failed);
                    }

                    x.IoElementIdentifier = o.Id;
                    x.ParameterAddress = o.PinAddress;
                    x.ParameterAddressType = (uint)o.PinAddressType;

                    // The group name comes from the first input group whose IDs contain this pin's
                    // id. A blank or missing name leaves GroupName as the element's default.
                    if (mParser.InputGroups.Items != null && mParser.InputGroups.Items.Count > 0)
                    {
                        var groupName = GetPinGroupNameAtId(o.Id, mParser.InputGroups);
                        if (!string.IsNullOrWhiteSpace(groupName))
                        {
                            x.GroupName = groupName;
                        }
                    }

                    inputs.Add(x);
                }

                inputs.Add(
                    new ConstantNumericIoElement(StringLiterals.NumericIOs_ConstantNumericIOs_Title,
                        StringLiterals.IoElements_Input));
                inputs.Add(new ConstantBooleanIoElement(StringLiterals.BooleanIOs_ConstantBooleanIOs_Title,
                    StringLiterals.IoElements_Constant));
                // Parameter elements appear only when the major part of ApEngineVersion, read at
                // call time, is above 1.
                if (BinaryHelper.GetMajor(ApEngineVersion) > 1)
                {
                    inputs.Add(new ParameterNumericIoElement(StringLiterals.IoElements_ParameterNumericIoElement, StringLiterals.IoElements_Input));
                    inputs.Add(new ParameterBooleanIoElement(StringLiterals.IoElements_ParameterBooleanIoElement, StringLiterals.IoElements_Constant));
                }

                // Runs after the constant and parameter elements are added, so they also get a
                // GroupOrder if their GroupName equals a group's text.
                CompletePinGroups(inputs, mParser.InputGroups);
            });
            return inputs;
        }

        /// <summary>
        /// Works like CompleteBlockGroups but matches by IoElementIdentifier, and GroupOrder is i +
        /// 1, so the first group gets 1. OrderInGroup is the element's zero-based position in the
        /// group's ID list. Only the first element with a given identifier is updated.
        /// </summary>
        private void CompletePinGroups(IEnumerable<BaseIoElement> baseIoElements, Groups inputGroups)
        {
            if (inputGroups.Items == null)
            {
                return;
            }
            for (int i = 0; i < inputGroups.Items.Count; ++i)
            {
                var group = inputGroups.Items[i];
                foreach (var baseIoElement in baseIoElements)
                {
                    if (baseIoElement.GroupName == group.TextData)
                    {
                        baseIoElement.GroupOrder = i + 1;
                    }
                }
                
                for (int j = 0; j < group.NumOfIDs; ++j)
                {
                    var inputId = group.IDdata[j];
                    var input = baseIoElements.FirstOrDefault(x => x.IoElementIdentifier == inputId);
                    if (input != null)
                    {
                        input.OrderInGroup = j;
                    }
                }
            }
        }

        public IEnumerable<BaseDiagramOutputElement> GetOutputs(Dispatcher dispatcher)
        {
            if (mParser == null)
            {
                throw new Exception(StringLiterals.Exception_NoParser);
            }

            var outputs = new List<BaseDiagramOutputElement>();
            // With no parsed outputs the empty list returns at once, without the parameter
            // outputs.
            if (mParser.Outputs == null || mParser.Outputs.Items == null)
            {
                return outputs;
            }

            dispatcher.Invoke(() =>
            {
                foreach (var o in mParser.Outputs.Items)
                {
                    BaseDiagramOutputElement x;
                    string text = o.PinElement.TextData;
                    // Outputs use the same "I" plus position default title as inputs, counted
                    // among the outputs already added in this loop.
                    string title = "I" + (outputs.Count + 1);

                    // Split name in text and unit part
                    string[] pinNames = o.PinElement.TextData.Split('|');
                    if (pinNames.Count() > 1)
                    {
                        text = pinNames[0];
                        title = pinNames[1];
                    }

                    switch (o.PinElement.PinDataType)
                    {
                        // Plain and inverted pin types map to the same output element; nothing
                        // here marks an output as inverted.
                        case Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.Boolean:
                        case Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.InvertedBoolean:
                            x = new DigitalDiagramOutput(text, title);
                            break;

                        case Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.Numeric:
                        case Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.InvertedNumeric:
                            x = new AnalogDiagramOutput(text, title);
                            break;

                        default:
                            throw new System.IO.FileFormatException(StringLiterals.ParameterBlockDefinition_Failed);
                    }

                    x.IoElementIdentifier = o.Id;
                    x.ParameterAddress = o.PinAddress;
                    x.ParameterAddressType = (uint)o.PinAddressType;
                    // Only outputs copy PinInitValue from the parsed pin.
                    x.PinInitValue = o.PinInitValue;

                    if (mParser.OutputGroups.Items != null && mParser.OutputGroups.Items.Count > 0)
                    {
                        var groupName = GetPinGroupNameAtId(o.Id, mParser.OutputGroups);
                        if (!string.IsNullOrWhiteSpace(groupName))
                        {
                            x.GroupName = groupName;
                        }
                    }

                    outputs.Add(x);
                }

                // As with inputs, parameter outputs are added only when the major part of
                // ApEngineVersion is above 1.
                if (BinaryHelper.GetMajor(ApEngineVersion) > 1)
                {
                    outputs.Add(new ParameterNumericDiagramOutput(StringLiterals.IoElements_ParameterNumericIoElement, StringLiterals.IoElements_Input));
                    outputs.Add(new ParameterBooleanDiagramOutput(StringLiterals.IoElements_ParameterBooleanIoElement, StringLiterals.IoElements_Constant));
                }

                // Runs last so the parameter outputs are included in the group ordering.
                CompletePinGroups(outputs, mParser.OutputGroups);
            });
            return outputs;
        }

        /// <summary>
        /// Does not read the parser, so it works before any parse. It builds one initial state with
        /// Order and OrderInGroup 1, and the invalidate calls queue new measure, arrange and render
        /// passes for it.
        /// </summary>
        public IEnumerable<SequenceStateElement> GetStates(Dispatcher dispatcher)
        {
            var states = new List<SequenceStateElement>();
            dispatcher.Invoke(() =>
            {
                var state = new SequenceStateElement();
                state.DisplayName = StringLiterals.SequenceProgramNode_InitialState;
                state.Order = 1;
                state.OrderInGroup = 1;
                state.InvalidateMeasure();
                state.InvalidateArrange();
                state.InvalidateVisual();
                states.Add(state);
            });
            return states;
        }

        /// <summary>
        /// Returns a new empty list without using the dispatcher.
        /// </summary>
        public IEnumerable<StateTransitionDiagramOutput> GetStateTransitions(Dispatcher dispatcher)
        {
            return new List<StateTransitionDiagramOutput>();
        }

        /// <summary>
        /// The group name is that of the first block group whose IDs contain the block identifier.
        /// The display name appends it only for blocks with input pin groups: a block "Add" in
        /// group "Math" shows "Add Math". ShortName always stays the bare block name.
        /// </summary>
        private void CompleteBlock(BlockElement x, Io.BlockDefinitionProvider.ParserEntities.Block o, Groups blockGroups)
        {
            x.BlockIdentifier = o.BlockIdentifier;

            string groupName = null;
            if (blockGroups.Items != null && blockGroups.Items.Count > 0)
            {
                groupName = GetPinGroupNameAtId(o.BlockIdentifier, blockGroups);
            }

            if (o.NumberOfInputPinGroups > 0)
            {
                if (!string.IsNullOrWhiteSpace(groupName))
                {
                    x.DisplayName = o.BlockNameText + " " + groupName;
                }
                else
                {
                    x.DisplayName = o.BlockNameText;
                }
            }
            else
            {
                x.DisplayName = o.BlockNameText;
            }

            x.ShortName = o.BlockNameText;
            if (!string.IsNullOrWhiteSpace(groupName))
            {
                x.GroupName = groupName;
            }

            // Blocks with no input pin groups stop here and get no placeholders or extension data.
            if (o.NumberOfInputPinGroups <= 0)
            {
                return;
            }

            AddInputPlaceholders(x, o);
            // The two "next" counters start at zero for each newly built block.
            x.ExtensionHandle.AdditiveInputGroups = CreateAdditiveGroups(o.InputPinGroups);
            x.ExtensionHandle.NextAdditiveInputGroup = 0;
            x.ExtensionHandle.NextAdditiveInputInOnlyInputGroup = 0;
            // Set only when at least one additive group exists. It equals the number of fixed pins
            // before the first additive group.
            if (x.ExtensionHandle.AdditiveInputGroups.Count > 0)
            {
                x.ExtensionHandle.DestinationIndexForNextAdditiveInputGroup = ComputeInputsCountInFixedGroups(o.InputPinGroups);
            }

            // Must follow AddInputPlaceholders, because it indexes into the placeholders that
            // method added.
            SetInputGroups(x.InputPlaceholders, o.InputPinGroups);
        }

        /// <summary>
        /// Adds placeholders for fixed and hidden groups in group order; additive groups only raise
        /// max. Hidden-group placeholders get a HistoryIoGroup and count toward neither bound.
        /// Placeholder counts follow each group's Pins list, while the bounds use NPins. Example:
        /// Fixed 2, Additive 3, Fixed 1 gives min 3 and max 6, so the block can show 3 to 6 inputs.
        /// </summary>
        private void AddInputPlaceholders(BlockElement x, Io.BlockDefinitionProvider.ParserEntities.Block o)
        {
            int min = 0;
            int max = 0;

            foreach (var pinGroup in o.InputPinGroups)
            {
                if (pinGroup.Type == PinGroup.PinGroupType.Fixed)
                {
                    min += pinGroup.NPins;
                    max += pinGroup.NPins;

                    foreach (var pin in pinGroup.Pins)
                    {
                        switch (pin.PinDataType)
                        {
                            case Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.Boolean:
                            case Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.InvertedBoolean:
                                x.InputPlaceholders.Add(new DigitalInputPlaceholder());
                                break;
                            case Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.Numeric:
                            case Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.InvertedNumeric:
                                x.InputPlaceholders.Add(new AnalogInputPlaceholder());
                                break;
                        }
                    }
                }
                else if (pinGroup.Type == PinGroup.PinGroupType.Additive)
                {
                    max += pinGroup.NPins;
                }
                else if (pinGroup.Type == PinGroup.PinGroupType.Hidden)
                {
                    foreach (var pin in pinGroup.Pins)
                    {
                        switch (pin.PinDataType)
                        {
                            case Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.Boolean:
                            case Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.InvertedBoolean:
                                x.InputPlaceholders.Add(new DigitalInputPlaceholder()
                                {
                                    IoGroup = new HistoryIoGroup()
                                });
                                break;
                            case Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.Numeric:
                            case Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.InvertedNumeric:
                                x.InputPlaceholders.Add(new AnalogInputPlaceholder()
                                {
                                    IoGroup = new HistoryIoGroup()
                                });
                                break;
                        }
                    }
                }
            }

            // range available so we can provide scaling
            if (min != max)
            {
                // Without additive pins min equals max, and the block stays non-extendable with
                // its fixed input count.
                x.IsExtendable = true;
                x.MinVisibleInputCount = Math.Min(max, min);
                x.MaxVisibleInputCount = Math.Max(max, min);
            }
        }

        /// <summary>
        /// Returns the text of the first group whose IDdata contains id, or null when none does.
        /// Every caller checks that groups.Items is non-null first, since the foreach would throw
        /// on null.
        /// </summary>
        private string GetPinGroupNameAtId(uint id, Groups groups)
        {
            foreach (var group in groups.Items)
            {
                if (!group.IDdata.Any((u => u.Equals(id))))
                {
                    continue;
                }

                return group.TextData;
            }

            return null;
        }

        /// <summary>
        /// Counts fixed pins up to the first additive group and ignores all groups after it; hidden
        /// groups add nothing. Example: Fixed 2, Additive 3, Fixed 1 returns 2.
        /// </summary>
        private int ComputeInputsCountInFixedGroups(List<PinGroup> pinGroups)
        {
            int count = 0;
            foreach (var pinGroup in pinGroups)
            {
                if (pinGroup.Type == PinGroup.PinGroupType.Fixed)
                {
                    count += pinGroup.NPins;
                }
                else if (pinGroup.Type == PinGroup.PinGroupType.Additive)
                {
                    return count;
                }
            }
            return count;
        }

        /// <summary>
        /// Walks the pins of every group in declaration order, additive groups included, and
        /// advances one placeholder per pin. It stops once the index reaches the placeholder count.
        /// At that point, if the last group is fixed, the last placeholder takes the text of that
        /// group's last pin, replacing the name it was just given.
        /// </summary>
        private void SetInputGroups(IList<BlockIoPlaceholder> placeholders, List<PinGroup> pinGroups)
        {
            var idx = 0;
            foreach (var group in pinGroups)
            {
                foreach (var inputGroup in group.Pins)
                {
                    placeholders[idx].IoGroup.IoGroupName = inputGroup.TextData;
                    idx++;

                    if (idx >= placeholders.Count)
                    {
                        if (pinGroups.Last().Type == PinGroup.PinGroupType.Fixed)
                        {
                            placeholders.Last().IoGroup.IoGroupName = pinGroups.Last().Pins.Last().TextData;
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one AdditiveInputGroup per additive pin group, in group order, with one
        /// AdditiveInput per pin named by the pin text. Boolean and inverted Boolean pins become
        /// Boolean inputs, and numeric kinds become Numeric. Any other pin type keeps the default
        /// Type.
        /// </summary>
        private List<ExtensionHandle.AdditiveInputGroup> CreateAdditiveGroups(IEnumerable<PinGroup> pinGroups)
        {
            List<ExtensionHandle.AdditiveInputGroup> outList = new List<ExtensionHandle.AdditiveInputGroup>();

            foreach (var pinGroup in pinGroups)
            {
                if (pinGroup.Type == PinGroup.PinGroupType.Additive)
                {
                    var newGroup = new ExtensionHandle.AdditiveInputGroup();
                    foreach (var input in pinGroup.Pins)
                    {
                        var newInput = new ExtensionHandle.AdditiveInput();
                        newInput.Name = input.TextData;
                        if (input.PinDataType == Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.Boolean ||
                            input.PinDataType == Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.InvertedBoolean)
                        {
                            newInput.Type = ExtensionHandle.AdditiveInput.InputType.Boolean;
                        }
                        else if (input.PinDataType == Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.Numeric ||
                                 input.PinDataType == Io.BlockDefinitionProvider.ParserEntities.PinElement.PinType.InvertedNumeric)
                        {
                            newInput.Type = ExtensionHandle.AdditiveInput.InputType.Numeric;
                        }

                        newGroup.Inputs.Add(newInput);
                    }
                    outList.Add(newGroup);
                }
            }

            return outList;
        }
    }
}
