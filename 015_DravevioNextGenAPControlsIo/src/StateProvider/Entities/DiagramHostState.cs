/*
 * Serializable data holders record the saved state of a diagram host and a sequence host: blocks,
 * connections, crossing points, arrow positions and I/O elements. They carry no behaviour beyond
 * creating empty lists in their constructors. An IoState can point to its diagram placeholder, and
 * that placeholder can point back to an IoState. When both links are set to each other, the saved
 * object graph contains a two-way reference between them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Dravevio.NextGenAP.Core.Io;

namespace Dravevio.NextGenAP.Controls.Io.StateProvider.Entities
{
    [Serializable]
    public class DiagramHostState
    {
        public List<BlockState> Blocks { get; set; }

        public List<ConnectionState> Connections { get; set; }

        public List<PointState> CrossingPoints { get; set; }

        public List<PointState> ArrowPositions { get; set; }

        public List<IoState> StandAloneInputStates { get; set; }

        /// <summary>
        /// Every list starts empty rather than null, so code that fills the state can call Add
        /// directly. A setter can still replace any list with null afterwards.
        /// </summary>
        public DiagramHostState()
        {
            this.Blocks = new List<BlockState>();
            this.Connections = new List<ConnectionState>();
            this.CrossingPoints = new List<PointState>();
            this.ArrowPositions = new List<PointState>();
            this.StandAloneInputStates = new List<IoState>();
        }
    }
    [Serializable]
    public class IoPlaceholderState
    {
        public string IoGroupType { get; set; }

        public string IoGroupName { get; set; }

        /// <summary>
        /// This is the counterpart of IoState.DiagramPlaceholderState. If the two objects reference
        /// each other, the graph holds a cycle that a serializer must preserve by reference.
        /// </summary>
        public IoState IoElementState { get; set; }

        public string Type { get; set; }

        public string Id { get; set; }

        public double X { get; set; }

        public double Y { get; set; }
    }
    /// <summary>
    /// Like its neighbours, this class carries the [Serializable] attribute, so BinaryFormatter can
    /// handle graphs that reach an IoState, including DiagramHostState.StandAloneInputStates.
    /// </summary>
    [Serializable]
    public class IoState
    {
        public string DisplayName { get; set; }

        public string Id { get; set; }

        public string ShortName { get; set; }

        public string Type { get; set; }

        public IoPlaceholderState DiagramPlaceholderState { get; set; }

        public string Value { get; set; }

        public int ValueInverterType { get; set; }

        public bool HasLabel { get; set; }

        public string LabelHeader { get; set; }

        public string LabelContent { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public uint IoElementIdentifier { get; set; }

        public uint ParameterAddress { get; set; }

        public uint ParameterAddressType { get; set; }

        public string FormattedParameterAddress { get; set; }

        public uint PinInitValue { get; set; }

        public uint Order { get; set; }
    }
    [Serializable]
    public class SequenceHostState : IState
    {
        public SequenceStateElementState BaseProgramStateElement { get; set; }

        public List<SequenceStateElementState> SequenceProgramStateElements { get; set; }

        public int OrderOfActiveState { get; set; }

        public string Id { get; set; }

        public List<ConnectionState> Connections { get; set; }

        public List<PointState> CrossingPoints { get; set; }

        public List<PointState> ArrowPositions { get; set; }

        /// <summary>
        /// Only the list properties are created here. BaseProgramStateElement and Id stay null, and
        /// OrderOfActiveState stays 0, until they are assigned.
        /// </summary>
        public SequenceHostState()
        {
            this.SequenceProgramStateElements = new List<SequenceStateElementState>();
            this.Connections = new List<ConnectionState>();
            this.CrossingPoints = new List<PointState>();
            this.ArrowPositions = new List<PointState>();
        }
    }
}
