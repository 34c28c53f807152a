/*
 * Manages selection state in the diagram host and assigns block ordering. It clears selection
 * flags on blocks, wires, I/O placeholders, value inverters and stand-alone I/O elements, and can
 * select connections together with their ends. UnselectAll clears each kind of element in turn and
 * only then refreshes the element inspector. ReliableModelOrderAssignment gives feedback blocks
 * the first execution orders, in the sequence chosen by GetNextBlockInOrder, and then numbers the
 * remaining blocks. ResolveModelOrderDuplicates gives blocks flagged as duplicates the lowest
 * model orders not yet in use.
 */
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Core;
using Dravevio.NextGenAP.Core.Interfaces;
using Dravevio.Tools.Common.Localization;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dravevio.NextGenAP.Controls.Hosts
{
    public partial class DiagramHost : BaseConnectionHost
    {
        /// <summary>
        /// Make sure all value inverters are closed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseAllValueInverterLists()
        {
            // ToList materialises the inverters before any IsListOpen flag is changed, so the
            // enumeration is complete before the loop starts writing.
            GetAllValueInverters().ToList().ForEach(valueInverter => valueInverter.IsListOpen = false);
        }

        /// <summary>
        /// Unselect all elements.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnselectAll()
        {
            UnselectBlocks();
            UnselectConnections();
            this.UnselectAllIoElements();
            UnselectAllValueInverters();
            // The inspector is refreshed last so it reflects the state after all four unselect
            // steps.
            UpdateElementInspector();
        }

        /// <summary>
        /// Unselect all blocks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnselectBlocks()
        {
            // UnselectBlocks and UnselectConnections both clear SelectedItem, so calling either
            // one alone also drops the current single selection.
            SelectedItem = null;
            foreach (var block in GetBlockElements())
            {
                block.IsSelected = false;
            }
        }

        /// <summary>
        /// Unselect all connections.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnselectConnections()
        {
            SelectedItem = null;
            foreach (var wire in Connections)
            {
                wire.IsSelected = false;
            }
        }

        /// <summary>
        /// Select an item in the diagram.
        /// </summary>
        /// <param name="selectable">the element.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectItem(ISelectable selectable)
        {
            selectable.IsSelected = true;
        }

        /// <summary>
        /// Select an item (including all subelements) in the diagram.
        /// </summary>        
        /// <param name="selectable">the element.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectItemInHierarchy(ISelectable selectable)
        {
            // Only connection elements are handled, and any other type is just logged as a
            // warning. Selecting a wire also selects the value inverter on each end that is a
            // placeholder holding a BooleanIoElement; other ends are left as they are.
            if (selectable is BaseConnectionElement baseConnectionElement)
            {
                baseConnectionElement.IsSelected = true;
                if (baseConnectionElement.InputElement is BlockIoPlaceholder startingPlaceholder)
                {
                    (startingPlaceholder.IoElement as BooleanIoElement)?.ValueInverter.IsSelected = true;
                }

                if (baseConnectionElement.OutputElement is BlockIoPlaceholder startingPlaceholder2)
                {
                    (startingPlaceholder2.IoElement as BooleanIoElement)?.ValueInverter.IsSelected = true;
                }
            }
            else
            {
                System.Diagnostics.Trace.TraceWarning("Wrong parameter type.");
            }
        }

        /// <summary>
        /// Select an item (including all subelements) in the diagram.
        /// </summary>        
        /// <param name="selectable">the element.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectDiagramHierachy(ISelectable selectable)
        {
            // Selects an I/O element and, for each connection attached to it, both end elements
            // and the wire itself; any other type only produces a warning.
            if (selectable is BaseBlockIoElement blockIo)
            {
                blockIo.IsSelected = true;
                var attached = GetConnections(blockIo).ToList();
                if (attached.Any())
                {
                    foreach (var baseConnectionElement in attached)
                    {
                        baseConnectionElement.InputElement.IsSelected = true;
                        baseConnectionElement.OutputElement.IsSelected = true;
                        baseConnectionElement.IsSelected = true;
                    }
                }
            }
            else
            {
                System.Diagnostics.Trace.TraceWarning("Wrong parameter type.");
            }
        }

        /// <summary>
        /// Unselect all I/O elements.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnselectAllIoElements()
        {
            foreach (var block in this.GetBlockElements())
            {
                foreach (var input in block.InputPlaceholders)
                {
                    // An input whose element is not a BooleanIoElement, or has no inverter, is
                    // skipped entirely, so its own IsSelected flag is left unchanged; outputs
                    // below are cleared regardless.
                    if ((input.IoElement as BooleanIoElement)?.ValueInverter is null)
                    {
                        continue;
                    }

                    input.IsSelected = false;
                    (input.IoElement as BooleanIoElement)?.ValueInverter.IsSelected = false;
                    (input.IoElement as BooleanIoElement)?.ValueInverter.IsAdditionalSelected = false;
                }

                // The main output placeholder is appended to the additional outputs so that a
                // single loop clears every output of the block.
                var outputs = block.GetAdditionalOutputs().ToList();
                outputs.Add(block.OutputPlaceholder);
                foreach (var output in outputs)
                {
                    output.IsSelected = false;
                    (output.IoElement as BooleanIoElement)?.ValueInverter.IsSelected = false;
                    (output.IoElement as BooleanIoElement)?.ValueInverter.IsAdditionalSelected = false;
                }
            }

            // Stand-alone I/O elements also have their additional-selection flag cleared, not just
            // IsSelected.
            var ioElements = this.GetStandAloneIoElements();
            foreach (var ioElement in ioElements)
            {
                ioElement.IsSelected = false;
                ioElement.IsAdditionalSelected = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnselectAllValueInverters()
        {
            var blockElements = this.GetBlockElements();
            foreach (var block in blockElements)
            {
                var outputs = block.GetAdditionalOutputs().ToList();
                outputs.Add(block.OutputPlaceholder);
                // Only outputs whose element is a BooleanIoElement with a non-null inverter are
                // taken; inverters on inputs are cleared in UnselectAllIoElements instead.
                foreach (var valueInverter in outputs
                             .Where(output => (output.IoElement as BooleanIoElement)?.ValueInverter != null)
                             .Select(output => (output.IoElement as BooleanIoElement)?.ValueInverter))
                {
                    valueInverter.IsSelected = false;
                    valueInverter.IsAdditionalSelected = false;
                }
            }

            var ioElements = this.GetStandAloneIoElements();
            foreach (var ioElement in ioElements)
            {
                // For stand-alone elements, only an output placeholder holding a
                // BaseDiagramOutputElement is cleared; any other element is skipped.
                var outputElement = ioElement.DiagramOutputPlaceholder?.IoElement as BaseDiagramOutputElement;
                if (outputElement == null)
                {
                    continue;
                }

                outputElement.IsSelected = false;
                outputElement.IsAdditionalSelected = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ReliableModelOrderAssignment()
        {
            // An empty diagram leaves every block untouched.
            var allBlocks = this.GetBlockElements();
            if (!allBlocks.Any())
            {
                return;
            }

            var blocksWithFeedbackBlocks = allBlocks.Where(b => b.IsFeedbackBlock()).ToList();

            var modelOrder = 1;
            // Feedback blocks are numbered 1, 2, 3 and so on, in the order GetNextBlockInOrder
            // returns them. Each chosen block is removed, so the list shrinks every round. If that
            // call returns null, the method stops at once and the non-feedback blocks get no new
            // order.
            while (blocksWithFeedbackBlocks.Count > 0)
            {
                var nextBlock = GetNextBlockInOrder(blocksWithFeedbackBlocks);
                if (nextBlock == null)
                {
                    return;
                }

                nextBlock.ExecutionOrder = modelOrder;
                blocksWithFeedbackBlocks.Remove(nextBlock);
                modelOrder++;
            }

            var remainingBlocks = allBlocks.Where(b => !b.IsFeedbackBlock()).ToList();
            // Numbering of the remaining blocks continues after the highest ExecutionOrder among
            // all blocks, floored at 0. Example: if three feedback blocks get 1, 2 and 3 and no
            // other block holds a higher order, two remaining blocks get 4 and 5.
            var lastModelOrder = Math.Max(0, allBlocks.Max(b => b.ExecutionOrder));
            foreach (var block in remainingBlocks)
            {
                block.ExecutionOrder = ++lastModelOrder;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResolveModelOrderDuplicates()
        {
            var nextModelOrder = 1u;
            var usedModelOrders = new List<uint>();
            var duplicatedBlocks = new List<BlockElement>();
            // Inside a sequence, used orders are gathered from the blocks of all states, so a
            // reassigned order does not clash across states; only this diagram's flagged blocks
            // are renumbered.
            var sequenceHost = ParentSequenceState?.SequenceHost;

            if (sequenceHost != null)
            {
                var executionOrderedBlocks = sequenceHost.GetBlocksFromAllStates();
                var blocks = this.GetBlockElements().ToList();
                if (executionOrderedBlocks.Any())
                {
                    usedModelOrders.AddRange(executionOrderedBlocks
                        .Where(b => !b.HasDuplicateModelOrder)
                        .Select(b => b.ModelOrder)
                        .ToList());
                    duplicatedBlocks = blocks.Where(b => b.HasDuplicateModelOrder).ToList();
                }
            }
            else
            {
                var blocks = this.GetBlockElements().ToList();
                if (blocks.Any())
                {
                    usedModelOrders.AddRange(blocks
                        .Where(b => !b.HasDuplicateModelOrder)
                        .Select(b => b.ModelOrder)
                        .ToList());
                    duplicatedBlocks = blocks.Where(b => b.HasDuplicateModelOrder).ToList();
                }
            }

            foreach (var blockElement in duplicatedBlocks)
            {
                // Scans upward from the current candidate for the first order below 65535 that is
                // not in use. Example: with used orders {1, 2, 4} and two duplicates, the first
                // duplicate gets 3 and the second skips 4 and gets 5.
                while (nextModelOrder < 65535u && usedModelOrders.Contains(nextModelOrder))
                {
                    nextModelOrder++;
                }

                // Once the candidate reaches 65535, any remaining duplicates keep their current
                // model order.
                if (nextModelOrder >= 65535u)
                {
                    continue;
                }

                blockElement.ModelOrder = nextModelOrder;
                nextModelOrder++;
            }
        }
    }
}
