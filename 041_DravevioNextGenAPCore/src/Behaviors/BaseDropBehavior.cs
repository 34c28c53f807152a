/*
 * Makes a WPF element a drop target and leaves each step of a drop to overridable hooks. On attach
 * it enables dropping, registers the four stored drag handler fields and records the element as an
 * ItemsControl if it is one. Detach removes the same handler fields. The drop routine asks a hook
 * for drop info. It then either removes an element dropped on a non-list target from its host,
 * repositions a list item whose Id matches, or creates, inserts and finishes a new element,
 * re-measuring the list afterwards. Every hook defaults to doing nothing or returning null.
 */
namespace Dravevio.NextGenAP.Core.Behaviors
{
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interactivity;
    using System.Windows.Media;

    using Dravevio.NextGenAP.Core;
    using Dravevio.NextGenAP.Core.BaseClasses;
    using Models;

    using global::Core.Lib.BaseClass;

    /// <summary>
    /// Subclasses act by overriding the protected hooks; with none overridden the drop routine
    /// stops at its first step, because the preview hook returns null.
    /// </summary>
    public abstract class BaseDropBehavior<T> : Behavior<FrameworkElement> where T : class
    {
        private DragEventHandler dragEnterHandler;
        private DragEventHandler dragOverHandler;
        private DragEventHandler dragLeaveHandler;
        private DragEventHandler dropHandler;

        /// <summary>
        /// Set in OnAttached and null when the associated element is not an ItemsControl, which
        /// sends drops down the host-removal branch.
        /// </summary>
        public ItemsControl AssociatedObjectItemsControl;

        /// <summary>
        /// Returning null cancels the drop; when the returned info carries an Element, its Id is
        /// matched against the list items.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual BaseElementDropInfo PreviewAssociatedObjectOnDrop(DragEventArgs dragEventArgs) { return default; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void AssociatedObjectOnRemovingExistingElementDrop(BaseElement element, FrameworkElement dropTargetElement) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void AssociatedObjectOnExistingElementDrop(BaseElement element, Point mousePosition) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual BaseElement CreateNewElement(BaseElementDropInfo elementDropInfo) { return default; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void UpdateAssociatedObjectItemsControl(BaseElement element) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void AssociatedObjectOnNewElementDropEnd(BaseElement element, BaseElement originalElement, Point mousePosition) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void AssociatedObjectOnDragLeave(DragEventArgs dragEventArgs) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void AssociatedObjectOnDragOver(DragEventArgs dragEventArgs) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void AssociatedObjectOnDragEnter(DragEventArgs dragEventArgs) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnAttached()
        {
            // Without AllowDrop, WPF raises no drag or drop events on the element.
            this.AssociatedObject.AllowDrop = true;
            this.AssociatedObject.AddHandler(UIElement.DragEnterEvent, this.dragEnterHandler);
            this.AssociatedObject.AddHandler(UIElement.DragOverEvent, this.dragOverHandler);
            this.AssociatedObject.AddHandler(UIElement.DragLeaveEvent, this.dragLeaveHandler);
            this.AssociatedObject.AddHandler(UIElement.DropEvent, this.dropHandler);
            base.OnAttached();
            // The as cast yields null instead of throwing for elements that are not ItemsControls.
            this.AssociatedObjectItemsControl = this.AssociatedObject as ItemsControl;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDetaching()
        {
            // RemoveHandler only detaches the same delegate instances that were added, so these
            // fields must hold the same values as at attach time.
            this.AssociatedObject.RemoveHandler(UIElement.DragEnterEvent, this.dragEnterHandler);
            this.AssociatedObject.RemoveHandler(UIElement.DragOverEvent, this.dragOverHandler);
            this.AssociatedObject.RemoveHandler(UIElement.DragLeaveEvent, this.dragLeaveHandler);
            this.AssociatedObject.RemoveHandler(UIElement.DropEvent, this.dropHandler);
            base.OnDetaching();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAssociatedObjectDrop(object e, DragEventArgs o)
        {
            BaseElementDropInfo elementDropInfo = this.PreviewAssociatedObjectOnDrop(o);
            // A null preview result ends the drop with no change.
            if (elementDropInfo == null)
            { return; }

            // On a non-list target, only an element that sits inside a BaseHost is handled; any
            // other drop is ignored.
            if (ReferenceEquals(this.AssociatedObjectItemsControl, null))
            {
                // if the element is placed on another host, remove it from there
                if (elementDropInfo.Element != null && elementDropInfo.Element.GetParent<BaseHost>() != null)
                {
                    // what is the drop target?
                    FrameworkElement dropTargetElement = VisualTreeHelper.HitTest(this.AssociatedObject, o.GetPosition(this.AssociatedObject)).VisualHit as FrameworkElement;

                    // The target passed on is the visual hit under the pointer, or null when that
                    // visual is not a FrameworkElement.
                    this.AssociatedObjectOnRemovingExistingElementDrop(elementDropInfo.Element, dropTargetElement);
                }

                return;
            }

            // The position is taken relative to the list, so hooks place items in list
            // coordinates.
            Point mousePosition = o.GetPosition(this.AssociatedObjectItemsControl);

            // search for the original element on the lane
            BaseElement originalElement = this.AssociatedObjectItemsControl.Items.OfType<BaseElement>().FirstOrDefault(x => elementDropInfo.Element != null && x.Id == elementDropInfo.Element.Id);

            // user placed element which was already placed on the lane
            if (originalElement != null)
            {
                // Example: dropping an element whose Id equals an existing item's Id moves that
                // item instead of adding a second one.
                this.AssociatedObjectOnExistingElementDrop(originalElement, mousePosition);
                // Forces the list to lay out again so the moved item appears at its new place.
                this.AssociatedObjectItemsControl.InvalidateMeasure();
                return;
            }

            // user placed new element
            BaseElement element = this.CreateNewElement(elementDropInfo);
            // A null result from the creation hook aborts the drop after logging, so nothing is
            // inserted or finished.
            if (element == null)
            {
                Logger.Instance.Error(Dravevio.NextGenAP.Localization.Localization.GetString("LbCoreEditorWindowCalledDropbehaviorOnAControlWhichIsNotAnItemsController"));
                return;
            }

            // Insertion runs before the end hook, which receives both the new element and the
            // dragged source element, null if the drop info had none.
            this.UpdateAssociatedObjectItemsControl(element);

            this.AssociatedObjectOnNewElementDropEnd(element, elementDropInfo.Element, mousePosition);

            this.AssociatedObjectItemsControl.InvalidateMeasure();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAssociatedObjectDragLeave(object e, DragEventArgs o)
        {
            // Passes the event straight to the overridable drag-leave hook; the drag-over and
            // drag-enter routines below do the same for their hooks.
            this.AssociatedObjectOnDragLeave(o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAssociatedObjectDragOver(object e, DragEventArgs o)
        {
            this.AssociatedObjectOnDragOver(o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAssociatedObjectDragEnter(object e, DragEventArgs o)
        {
            this.AssociatedObjectOnDragEnter(o);
        }
    }
}
