/*
 * Draws a rubber-band selection rectangle over an element while the mouse is dragged, and passes
 * the dragged area to the diagram host when the button is released. Mouse down sets isDragging and
 * records both points relative to diagramHost. Mouse move updates the current point and repaints
 * once it is at least 5 units from the start. Mouse up clears the flag, repaints, and selects only
 * if that threshold was reached. AttachAdorner places at most one instance on an element's adorner
 * layer, and the support methods wrap single framework calls behind object-typed parameters.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace DiagramAdorners
{
    internal partial class RubberBandAdorner : Adorner
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleMouseMove(object sender, MouseEventArgs e)
        {
            if (!isDragging)
            {
                return;
            }

            // The point is taken relative to diagramHost, so the rectangle drawn and the area
            // later passed to SelectArea share that host's coordinate space.
            dragCurrent = GetMousePosition(e, diagramHost);
            // Small movements under the threshold, as measured by DistanceTo, trigger no repaint,
            // so a plain click shows no rectangle.
            if (GetDistance(dragStart, dragCurrent) >= 5.0)
            {
                Refresh(this);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleMouseUp(object sender, MouseButtonEventArgs e)
        {
            isDragging = false;
            // isDragging is already false here, so the repaint runs OnRender's early return and
            // the rectangle disappears before the selection is applied.
            Refresh(this);

            if (GetDistance(dragStart, dragCurrent) >= 5.0)
            {
                // Rect built from two points spans them in either order: a start of (50,40) and a
                // current of (20,10) give X=20, Y=10, width 30, height 30, so dragging up-left
                // selects the same area.
                SelectArea(diagramHost, new Rect(dragStart, dragCurrent));
            }

            // Both points are reset to the release position so their distance is zero until the
            // next mouse down sets them again.
            dragStart = GetMousePosition(e, diagramHost);
            dragCurrent = GetMousePosition(e, diagramHost);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleMouseDown(object sender, MouseButtonEventArgs e)
        {
            isDragging = true;
            dragStart = GetMousePosition(e, diagramHost);
            dragCurrent = GetMousePosition(e, diagramHost);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (!isDragging)
            {
                return;
            }

            // FindResource throws if the key is not found; if the resource is not a Brush, the
            // as-cast yields null and DrawRectangle then draws no fill, or no outline for a null
            // pen brush.
            Brush fill = LookupResource(this, LoadString(9096)) as Brush;
            Pen border = new Pen(LookupResource(this, LoadString(9144)) as Brush, 0.6);
            DrawSelectionRectangle(drawingContext, fill, border, new Rect(dragStart, dragCurrent));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void AttachAdorner(object element)
        {
            // GetAdornerLayer returns null when no adorner layer exists above the element, in
            // which case nothing is attached.
            AdornerLayer layer = (AdornerLayer)GetLayer(element);
            if (layer == null)
            {
                return;
            }

            // GetAdorners returns null when the element has no adorners yet; otherwise an existing
            // RubberBandAdorner blocks a second one, so repeated calls stay harmless.
            Adorner[] adorners = (Adorner[])GetAdornersOf(layer, element);
            if (adorners == null || !adorners.OfType<RubberBandAdorner>().Any())
            {
                // The element must be a UIElement or this cast throws.
                AddAdorner(layer, new RubberBandAdorner((UIElement)element));
            }
        }

        #region Support Methods
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
            InitializationHelpers.Startup.WG5HQOtz46CoF();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetLogger()
        {
            // The shared logger instance is returned as object; LogError casts it back to
            // ICustomLogger.
            return Core.Lib.BaseClass.Logger.Instance;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object LoadString(int key)
        {
            return ResourceKeyProvider.KeyedResources.kIxhiFgAjo(key);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void LogError(object logger, object message)
        {
            ((Core.Lib.Interface.ICustomLogger)logger).Error((string)message);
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
            return Dravevio.NextGenAP.Core.Models.ResourceDictionaries.ColorsAndBrushes;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SubscribeEvent(object element, object routedEvent, object handler)
        {
            ((UIElement)element).AddHandler((RoutedEvent)routedEvent, (System.Delegate)handler);
        }

        /// <summary>
        /// The position is expressed in relativeTo's coordinate space, and args must be
        /// MouseEventArgs or a subtype.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Point GetMousePosition(object args, object relativeTo)
        {
            return ((MouseEventArgs)args).GetPosition((IInputElement)relativeTo);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static double GetDistance(Point from, Point to)
        {
            return Dravevio.NextGenAP.Core.Models.PointExtensions.DistanceTo(from, to);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Refresh(object element)
        {
            ((UIElement)element).InvalidateVisual();
        }

        /// <summary>
        /// host must be a DiagramHost; the rectangle is handed over unchanged in host coordinates.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SelectArea(object host, Rect area)
        {
            ((Dravevio.NextGenAP.Controls.Hosts.DiagramHost)host).oKq06Seh7b(area);
        }

        /// <summary>
        /// FindResource searches the element, its ancestors and application resources, and throws
        /// rather than returning null when the key is missing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object LookupResource(object element, object key)
        {
            return ((FrameworkElement)element).FindResource(key);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void DrawSelectionRectangle(object drawingContext, object brush, object pen, Rect rectangle)
        {
            ((DrawingContext)drawingContext).DrawRectangle((Brush)brush, (Pen)pen, rectangle);
        }

        /// <summary>
        /// Accepts any Visual; the result is null when the visual has no adorner layer above it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetLayer(object visual)
        {
            return AdornerLayer.GetAdornerLayer((Visual)visual);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetAdornersOf(object layer, object element)
        {
            return ((AdornerLayer)layer).GetAdorners((UIElement)element);
        }

        /// <summary>
        /// Adding to the layer makes the adorner render over its adorned element.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddAdorner(object layer, object adorner)
        {
            ((AdornerLayer)layer).Add((Adorner)adorner);
        }
        #endregion
    }
}
