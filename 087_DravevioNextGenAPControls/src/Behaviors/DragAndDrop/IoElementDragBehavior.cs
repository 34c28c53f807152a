/*
 * Handles drag start for IO elements and hands the drag data on through the messenger. When the
 * behavior sits on a BaseIoElement, it wraps that element in an IoElementDropInfo at once and
 * publishes it. When it sits on an ItemsControl, it first publishes a request carrying the
 * sequence host's channel and drive node. The reply comes back through StartDragging, which builds
 * the same data. The subscription lives from attach to detach, and after a drop the adorners on
 * the diagram host are cleared.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Core.Behaviors;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Messages.UserInterface;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Messaging;

namespace Dravevio.NextGenAP.Controls.Behaviors.DragAndDrop
{
    /// <summary>
    /// Defines the <see cref="BaseIoElement"/> <see cref="BaseDragBehavior{TElement}"/>
    /// </summary>
    public class IoElementDragBehavior : BaseDragBehavior<BaseIoElement>
    {
        /// <summary>
        /// <see cref="Behavior.OnAttached"/>
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            // Every attached instance receives every DraggedElementFetchedMessage, so
            // StartDragging must filter by its own control.
            Messager.Instance.Subscribe<DraggedElementFetchedMessage>(this.StartDragging);
        }

        /// <summary>
        /// <see cref="Behavior.OnDetaching"/>
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Unsubscribing here keeps a detached behavior from reacting to later replies.
            Messager.Instance.Unsubscribe<DraggedElementFetchedMessage>(this.StartDragging);
        }

        /// <summary>
        /// Try to send message to view model to get the <see cref="DataObject"/> with the datas of the dragging element into dragging events
        /// </summary>
        /// <param name="mouseEventArgs">dragging element mouse event</param>
        /// <param name="draggingStartingPoint">dragging start event mouse position relative to the window</param>
        protected override void SendRequestToGetDataObject(MouseEventArgs mouseEventArgs, Point draggingStartingPoint)
        {
            // A directly attached element is packed now, while an ItemsControl must first ask
            // which item is dragged.
            if (!(this.AssociatedObject is BaseIoElement baseIoElement))
            {
                if (!(this.AssociatedObject is ItemsControl itemsControl))
                {
                    return;
                }

                // A direct cast, so a host of another type throws instead of reaching the null
                // check.
                var host = (SequenceHost) SequenceHostHelper.Resolve().GetHost();
                if (host == null)
                {
                    return;
                }

                // The reply is expected as a DraggedElementFetchedMessage naming this
                // ItemsControl, which StartDragging picks up.
                Messager.Instance.Publish(new FetchDraggedElementMessage(host.Channel, host.DriveNode, itemsControl, mouseEventArgs, draggingStartingPoint));

                return;
            }

            var dataObject = new DataObject();
            var elementDropInfo = new IoElementDropInfo(baseIoElement);
            // The data is stored under the base type key, so a drop behavior must read it with
            // typeof(BaseElementDropInfo).
            dataObject.SetData(typeof(BaseElementDropInfo), elementDropInfo);

            Messager.Instance.Publish(new DataObjectOfDraggedElementFetchedMessage(baseIoElement, mouseEventArgs, dataObject, baseIoElement));
        }

        private void StartDragging(DraggedElementFetchedMessage message)
        {
            // Replies meant for another ItemsControl are ignored.
            if (!this.AssociatedObject.Equals(message.ItemsControl))
            {
                return;
            }

            // Items that are not IO elements start no drag.
            if (!(message.Element is BaseIoElement element))
            {
                return;
            }

            var dataObject = new DataObject();
            var elementDropInfo = new IoElementDropInfo(element);
            dataObject.SetData(typeof(BaseElementDropInfo), elementDropInfo);

            Messager.Instance.Publish(new DataObjectOfDraggedElementFetchedMessage(message.ItemsControl, message.MouseEventArgs, dataObject, element));
        }

        /// <summary>
        /// After a dragging event clear all the adorners
        /// </summary>
        protected override void OnDroppedElement()
        {
            // Both position adorners are removed from the same diagram host.
            IoElementPositionsAdorner.ClearAdorner(DiagramHostHelper.Resolve().GetHost());
            DiagramOutputPositionsAdorner.ClearAdorner(DiagramHostHelper.Resolve().GetHost());
        }
    }
}
