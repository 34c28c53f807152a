/*
 * Acts as the drop target for dragged sequence states, although it is declared over BlockElement.
 * Incoming drag data is accepted only when it holds a SequenceStateElementDropInfo under the
 * BaseElementDropInfo key. A new drop saves an undo state, deep-copies the dragged element and
 * adds the copy to the associated ItemsControl. It then publishes a message that carries the mouse
 * position. Dropping an existing element onto the shelf publishes a removal message, and moving an
 * existing element within this target does nothing.
 */
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core;
using Dravevio.NextGenAP.Core.Behaviors;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Messaging;
using System.Windows;
using System.Windows.Controls;

namespace Dravevio.NextGenAP.Controls.Behaviors.DragAndDrop
{
    public class SequenceStateElementDropBehavior : BaseDropBehavior<BlockElement>
    {
        protected override BaseElementDropInfo PreviewAssociatedObjectOnDrop(DragEventArgs dragEventArgs)
        {
            // The "as" cast gives null for any other kind of drop info, such as a block's, which
            // leaves this target with nothing to handle.
            return dragEventArgs.Data.GetData(typeof(BaseElementDropInfo)) as SequenceStateElementDropInfo;
        }

        protected override void AssociatedObjectOnRemovingExistingElementDrop(BaseElement element, FrameworkElement dropTargetElement)
        {
            Messager.Instance.Publish(new ExistingSequenceStateDroppedToShelfMessage(element));
        }

        protected override void AssociatedObjectOnExistingElementDrop(BaseElement element, Point mousePosition)
        {
            return;
        }

        protected override void UpdateAssociatedObjectItemsControl(BaseElement element)
        {
            AssociatedObjectItemsControl.Items.Add(element);
        }

        protected override BaseElement CreateNewElement(BaseElementDropInfo elementDropInfo)
        {
            SequenceStateElementDropInfo sequenceStateElementDropInfo = elementDropInfo as SequenceStateElementDropInfo;
            if (sequenceStateElementDropInfo == null)
                return null;

            // The undo state is saved before the copy is made, so undo goes back to the state
            // before the drop.
            UndoRedo.Instance.SaveStateToUndoStack("New SequenceStateElement with dropping.");

            // The new element is a deep copy, so the dragged original is not itself inserted into
            // this control.
            return sequenceStateElementDropInfo.Element.DeepCopy() as SequenceStateElement;
        }

        protected override void AssociatedObjectOnNewElementDropEnd(BaseElement element, BaseElement originalElement, Point mousePosition)
        {
            // The mouse position is passed on in the message for whoever places the new state.
            Messager.Instance.Publish(new NewSequenceStateDroppedMessage(element, mousePosition));
        }
    }
}
