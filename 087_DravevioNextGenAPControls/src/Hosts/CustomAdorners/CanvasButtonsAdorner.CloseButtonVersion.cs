/*
 * Draws a small toggle button over a DiagramHost and flips the host's IsMaximized flag when the
 * button is clicked. Initialize attaches at most one such adorner to the host's adorner layer, and
 * Refresh forces that adorner to redraw. OnRender draws the button only in Dry or Manual work mode
 * and picks one of two icons from IsMaximized. Each draw method recomputes buttonLocation from the
 * enclosing ScrollViewer. The mouse handlers share isPressed and buttonLocation with rendering: a
 * press switches to the pressed look, and a release inside the hit area toggles the host state and
 * redraws.
 */
using Dravevio.NextGenAP.Core.Models;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using Dravevio.NextGenAP.Core;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    public partial class CanvasButtonsAdorner : Adorner
    {
        private void HandleMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The hit area is 36 by 36 from buttonLocation, the point last computed by a draw
            // method. It is larger than the drawn frame, which spans 3 to 18 after translation.
            if (e.GetPosition(host).IsInsideRect(new Rect(buttonLocation, new Size(36, 36)), 0))
            {
                isPressed = false;
                host.IsMaximized = !host.IsMaximized;
                InvalidateVisual();
            }
        }

        private void HandleMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any left press this handler receives sets the pressed look. InvalidateVisual makes
            // OnRender run again with the swapped brushes.
            isPressed = true;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // In any other work mode nothing is drawn and buttonLocation is not recomputed.
            if (host.WorkMode == ApWorkMode.Dry || host.WorkMode == ApWorkMode.Manual)
            {
                if (host.IsMaximized)
                {
                    DrawMaximizedButton(drawingContext);
                }
                else
                {
                    DrawCloseButton(drawingContext);
                }
            }
        }

        private void DrawCloseButton(DrawingContext drawingContext)
        {
            Brush closeBtnTickBrush;
            Brush closeBtnBorderBrush;
            Brush closeBtnBackgroundHoverBrush;
            Geometry geometryFrame;
            Geometry geometryMaximizeIcon;
            Geometry geometryMinimizeIcon;
            ScrollViewer parent;

            // While pressed, both the tick and the border use the hovered tick brush. FindResource
            // throws when a key is not found, and the as cast yields null for a resource that is
            // not a Brush.
            closeBtnTickBrush = (isPressed ? FindResource("DiagramButtonCloseHoveredTickBrush") : FindResource("DiagramButtonCloseForegroundBrush")) as Brush;
            closeBtnBorderBrush = (isPressed ? FindResource("DiagramButtonCloseHoveredTickBrush") : FindResource("DiagramButtonCloseBorderBrush")) as Brush;
            closeBtnBackgroundHoverBrush = FindResource("DiagramButtonCloseHoveredBackgroundBrush") as Brush;

            // In path markup, the points after M are implicit line segments. The frame is an open
            // figure, but it is still filled.
            geometryFrame = (Geometry)Geometry.Parse("M3,3 18,3 18,18 3,18");
            geometryMaximizeIcon = (Geometry)Geometry.Parse("M10.5,3.5 17.5,3.5 17.5,17.5 10.5,17.5");
            geometryMinimizeIcon = (Geometry)Geometry.Parse("M3,3,8,8");

            parent = host.GetParent<ScrollViewer>();

            if (parent != null)
            {
                // The button sits 54 px left of the viewport's right edge and follows horizontal
                // scrolling. For example, with host and adorner both 1000 tall and VerticalOffset
                // 200, Y = 1000 - (1000 - 200) + 10 = 210, which is 10 px below the visible top.
                buttonLocation = new Point(parent.HorizontalOffset + parent.ViewportWidth - 36 - 18, host.ActualHeight - (this.ActualHeight - parent.VerticalOffset) + 10);
            }
            else
            {
                // With no ScrollViewer ancestor nothing is drawn, and the earlier buttonLocation
                // stays in use for hit testing.
                return;
            }

            // The geometries are in button-local coordinates, and this translate moves them to
            // buttonLocation. The Pop after the draws removes it again.
            drawingContext.PushTransform(new TranslateTransform(buttonLocation.X, buttonLocation.Y));
            drawingContext.DrawGeometry(closeBtnBackgroundHoverBrush, new Pen(closeBtnBorderBrush, 1), geometryFrame);
            drawingContext.DrawGeometry(closeBtnTickBrush, new Pen(closeBtnTickBrush, 1), geometryMaximizeIcon);
            drawingContext.DrawGeometry(closeBtnTickBrush, new Pen(closeBtnTickBrush, 1), geometryMinimizeIcon);
            drawingContext.Pop();
        }

        private void DrawMaximizedButton(DrawingContext drawingContext)
        {
            Brush maximizedButtonTickBrush;
            Brush maximizedButtonBorderBrush;
            Brush maximizedButtonBackgroundHoverBrush;
            Geometry geometryFrame;
            Geometry geometryMaximizedIcon;
            Geometry geometryMinimizedIcon;
            ScrollViewer parent;

            maximizedButtonTickBrush = (isPressed ? FindResource("DiagramButtonCloseHoveredTickBrush") : FindResource("DiagramButtonCloseForegroundBrush")) as Brush;
            maximizedButtonBorderBrush = (isPressed ? FindResource("DiagramButtonCloseHoveredTickBrush") : FindResource("DiagramButtonCloseBorderBrush")) as Brush;
            maximizedButtonBackgroundHoverBrush = FindResource("DiagramButtonCloseHoveredBackgroundBrush") as Brush;

            geometryFrame = (Geometry)Geometry.Parse("M3,3 18,3 18,18 3,18");
            // This path holds a rectangle outline plus one vertical and one horizontal divider
            // line.
            geometryMaximizedIcon = (Geometry)Geometry.Parse("M3.7 3.7 17.3 3.7 17.3 17.5 3.7 17.5 3.7 3.7 M10.5 3.7 L10.5 17.5 M3.7 11 L17.3 11");
            geometryMinimizedIcon = (Geometry)Geometry.Parse("M3 3 7 7 M 7 11 11 15.5");

            parent = host.GetParent<ScrollViewer>();

            if (parent != null)
            {
                buttonLocation = new Point(parent.HorizontalOffset + parent.ViewportWidth - 36 - 18, host.ActualHeight - (this.ActualHeight - parent.VerticalOffset) + 10);
            }
            else
            {
                return;
            }

            drawingContext.PushTransform(new TranslateTransform(buttonLocation.X, buttonLocation.Y));
            drawingContext.DrawGeometry(maximizedButtonBackgroundHoverBrush, new Pen(maximizedButtonBorderBrush, 1), geometryFrame);
            drawingContext.DrawGeometry(maximizedButtonTickBrush, new Pen(maximizedButtonTickBrush, 1), geometryMaximizedIcon);
            drawingContext.DrawGeometry(maximizedButtonTickBrush, new Pen(maximizedButtonTickBrush, 1), geometryMinimizedIcon);
            drawingContext.Pop();
        }

        public static void Initialize(DiagramHost associatedObject)
        {
            var adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);
            var adorners = adornerLayer?.GetAdorners(associatedObject);

            // This check keeps at most one CanvasButtonsAdorner per host, so repeated calls add
            // nothing.
            if (adorners?.OfType<CanvasButtonsAdorner>().Any() == true)
            {
                return;
            }

            // When GetAdornerLayer finds no layer, nothing is added.
            adornerLayer?.Add(new CanvasButtonsAdorner(associatedObject));
        }

        public static void Refresh(DiagramHost associatedObject)
        {
            var adornerLayer = associatedObject != null ? AdornerLayer.GetAdornerLayer(associatedObject) : null;
            var adorners = adornerLayer?.GetAdorners(associatedObject);
            var adorner = adorners?.OfType<CanvasButtonsAdorner>().FirstOrDefault();

            // This forces OnRender to run again so the button reflects the current work mode,
            // maximized state and scroll offsets. It does nothing when the host is null or has no
            // layer or adorner.
            adorner?.InvalidateVisual();
        }
    }
}
