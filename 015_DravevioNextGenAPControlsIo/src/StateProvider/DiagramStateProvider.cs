/*
 * Turns a sequence host, with the diagram hosts nested inside its sequence state elements, into
 * plain state objects, and builds new controls back from such objects. Capture walks down from the
 * sequence host to each sequence state element, its diagram host, that host's blocks, placeholders
 * and io elements, and the diagram output placeholders hanging off io elements. It also copies
 * connections, plus the crossing points and arrow positions kept on each connection factory.
 * Runtime types are stored as type-name strings and ids as Guid strings; restore resolves the
 * names through ResolveType, creates instances with Activator and reapplies ids and properties.
 * Restore must create elements before the connections that look them up by Guid.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders;
using Dravevio.NextGenAP.Controls.ConnectionElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;
using Dravevio.NextGenAP.Controls.IoGroups;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Controls.Models.ConnectionFactory;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.Io;
using Dravevio.NextGenAP.Core.Models.Pathfinding;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Runtime.CompilerServices;

namespace Dravevio.NextGenAP.Controls.Io.StateProvider
{
    /// <summary>
    /// Holds no fields, so every call builds fresh state objects or fresh controls and nothing
    /// carries over between calls.
    /// </summary>
    public class DiagramStateProvider : StateProvider<SequenceHost, SequenceHostState>
    {
        /// <summary>
        /// Builds the top-level state by capturing the optional base program element, the
        /// active-state order, every sequence state element with its whole diagram, the host's
        /// connections and the factory's crossing points and arrow positions. The host's
        /// ConnectionFactory must be a BaseConnectionFactory; otherwise the 'as' cast gives null
        /// and reading CrossingPoints throws a NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override SequenceHostState GetSequenceHostState(SequenceHost sequenceHost)
        {
            var sequenceHostState = new SequenceHostState();

            // The base program element is stored apart from the item list. When it is absent,
            // BaseProgramStateElement stays unset and RestoreFromState skips it.
            if (sequenceHost.BaseProgramSequenceState != null)
                sequenceHostState.BaseProgramStateElement = GetSequenceStateElement((SequenceStateElement)sequenceHost.BaseProgramSequenceState);

            sequenceHostState.OrderOfActiveState = SequenceHost.GetOrderOfActiveSequenceState(sequenceHost);

            sequenceHostState.Id = sequenceHost.Id.ToString();

            // ToList takes a snapshot of the matching items before the nested diagram capture
            // runs. Each element becomes one entry, in the order of the host's items.
            foreach (SequenceStateElement sequenceProgramState in sequenceHost.Items.OfType<SequenceStateElement>().ToList())
            {
                var sequenceStateElement = GetSequenceStateElement(sequenceProgramState);

                sequenceHostState.SequenceProgramStateElements.Add(sequenceStateElement);
            }

            // Connections are stored only by their endpoint ids and path data. RestoreFromState
            // later matches the ids against the restored sequence program elements.
            foreach (var hostChild in sequenceHost.Items.OfType<BaseConnectionElement>())
            {
                sequenceHostState.Connections.Add(GetConnectionState((hostChild as BaseConnectionElement)));
            }

            // Crossing points and arrow positions belong to the factory, not to any one
            // connection, so they are copied as bare X/Y pairs and added back to the factory on
            // restore.
            foreach (var crossingPoint in (sequenceHost.ConnectionFactory as BaseConnectionFactory).CrossingPoints)
            {
                sequenceHostState.CrossingPoints.Add(new PointState() { X = crossingPoint.X, Y = crossingPoint.Y });
            }

            foreach (var arrowPosition in (sequenceHost.ConnectionFactory as BaseConnectionFactory).ArrowPositions)
            {
                sequenceHostState.ArrowPositions.Add(new PointState() { X = arrowPosition.X, Y = arrowPosition.Y });
            }

            return sequenceHostState;
        }

        /// <summary>
        /// Captures one diagram host: its blocks sorted by Order, its connections, the factory's
        /// crossing points and arrow positions, and its standalone io elements. It is called once
        /// for each sequence state element through GetSequenceStateElement.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DiagramHostState GetDiagramHostState(DiagramHost diagramHost)
        {
            var diagramHostState = new DiagramHostState();

            // Sorting by Order fixes the saved block sequence. For example, blocks with Order 3, 1
            // and 2 are written as 1, 2, 3, and RestoreDiagramHost adds them to the new host in
            // that order.
            foreach (BlockElement blockElementHostChild in diagramHost.Items.OfType<BlockElement>().OrderBy(x => x.Order))
            {
                diagramHostState.Blocks.Add(GetBlockState(blockElementHostChild));
            }

            foreach (var hostChild in diagramHost.Items.OfType<BaseConnectionElement>())
            {
                diagramHostState.Connections.Add(GetConnectionState(hostChild));
            }

            foreach (var crossingPoint in (diagramHost.ConnectionFactory as BaseConnectionFactory).CrossingPoints)
            {
                diagramHostState.CrossingPoints.Add(new PointState() { X = crossingPoint.X, Y = crossingPoint.Y });
            }

            foreach (var arrowPosition in (diagramHost.ConnectionFactory as BaseConnectionFactory).ArrowPositions)
            {
                diagramHostState.ArrowPositions.Add(new PointState() { X = arrowPosition.X, Y = arrowPosition.Y });
            }

            // Standalone io elements sit in no block placeholder. They are captured with
            // GetIoState, and on restore RestoreIoElement gets a null placeholder, which turns
            // them back into standalone inputs.
            foreach (var standAloneInput in diagramHost.GetStandAloneIoElements())
            {
                diagramHostState.StandAloneInputStates.Add(GetIoState(standAloneInput));
            }

            return diagramHostState;
        }

        /// <summary>
        /// Copies identity, display name, order, position and the runtime type name, then recurses
        /// into the element's diagram. DiagramHost must be a DiagramHost; otherwise null reaches
        /// GetDiagramHostState and reading its Items fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SequenceStateElementState GetSequenceStateElement(SequenceStateElement sequenceStateElement)
        {
            SequenceStateElementState sequenceStateElementState = new SequenceStateElementState();
            sequenceStateElementState.Id = sequenceStateElement.Id.ToString();
            sequenceStateElementState.DisplayName = sequenceStateElement.DisplayName;
            sequenceStateElementState.Order = sequenceStateElement.Order;
            // ToString on a Type yields its namespace-qualified name. ResolveType feeds that
            // string back to Type.GetType on restore.
            sequenceStateElementState.Type = sequenceStateElement.GetType().ToString();
            sequenceStateElementState.X = sequenceStateElement.X;
            sequenceStateElementState.Y = sequenceStateElement.Y;
            sequenceStateElementState.DiagramHostState = GetDiagramHostState((sequenceStateElement.DiagramHost) as DiagramHost);

            return sequenceStateElementState;
        }

        /// <summary>
        /// Copies the block's scalar properties, its extension-handle data and one
        /// IoPlaceholderState for each input, output and additional output placeholder.
        /// RestoreBlockElement reads the same fields back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private BlockState GetBlockState(BlockElement blockElement)
        {
            var blockState = new BlockState();
            var id = blockElement.Id.ToString();
            blockState.Id = id;
            blockState.BlockIdentifier = blockElement.BlockIdentifier;
            blockState.Order = blockElement.Order;
            blockState.ExecutionId = blockElement.ExecutionId;
            blockState.DisplayName = blockElement.DisplayName;
            blockState.ShortName = blockElement.ShortName;
            blockState.Type = blockElement.GetType().ToString();
            blockState.X = blockElement.X;
            blockState.Y = blockElement.Y;
            blockState.IsExtendable = blockElement.IsExtendable;
            blockState.MaxVisibleInputCount = blockElement.MaxVisibleInputCount;
            blockState.MinVisibleInputCount = blockElement.MinVisibleInputCount;
            blockState.BlockType = blockElement.BlockType;

            // Each additive input keeps its name and its enum type as an int. RestoreBlockElement
            // casts the int back to ExtensionHandle.AdditiveInput.InputType.
            foreach (var inputGroup in blockElement.ExtensionHandle.AdditiveInputGroups)
            {
                BlockState.InputGroupState igs = new BlockState.InputGroupState();
                foreach (var input in inputGroup.Inputs)
                {
                    BlockState.InputState istate = new BlockState.InputState();
                    istate.Name = input.Name;
                    istate.Type = (int)input.Type;
                    igs.Inputs.Add(istate);
                }
                blockState.AdditiveInputGroups.Add(igs);
            }

            // These three extension-handle counters are copied as they are, so a restored block
            // goes on adding inputs from where the saved one stopped.
            blockState.NextAdditiveInputGroup = blockElement.ExtensionHandle.NextAdditiveInputGroup;
            blockState.NextAdditiveInputInOnlyInputGroup = blockElement.ExtensionHandle.NextAdditiveInputInOnlyInputGroup;
            blockState.DestinationIndexForNextAdditiveInputGroup = blockElement.ExtensionHandle.DestinationIndexForNextAdditiveInputGroup;

            // The list order is inputs first, then the main output, then the additional outputs.
            // RestorePlaceholderState relies on this order: the first placeholder of Output type
            // it meets becomes the main output. OutputPlaceholder must be non-null, because a null
            // entry would fail on GetType inside AddIoPlaceholderToBlockState.
            var phs = blockElement.InputPlaceholders.ToList();
            phs.Add(blockElement.OutputPlaceholder);
            phs.AddRange(blockElement.GetAdditionalOutputs());

            foreach (var placeholder in phs)
            {
                AddIoPlaceholderToBlockState(placeholder, blockState);
            }

            return blockState;
        }

        /// <summary>
        /// Stores the connection id, both endpoint ids, the routed path and the crossing infos.
        /// OutputElement and InputElement must be set, since their Id is read without a null check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ConnectionState GetConnectionState(BaseConnectionElement connection)
        {
            var connectionState = new ConnectionState();
            connectionState.Id = connection.Id.ToString();
            connectionState.OutputElement = connection.OutputElement.Id.ToString();
            connectionState.InputElement = connection.InputElement.Id.ToString();

            var path = connection.Path;
            // With no path, IsFound keeps its default and the three point lists stay empty. On
            // restore the connection still gets a new, empty Path.
            if (path != null)
            {
                connectionState.IsFound = path.IsFound;

                // All points, path points and merged points go into separate lists.
                // RestoreConnectionElement refills each one into the matching list of a new Path.
                path.AllPoints.ForEach(point => connectionState.AllPoints.Add(GetPointState(point.X, point.Y)));
                path.PathPoints.ForEach(point => connectionState.PathPoints.Add(GetPointState(point.X, point.Y)));
                path.MergedPoints.ForEach(point => connectionState.MergedPoints.Add(GetPointState(point.X, point.Y)));
            }

            // Each crossing info pairs a point with a crossing status. The status is stored as an
            // int and cast back to BaseConnectionElement.CrossingStatus on restore.
            foreach (var crossingInfo in connection.CrossingInfos)
            {
                var crossingInfoState = new CrossingInfoState();
                crossingInfoState.Point.X = crossingInfo.Key.X;
                crossingInfoState.Point.Y = crossingInfo.Key.Y;
                crossingInfoState.Directions = (int)crossingInfo.Value;
                connectionState.CrossingInfos.Add(crossingInfoState);
            }

            return connectionState;
        }

        /// <summary>
        /// Used by GetConnectionState only, to wrap one path coordinate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private PointState GetPointState(double x, double y)
        {
            var pointState = new PointState();
            pointState.X = x;
            pointState.Y = y;

            return pointState;
        }

        /// <summary>
        /// Records the placeholder's type, its io group's type and name, its id and position. When
        /// an io element is attached, that element is captured as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddIoPlaceholderToBlockState(BlockIoPlaceholder blocIoPlaceholder, BlockState blockState)
        {
            IoPlaceholderState pState;
            pState = new IoPlaceholderState();
            pState.Type = blocIoPlaceholder.GetType().ToString();
            pState.IoGroupType = blocIoPlaceholder.IoGroup.GetType().ToString();
            pState.IoGroupName = blocIoPlaceholder.IoGroup.IoGroupName;
            pState.Id = blocIoPlaceholder.Id.ToString();
            pState.X = blocIoPlaceholder.X;
            pState.Y = blocIoPlaceholder.Y;

            // IoElementState stays null for an empty placeholder. RestorePlaceholderState then
            // skips the io restore and leaves the placeholder empty.
            if (blocIoPlaceholder.IoElement != null) // if io is connected
            {
                pState.IoElementState = GetIoState(blocIoPlaceholder.IoElement);
            }
            blockState.PlaseholderStates.Add(pState);
        }

        /// <summary>
        /// Captures an io element's names, id, type, position, parameter address data, pin init
        /// value, current value, inverter selection and labels. When the element has a diagram
        /// output placeholder, that placeholder is captured too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IoState GetIoState(BaseIoElement ioElement)
        {
            var ioState = new IoState();
            ioState.DisplayName = ioElement.DisplayName;
            ioState.ShortName = ioElement.ShortName;
            ioState.Id = ioElement.Id.ToString();
            ioState.Type = ioElement.GetType().ToString();
            ioState.X = ioElement.X;
            ioState.Y = ioElement.Y;
            ioState.IoElementIdentifier = ioElement.IoElementIdentifier;
            ioState.ParameterAddressType = ioElement.ParameterAddressType;
            ioState.ParameterAddress = ioElement.ParameterAddress;
            ioState.FormattedParameterAddress = ioElement.FormattedParameterAddress;
            ioState.PinInitValue = ioElement.PinInitValue;

            // Value is written only when GetValue returns non-null. A null Value makes
            // RestoreIoElement skip SetValue, so the new element keeps its default value.
            if (ioElement.GetValue() != null)
            {
                ioState.Value = ioElement.GetStringValue();
            }

            // Only boolean io elements that have an inverter with a ValueInverterItem selected
            // store the selection's ValueType as an int. Otherwise ValueInverterType keeps its
            // default.
            if (ioElement is BooleanIoElement boolIo && boolIo.ValueInverter != null)
            {
                if (boolIo.ValueInverter.SelectedItem is ValueInverterItem selectedInverterItem)
                    ioState.ValueInverterType = (int)selectedInverterItem.ValueType;
            }

            ioState.HasLabel = ioElement.HasLabel;

            // Whitespace-only label text is not stored, so on restore the element keeps its
            // default header and content.
            if (!string.IsNullOrWhiteSpace(ioElement.LabelHeader))
            {
                ioState.LabelHeader = ioElement.LabelHeader;
            }

            if (!string.IsNullOrWhiteSpace(ioElement.LabelContent))
            {
                ioState.LabelContent = ioElement.LabelContent;
            }

            // The element must derive from BaseBlockIoElement; otherwise this cast throws
            // InvalidCastException. Standalone inputs pass through here as well.
            if (((BaseBlockIoElement)ioElement).DiagramOutputPlaceholder != null)
            {
                AddDiagramPlaceholderState(ioElement, ioState);
            }

            return ioState;
        }

        /// <summary>
        /// Stores type, id and position of the placeholder an io element feeds into a diagram
        /// output, plus the io element connected to it, if any. Unlike
        /// AddIoPlaceholderToBlockState, no io group data is recorded, and
        /// RestoreDiagramPlaceholder reads none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddDiagramPlaceholderState(BaseIoElement ioElement, IoState ioState)
        {
            var diagOutputPlaceholder = ((BaseBlockIoElement)ioElement).DiagramOutputPlaceholder;
            IoPlaceholderState pState;
            pState = new IoPlaceholderState();
            pState.Type = diagOutputPlaceholder.GetType().ToString();
            pState.Id = diagOutputPlaceholder.Id.ToString();
            pState.X = diagOutputPlaceholder.X;
            pState.Y = diagOutputPlaceholder.Y;

            if (diagOutputPlaceholder.IoElement != null) // if io is connected
            {
                SetIoElementState(diagOutputPlaceholder.IoElement, pState);
            }

            ioState.DiagramPlaceholderState = pState;
        }

        /// <summary>
        /// Captures the io element sitting in a diagram output placeholder. Unlike GetIoState, it
        /// records Order but no inverter state and no further diagram placeholder, so nesting stops
        /// at this level.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetIoElementState(BaseIoElement ioElement, IoPlaceholderState placeholderState)
        {
            var ioState = new IoState();
            ioState.DisplayName = ioElement.DisplayName;
            ioState.ShortName = ioElement.ShortName;
            ioState.Id = ioElement.Id.ToString();
            ioState.Type = ioElement.GetType().ToString();
            ioState.IoElementIdentifier = ioElement.IoElementIdentifier;
            ioState.ParameterAddressType = ioElement.ParameterAddressType;
            ioState.ParameterAddress = ioElement.ParameterAddress;
            ioState.FormattedParameterAddress = ioElement.FormattedParameterAddress;
            ioState.PinInitValue = ioElement.PinInitValue;
            ioState.X = ioElement.X;
            ioState.Y = ioElement.Y;
            // Order is stored unsigned, so negative values are clamped: an Order of -3 is saved as
            // 0, and 5 is saved as 5u. RestoreDiagramOutputElement casts it back to int.
            ioState.Order = ioElement.Order >= 0 ? (uint)ioElement.Order : 0u;

            // The state is attached before its remaining fields are filled. That is enough because
            // the later writes go to the same object.
            placeholderState.IoElementState = ioState;

            if (ioElement.GetValue() != null)
            {
                ioState.Value = ioElement.GetStringValue();
            }

            ioState.HasLabel = ioElement.HasLabel;

            if (!string.IsNullOrWhiteSpace(ioElement.LabelHeader))
            {
                ioState.LabelHeader = ioElement.LabelHeader;
            }

            if (!string.IsNullOrWhiteSpace(ioElement.LabelContent))
            {
                ioState.LabelContent = ioElement.LabelContent;
            }
        }

        /// <summary>
        /// Rebuilds sequence state elements, each with its full diagram, and the sequence host
        /// connections from a saved state. Crossing points and arrow positions are added to the
        /// factory the caller passes in. Controls are returned through the out parameters and are
        /// not added to any host here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RestoreFromState(SequenceHostState hostState,
                out IEnumerable<IStateExtractable> sequenceProgramStates,
                out IStateExtractable baseProgramState,
                BaseConnectionFactory connectionFactory, out List<BaseConnectionElement> connections)
        {
            ObservableCollection<SequenceStateElement> sequenceProgramStateList = new ObservableCollection<SequenceStateElement>();

            // The base program element is restored separately and left out of
            // sequenceProgramStateList. Connections are resolved only against that list, so a
            // connection can't reach the base program element.
            SequenceStateElement baseProgramStateElement = null;
            if (hostState.BaseProgramStateElement != null)
            {
                baseProgramStateElement = RestoreSequenceStateElement(hostState.BaseProgramStateElement);
            }

            // Every element, with its diagram, is created before any connection, because
            // RestoreConnectionElement finds connection endpoints by Guid in this list.
            foreach (var element in hostState.SequenceProgramStateElements)
            {
                SequenceStateElement seqStateElement;
                seqStateElement = RestoreSequenceStateElement(element);
                sequenceProgramStateList.Add(seqStateElement);
            }

            connections = new List<BaseConnectionElement>();

            foreach (var connection in hostState.Connections)
            {
                connections.Add(RestoreConnectionElement(sequenceProgramStateList.ToList(), connection, connectionFactory));
            }

            foreach (var crossingPoint in hostState.CrossingPoints)
            {
                RestoreCrossingPoint(connectionFactory, crossingPoint);
            }

            foreach (var arrowPosition in hostState.ArrowPositions)
            {
                RestoreArrowPosition(connectionFactory, arrowPosition);
            }

            // Select is deferred, so the caller's sequence casts the list items only when it is
            // enumerated.
            sequenceProgramStates = sequenceProgramStateList.Select(x => (IStateExtractable)x);
            baseProgramState = baseProgramStateElement;
        }

        /// <summary>
        /// Resolves and instantiates the saved element type, then applies id, name, order, position
        /// and the nested diagram. It throws when the type can't be resolved or the id is null. A
        /// malformed id string makes the Guid constructor throw a FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SequenceStateElement RestoreSequenceStateElement(SequenceStateElementState sequenceStateElementState)
        {
            SequenceStateElement sequenceStateElement;

            var elementType = ResolveType(sequenceStateElementState.Type, typeof(SequenceStateElement));
            if (elementType == null)
                throw new Exception("Sequence state type is null: " + sequenceStateElementState.Type);

            sequenceStateElement = (SequenceStateElement)Activator.CreateInstance(elementType);

            if (sequenceStateElementState.Id == null)
                throw new Exception(nameof(sequenceStateElementState.Id));

            sequenceStateElement.SetId(new Guid(sequenceStateElementState.Id));
            sequenceStateElement.DisplayName = sequenceStateElementState.DisplayName;
            sequenceStateElement.Order = sequenceStateElementState.Order;
            sequenceStateElement.X = sequenceStateElementState.X;
            sequenceStateElement.Y = sequenceStateElementState.Y;

            // Runs after the element's scalar properties are set; it replaces the element's
            // DiagramHost with a fully rebuilt one.
            RestoreDiagramHost(sequenceStateElementState, sequenceStateElement);

            return sequenceStateElement;
        }

        /// <summary>
        /// Gives the element a new DiagramHost and fills it in a fixed order: blocks, connections,
        /// crossing points, arrow positions, then standalone inputs. Blocks come first because
        /// block restore creates the placeholders that connections look up by Guid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RestoreDiagramHost(SequenceStateElementState sequenceStateElementState, SequenceStateElement sequenceStateElement)
        {
            sequenceStateElement.DiagramHost = new DiagramHost();

            var diagramHost = sequenceStateElement.DiagramHost as DiagramHost;
            var diagramHostState = sequenceStateElementState.DiagramHostState;

            foreach (var blockState in diagramHostState.Blocks)
            {
                RestoreBlockElement(blockState, diagramHost);
            }

            foreach (var connectionState in diagramHostState.Connections)
            {
                RestoreConnectionElement(connectionState, diagramHost);
            }

            // The points go onto the new host's own connection factory. That factory must be a
            // BaseConnectionFactory, or the null from the 'as' cast makes the Add fail.
            foreach (var crossingPoint in diagramHostState.CrossingPoints)
            {
                RestoreCrossingPoint((diagramHost.ConnectionFactory as BaseConnectionFactory), crossingPoint);
            }

            foreach (var arrowPosition in diagramHostState.ArrowPositions)
            {
                RestoreArrowPosition((diagramHost.ConnectionFactory as BaseConnectionFactory), arrowPosition);
            }

            // A null placeholder makes RestoreIoElement convert each element to a standalone input
            // and add it straight to this element's diagram host items.
            foreach (var standAloneInput in diagramHostState.StandAloneInputStates)
            {
                RestoreIoElement(standAloneInput, null, sequenceStateElement);
            }
        }

        /// <summary>
        /// Builds a sequence host connection between two restored sequence state elements and
        /// copies its path and crossing data. Each end is found by Guid with FirstOrDefault; an id
        /// without a match gives null, which goes to the constructor unchecked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private BaseConnectionElement RestoreConnectionElement(List<SequenceStateElement> seqStateElements, ConnectionState connectionState, BaseConnectionFactory connectionFactory)
        {
            var element1Guid = new Guid(connectionState.OutputElement);
            var element2Guid = new Guid(connectionState.InputElement);

            var inputElement = seqStateElements.FirstOrDefault(x => x.Id == element1Guid);
            var outputElement = seqStateElements.FirstOrDefault(x => x.Id == element2Guid);

            var newConnectionElement = new SequenceHostConnectionElement(connectionFactory, inputElement, outputElement);

            RestoreConnectionElement(connectionState, newConnectionElement);
            return newConnectionElement;
        }

        /// <summary>
        /// Shared by both connection restore paths. A new Path is always assigned, so a connection
        /// saved without a path comes back with an empty one. The crossing infos are keyed by their
        /// point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RestoreConnectionElement(ConnectionState connectionState, BaseConnectionElement newConnectionElement)
        {
            newConnectionElement.Path = new Path();
            connectionState.AllPoints.ForEach(point => newConnectionElement.Path.AllPoints.Add(new Point(point.X, point.Y)));
            connectionState.PathPoints.ForEach(point => newConnectionElement.Path.PathPoints.Add(new Point(point.X, point.Y)));
            connectionState.MergedPoints.ForEach(point => newConnectionElement.Path.MergedPoints.Add(new Point(point.X, point.Y)));
            newConnectionElement.Path.IsFound = connectionState.IsFound;
            foreach (var crossingInfo in connectionState.CrossingInfos)
            {
                newConnectionElement.CrossingInfos.Add(new Point(crossingInfo.Point.X, crossingInfo.Point.Y), (BaseConnectionElement.CrossingStatus)crossingInfo.Directions);
            }
        }

        /// <summary>
        /// Creates the block from its saved type name, copies its scalar and extension-handle data,
        /// rebuilds its placeholders and adds the block to the host's items last. It throws when
        /// the type is unresolved or the id is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RestoreBlockElement(BlockState blockState, DiagramHost diagramHost)
        {
            var elementType = ResolveType(blockState.Type, typeof(BlockElement));
            if (elementType == null)
                throw new Exception("Block type is null: " + blockState.Type);

            var blockElement = (BlockElement)Activator.CreateInstance(elementType);

            if (blockState.Id == null)
                throw new Exception(nameof(blockState.Id));

            blockElement.SetId(new Guid(blockState.Id));

            blockElement.BlockIdentifier = blockState.BlockIdentifier;
            blockElement.Order = blockState.Order;
            blockElement.ExecutionId = blockState.ExecutionId;
            blockElement.DisplayName = blockState.DisplayName;
            blockElement.ShortName = blockState.ShortName;
            blockElement.X = blockState.X;
            blockElement.Y = blockState.Y;
            blockElement.IsExtendable = blockState.IsExtendable;
            blockElement.MaxVisibleInputCount = blockState.MaxVisibleInputCount;
            blockElement.MinVisibleInputCount = blockState.MinVisibleInputCount;

            foreach (var inputGroup in blockState.AdditiveInputGroups)
            {
                ExtensionHandle.AdditiveInputGroup aig = new ExtensionHandle.AdditiveInputGroup();
                foreach (var input in inputGroup.Inputs)
                {
                    ExtensionHandle.AdditiveInput ai = new ExtensionHandle.AdditiveInput();
                    ai.Name = input.Name;
                    ai.Type = (ExtensionHandle.AdditiveInput.InputType)input.Type;
                    aig.Inputs.Add(ai);
                }
                blockElement.ExtensionHandle.AdditiveInputGroups.Add(aig);
            }
            blockElement.ExtensionHandle.NextAdditiveInputGroup = blockState.NextAdditiveInputGroup;
            blockElement.ExtensionHandle.NextAdditiveInputInOnlyInputGroup = blockState.NextAdditiveInputInOnlyInputGroup;
            blockElement.ExtensionHandle.DestinationIndexForNextAdditiveInputGroup = blockState.DestinationIndexForNextAdditiveInputGroup;

            // When the block's constructor set no output placeholder, a default one is supplied:
            // analog when the saved BlockType differs from the enum default, digital otherwise.
            // Any saved Output placeholder then replaces it in RestorePlaceholderState.
            if (blockElement.OutputPlaceholder == null)
            {
                if (blockState.BlockType != default(BlockType))
                {
                    blockElement.OutputPlaceholder = new AnalogInputPlaceholder();
                }
                else
                {
                    blockElement.OutputPlaceholder = new DigitalInputPlaceholder();
                }
            }

            // The counter tells the first saved Output placeholder apart from later ones. For
            // example, saved placeholders In, In, Out, Out give two collected inputs. The first
            // Out becomes OutputPlaceholder as the counter goes from 0 to 1, and the second is
            // added through AddAdditionalOutput as it goes from 1 to 2.
            var inputPlaceholders = new ObservableCollection<BlockIoPlaceholder>();
            int outputCounter = 0;

            foreach (var placeholderState in blockState.PlaseholderStates)
            {
                RestorePlaceholderState(placeholderState, inputPlaceholders, blockElement, ref outputCounter);
            }

            // The collected inputs replace the block's input collection as a whole, so any inputs
            // its constructor created are dropped.
            blockElement.InputPlaceholders = inputPlaceholders;

            diagramHost.Items.Add(blockElement);
        }

        /// <summary>
        /// Rebuilds one block placeholder: its type, id, a fresh io group, parent block, position
        /// and any attached io element. It then files the placeholder by its Type. It throws when
        /// the placeholder type, id or io group type is missing or can't be resolved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RestorePlaceholderState(IoPlaceholderState placeholderState,
            ICollection<BlockIoPlaceholder> blockPlaceholders,
            BlockElement blockElement, ref int outputCounter)
        {
            if (placeholderState.Type == null)
                throw new Exception(nameof(placeholderState.Type));

            var phType = ResolveType(placeholderState.Type, typeof(BlockIoPlaceholder));

            if (phType == null)
            {
                throw new Exception("Placeholder type is null: " + placeholderState.Type);
            }

            BlockIoPlaceholder currentPh;
            currentPh = (BlockIoPlaceholder)Activator.CreateInstance(phType);

            if (placeholderState.Id == null)
                throw new Exception(nameof(placeholderState.Id));

            currentPh.SetId(new Guid(placeholderState.Id));

            if (placeholderState.IoGroupType == null)
                throw new Exception(nameof(placeholderState.IoGroupType));

            // The io group is rebuilt from its type name with Activator.CreateInstance, so any io
            // group state other than its name is not carried over.
            var ptype = ResolveType(placeholderState.IoGroupType, typeof(BaseIoGroup));

            if (ptype == null)
                throw new Exception("IoGroupType is null: " + placeholderState.IoGroupType);

            var gptype = (BaseIoGroup)Activator.CreateInstance(ptype);
            // An empty or null saved name leaves the group's default name in place.
            if (!string.IsNullOrEmpty(placeholderState.IoGroupName))
            {
                gptype.IoGroupName = placeholderState.IoGroupName;
            }

            currentPh.IoGroup = gptype;

            // ParentBlock is set before the io element is restored, because a diagram placeholder
            // created below copies ParentBlock from this placeholder.
            currentPh.ParentBlock = blockElement;
            currentPh.X = placeholderState.X;
            currentPh.Y = placeholderState.Y;

            if (placeholderState.IoElementState != null)
            {
                RestoreIoElement(placeholderState, currentPh);
            }

            // An Input placeholder goes into the collection that becomes InputPlaceholders. An
            // Output placeholder becomes the main output the first time and an additional output
            // after that. A placeholder of any other Type is left attached to neither.
            if (currentPh.Type == BlockIoPlaceholderType.Input)
            {
                blockPlaceholders.Add(currentPh);
            }
            else if (currentPh.Type == BlockIoPlaceholderType.Output)
            {
                if (outputCounter == 0)
                {
                    blockElement.OutputPlaceholder = currentPh;
                }
                else
                {
                    blockElement.AddAdditionalOutput(currentPh);
                }
                outputCounter++;
            }
        }

        /// <summary>
        /// Builds a diagram connection between two placeholders already restored on the host,
        /// copies its path data and adds the connection to the host's items. It throws when either
        /// Guid finds no placeholder.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RestoreConnectionElement(ConnectionState connection, DiagramHost diagHost)
        {
            var guid1 = new Guid(connection.OutputElement);
            var guid2 = new Guid(connection.InputElement);

            var input = (BlockIoPlaceholder)diagHost.GetIoPlaceholder(guid1);

            if (input == null)
                throw new Exception(nameof(input));

            var output = (BlockIoPlaceholder)diagHost.GetIoPlaceholder(guid2);

            if (output == null)
                throw new Exception(nameof(output));

            var connElement = new DiagramHostConnectionElement((BaseConnectionFactory)diagHost.ConnectionFactory,
                input,
                output);

            RestoreConnectionElement(connection, connElement);
            diagHost.Items.Add(connElement);
        }

        /// <summary>
        /// Adds a saved crossing point to the given factory, which must be non-null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RestoreCrossingPoint(BaseConnectionFactory connectionFactory, PointState crossingPointState)
        {
            connectionFactory.CrossingPoints.Add(new Point(crossingPointState.X, crossingPointState.Y));
        }

        /// <summary>
        /// Adds a saved arrow position to the given factory, which must be non-null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RestoreArrowPosition(BaseConnectionFactory connectionFactory, PointState arrowPosition)
        {
            connectionFactory.ArrowPositions.Add(new Point(arrowPosition.X, arrowPosition.Y));
        }

        /// <summary>
        /// Creates an io element from its saved type and applies the saved state. With a
        /// placeholder, the element is set into it; with none, it becomes a standalone input. The
        /// element is added to the diagram host only when a sequence state element is passed. It
        /// throws when the type can't be resolved or the id is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private BaseIoElement RestoreIoElement(IoState ioState, BlockIoPlaceholder blockIoPlaceholder, SequenceStateElement sequenceStateElement)
        {
            BaseBlockIoElement createdIoElement;

            var type = ResolveType(ioState.Type, typeof(BaseBlockIoElement));
            if (type == null)
                throw new Exception("IoState type is null. Id: " + ioState.Type);

            if (ioState.Id == null)
                throw new Exception(nameof(ioState.Id));

            createdIoElement = (BaseBlockIoElement)Activator.CreateInstance(type);

            // The placeholder link, or the standalone conversion, happens before the id and the
            // other properties are set on the element.
            if (blockIoPlaceholder != null)
            {
                blockIoPlaceholder.SetIoElement(createdIoElement);
            }
            else
            {
                createdIoElement.ConvertsToStandAloneInput();
            }

            createdIoElement.SetId(new Guid(ioState.Id));

            createdIoElement.DisplayName = ioState.DisplayName;
            createdIoElement.ShortName = ioState.ShortName;

            // A null saved value keeps the element's default, matching GetIoState, which writes a
            // value only when there is one.
            if (ioState.Value != null)
                createdIoElement.SetValue(ioState.Value);

            createdIoElement.X = ioState.X;
            createdIoElement.Y = ioState.Y;
            createdIoElement.HasLabel = ioState.HasLabel;

            // A saved label is always made visible again.
            if (createdIoElement.HasLabel)
                createdIoElement.IsLabelVisible = true;

            if (!string.IsNullOrWhiteSpace(ioState.LabelHeader))
                createdIoElement.LabelHeader = ioState.LabelHeader;

            if (!string.IsNullOrWhiteSpace(ioState.LabelContent))
                createdIoElement.LabelContent = ioState.LabelContent;

            createdIoElement.IoElementIdentifier = ioState.IoElementIdentifier;
            createdIoElement.ParameterAddress = ioState.ParameterAddress;
            createdIoElement.ParameterAddressType = ioState.ParameterAddressType;
            createdIoElement.FormattedParameterAddress = ioState.FormattedParameterAddress;
            createdIoElement.PinInitValue = ioState.PinInitValue;

            // Restores the diagram output placeholder this element feeds, together with the io
            // element that placeholder holds, if any, and links it back to this element.
            if (ioState.DiagramPlaceholderState != null)
            {
                RestoreDiagramPlaceholder(ioState.DiagramPlaceholderState, blockIoPlaceholder, createdIoElement);
                createdIoElement.DiagramOutputPlaceholder.ParentIoElement = createdIoElement;
            }

            // The inverter item is matched by its ValueType as an int. With no match,
            // FirstOrDefault gives null and nothing is selected.
            if (createdIoElement is BooleanIoElement boolIo && boolIo.ValueInverter != null)
            {
                boolIo.ValueInverter.SelectedItem = boolIo.ValueInverter.InverterItems.FirstOrDefault(x => (int)x.ValueType == ioState.ValueInverterType);
            }

            // Only the standalone path from RestoreDiagramHost passes a sequence state element, so
            // only standalone inputs are added to the host items here.
            if (sequenceStateElement != null)
            {
                sequenceStateElement.DiagramHost.Items.Add(createdIoElement);
            }

            return createdIoElement;
        }

        /// <summary>
        /// Restores the io element saved in a block placeholder. It checks that the saved type
        /// resolves, then delegates with a null sequence state element, so the element is not added
        /// to any host's items.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RestoreIoElement(IoPlaceholderState placeholderState, BlockIoPlaceholder blockIoPlaceholder)
        {
            if (ResolveType(placeholderState.IoElementState.Type, typeof(BaseBlockIoElement)) == null)
                throw new Exception("IoState type is null. Id: " + placeholderState.IoElementState.Type);

            var createdIoElement = RestoreIoElement(placeholderState.IoElementState, blockIoPlaceholder, null);
            blockIoPlaceholder.SetIoElement(createdIoElement);
        }

        /// <summary>
        /// Creates the diagram output placeholder saved for an io element, sets its id and parent
        /// block, fills in its io element when one was saved, and links placeholder and io element
        /// both ways. It throws when the type can't be resolved or the id is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RestoreDiagramPlaceholder(IoPlaceholderState diagState, BlockIoPlaceholder blockIoPlaceholder, BaseBlockIoElement ioElement)
        {
            var diagPlType = ResolveType(diagState.Type, typeof(BlockIoPlaceholder));
            if (diagPlType == null)
            {
                throw new Exception("Diagram placeholder type is null: " + diagState.Type);
            }
            BlockIoPlaceholder diagPlaceholder = (BlockIoPlaceholder)Activator.CreateInstance(diagPlType);

            if (diagState.Id == null)
                throw new Exception(nameof(diagState.Id));

            diagPlaceholder.SetId(new Guid(diagState.Id));

            // For standalone inputs no block placeholder exists, so the diagram placeholder is
            // left without a parent block.
            if (blockIoPlaceholder != null)
            {
                diagPlaceholder.ParentBlock = blockIoPlaceholder.ParentBlock;
            }

            if (diagState.IoElementState != null)
            {
                RestoreDiagramOutputElement(diagState, diagPlaceholder);
            }

            ioElement.DiagramOutputPlaceholder = diagPlaceholder;
            ioElement.DiagramOutputPlaceholder.ParentIoElement = ioElement;
        }

        /// <summary>
        /// Builds the diagram output element saved inside a diagram placeholder and sets it into
        /// that placeholder. It throws when the type can't be resolved as a concrete
        /// BaseDiagramOutputElement or the id is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RestoreDiagramOutputElement(IoPlaceholderState placeholderState, BlockIoPlaceholder diagPlaceholder)
        {
            var ioState = placeholderState.IoElementState;

            var type = ResolveType(ioState.Type, typeof(BaseDiagramOutputElement));
            if (type == null)
                throw new Exception("Diagram output type is null: " + ioState.Type);

            var outputElement = (BaseDiagramOutputElement)Activator.CreateInstance(type);

            if (ioState.Id == null)
                throw new Exception(nameof(ioState.Id));

            outputElement.SetId(new Guid(ioState.Id));
            outputElement.DisplayName = ioState.DisplayName;
            outputElement.ShortName = ioState.ShortName;
            outputElement.X = placeholderState.X;
            outputElement.Y = placeholderState.Y;
            outputElement.IoElementIdentifier = ioState.IoElementIdentifier;
            outputElement.ParameterAddress = ioState.ParameterAddress;
            outputElement.ParameterAddressType = ioState.ParameterAddressType;
            outputElement.FormattedParameterAddress = ioState.FormattedParameterAddress;
            outputElement.PinInitValue = ioState.PinInitValue;
            // The unsigned Order saved by SetIoElementState is cast back to int. A saved 0
            // restores as 0, even when it came from a clamped negative value.
            outputElement.Order = (int)ioState.Order;

            if (ioState.Value != null)
                outputElement.SetValue(ioState.Value);

            outputElement.HasLabel = ioState.HasLabel;

            if (outputElement.HasLabel)
                outputElement.IsLabelVisible = true;

            if (!string.IsNullOrWhiteSpace(ioState.LabelHeader))
                outputElement.LabelHeader = ioState.LabelHeader;

            if (!string.IsNullOrWhiteSpace(ioState.LabelContent))
                outputElement.LabelContent = ioState.LabelContent;

            // An ArgumentException from SetIoElement is rethrown as a plain Exception that carries
            // only its message, so callers catching ArgumentException won't catch it.
            try
            {
                diagPlaceholder.SetIoElement(outputElement);
            }
            catch (ArgumentException e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Turns a saved type name into a concrete type deriving from baseType. It returns null for
        /// a null name, an unknown name, an abstract type or an unrelated type; each caller then
        /// throws its own error.
        /// </summary>
        private static Type ResolveType(string typeName, Type baseType)
        {
            if (typeName == null)
                return null;

            // Given a name without an assembly qualifier, Type.GetType searches only the calling
            // assembly and the core library, and returns null when nothing matches there.
            var type = Type.GetType(typeName);
            if (type == null || type.IsAbstract || !baseType.IsAssignableFrom(type))
                return null;

            return type;
        }
    }
}
