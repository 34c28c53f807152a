using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Core.Behaviors;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Messaging;

namespace Dravevio.NextGenAP.Controls.Behaviors.DragAndDrop
{
    /// <summary>
    /// Defines the <see cref="IoElementDropBehavior" />
    /// </summary>
    public class IoElementDropBehavior : BaseDropBehavior<BaseIoElement>
    {
        /// <summary>
        /// Preview the <see cref="BaseDropBehavior{T}.AssociatedObject" /> on when the element is being dragged,
        /// if the currently dragged element can be dropped on current target.
        /// </summary>
        /// <param name="dragEventArgs">The drag event arguments</param>
        /// <returns>Return the drop info if the element can be dropped, null otherwise</returns>
        protected override BaseElementDropInfo PreviewAssociatedObjectOnDrop(DragEventArgs dragEventArgs)
        {
            // Data packed under the same key by another behaviour's drop info type comes back null
            // here and is rejected.
            var data = dragEventArgs.Data.GetData(typeof(BaseElementDropInfo)) as IoElementDropInfo;
            // An element already in use cannot be dropped a second time; returning null marks the
            // target as not accepting the drop.
            if (data == null || data.Element.IsUsed)
            {
                return null;
            }

            return data;
        }

        /// <summary>
        /// Called by <see cref="BaseDropBehavior{T}" /> when we remove an existing new element and delete it
        /// </summary>
        /// <param name="element">The <see cref="BaseElement" /> being dropped by user action</param>
        /// <param name="dropTargetElement">Element from the view which trigger the drop</param>
        protected override void AssociatedObjectOnRemovingExistingElementDrop(BaseElement element, FrameworkElement dropTargetElement)
        {
            Messager.Instance.Publish(new ExistingIoElementDroppedToShelfMessage(element, dropTargetElement));
        }

        /// <summary>
        /// Called by <see cref="BaseDropBehavior{T}" /> when we drop an existing new element on a host
        /// </summary>
        /// <param name="element">The <see cref="BaseElement" /> being dropped by user action</param>
        /// <param name="mousePosition">The mouse position with respect to the current diagram host / shelf</param>
        protected override void AssociatedObjectOnExistingElementDrop(BaseElement element, Point mousePosition)
        {
            // The same element is passed as both the dropped and the original element, because an
            // existing element is moved, not copied.
            Messager.Instance.Publish(new ExistingIoElementDroppedMessage(element as BaseIoElement, element as BaseIoElement, mousePosition));
        }

        /// <summary>
        /// Create a new <see cref="BaseElement"/> based on the element drop info
        /// </summary>
        /// <param name="elementDropInfo">The <see cref="BaseElementDropInfo"/> used to create a new element</param>
        /// <returns>The new created <see cref="BaseElement"/></returns>
        protected override BaseElement CreateNewElement(BaseElementDropInfo elementDropInfo)
        {
            var baseIoElement = (BaseIoElement)elementDropInfo.Element;
            // The drop works on a copy, so the source element offered for dragging stays unchanged
            // and can be dragged again.
            var element = (BaseIoElement) baseIoElement.DeepCopy();

            if (!(element is BaseBlockIoElement blockIoElement))
            {
                return element;
            }

            // Safe to cast: the copy is a BaseBlockIoElement only when the source is one too.
            var providedBlockIoElement = (BaseBlockIoElement) baseIoElement;
            var allowedIoGroups = blockIoElement.AllowedIoGroups;
            // Groups from the source are merged into the copy's list with duplicates skipped; e.g.
            // source {A, B} and copy {A} end up with {A, B}.
            foreach (var allowedIoGroup in providedBlockIoElement.AllowedIoGroups)
            {
                if (allowedIoGroups.Contains(allowedIoGroup))
                {
                    continue;
                }

                allowedIoGroups.Add(allowedIoGroup);
            }

            return blockIoElement;
        }

        /// <summary>
        /// After a new element is dropped on a host
        /// </summary>
        /// <param name="element">The newly dropped element</param>
        /// <param name="originalElement">The original element given by the drag behavior</param>
        /// <param name="mousePosition">The mouse position with respect to the current diagram host / shelf</param>
        protected override void AssociatedObjectOnNewElementDropEnd(BaseElement element, BaseElement originalElement, Point mousePosition)
        {
            // Subscribers receive both the new copy and the dragged source element, so they can
            // tell them apart.
            Messager.Instance.Publish(new NewIoElementDroppedMessage(element as BaseIoElement, originalElement as BaseIoElement, mousePosition));
        }
    }
}
