/*
 * Holds a serializable snapshot of one block: its identifiers, position, type, visible-input
 * limits, placeholder states and additive input groups. Each nested InputGroupState owns a list of
 * InputState entries, which pair a name with an integer type. Both constructors start their lists
 * empty, so a new state can be filled by adding items without null checks.
 */
using System;
using System.Collections.Generic;
using Dravevio.NextGenAP.Controls.BlockElements;

namespace Dravevio.NextGenAP.Controls.Io.StateProvider.Entities
{
    [Serializable]
    public class BlockState
    {
        public uint BlockIdentifier;

        public int Order;

        public uint ExecutionId;

        public BlockState()
        {
            // The lists start empty rather than null, but the public setters still let callers
            // replace them with null.
            this.PlaseholderStates = new List<IoPlaceholderState>();
            this.AdditiveInputGroups = new List<BlockState.InputGroupState>();
        }

        public string Id { get; set; }

        public string DisplayName { get; set; }

        public string ShortName { get; set; }

        public string Type { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public bool IsExtendable { get; set; }

        public BlockType BlockType { get; set; }

        public List<IoPlaceholderState> PlaseholderStates { get; set; }

        public List<BlockState.InputGroupState> AdditiveInputGroups { get; set; }

        public int MaxVisibleInputCount { get; set; }

        public int MinVisibleInputCount { get; set; }

        public int NextAdditiveInputGroup { get; set; }

        public int NextAdditiveInputInOnlyInputGroup { get; set; }

        public int DestinationIndexForNextAdditiveInputGroup { get; set; }

        [Serializable]
        public class InputGroupState
        {
            /// <summary>
            /// Inputs starts empty in the same way as the outer lists.
            /// </summary>
            public InputGroupState()
            {
                this.Inputs = new List<BlockState.InputState>();
            }

            public List<BlockState.InputState> Inputs { get; set; }
        }

        [Serializable]
        public class InputState
        {
            public string Name { get; set; }

            public int Type { get; set; }
        }
    }
}
