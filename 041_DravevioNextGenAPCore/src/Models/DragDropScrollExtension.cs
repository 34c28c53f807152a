/*
 * Scrolls a ScrollViewer during drag-and-drop through an attached boolean property. Setting the
 * property hooks or unhooks a PreviewDragOver handler, which, once the pointer has stayed for
 * scrollDelay inside a 75-unit band along an edge, shifts the offset by a step that grows toward
 * that edge. Band start times are static, shared by every ScrollViewer using the property. When
 * scrolling down or right leaves the viewer at its end, an AutoScrollMessage is published through
 * Messager.Instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Dravevio.NextGenAP.Core.Messages.UserInterface;
using Dravevio.Tools.Common.Messaging;

namespace Dravevio.NextGenAP.Core.Models
{
    /// <summary>The drag drop scroll extension.</summary>
    /// <remarks>This can be assigned to a ScrollViewer. When it detects a drag over event near the top, bottom, left or right edge of the control it scrolls accordingly, and it sends out move down and move right messages via a messenger class when such scrolling reached the end.</remarks>
    public static class DragDropScrollExtension
    {
        #region Private Fields

        /// <summary>The scroll on drag drop property.</summary>
        public static readonly DependencyProperty ScrollOnDragDropProperty;

        /// <summary>
        /// Depth of each edge band in device-independent units, also the divisor that scales the
        /// step.
        /// </summary>
        private const double ScrollArea = 75;
        /// <summary>
        /// Largest offset change per event, approached as the pointer nears the very edge.
        /// </summary>
        private const double ScrollStep = 40;

        /// <summary>
        /// Time the pointer entered a vertical band; DateTime.MinValue means it is not in one.
        /// </summary>
        private static DateTime verticalDragStart;
        private static DateTime horizontalDragStart;
        /// <summary>
        /// Milliseconds the pointer must stay in a band before scrolling begins; set to 800 in the
        /// static constructor.
        /// </summary>
        private static int scrollDelay;

        #endregion Private Fields

        #region Public Methods
        /// <summary>The get scroll on drag drop.</summary>
        /// <param name="element">The element.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetScrollOnDragDrop(DependencyObject element) => (bool)element.GetValue(ScrollOnDragDropProperty);

        /// <summary>The set scroll on drag drop.</summary>
        /// <param name="element">The element.</param>
        /// <param name="value">The value.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetScrollOnDragDrop(DependencyObject element, bool value) => element.SetValue(ScrollOnDragDropProperty, value);

        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Removing first keeps at most one handler when the property is set true repeatedly;
        /// setting it false just removes it. Elements that are not FrameworkElements are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnScrollOnDragDropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            if (element == null) return;

            element.RemoveHandler(UIElement.PreviewDragOverEvent, new DragEventHandler(OnPreviewDragOver));

            if ((bool)e.NewValue)
            {
                element.AddHandler(UIElement.PreviewDragOverEvent, new DragEventHandler(OnPreviewDragOver));
            }
        }

        /// <summary>
        /// Handles the vertical axis, then the horizontal one; the first event inside a band
        /// records its start time, and later ones scroll once scrollDelay has passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnPreviewDragOver(object sender, DragEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null) return;

            var scrollViewer = element as ScrollViewer;
            if (scrollViewer == null) return;

            double verticalPosition = e.GetPosition(element).Y;
            double horizontalPosition = e.GetPosition(element).X;
            bool scrolledDown = false;
            bool scrolledRight = false;

            if (verticalPosition < ScrollArea)
            {
                if (verticalDragStart == DateTime.MinValue)
                {
                    verticalDragStart = DateTime.UtcNow;
                }
                else
                {
                    // Returning here while the delay is pending also skips the horizontal checks
                    // for this event.
                    if ((DateTime.UtcNow - verticalDragStart).TotalMilliseconds < scrollDelay) return;

                    // The step scales linearly with depth into the band: at Y = 15, step = 40 ×
                    // (75 − 15) / 75 = 32; at Y = 74 it is about 0.53.
                    double step = ScrollStep * ((ScrollArea - verticalPosition) / ScrollArea);
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - step);
                    // UpdateLayout applies the offset change now, so the offsets compared at the
                    // end of the method are current.
                    scrollViewer.UpdateLayout();
                }
            }
            else if (verticalPosition > element.ActualHeight - ScrollArea)
            {
                if (verticalDragStart == DateTime.MinValue)
                {
                    verticalDragStart = DateTime.UtcNow;
                }
                else
                {
                    if ((DateTime.UtcNow - verticalDragStart).TotalMilliseconds < scrollDelay) return;

                    // Same scaling measured from the bottom edge: with ActualHeight 400 and Y =
                    // 385 the distance is 15, so the step is 32.
                    double step = ScrollStep * ((ScrollArea - (scrollViewer.ActualHeight - verticalPosition)) / ScrollArea);
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + step);
                    scrollViewer.UpdateLayout();
                    scrolledDown = true;
                }
            }
            else
            {
                // Outside both vertical bands the timer resets, so re-entering a band waits the
                // full delay again.
                verticalDragStart = DateTime.MinValue;
            }

            if (horizontalPosition < ScrollArea)
            {
                if (horizontalDragStart == DateTime.MinValue)
                {
                    horizontalDragStart = DateTime.UtcNow;
                }
                else
                {
                    if ((DateTime.UtcNow - horizontalDragStart).TotalMilliseconds < scrollDelay) return;

                    double step = ScrollStep * ((ScrollArea - horizontalPosition) / ScrollArea);
                    scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - step);
                    scrollViewer.UpdateLayout();
                }
            }
            else if (horizontalPosition > element.ActualWidth - ScrollArea)
            {
                if (horizontalDragStart == DateTime.MinValue)
                {
                    horizontalDragStart = DateTime.UtcNow;
                }
                else
                {
                    if ((DateTime.UtcNow - horizontalDragStart).TotalMilliseconds < scrollDelay) return;

                    double step = ScrollStep * ((ScrollArea - (scrollViewer.ActualWidth - horizontalPosition)) / ScrollArea);
                    scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + step);
                    scrollViewer.UpdateLayout();
                    scrolledRight = true;
                }
            }
            else
            {
                horizontalDragStart = DateTime.MinValue;
            }

            // The message goes out on every event that scrolled down while the offset equals
            // ScrollableHeight, so it repeats as long as the pointer stays in the bottom band at
            // the end.
            if (scrolledDown && scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight)
            {
                Messager.Instance.Publish(new AutoScrollMessage(AutoScrollMessage.ScrollingDirection.Down, scrollViewer));
            }

            if (scrolledRight && scrollViewer.HorizontalOffset == scrollViewer.ScrollableWidth)
            {
                Messager.Instance.Publish(new AutoScrollMessage(AutoScrollMessage.ScrollingDirection.Right, scrollViewer));
            }
        }

        /// <summary>
        /// Depth-first search that checks each child before its descendants and finishes that
        /// child's subtree before the next sibling; returns null for a null root or when nothing
        /// matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetFirstVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) return null;
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(depObj, i);
                if (child is T variable) return variable;
                var childOfChild = GetFirstVisualChild<T>(child);
                if (childOfChild != null) return childOfChild;
            }

            return null;
        }

        #endregion Private Methods

        /// <summary>
        /// Registers the property with default false, so no handler exists until it becomes true,
        /// and starts both timers in the not-in-band state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static DragDropScrollExtension()
        {
            ScrollOnDragDropProperty = DependencyProperty.RegisterAttached(
                "ScrollOnDragDrop",
                typeof(bool),
                typeof(DragDropScrollExtension),
                new PropertyMetadata(false, OnScrollOnDragDropChanged));
            verticalDragStart = DateTime.MinValue;
            horizontalDragStart = DateTime.MinValue;
            scrollDelay = 800;
        }
    }
}
