using System;
using System.Windows;
using System.Windows.Input;
using Dravevio.NextGenAP.Core.Models;
using System.Windows.Interactivity;

namespace Dravevio.NextGenAP.App.Behaviors
{
    /// <summary>
    /// Changes the mouse cursor of the UIElement while items are dragged over it;
    /// it displays a "NO" symbol mouse cursor when the dragged element is of the configured type
    /// </summary>
    public class CustomCursorOnDragFeedbackBehavior : Behavior<FrameworkElement>, IDisposable
    {
        private Cursor _hand;
        private Cursor _no;

        /// <summary>
        /// Gets or sets the type to accept delete.
        /// </summary>
        /// <value>The type to accept delete.</value>
        public Type TypeToAcceptDelete { get; set; }

        public CustomCursorOnDragFeedbackBehavior()
        {
            // The icon must be embedded under exactly this name, or the stream is null and Seek
            // throws.
            using (var cursor = typeof(CustomCursorOnDragFeedbackBehavior).Assembly.GetManifestResourceStream("Dravevio.NextGenAP.Resources.Cursors.NO.ico"))
            {
                cursor.Seek(0, System.IO.SeekOrigin.Begin);
                _no = new Cursor(cursor);
            }

        }

        private void OnDragLeave(object sender, DragEventArgs e)
        {
            Mouse.SetCursor(_hand);
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            var data = e.Data.GetData(typeof(BaseElementDropInfo)) as BaseElementDropInfo;

            if (data != null)
            {
                var block = data.Element;
                var type = block.GetType();
                // Matches the configured type and any type derived from it. TypeToAcceptDelete
                // must be set before such a drag arrives, since IsSubclassOf throws on null.
                if (type == TypeToAcceptDelete || type.IsSubclassOf(TypeToAcceptDelete))
                {
                    // Set on every DragOver, because Mouse.SetCursor lasts only until the cursor
                    // is next queried.
                    Mouse.SetCursor(_no);
                }
            }
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            AssociatedObject.Cursor = _hand;
        }

        protected override void OnAttached()
        {
            AssociatedObject.AddHandler(UIElement.DragOverEvent, new DragEventHandler(OnDragOver));
            AssociatedObject.AddHandler(UIElement.DragLeaveEvent, new DragEventHandler(OnDragLeave));
            AssociatedObject.AddHandler(UIElement.DropEvent, new DragEventHandler(OnDrop));
            // Makes the element's own cursor take precedence over its children's cursors.
            AssociatedObject.ForceCursor = true;
            // Captured once at attach time; a null element cursor falls back to Hand, and this
            // value is restored on leave and drop.
            _hand = AssociatedObject.Cursor ?? Cursors.Hand;
        }

        protected override void OnDetaching()
        {
            // A new delegate still removes the handler, because delegates with the same target and
            // method compare equal.
            AssociatedObject.RemoveHandler(UIElement.DropEvent, new DragEventHandler(OnDrop));
            AssociatedObject.RemoveHandler(UIElement.DragLeaveEvent, new DragEventHandler(OnDragLeave));
            AssociatedObject.RemoveHandler(UIElement.DragOverEvent, new DragEventHandler(OnDragOver));
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            if (_hand != null)
            {
                _hand.Dispose();
                _hand = null;
            }

            if (_no != null)
            {
                _no.Dispose();
                _no = null;
            }
        }
    }
}
