/*
 * Handles dragging a sequence state element. The element is wrapped in a
 * SequenceStateElementDropInfo and published with a DataObject only when its diagram host is in
 * Extended work mode. In any other mode nothing is published. After a drop, the static
 * ClearAdorner helper clears the sequence-state guides on the sequence host.
 */
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.Behaviors;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Messaging;
using Dravevio.NextGenAP.Core.Messages.UserInterface;
using System.Windows;
using System.Windows.Input;

namespace Dravevio.NextGenAP.Controls.Behaviors.DragAndDrop
{
    public class SequenceStateElementDragBehavior : BaseDragBehavior<SequenceStateElement>
    {
        protected override void SendRequestToGetDataObject(MouseEventArgs mouseEventArgs, Point draggingStartingPoint)
        {
            SequenceStateElement element = AssociatedObject as SequenceStateElement;

            if (element == null)
                return;

            DataObject dataObject = new DataObject();

            // Outside Extended mode the method returns before any drop info is stored or
            // published, so the drag has no data.
            if (element.DiagramHost.WorkMode != ApWorkMode.Extended)
                return;

            SequenceStateElementDropInfo info = new SequenceStateElementDropInfo(element);

            // The key is the base drop-info type, which matches the one
            // SequenceStateElementDropBehavior reads.
            dataObject.SetData(typeof(BaseElementDropInfo), info);
            Messager.Instance.Publish(new DataObjectOfDraggedElementFetchedMessage(element, mouseEventArgs, dataObject, element));
        }

        protected override void OnDroppedElement()
        {
            SequenceStatePositionsAdorner.ClearAdorner(SequenceHostHelper.Resolve().GetHost());
        }
    }
}
