/*
 * Handles drops of block elements onto the associated control: each override is a hook of
 * BaseDropBehavior. The drag payload is read as block drop info, a new block is built as a deep
 * copy of the payload's element after an undo state is saved, and each kind of drop (new,
 * existing, removed to the shelf) is reported by publishing a message.
 */
using System.Windows;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Behaviors;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Messaging;

namespace Dravevio.NextGenAP.Controls.Behaviors.DragAndDrop
{
    public class BlockElementDropBehavior : BaseDropBehavior<BlockElement>
    {
        protected override BaseElementDropInfo PreviewAssociatedObjectOnDrop(System.Windows.DragEventArgs dragEventArgs)
        {
            // The payload is looked up under the BaseElementDropInfo key, and the as-cast returns
            // null when that data is not block drop info.
            return dragEventArgs.Data.GetData(typeof(BaseElementDropInfo)) as BlockElementDropInfo;
        }

        protected override void AssociatedObjectOnRemovingExistingElementDrop(BaseElement element, System.Windows.FrameworkElement dropTargetElement)
        {
            Messager.Instance.Publish(new ExistingBlockDroppedToShelfMessage(element));
        }

        protected override void AssociatedObjectOnExistingElementDrop(BaseElement element, Point mousePosition)
        {
            Messager.Instance.Publish(new ExistingBlockDroppedMessage(element, mousePosition));
        }

        protected override void UpdateAssociatedObjectItemsControl(BaseElement element)
        {
            // The element is appended to the end of the items control's Items collection.
            AssociatedObjectItemsControl.Items.Add(element);
        }

        protected override BaseElement CreateNewElement(BaseElementDropInfo elementDropInfo)
        {
            var blockElementDropInfo = elementDropInfo as BlockElementDropInfo;

            if (blockElementDropInfo is null)
            {
                return null;
            }

            // The undo state is saved only after the payload is known to be block drop info, and
            // before the copy is made.
            UndoRedo.Instance.SaveStateToUndoStack("ID_UNDO_BLOCK_ADDED", -1, -1);

            // The as-cast returns null when the copy is not a BlockElement, and that null is
            // handed back to the caller.
            var createdElement = blockElementDropInfo.Element.DeepCopy() as BlockElement;

            if (createdElement is null)
            {
                return null;
            }

            return createdElement;
        }

        protected override void AssociatedObjectOnNewElementDropEnd(BaseElement element, BaseElement originalElement, Point mousePosition)
        {
            Messager.Instance.Publish(new NewBlockDroppedMessage(element, mousePosition));
        }
    }
}
