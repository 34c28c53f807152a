/*
 * Attaches to an IO element and reacts to drop messages from the shared messenger, acting only
 * when a message's element is the attached one. New and moved drops go through SnapElements. It
 * reads the host helper's last closest placeholder or stand-alone position, then either seats the
 * element in a block placeholder or places it freely on the diagram. Seating clears the old slot
 * and any diagram output, then rebuilds connections. Shelf drops delete the element from its block
 * or remove it as a stand-alone input, while block outputs dropped on the diagram output shelf get
 * a copied, animated diagram output added to their parent block.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners;
using Dravevio.NextGenAP.Core.Animation;
using Dravevio.NextGenAP.Core.Animation.AnimationParameters;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Core.Unmanaged;
using Dravevio.Tools.Common.Messaging;
using Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders;
using Core.Lib.BaseClass;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Interactivity;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;

namespace Dravevio.NextGenAP.Controls.Behaviors
{
    /// <summary>
    /// Every instance subscribes to the same global messages, so each handler compares the
    /// message's element with its own associated object and ignores drops of other elements.
    /// </summary>
    public class IoSnappingBehavior : Behavior<BaseIoElement>
    {
        /// <summary>
        /// Set in OnAttached and used by each handler's Equals check.
        /// </summary>
        private BaseIoElement _associatedObject;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnAttached()
        {
            // These four subscriptions must stay paired with the four unsubscriptions in
            // OnDetaching, otherwise the messenger keeps calling handlers of a detached behavior.
            Messager.Instance.Subscribe<NewIoElementDroppedMessage>(NewIoElementDropped);
            Messager.Instance.Subscribe<ExistingIoElementDroppedMessage>(ExistingIoElementDropped);
            Messager.Instance.Subscribe<ExistingIoElementDroppedToShelfMessage>(ExistingIoElementDroppedToShelf);
            Messager.Instance.Subscribe<BlockOutputDroppedToDiagramOutputShelfMessage>(BlockOutputDroppedToDiagramOutputShelf);
            _associatedObject = AssociatedObject;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDetaching()
        {
            Messager.Instance.Unsubscribe<NewIoElementDroppedMessage>(NewIoElementDropped);
            Messager.Instance.Unsubscribe<ExistingIoElementDroppedMessage>(ExistingIoElementDropped);
            Messager.Instance.Unsubscribe<ExistingIoElementDroppedToShelfMessage>(ExistingIoElementDroppedToShelf);
            Messager.Instance.Unsubscribe<BlockOutputDroppedToDiagramOutputShelfMessage>(BlockOutputDroppedToDiagramOutputShelf);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void NewIoElementDropped(NewIoElementDroppedMessage message)
        {
            // The 'as' cast yields null for elements that are not IO elements, and that null
            // reaches SnapElements only if the associated object is also null, where it returns at
            // once.
            var sender = message.Element as BaseIoElement;
            if (Equals(sender, _associatedObject))
            {
                var original = (BaseIoElement)message.OriginalElement;
                SnapElements(sender, original);
            }
        }

        /// <summary>
        /// Handled exactly like a new drop: both paths snap the dropped element relative to the
        /// message's original element.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExistingIoElementDropped(ExistingIoElementDroppedMessage message)
        {
            var sender = message.Element as BaseIoElement;
            if (Equals(sender, _associatedObject))
            {
                var original = (BaseIoElement)message.OriginalElement;
                SnapElements(sender, original);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExistingIoElementDroppedToShelf(ExistingIoElementDroppedToShelfMessage message)
        {
            // Only block IO elements belonging to this behavior are handled; anything else returns
            // without effect.
            if (!(message.Element is BaseBlockIoElement blockIoElement))
            {
                return;
            }

            if (!Equals(blockIoElement, _associatedObject))
            {
                return;
            }

            // A null parent block marks a stand-alone element and selects the stand-alone branches
            // further down.
            var block = (BlockElement)blockIoElement.Placeholder.ParentBlock;

            // The comparison is by exact type, so subclasses of the two output placeholders do not
            // count; an output still inside a block is left untouched by a shelf drop.
            var isOutputPlaceholder = blockIoElement.Placeholder.GetType() == typeof(NumericOutputPlaceholder)
                                      || blockIoElement.Placeholder.GetType() == typeof(BooleanOutputPlaceholder);
            if (isOutputPlaceholder && block != null)
            {
                return;
            }

            // Without a host the drop is logged as an error and ignored, even for elements inside
            // a block.
            var diagramHost = blockIoElement.GetParent<DiagramHost>();
            if (diagramHost == null)
            {
                Logger.Instance.Error(p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(108));
                return;
            }

            // An element inside a block is deleted, and the block is re-measured and redrawn so
            // the emptied slot is shown.
            if (block != null)
            {
                blockIoElement.DeleteElement(true, true);
                block.InvalidateMeasure();
                block.InvalidateVisual();
                return;
            }

            // A stand-alone element whose drop target is a diagram output element stays where it
            // is.
            if (message.DropTargetElement is BaseDiagramOutputElement)
            {
                // Directly dropped to a diagram output
                return;
            }

            // Remaining case: a stand-alone element dropped elsewhere on the shelf is removed and
            // the host re-laid out.
            blockIoElement.DeleteStandAloneInput(true);
            diagramHost.InvalidateMeasure();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SnapElements(BaseIoElement sender, BaseIoElement original)
        {
            if (sender == null)
            {
                return;
            }

            var senderBlockIoElement = sender as BaseBlockIoElement;
            var originalBlockIoElement = original as BaseBlockIoElement;

            // Both the dropped element and its original must be block IO elements; otherwise
            // nothing moves.
            if (senderBlockIoElement == null || originalBlockIoElement == null)
            {
                return;
            }

            // Both values come from the host helper's last closest-position tracking, and a found
            // placeholder takes priority over a stand-alone position.
            var targetIoPlaceholder = DiagramHostHelper.Resolve().LastClosestAvailableIoElementPosition;
            var position = DiagramHostHelper.Resolve().LastClosestAvailableStandAlonePosition;

            if (targetIoPlaceholder != null)
            {
                SnapToPlaceholder(targetIoPlaceholder, originalBlockIoElement, senderBlockIoElement);
                return;
            }

            // The position is used only when both coordinates are strictly positive; for example
            // (0, 120) or a default Point leaves the drop without effect.
            if (position.X > 0 && position.Y > 0)
            {
                SnapToStandAlonePosition(senderBlockIoElement, originalBlockIoElement, new Point(position.X, position.Y));
            }
        }

        /// <summary>
        /// The first parameter is the target placeholder chosen by SnapElements, not the element's
        /// previous one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SnapToPlaceholder(BlockIoPlaceholder originalPlaceholder, BaseBlockIoElement originalIoElement, BaseBlockIoElement senderBlockIoElement)
        {
            var diagramHost = originalPlaceholder.ParentBlock.GetParent<DiagramHost>();
            if (diagramHost == null)
            {
                return;
            }

            #region Check if element is connected to shelf

            // If the original element serves as the IO element of any block's additional output,
            // the snap is abandoned before anything is cleared.
            if (diagramHost.GetBlockElements()
                .SelectMany(x => x.GetAdditionalOutputs())
                .Select(x => x.IoElement)
                .Any(x => x == originalIoElement))
            {
                return;
            }

            #endregion

            // The old slot is emptied and any diagram output is detached from the dropped element
            // before it is seated.
            ClearPlaceholder(originalIoElement);
            ClearDiagramOutput(senderBlockIoElement);

            try
            {
                // Output placeholders are not given the dropped element; an ArgumentException from
                // SetIoElement ends the method after the clearing above has already run.
                if (originalPlaceholder.Type != BlockIoPlaceholderType.Output)
                {
                    originalPlaceholder.SetIoElement(senderBlockIoElement);
                }
            }
            catch (ArgumentException)
            {
                return;
            }

            // The target block is re-measured and redrawn before connections are updated.
            originalPlaceholder.ParentBlock.InvalidateMeasure();
            originalPlaceholder.ParentBlock.InvalidateVisual();

            UpdateConnections(originalIoElement, senderBlockIoElement, originalPlaceholder);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SnapToStandAlonePosition(BaseBlockIoElement input, BaseBlockIoElement originalIoElement, Point position)
        {
            // The original leaves its placeholder first, then the dropped element is turned into a
            // stand-alone input.
            ClearPlaceholder(originalIoElement);
            input.ConvertsToStandAloneInput();

            // An element not yet inside a host is added to the helper's current host, which is
            // cast to DiagramHost.
            var diagramHost = input.GetParent<DiagramHost>();
            if (diagramHost == null)
            {
                diagramHost = (DiagramHost)DiagramHostHelper.Resolve().GetHost();
                diagramHost.Items.Add(input);
            }

            // Coordinates are set after the element is in the host, so the area lookup below sees
            // its new place.
            input.X = position.X;
            input.Y = position.Y;

            // Only connections in the element's area are refreshed, and only when there is at
            // least one.
            var connectionModels = diagramHost.GetConnectionsInArea(input);
            if (connectionModels.Any())
            {
                diagramHost.RefreshConnections(connectionModels, null, false);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearPlaceholder(BaseBlockIoElement originalIoElement)
        {
            var host = originalIoElement.GetParent<DiagramHost>();
            if (host == null)
            {
                return;
            }

            // With no parent block the element is stand-alone and is removed from the host's items
            // instead of a slot.
            if (originalIoElement.Placeholder.ParentBlock == null)
            {
                host.Items.Remove(originalIoElement);
                return;
            }

            // Output slots are never emptied here; only input slots are cleared and their block
            // redrawn.
            if (originalIoElement.Placeholder.Type == BlockIoPlaceholderType.Output)
            {
                return;
            }

            originalIoElement.Placeholder.SetIoElement(null);
            originalIoElement.Placeholder.ParentBlock.InvalidateMeasure();
            originalIoElement.Placeholder.ParentBlock.InvalidateVisual();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateConnections(BaseBlockIoElement originalIoElement, BaseBlockIoElement senderBlockIoElement, BlockIoPlaceholder placeholder)
        {
            var diagramHost = placeholder.GetParent<DiagramHost>();
            if (diagramHost == null)
            {
                Logger.Instance.Error(p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(108));
                return;
            }

            var newConnections = new List<BaseConnectionElement>();
            var existingConnections = new List<BaseConnectionElement>();

            // Connections already on the target are kept as existing ones so RefreshConnections
            // redraws them together with any new connection.
            var connections = diagramHost.GetConnections(placeholder);
            if (connections.Any())
            {
                existingConnections.AddRange(connections);
            }

            BlockIoPlaceholder connectedPlaceholder = null;
            // For an input target, the output side of its first connection is remembered so that
            // placeholder is also notified of the change.
            if (placeholder.Type == BlockIoPlaceholderType.Input)
            {
                var connectionElement = connections.FirstOrDefault();
                if (connectionElement != null)
                {
                    connectedPlaceholder = connectionElement.OutputElement as BlockIoPlaceholder;
                }
            }

            // When the element came from a different element's placeholder and the target differs
            // from that placeholder, an element with an empty ShortName gets a connection from its
            // old placeholder to the target. An input-to-input move empties the old slot and, for
            // named elements, removes the target's connections.
            if (originalIoElement.Placeholder != null && !Equals(originalIoElement, senderBlockIoElement))
            {
                if (Equals(placeholder, originalIoElement.Placeholder))
                {
                    return;
                }

                if (string.IsNullOrEmpty(originalIoElement.ShortName))
                {
                    var connection = diagramHost.AddConnection(originalIoElement.Placeholder, placeholder);
                    newConnections.Add(connection);
                }

                if (placeholder.Type == BlockIoPlaceholderType.Input && originalIoElement.Placeholder.Type == BlockIoPlaceholderType.Input)
                {
                    originalIoElement.Placeholder.SetIoElement(null);
                    originalIoElement.Placeholder.ParentBlock.InvalidateMeasure();
                    originalIoElement.Placeholder.ParentBlock.InvalidateVisual();

                    if (!string.IsNullOrEmpty(originalIoElement.ShortName))
                    {
                        diagramHost.RemoveConnections(placeholder);
                    }
                }

                // The same event args are raised on the target, the old placeholder and the
                // remembered upstream output placeholder.
                var connectionsChangedEventArgs = new RoutedEventArgs(BaseElement.ConnectionsChangedEvent);
                placeholder.RaiseEvent(connectionsChangedEventArgs);
                originalIoElement.Placeholder.RaiseEvent(connectionsChangedEventArgs);
                connectedPlaceholder?.RaiseEvent(connectionsChangedEventArgs);
            }
            else if (placeholder.IoElement != null && placeholder.Type == BlockIoPlaceholderType.Input)
            {
                // Otherwise, an input target that already holds an element loses its connections.
                diagramHost.RemoveConnections(placeholder);

                var connectionsChangedEventArgs = new RoutedEventArgs(BaseElement.ConnectionsChangedEvent);
                placeholder.RaiseEvent(connectionsChangedEventArgs);
                connectedPlaceholder?.RaiseEvent(connectionsChangedEventArgs);
            }

            // Runs after either branch and also when neither applies, then with an empty
            // new-connection list.
            diagramHost.RefreshConnections(newConnections, existingConnections, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearDiagramOutput(BaseBlockIoElement element)
        {
            // Nothing to do when the element has no diagram output slot.
            if (element.DiagramOutputPlaceholder == null)
            {
                return;
            }

            // Only an actual diagram output element in the slot triggers removal and a
            // list-changed message. In every non-null case the slot reference is cleared and the
            // element re-laid out.
            if (element.DiagramOutputPlaceholder.IoElement is BaseDiagramOutputElement)
            {
                element.RemoveDiagramOutput();
                Messager.Instance.Publish(new DiagramOutputListChangedMessage());
            }

            element.DiagramOutputPlaceholder = null;
            element.InvalidateMeasure();
            element.InvalidateVisual();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BlockOutputDroppedToDiagramOutputShelf(BlockOutputDroppedToDiagramOutputShelfMessage message)
        {
            var originalIoElement = message.Element as BaseBlockIoElement;

            // A dropped element that is not a block IO element clears the diagram output adorner
            // on the current host. This runs in every attached behavior, since it precedes the
            // ownership check.
            if (originalIoElement == null)
            {
                DiagramOutputPositionsAdorner.ClearAdorner((BaseConnectionHost)DiagramHostHelper.Resolve().GetHost());
                return;
            }

            if (!Equals(originalIoElement, _associatedObject))
            {
                return;
            }

            var diagramHost = originalIoElement.GetParent<DiagramHost>();
            if (diagramHost == null)
            {
                Logger.Instance.Error(p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(108));
                return;
            }

            // The IO element positions adorner is cleared before any of the early returns below.
            IoElementPositionsAdorner.ClearAdorner(diagramHost);

            if (message.TargetDiagramOutput == null || originalIoElement.DiagramOutputPlaceholder == null)
            {
                return;
            }

            // IsSubclassOf is strict, so a target whose type equals IoElementType exactly is
            // rejected; only derived types pass.
            if (!message.TargetDiagramOutput.GetType().IsSubclassOf(originalIoElement.DiagramOutputPlaceholder.IoElementType))
            {
                return;
            }

            // The shelf's target element is not added itself; its deep copy is, and a copy that is
            // not a diagram output ends the handler.
            var diagramOutputElement = message.TargetDiagramOutput.DeepCopy() as BaseDiagramOutputElement;
            if (diagramOutputElement == null)
            {
                return;
            }

            // Mouse position in host coordinates, passed through ToDpiSavePoint. Its Y is then
            // offset by the element's Y and, inside a block, by the block's Y as well.
            var position = MouseHelper.GetPosition(diagramHost);
            position = position.ToDpiSavePoint(diagramHost);

            var parentBlock = originalIoElement.GetParent<BlockElement>();
            if (parentBlock == null)
            {
                position = position.Translate(0, -originalIoElement.Y);
            }
            else
            {
                position = position.Translate(0, -parentBlock.Y - originalIoElement.Y);
            }

            // The copy moves from that offset to (0, 0) over 700 ms while fading in from opacity 0
            // to 1 over 600 ms, started by its load event.
            var fadeInAndTranslateAnimationParameters = new AggregateAnimationParameters(
                new TranslateAnimationParameters(TimeSpan.FromMilliseconds(700), position, new Point(0, 0)),
                new OpacityAnimationParameters(TimeSpan.FromMilliseconds(600), 0, 1));

            AnimationManager.SetAnimationOnEvent(diagramOutputElement, AnimationEvents.OnLoad, fadeInAndTranslateAnimationParameters);

            var modifiedConnectionList = new List<BaseConnectionElement>();

            // State transition outputs use their own block method. With no parent block the copy
            // is never added, yet the element is still arranged and the list message still
            // published.
            if (parentBlock != null)
            {
                if (diagramOutputElement is StateTransitionDiagramOutput)
                {
                    modifiedConnectionList.AddRange(parentBlock.AddStateTransitionOutput(diagramOutputElement));
                }
                else
                {
                    modifiedConnectionList.AddRange(parentBlock.AddDiagramOutput(diagramOutputElement));
                }
            }

            // The element is arranged at its current X and Y with its desired size.
            originalIoElement.Arrange(new Rect(originalIoElement.X, originalIoElement.Y, originalIoElement.DesiredSize.Width, originalIoElement.DesiredSize.Height));

            if (modifiedConnectionList.Any())
            {
                diagramHost.RefreshConnections(modifiedConnectionList, null, false);
            }

            // Published asynchronously here, unlike the synchronous publish in ClearDiagramOutput.
            Messager.Instance.PublishAsync(new DiagramOutputListChangedMessage());
        }
    }
}
