/*
 * Lets a BlockElement react to drop messages broadcast on the shared messenger, subscribing on
 * attach and unsubscribing on detach. Each handler ignores messages whose element is not the
 * attached block. A new or existing drop moves the block to the nearest of the host's last
 * available block positions, then re-measures the host and redraws the affected connections. Only
 * an existing drop saves an undo state first. A drop on the shelf deletes the block instead of
 * moving it.
 */
using System;
using System.Linq;
using System.Windows;
using Core.Lib.Interface;
using Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages;
using System.Windows.Interactivity;
using Dravevio.Tools.Common.Messaging;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Controls.Hosts;
using Core.Lib.BaseClass;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Models;
using Dravevio.NextGenAP.Controls.SequenceElements;

namespace Dravevio.NextGenAP.Controls.Behaviors
{
    public class BlockSnappingBehavior : Behavior<BlockElement>
    {
        /// <summary>
        /// Set from AssociatedObject in OnAttached; every handler compares the message's element
        /// against it.
        /// </summary>
        private BlockElement element;

        protected override void OnAttached()
        {
            Messager.Instance.Subscribe<NewBlockDroppedMessage>(NewElementDropped);
            Messager.Instance.Subscribe<ExistingBlockDroppedToShelfMessage>(ExistingElementDroppedToShelf);
            Messager.Instance.Subscribe<ExistingBlockDroppedMessage>(ExistingElementDropped);
            element = AssociatedObject;
        }

        protected override void OnDetaching()
        {
            Messager.Instance.Unsubscribe<NewBlockDroppedMessage>(NewElementDropped);
            Messager.Instance.Unsubscribe<ExistingBlockDroppedToShelfMessage>(ExistingElementDroppedToShelf);
            Messager.Instance.Unsubscribe<ExistingBlockDroppedMessage>(ExistingElementDropped);
        }

        public void NewElementDropped(NewBlockDroppedMessage message)
        {
            var block = message.Element as BlockElement;

            // Every attached behavior receives each message, so only the behavior owning the
            // dropped block acts.
            if (block == null || !block.Equals(element)) return;

            var mousePosition = message.MousePosition;
            SnapBlock(block, mousePosition);
        }

        private void SnapBlock(BlockElement block, Point mousePosition, bool force = false)
        {
            var lastAvailabeBlockPositions =
                DiagramHostHelper.Resolve().LastAvailableBlockPositions;

            var host = AssociatedObject.GetParent<DiagramHost>();
            if (host == null)
            {
                Logger.Instance.Error("Diagram host of the block was not found.");
                return;
            }

            // Subtracting half the block's size treats the mouse as the block's centre: with the
            // mouse at (200,150) and a 100x50 block, candidates are ranked by distance to
            // (150,125). An empty position list gives a default Point of (0,0).
            var newPosition =
                lastAvailabeBlockPositions.OrderBy(x => x.DistanceTo(new Point(mousePosition.X - element.ActualWidth/2, mousePosition.Y - element.ActualHeight/2)))
                    .FirstOrDefault();

            // An unchanged position returns early, so no undo entry, layout or connection refresh
            // happens.
            if (newPosition.X == block.X && newPosition.Y == block.Y) return;

            // UndoRedo stack update (maybe another way could be better, but currently this is best and smoothest way)
            if (force)
            {
                // The state is saved before X and Y change, so undo returns the block to where it
                // was.
                UndoRedo.Instance.SaveStateToUndoStack("Adding Block", -1, -1);
            }

            block.X = newPosition.X;
            block.Y = newPosition.Y;
            block.UpdateLayout();
            DiagramHostHelper.Resolve().GetHost().InvalidateMeasure();

            // Connections crossing the block's new area are redrawn along with its own, and only
            // when there are any.
            var connections = host.GetConnectionsOfBlockAndCrossingConnections(block);

            if (connections.Any())
            {
                host.RefreshConnections(connections);
            }
        }

        public void ExistingElementDropped(ExistingBlockDroppedMessage message)
        {
            var block = message.Element as BlockElement;

            if (block == null || !block.Equals(element)) return;

            var mousePosition = message.MousePosition;
            // Passing force makes moving an existing block undoable, unlike the first placement of
            // a new one.
            SnapBlock(block, mousePosition, true);
        }

        /// <summary>
        /// It's not related to snapping behavior, it's more like implementation of behavior related to deletion of block.
        /// But it must be implemented via this messaging approach. 
        /// </summary>
        private void ExistingElementDroppedToShelf(ExistingBlockDroppedToShelfMessage message)
        {
            if (!(message.Element is BlockElement element && element.Equals(this.element))) return;

            var diagramHost = AssociatedObject.GetParent<DiagramHost>();
            if (diagramHost == null) return;

            element.DeleteElement(true, out bool isCancelled, false);
            ElementInspector.ShowLegend(null);
            diagramHost.InvalidateMeasure();

            // When the deletion is cancelled, the block stays and all of the sequence host's
            // connections are redrawn.
            if (isCancelled)
            {
                diagramHost.ParentSequenceState?.SequenceHost?.RefreshConnections(diagramHost.ParentSequenceState.SequenceHost.Connections);
            }
        }
    }
}
