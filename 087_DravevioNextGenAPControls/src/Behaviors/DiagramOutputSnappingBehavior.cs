/*
 * Lets a diagram output element snap onto a block's output or be removed by dropping it on the
 * shelf. It subscribes to three drop messages on the global Messager, and each handler ignores
 * messages whose element is not the attached one. Drops onto the diagram go through Snap. Snap
 * takes the last closest free output placeholder from the diagram host helper, checks the type,
 * saves undo state and adds the output to the target block. It then detaches the output from its
 * previous placeholder and refreshes the collected connections. Both the snap and the shelf path
 * publish DiagramOutputListChangedMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Messaging;
using Core.Lib.BaseClass;
using Dravevio.Tools.Common.Localization;


using System.Windows.Interactivity;

namespace Dravevio.NextGenAP.Controls.Behaviors
{
    public class DiagramOutputSnappingBehavior : Behavior<BaseDiagramOutputElement>
    {
        /// <summary>
        /// The attached element, set in OnAttached; every handler compares the dropped element
        /// against it with Equals.
        /// </summary>
        private BaseDiagramOutputElement _diagramOutputElement;

        /// <summary>
        /// The messages are global, so every attached behavior receives every drop and filters by
        /// identity.
        /// </summary>
        protected override void OnAttached()
        {
            Messager.Instance.Subscribe<NewIoElementDroppedMessage>(NewIoElementDropped);
            Messager.Instance.Subscribe<ExistingIoElementDroppedMessage>(ExistingIoElementDropped);
            Messager.Instance.Subscribe<ExistingIoElementDroppedToShelfMessage>(ExistingIoElementDroppedToShelf);

            _diagramOutputElement = AssociatedObject;
        }

        /// <summary>
        /// Unsubscribes the same three handlers so a detached element stops reacting; the cached
        /// element stays set.
        /// </summary>
        protected override void OnDetaching()
        {
            Messager.Instance.Unsubscribe<NewIoElementDroppedMessage>(NewIoElementDropped);
            Messager.Instance.Unsubscribe<ExistingIoElementDroppedMessage>(ExistingIoElementDropped);
            Messager.Instance.Unsubscribe<ExistingIoElementDroppedToShelfMessage>(ExistingIoElementDroppedToShelf);
        }

        /// <summary>
        /// Handles moving an output that was already placed; OriginalElement must be a
        /// BaseIoElement or null, because the direct cast throws otherwise.
        /// </summary>
        public void ExistingIoElementDropped(ExistingIoElementDroppedMessage message)
        {
            var draggedEl = message.Element as BaseIoElement;
            if (!Equals(draggedEl, _diagramOutputElement))
            {
                return;
            }

            Snap(draggedEl, (BaseIoElement)message.OriginalElement);
        }

        public void ExistingIoElementDroppedToShelf(ExistingIoElementDroppedToShelfMessage message)
        {
            var draggedEl = message.Element as BaseDiagramOutputElement;
            if (draggedEl == null)
            {
                return;
            }

            if (!Equals(draggedEl, _diagramOutputElement))
            {
                return;
            }

            // The parent I/O element is read before the delete so it can still be remeasured and
            // redrawn afterwards.
            var dios = (BaseIoElement)draggedEl.DiagramOutputPlaceholder.ParentIoElement;

            draggedEl.DeleteElement(true, true);

            dios.InvalidateMeasure();
            dios.InvalidateVisual();

            Messager.Instance.Publish(new DiagramOutputListChangedMessage());
        }

        public void NewIoElementDropped(NewIoElementDroppedMessage message)
        {
            var draggedEl = message.Element as BaseIoElement;
            if (!Equals(draggedEl, _diagramOutputElement))
            {
                return;
            }

            Snap(draggedEl, (BaseIoElement)message.OriginalElement);
        }

        /// <summary>
        /// Both drop handlers share this method; any early return leaves the diagram and the undo
        /// stack untouched, except after the ArgumentException catch.
        /// </summary>
        private void Snap(BaseIoElement draggedEl, BaseIoElement originalElement)
        {
            if (draggedEl == null)
            {
                return;
            }

            var el = draggedEl as BaseDiagramOutputElement;
            var originalOutput = originalElement as BaseDiagramOutputElement;

            if (el == null)
            {
                return;
            }

            if (originalOutput == null)
            {
                return;
            }

            // The host is used only to reach the parent sequence state when a state-transition
            // output leaves its old position.
            var host = (DiagramHost)DiagramHostHelper.Resolve().GetHost();

            // A null placeholder means no free output position was recorded near the drop, so the
            // drop is ignored.
            BlockIoPlaceholder placeholder = DiagramHostHelper.Resolve().LastClosestAvailableDiagramOutputPosition;
            if (placeholder == null)
            {
                return;
            }

            // IsSubclassOf is strict: a dragged element whose type equals IoElementType exactly is
            // rejected, and only derived types pass.
            if (!draggedEl.GetType().IsSubclassOf(placeholder.IoElementType))
            {
                return;
            }

            // After the try block, targetIoElement is dereferenced without a null check.
            var targetIoElement = placeholder.ParentIoElement as BaseBlockIoElement;
            List<BaseConnectionElement> fromConnection = new List<BaseConnectionElement>();

            try
            {
                var parentBlock = targetIoElement.Placeholder.ParentBlock;
                if (parentBlock != null)
                {
                    // Collects the block's main output placeholder followed by the placeholder of
                    // each additional output.
                    var outputPlaceholders = new List<BlockIoPlaceholder>()
                    {
                        (BlockIoPlaceholder)((BaseBlockIoElement)((BlockElement)parentBlock).OutputPlaceholder.IoElement)
                            .DiagramOutputPlaceholder
                    };

                    outputPlaceholders.AddRange(((BlockElement)parentBlock).GetAdditionalOutputs()
                        .Select(x =>
                            (BlockIoPlaceholder)((BaseBlockIoElement)x.IoElement).DiagramOutputPlaceholder));

                    // If the original element already sits on one of this block's outputs, the
                    // drop is ignored before any undo state is saved.
                    if (outputPlaceholders.Any(x => (object)x.IoElement == originalElement))
                    {
                        return;
                    }

                    // Undo state is saved only after every rejection check has passed, so a
                    // rejected drop leaves the undo stack as it was.
                    UndoRedo.Instance.SaveStateToUndoStack(p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(171), -1, -1);

                    // State-transition outputs use a dedicated add method; both methods return
                    // connections that are refreshed near the end of Snap.
                    if (draggedEl is StateTransitionDiagramOutput)
                    {
                        fromConnection.AddRange(((BlockElement)parentBlock).AddStateTransitionOutput(el));
                    }
                    else
                    {
                        fromConnection.AddRange(((BlockElement)parentBlock).AddDiagramOutput(el));
                    }
                }
            }
            catch (ArgumentException)
            {
                // An ArgumentException from the add aborts the snap, but the undo state saved
                // above remains.
                return;
            }

            targetIoElement.InvalidateMeasure();
            targetIoElement.InvalidateVisual();

            var connectorsHost = targetIoElement.GetParent<DiagramHost>();
            if (connectorsHost == null)
            {
                Logger.Instance.Error("Diagram host of the target output could not be found.");
                return;
            }

            // Runs only when the original placeholder does not already hold the dragged element,
            // that is, when the output is being moved away from another block.
            if (originalOutput.DiagramOutputPlaceholder != null
                && !originalOutput.DiagramOutputPlaceholder.IoElement.Equals(draggedEl))
            {
                var oldBlockIoElement = originalOutput.DiagramOutputPlaceholder.ParentIoElement as BaseBlockIoElement;
                if (oldBlockIoElement == null)
                {
                    Logger.Instance.Error("Previous parent of the diagram output could not be found.");
                    return;
                }

                // Takes the first connection on the old block's placeholder. Other connections
                // that share its output element are then collected so they get redrawn as well.
                var oldParentconnection = connectorsHost.GetConnections(oldBlockIoElement.Placeholder)
                    .FirstOrDefault();

                if (oldParentconnection != null)
                {
                    fromConnection.AddRange(connectorsHost.Connections
                        .Where(x => x.OutputElement.Equals(oldParentconnection.OutputElement)
                                    && !x.Equals(oldParentconnection)));
                }

                // Only the placeholder's element is cleared, so DiagramOutputPlaceholder is still
                // set on the next lines and the old parent can still be reached to raise
                // ConnectionsChangedEvent.
                ClearOriginalPlaceholder(originalOutput);

                RoutedEventArgs args = new RoutedEventArgs(BaseElement.ConnectionsChangedEvent);
                ((BaseBlockIoElement)originalOutput.DiagramOutputPlaceholder.ParentIoElement).Placeholder.RaiseEvent(args);

                // A moved state-transition output also drops its transition connection from the
                // host's parent sequence state.
                var ovst = el as StateTransitionDiagramOutput;
                if (ovst != null)
                {
                    ovst.RemoveStateTransitionConnection((SequenceStateElement)host.ParentSequenceState, true);
                }
            }

            targetIoElement.Arrange(new Rect(targetIoElement.X, targetIoElement.Y, targetIoElement.DesiredSize.Width + 10, targetIoElement.DesiredSize.Height));

            // Redraws every connection returned by the add and every sibling connection gathered
            // from the old parent.
            connectorsHost.RefreshConnections(fromConnection, null, false);

            Messager.Instance.Publish(new DiagramOutputListChangedMessage());
        }

        /// <summary>
        /// Empties the placeholder and redraws its parent element; a null output or a null
        /// placeholder is ignored.
        /// </summary>
        private void ClearOriginalPlaceholder(BaseDiagramOutputElement originalOutput)
        {
            if (originalOutput == null)
            {
                return;
            }

            if (originalOutput.DiagramOutputPlaceholder == null)
            {
                return;
            }

            originalOutput.DiagramOutputPlaceholder.SetIoElement(null);

            var parentIoElement = (UIElement)originalOutput.DiagramOutputPlaceholder.ParentIoElement;
            parentIoElement.InvalidateMeasure();
            parentIoElement.InvalidateVisual();
        }
    }
}
