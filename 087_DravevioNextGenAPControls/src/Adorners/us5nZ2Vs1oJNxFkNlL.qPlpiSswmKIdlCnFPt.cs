/*
 * Draws a drag-selection rectangle over a host element and, when the mouse is released, passes the
 * dragged area to the host. Mouse down sets the dragging flag and puts both corners at the press
 * point. Mouse move updates the end corner and repaints once the drag reaches 5 units. Mouse up
 * clears the flag, repaints, and selects only if that threshold was reached. OnRender reads the
 * same flag and corners, so the rectangle appears only between press and release.
 */
namespace Dravevio.NextGenAP.Controls.Adorners
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using Dravevio.NextGenAP.Controls.Hosts;
    using Dravevio.NextGenAP.Core.Models;
    using global::Core.Lib.BaseClass;
    using global::Core.Lib.Interface;

    internal partial class SelectionRectangleAdorner : Adorner
    {
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (AlwaysFalse())
                return;

            if (_isDragging)
            {
                _endPoint = GetPosition(e, _host);
                // Below the 5-unit threshold no repaint is requested, so small jitter after a
                // press draws nothing.
                if (Distance(_startPoint, _endPoint) >= 5)
                    Invalidate(this);
            }
        }


        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The flag is cleared before the repaint so that OnRender draws nothing and the
            // rectangle disappears on release.
            _isDragging = false;
            Invalidate(this);

            //check if we move enough, otherwise it seems to be a click and we delete marked area
            if (Distance(_startPoint, _endPoint) >= 5)
                SelectInRect(_host, new Rect(_startPoint, _endPoint));

            // Both corners are reset to the release point so the stored drag distance is zero
            // until the next press.
            _startPoint = GetPosition(e, _host);
            _endPoint = GetPosition(e, _host);
        }


        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Start and end begin equal, so a press with no movement measures a distance of 0 and
            // never triggers a selection.
            _isDragging = true;
            _startPoint = GetPosition(e, _host);
            _endPoint = GetPosition(e, _host);
        }


        protected override void OnRender(DrawingContext drawingContext)
        {
            // The brush and pen stay null when no drag is active, and nothing is drawn in that
            // case.
            System.Windows.Media.Brush fill = default;
            System.Windows.Media.Pen border = default;

            if (_isDragging)
            {
                // FindResource throws if a key is not found in this element's tree or the
                // application resources.
                fill = LookupResource(this, GetString(9096)) as System.Windows.Media.Brush;
                // The border pen is built from a looked-up brush with a fixed thickness of 0.6.
                border = new System.Windows.Media.Pen(LookupResource(this, GetString(9144)) as System.Windows.Media.Brush, 0.6);
                DrawRectangle(drawingContext, fill, border, new Rect(_startPoint, _endPoint));
            }
        }


        /// <summary>
        /// Adds at most one selection adorner per element.
        /// </summary>
        public static void Attach(object element)
        {
            var layer = (AdornerLayer)GetAdornerLayer(element);
            // AdornerLayer.GetAdornerLayer returns null when no ancestor provides a layer, and the
            // method then does nothing.
            if (layer == null)
                return;

            // GetAdorners returns null when the element has no adorners yet, hence the null check
            // before the duplicate test.
            var adorners = (Adorner[])GetAdorners(layer, element);
            if (adorners != null && adorners.OfType<SelectionRectangleAdorner>().Any())
                return;

            AddAdorner(layer, new SelectionRectangleAdorner((UIElement)element));
        }

        internal static void InitializeRuntime()
        {
            us5nZ2Vs1oJNxFkNlL.qPlpiSswmKIdlCnFPt.Qrs7O8Rz4nbkK();
        }

        internal static object GetLogger()
        {
            return Logger.Instance;
        }
        internal static object GetString(int id) => p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(id);
        internal static void LogError(object logger, object message)
        {
            ((ICustomLogger)logger).Error((string)message);
        }

        internal static void SetHitTestVisible(object target, bool visible)
        {
            {
                var element = (UIElement)target; element.IsHitTestVisible = visible;
            }
        }

        internal static object GetResources(object target)
        {
            return ((FrameworkElement)target).Resources;
        }

        internal static object GetColorsAndBrushes()
        {
            return ResourceDictionaries.ColorsAndBrushes;
        }

        internal static void AddRoutedHandler(object target, object routedEvent, object handler)
        {
            ((UIElement)target).AddHandler((RoutedEvent)routedEvent, (Delegate)handler);
        }

        internal static bool AlwaysTrue() => true;
        internal static bool AlwaysFalse() => false;
        /// <summary>
        /// Positions are taken relative to the given element, so both corners share the host's
        /// coordinate space.
        /// </summary>
        internal static Point GetPosition(object args, object relativeTo)
        {
            return ((MouseEventArgs)args).GetPosition((IInputElement)relativeTo);
        }

        internal static double Distance(Point from, Point to)
        {
            return PointExtensions.DistanceTo(from, to);
        }

        internal static void Invalidate(object target)
        {
            ((UIElement)target).InvalidateVisual();
        }

        /// <summary>
        /// Hands the finished rectangle, in host coordinates, to the host's selection call.
        /// </summary>
        internal static void SelectInRect(object host, Rect area)
        {
            ((DiagramHost)host).TPWyKK7rIQ(area);
        }

        internal static object LookupResource(object target, object key)
        {
            return ((FrameworkElement)target).FindResource(key);
        }

        internal static void DrawRectangle(object context, object brush, object pen, Rect area)
        {
            ((DrawingContext)context).DrawRectangle((Brush)brush, (Pen)pen, area);
        }

        internal static object GetAdornerLayer(object visual)
        {
            return AdornerLayer.GetAdornerLayer((Visual)visual);
        }

        internal static object GetAdorners(object layer, object element)
        {
            return ((AdornerLayer)layer).GetAdorners((UIElement)element);
        }

        internal static void AddAdorner(object layer, object adorner)
        {
            ((AdornerLayer)layer).Add((Adorner)adorner);
        }

    }
}
