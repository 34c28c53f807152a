/*
 * Handles deletion of selected diagram elements, rubber-band selection, placement of blocks left
 * at the origin, and forwarding of work-mode changes. Deletion walks a copy of Items and removes
 * selected block inputs, diagram outputs hanging off block outputs, selected blocks and selected
 * stand-alone IO elements. It collects the connections each removal returns. The first removal in
 * a command pushes one undo snapshot, tracked by hasToSaveState, so the whole command undoes as
 * one step. Afterwards the connections are refreshed, and the parent sequence host is refreshed
 * too when state transitions were removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Messaging;

namespace Dravevio.NextGenAP.Controls.Hosts
{
    /// <summary>
    /// Interaction logic for DiagramHost.xaml
    /// </summary>
    public partial class DiagramHost : BaseConnectionHost
    {
        /// <summary>
        /// Only the diagram of the base program sequence state deletes directly. Any other state
        /// hands the command to its sequence host.
        /// </summary>
        public override void DeleteCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Without a parent state or host there is nowhere to route the command, so it only
            // logs and stops.
            if (ParentSequenceState == null || ParentSequenceState.SequenceHost == null)
            {
                Console.Out.WriteLine("No parent sequence state available.");
                return;
            }

            if (ParentSequenceState.SequenceHost.BaseProgramSequenceState == null)
                return;

            // Deleting from another sequence state is handled by that state
            if (!ParentSequenceState.Equals(ParentSequenceState.SequenceHost.BaseProgramSequenceState))
            {
                ParentSequenceState.SequenceHost.DeleteCommandExecute(sender, e);
                return;
            }

            // connectionsToDelete gathers the connections returned by deleted block inputs and
            // whole blocks. otherConnectionsToDelete gathers those returned by deleted diagram
            // outputs. Both lists go to RefreshConnections.
            List<BaseConnectionElement> connectionsToDelete = new List<BaseConnectionElement>();
            List<BaseConnectionElement> otherConnectionsToDelete = new List<BaseConnectionElement>();

            // execute marks a removal whose connections were collected. hasToSaveState makes sure
            // the undo snapshot is taken only once. hasStateTransitionIoElements requests the
            // parent host refresh at the end.
            bool execute = false,
                hasElementsToDelete = false,
                hasToSaveState = false,
                hasStateTransitionIoElements = false;

            // Iterating a ToList copy keeps the loop independent of elements being removed from
            // Items.
            var elementsToDelete = Items.OfType<BaseElement>().ToList();

            foreach (var e1 in elementsToDelete)
            {
                if (e1 is BlockElement be)
                {
                    // Placeholders that have no IO element, or whose element is not a
                    // BaseBlockIoElement, are skipped. Only selected input elements are deleted.
                    foreach (var plchIo in be.InputPlaceholders)
                    {
                        if (plchIo.IoElement == null)
                            continue;

                        var iOElement = (plchIo.IoElement as BaseBlockIoElement);

                        if (iOElement == null) 
                            continue;

                        if (!iOElement.IsSelected)
                            continue;

                        hasElementsToDelete = true;

                        if (!hasToSaveState)
                        {
                            UndoRedo.Instance.SaveStateToUndoStack("Diagram", -1, -1);
                        }

                        connectionsToDelete.AddRange((IEnumerable<BaseConnectionElement>)iOElement.DeleteElement(false, false));

                        execute = true;

                        // Redraws the placeholder once its element has been deleted.
                        plchIo.InvalidateVisual();
                        plchIo.UpdateLayout();

                        hasToSaveState = true;
                    }

                    if (be.OutputPlaceholder != null && be.OutputPlaceholder.IoElement.IsSelected)
                    {
                        hasElementsToDelete = true;
                    }

                    // Gathers the main output and any additional outputs, because each of them may
                    // carry a diagram output element.
                    var standAloneIoElements = new List<BaseBlockIoElement>();

                    if (be.OutputPlaceholder != null)
                    {
                        standAloneIoElements.Add(be.OutputPlaceholder.IoElement as BaseBlockIoElement);
                    }
                    
                    standAloneIoElements.AddRange(be.GetAdditionalOutputs().Select(x => x.IoElement as BaseBlockIoElement));

                    foreach (var standAloneIoElement in standAloneIoElements)
                    {
                        if (standAloneIoElement == null)
                            continue;

                        if (standAloneIoElement.IsSelected)
                        {
                            hasElementsToDelete = true;
                        }

                        var dioe = standAloneIoElement.DiagramOutputPlaceholder.IoElement as BaseDiagramOutputElement;

                        if (dioe == null)
                            continue;

                        // A diagram output is deleted when it is selected, or when any of its
                        // connections has a selected InputElement. For example, an unselected
                        // output whose only connection starts at a selected element is still
                        // removed.
                        if (!dioe.IsSelected)
                        {
                            if (!GetConnections(dioe).Any(c => c.InputElement != null && c.InputElement.IsSelected))
                                continue;
                        }

                        hasElementsToDelete = true;

                        if (!hasToSaveState)
                        {
                            UndoRedo.Instance.SaveStateToUndoStack("Diagram", -1, -1);
                        }

                        otherConnectionsToDelete.AddRange((IEnumerable<BaseConnectionElement>)dioe.DeleteElement(false, false));

                        execute = true;

                        standAloneIoElement.DiagramOutputPlaceholder.InvalidateVisual();
                        standAloneIoElement.DiagramOutputPlaceholder.UpdateLayout();

                        // One DiagramOutputListChangedMessage is published for each removed
                        // diagram output.
                        Messager.Instance.Publish(new DiagramOutputListChangedMessage());

                        hasToSaveState = true;

                        // A deleted state transition output sets the flag that triggers the
                        // refresh of the parent host below.
                        if (dioe is StateTransitionDiagramOutput)
                        {
                            hasStateTransitionIoElements = true;
                        }
                    }

                    if (be.IsSelected)
                    {
                        hasElementsToDelete = true;

                        if (!hasToSaveState)
                        {
                            UndoRedo.Instance.SaveStateToUndoStack("Diagram", -1, -1);
                        }

                        // The out flag reports whether the deleted block held state transitions.
                        connectionsToDelete.AddRange((IEnumerable<BaseConnectionElement>)be.DeleteElement(false, out bool hasStateTransitions, false));

                        if (hasStateTransitions)
                        {
                            hasStateTransitionIoElements = true;
                        }

                        execute = true;
                        hasToSaveState = true;
                    }

                    // Runs for every block, whether or not anything inside it was deleted.
                    SetToFront(null);

                    be.InvalidateVisual();
                    be.UpdateLayout();
                }
                else if (e1 is BaseBlockIoElement blockIoElement && blockIoElement.IsSelected)
                {
                    // Selected stand-alone block IO elements are deleted directly. Their returned
                    // connections are not collected, and execute is not set.
                    hasElementsToDelete = true;
                    
                    if (!hasToSaveState)
                    {
                        UndoRedo.Instance.SaveStateToUndoStack("Diagram", -1, -1);
                    }

                    blockIoElement.DeleteElement(false, false);

                    hasToSaveState = true;
                }
            }

            // Nothing selected inside a nested sequence state: request deletion of the state itself
            if (!hasElementsToDelete && !ParentSequenceState.Equals(ParentSequenceState.SequenceHost.BaseProgramSequenceState))
            {
                Messager.Instance.Publish(new DeleteSequenceStateRequestMessage(Channel, DriveNode, ParentSequenceState));
                return;
            }

            UnselectAllIoElements();

            // When connections were collected, RefreshConnections receives both lists. Otherwise
            // the existing connections are only redrawn, without recalculation.
            if (execute)
            {
                RefreshConnections(otherConnectionsToDelete, connectionsToDelete, false);
            }
            else
            {
                RefreshConnectionsWithoutRecalculation(Connections);
            }

            // The parent host's connections are refreshed only after a state transition output, or
            // a block holding transitions, was deleted.
            if (!hasStateTransitionIoElements || ParentSequenceState == null || ParentSequenceState.SequenceHost == null)
                return;

            ((BaseConnectionHost)ParentSequenceState.SequenceHost).RefreshConnections(((BaseConnectionHost)ParentSequenceState.SequenceHost).Connections, null, false);
        }

        /// <summary>
        /// Clears the current selection, then selects elements whose Bounds intersect rect.
        /// Elements with a negative Z-index and elements already selected are left out.
        /// </summary>
        internal void SelectDragged(Rect rect)
        {
            UnselectAll();

            var children = this.GetAllLogicalChildrenOfType<BaseElement>().ToList();

            var toBeSelected = children.Where(e => e.Bounds.IntersectsWith(rect)).ToList();

            List<BaseElement> hiddenElements = toBeSelected.Where(e => Canvas.GetZIndex(e) < 0).ToList();

            List<BaseElement> alreadySelected = toBeSelected.Where(e => e.IsSelected).ToList();

            toBeSelected = toBeSelected.Except(hiddenElements).ToList();

            toBeSelected = toBeSelected.Except(alreadySelected).ToList();

            foreach (var element in toBeSelected)
            {
                // Selection goes through a delegate looked up by element type. Types with no
                // delegate stay unselected.
                var select = GetSelectionDelegate(element.GetType());

                if (select == null)
                    continue;

                select((ISelectable)element);
            }

            // Brings the first newly selected block to the front, or passes null when none was
            // selected.
            SetToFront(toBeSelected.OfType<BlockElement>().FirstOrDefault());

            RefreshConnectionsWithoutRecalculation(Connections);
        }

        /// <summary>
        /// A block at exactly (0,0) counts as unplaced and is moved to a free column; all other
        /// blocks keep their position. Because the list holds the same block objects, each placed
        /// block occupies its column for the next search. For example, two unplaced blocks with
        /// nothing at x=210 land at x=210 and then x=480, both at y=60.
        /// </summary>
        public void ValidatePositionsOfBlocks()
        {
            var blocks = GetBlockElements().ToList();

            foreach (var block in blocks)
            {
                if (block.X != 0.0 || block.Y != 0.0)
                    continue;

                var position = GetNextFreeXPosition(blocks);

                block.X = position.X;
                block.Y = position.Y;
            }
        }

        /// <summary>
        /// Steps through columns starting at x=210 in increments of 270 until no block's X lies
        /// within 0.1 of x; y is always 60. For example, with blocks at x=210 and x=480 the result
        /// is (750, 60).
        /// </summary>
        private Point GetNextFreeXPosition(List<BlockElement> blocks)
        {
            double y = 60.0, x = 210.0;

            while (blocks.Any(block => Math.Abs(block.X - x) < 0.1))
                x += 270.0;

            return new Point(x, y);
        }

        /// <summary>
        /// Passes the work-mode change to blocks, stand-alone IO elements, block IO elements,
        /// diagram outputs and labeled items, in that order.
        /// </summary>
        public void OnWorkModeChanged()
        {
            GetBlockElements().ToList().ForEach(b => b.OnWorkModeChanged());
            GetStandAloneIoElements().ToList().ForEach(io => io.OnWorkModeChanged());
            GetBlockIoElements().ForEach(io => io.OnWorkModeChanged());
            GetAllDiagramOutputElements().ToList().ForEach(o => o.OnWorkModeChanged());
            Items.OfType<LabeledElement>().ToList().ForEach(l => l.OnWorkModeChanged());
        }
    }
}
