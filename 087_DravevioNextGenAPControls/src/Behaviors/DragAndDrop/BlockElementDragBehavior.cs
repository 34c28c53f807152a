/*
 * Handles dragging a block element on the diagram host. While the drag runs, a guide adorner
 * marking free positions is placed on the host's adorner layer, and it is taken off again when the
 * drag ends. When the drag data is requested, the block is wrapped in a BlockElementDropInfo and
 * published through the messenger so that a drop target can read it. The base class decides when
 * each override runs. When an element is dropped, the static ClearAdorner helper clears any guides
 * left on the host.
 */
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Core.Behaviors;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Messaging;
using Dravevio.NextGenAP.Core.Messages;
using Dravevio.NextGenAP.Core.Messages.UserInterface;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace Dravevio.NextGenAP.Controls.Behaviors.DragAndDrop
{
	public class BlockElementDragBehavior : BaseDragBehavior<BlockElement>
	{
        /// <summary>The free-position guides shown while a block is dragged.</summary>
        private BlockPositionsAdorner PositionAdorner;

        protected override void PreviewAssociatedObjectOnDrag(MouseEventArgs mouseEventArgs)
        {
            BlockElement blockElement = (BlockElement)this.AssociatedObject;

            // With no diagram host there is no adorner layer to draw on, so no guides are shown.
            if (DiagramHostHelper.Resolve().GetHost() == null)
                return;

            // A new adorner is created when none exists yet or when the existing one adorns a
            // different element than the block being dragged.
            if (PositionAdorner == null || blockElement != PositionAdorner.AdornedElement)
                PositionAdorner = new BlockPositionsAdorner();

            AdornerLayer adornerLayer = (AdornerLayer)AdornerLayer.GetAdornerLayer(DiagramHostHelper.Resolve().GetHost());

            // The adorner is told which block is moving.
            if (blockElement != null)
                PositionAdorner.DraggedBlockElement = blockElement;

            if (adornerLayer == null)
                return;

            // The adorner is added to the layer on every call that reaches this line.
            adornerLayer.Add(PositionAdorner);
        }

        protected override void AssociatedObjectOnDragEnd(MouseEventArgs mouseEventArgs)
        {
            // Without a host, removal is skipped, but so is the call to the base handler.
            if (DiagramHostHelper.Resolve().GetHost() == null)
                return;

            AdornerLayer layer = (AdornerLayer)AdornerLayer.GetAdornerLayer(DiagramHostHelper.Resolve().GetHost());

            if (layer != null)
                layer.Remove(PositionAdorner);

            base.AssociatedObjectOnDragEnd(mouseEventArgs);
        }

        protected override void SendRequestToGetDataObject(MouseEventArgs mouseEventArgs, Point draggingStartingPoint)
        {
            BlockElement element = AssociatedObject as BlockElement;

            if (element == null)
                return;

            BlockElementDropInfo info = new BlockElementDropInfo(element);

            DataObject dataObject = new DataObject();
            // The data is stored under the BaseElementDropInfo type key, so a drop target reads it
            // back with that key and casts it to the concrete drop info it expects.
            dataObject.SetData(typeof(BaseElementDropInfo), info);
            Messager.Instance.Publish(new DataObjectOfDraggedElementFetchedMessage(element, mouseEventArgs, dataObject, element));
        }

        protected override void OnDroppedElement()
        {
            BlockPositionsAdorner.ClearAdorner(DiagramHostHelper.Resolve().GetHost());
        }
    }
}
