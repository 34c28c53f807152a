/*
 * Handles drops of the sequence state element this behavior is attached to, reacting to two
 * messages broadcast through the shared messenger. A new state dropped into a host is numbered and
 * named from the count of state elements in that host and moved to the first available slot. It
 * then publishes a state-change message and an output-list message and forces a relayout. A state
 * dropped from a host onto the shelf produces a delete request for that host. Subscriptions are
 * made on attach and removed on detach.
 */
#pragma warning disable
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interactivity;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Messaging;
using Core.Lib.BaseClass;

namespace Dravevio.NextGenAP.Controls.Behaviors
{
    public class SequenceStateSnappingBehavior : Behavior<SequenceStateElement>
    {
        #region fields and properties
        private SequenceStateElement _element;
        #endregion

        #region methods
        protected override void OnAttached()
        {
            // subscribe to messages
            Messager.Instance.Subscribe<NewSequenceStateDroppedMessage>(OnNewSequenceStateDropped);
            // The attached element is cached so the handlers can tell whether a broadcast message
            // concerns this instance.
            this._element = AssociatedObject;
            Messager.Instance.Subscribe<ExistingSequenceStateDroppedToShelfMessage>(OnExistingSequenceStateDropped);
        }
        protected override void OnDetaching()
        {
            // unsubscribe from messages
            Messager.Instance.Unsubscribe<NewSequenceStateDroppedMessage>(OnNewSequenceStateDropped);
            Messager.Instance.Unsubscribe<ExistingSequenceStateDroppedToShelfMessage>(OnExistingSequenceStateDropped);
        }
        private void OnNewSequenceStateDropped(NewSequenceStateDroppedMessage msg)
        {
            var stateElement = msg.Element as SequenceStateElement;
            if (stateElement == null)
                return;
            var droppedPosition = msg.MousePosition;
            // Every attached behavior receives each message, so only the instance whose element
            // was dropped applies the change.
            if (stateElement.Equals(this._element))
            {
                this.ApplyStateChange(stateElement, droppedPosition);
            }
        }
        private void ApplyStateChange(SequenceStateElement stateElement, Point droppedPosition)
        {
            var sequenceHost = this._element.GetParent<SequenceHost>();
            if (sequenceHost == null)
            {
                Logger.Instance.Error("Sequence host could not be found.");
                return;
            }

            // The count of state elements in the host gives both order and name: with three in the
            // host, Order becomes 3 and the name is the localized prefix followed by "3".
            var count = sequenceHost.Items.OfType<SequenceStateElement>().Count();

            stateElement.Order = count;
            stateElement.DisplayName = Localization.Localization.GetString("SequenceState") + count.ToString();
            // If no available position is listed, FirstOrDefault yields the type's default value.
            var position = SequenceHostHelper.Resolve().LastAvailableSequenceStatePositions.FirstOrDefault();
            stateElement.X = position.X;
            stateElement.Y = position.Y;
            // The list is read after the order, name and position are set.
            var sequenceStates = sequenceHost.GetSequenceStates().ToList();

            Messager.Instance.Publish(new SequenceStatesChangedMessage(sequenceHost.Channel, sequenceHost.DriveNode, sequenceStates));
            Messager.Instance.Publish(new DiagramOutputListChangedMessage());

            // Measure, arrange and render are invalidated so the new X and Y take effect on
            // screen.
            stateElement.InvalidateMeasure();
            stateElement.InvalidateArrange();
            stateElement.InvalidateVisual();
        }
        private void OnExistingSequenceStateDropped(ExistingSequenceStateDroppedToShelfMessage msg)
        {
            var stateElement = msg.Element as SequenceStateElement;
            if (stateElement == null)
                return;
            if (stateElement.Equals(this._element))
            {
                //placed from shelf onto shelf, do nothing
                if (stateElement.SequenceHost == null)
                    return;

                // The delete request carries the host's channel and drive node.
                Messager.Instance.Publish(new DeleteSequenceStateRequestMessage(stateElement.SequenceHost.Channel, stateElement.SequenceHost.DriveNode, stateElement));
            }
        }
        #endregion
    }
}
