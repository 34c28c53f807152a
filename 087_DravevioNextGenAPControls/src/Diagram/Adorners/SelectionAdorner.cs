/*
 * Draws a rubber-band selection rectangle over an adorned element while the mouse is dragged, then
 * hands the finished rectangle to the diagram host. Mouse down records the start point in host
 * coordinates and sets the selecting flag. Mouse move updates the end point and redraws once the
 * drag reaches 5 units. Mouse up clears the flag, redraws and passes the rectangle on if the drag
 * was long enough. The static helpers wrap WPF calls behind object parameters and cast them back,
 * so a wrong argument type throws InvalidCastException.
 */
namespace Diagram.Adorners
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using Dravevio.NextGenAP.Controls.Hosts;
    using Dravevio.NextGenAP.Core.Models;
    using Core.Lib.BaseClass;
    using Core.Lib.Interface;

    internal partial class SelectionAdorner : Adorner
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnMouseMove(Object sender, MouseEventArgs args)
        {
            // Short-circuit order matters: endPoint is only updated while selecting. While
            // selecting, it is stored on every move, even one under the 5-unit threshold that
            // skips the redraw, so mouse up sees the latest position.
            if (!isSelecting || (GetDistance(startPoint, endPoint = GetMousePosition(args, host)) < 5))
            {
                return;
            }

            // InvalidateVisual queues a new OnRender, which draws the rectangle from the updated
            // end point.
            Refresh(this);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnMouseUp(Object sender, MouseButtonEventArgs args)
        {
            // The flag is cleared before the redraw so OnRender returns without drawing, which
            // erases the rectangle.
            isSelecting = false;
            Refresh(this);

            // Uses endPoint from the last move event, not the release position, so a click or tiny
            // drag never changes the host's bounds.
            if (GetDistance(startPoint, endPoint) >= 5)
            {
                // The two-point Rect constructor orders the corners itself, so dragging up or left
                // still gives a positive width and height.
                SetBounds(host, new Rect(startPoint, endPoint));
            }

            // Both points are reset to the release position, so a leftover rectangle is not reused
            // and their distance is zero until the next press.
            startPoint = GetMousePosition(args, host);
            endPoint = GetMousePosition(args, host);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnMouseDown(Object sender, MouseButtonEventArgs args)
        {
            // Start and end begin equal, so OnMouseMove stays below the threshold until the
            // pointer actually travels.
            startPoint = GetMousePosition(args, host);
            isSelecting = true;
            endPoint = GetMousePosition(args, host);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Outside a drag nothing is drawn, so the adorner is invisible.
            if (!isSelecting)
            {
                return;
            }

            // FindResource throws if a key is missing. With as, a resource that is not a Brush
            // gives null, and DrawRectangle then draws no fill or stroke for it.
            Brush fill = LookupResource(this, GetResourceKey(9096)) as Brush;
            Pen outline = new Pen(LookupResource(this, GetResourceKey(9144)) as Brush, 0.6d);
            DrawSelectionRect(drawingContext, fill, outline, new Rect(startPoint, endPoint));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void AttachAdorner(Object element)
        {
            // AdornerLayer.GetAdornerLayer returns null when the element has no adorner layer
            // above it, and then nothing is attached.
            AdornerLayer layer = (AdornerLayer)FindAdornerLayer(element);

            if (layer == null)
            {
                return;
            }

            // GetAdorners returns null when the element has no adorners yet, hence the null check
            // before looking for an existing SelectionAdorner.
            Adorner[] adorners = (Adorner[])FindAdorners(layer, element);

            // Any existing SelectionAdorner ends the call, so repeated calls leave one selection
            // adorner per element.
            if ((adorners != null) && adorners.OfType<SelectionAdorner>().Any())
            {
                return;
            }

            AddAdorner(layer, new SelectionAdorner((UIElement) element));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetLogger()
        {
            return Logger.Instance;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetResourceKey(int key)
        {
            // The int is passed to ResourceLookup.GXOCe7G2Zg, and whatever it returns is used as
            // the resource key.
            return global::ResourceLookup.ResourceLookup.GXOCe7G2Zg(key);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void LogError(object logger, object message)
        {
            ((ICustomLogger)logger).Error((string)message);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetHitTestVisible(object element, bool visible)
        {
            ((UIElement)element).IsHitTestVisible = visible;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetResources(object element)
        {
            return ((FrameworkElement)element).Resources;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetColorsAndBrushes()
        {
            return ResourceDictionaries.ColorsAndBrushes;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddRoutedHandler(object element, object routedEvent, object handler)
        {
            ((UIElement)element).AddHandler((RoutedEvent)routedEvent, (Delegate)handler);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Point GetMousePosition(object args, object relativeTo)
        {
            // The position is measured relative to the given element, so the stored points are in
            // the host's coordinate space.
            return ((MouseEventArgs)args).GetPosition((IInputElement)relativeTo);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static double GetDistance(Point from, Point to)
        {
            return PointExtensions.DistanceTo(from, to);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Refresh(object element)
        {
            ((UIElement)element).InvalidateVisual();
        }

        /// <summary>
        /// The target must be a DiagramHost, and the rectangle goes to its AgAliLZm5D method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetBounds(object diagramHost, Rect bounds)
        {
            ((DiagramHost)diagramHost).AgAliLZm5D(bounds);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object LookupResource(object element, object key)
        {
            return ((FrameworkElement)element).FindResource(key);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void DrawSelectionRect(object drawingContext, object brush, object pen, Rect rectangle)
        {
            ((DrawingContext)drawingContext).DrawRectangle((Brush)brush, (Pen)pen, rectangle);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object FindAdornerLayer(object visual)
        {
            return AdornerLayer.GetAdornerLayer((Visual)visual);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object FindAdorners(object layer, object element)
        {
            return ((AdornerLayer)layer).GetAdorners((UIElement)element);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddAdorner(object layer, object adorner)
        {
            ((AdornerLayer)layer).Add((Adorner)adorner);
        }
    }
}
