/*
 * Handles the drop end of an extension handle drag. Drag-over keeps the shared preview adorner
 * visible and moving with the mouse. On drop, the input count read from that adorner is applied to
 * the handle's block, but only if it changed. An undo state is saved first, and a size-changed
 * message is published afterwards.
 */
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners;
using Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Behaviors;
using Dravevio.Tools.Common.Messaging;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.Behaviors.DragAndDrop
{
    public class ExtensionHandleDropBehavior : BaseDropBehavior<ExtensionHandle>
    {
        #region Methods

        protected override BaseElementDropInfo PreviewAssociatedObjectOnDrop(DragEventArgs dragEventArgs)
        {
            // Any payload that is not an extension handle drop info comes back as null here.
            return dragEventArgs.Data.GetData(typeof(BaseElementDropInfo)) as ExtensionHandleDropInfo;
        }

        protected override BaseElement CreateNewElement(BaseElementDropInfo elementDropInfo)
        {
            // No new element is built; the dropped element is the dragged handle itself.
            return elementDropInfo.Element;
        }

        protected override void AssociatedObjectOnDragOver(DragEventArgs dragEventArgs)
        {
            // This position is relative to the handle, while the drag side feeds the adorner
            // positions relative to the block.
            var point = dragEventArgs.GetPosition(AssociatedObject);
            if (ExtensionHandleDragBehavior.ExtensionHandleAdorner != null)
            {
                ExtensionHandleDragBehavior.ExtensionHandleAdorner.Visibility = Visibility.Visible;
                ExtensionHandleDragBehavior.ExtensionHandleAdorner.UpdateAdorner(point);
            }

            base.AssociatedObjectOnDragOver(dragEventArgs);
        }
        protected override void AssociatedObjectOnNewElementDropEnd(BaseElement element, BaseElement originalElement, Point mousePosition)
        {
            // With no adorner there is no preview to read a count from, so the drop changes
            // nothing.
            if (ExtensionHandleDragBehavior.ExtensionHandleAdorner == null)
            {
                return;
            }

            var block = element.GetParent<BlockElement>();

            var inputCount = ExtensionHandleDragBehavior.ExtensionHandleAdorner.GetNewInputCount();
            // For example, a block with 3 input placeholders and a preview count of 3 returns here
            // with no undo entry or message, while a count of 5 goes on.
            if (inputCount == block.InputPlaceholders.Count)
            {
                return;
            }

            // The state is saved before the count changes, so undo brings back the size from
            // before the resize.
            UndoRedo.Instance.SaveStateToUndoStack(Dravevio.NextGenAP.Localization.Localization.GetString("LOG_SAVEBLOCK_RESIZE_UPDATE"), -1, -1);

            block.SetInputCount(inputCount, true);

            // The message carries the resized block and the host it sits in.
            Messager.Instance.Publish(new BlockSizeChangedMessage(block, block.GetParent<DiagramHost>()));
        }
        #endregion
    }
}
