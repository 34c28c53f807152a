/*
 * Draws a 36 by 36 toggle button over a diagram host's visible area and flips the host's
 * IsMaximized flag when the button is pressed. OnRender draws only while the host is in NodesMove
 * or MouseDrag work mode, and picks one of two drawings by IsMaximized. Each drawing stores the
 * button's top-left corner in innAdornerLoc, and the mouse-down handler tests clicks against it,
 * so a press is judged against where the button was last drawn. FrozenMode is cleared on mouse
 * down and set on mouse up, switching between pressed and resting brushes. Initialize attaches one
 * adorner per host and Refresh redraws it.
 */
using Dravevio.NextGenAP.Core;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    public partial class CanvasButtonsAdorner : Adorner
    {
        #region Private methods
        /// <summary>
        /// CanvasButtonsAdorner left button mouse down (used for block library diagram).
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">MouseButtonEventArgs args</param>
        private void OnMouseDownAdorner(Object sender, MouseButtonEventArgs e)
        {
            var mousePosition = e.GetPosition(this.AdornedElement);

            // innAdornerLoc holds the corner from the most recent draw, so a press outside that
            // square is ignored and nothing changes.
            if (!mousePosition.IsInsideRect(new Rect(this.innAdornerLoc, new Size(36, 36)), 0))
                return;

            // Clearing FrozenMode selects the pressed brushes until mouse up sets it back; the
            // maximize toggle happens on press, not on release.
            FrozenMode = false;
            (AdornedElement as BaseHost).IsMaximized = !(AdornedElement as BaseHost).IsMaximized;
            // The redraw switches to the other drawing method because OnRender branches on
            // IsMaximized.
            this.InvalidateVisual();
        }

        /// <summary>
        /// CanvasButtonsAdorner OnMouseUpAdorner left button mouse up (used for block library diagram).
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">MouseButtonEventArgs args</param>
        private void OnMouseUpAdorner(Object sender, MouseButtonEventArgs e)
        {
            // No position check is made here, so the resting brushes return wherever the button is
            // released.
            FrozenMode = true;

            this.InvalidateVisual();
        }

        /// <summary>
        /// CanvasButtonsAdorner override of OnRender. Handles rendering of buttons.
        /// </summary>
        /// <param name="drawingContext">DrawingContext instance</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // In any other work mode nothing is drawn and innAdornerLoc keeps its last value, so
            // the hit test still uses the previous square.
            if (((AdornedElement as BaseHost).WorkMode == ApWorkMode.NodesMove || (AdornedElement as BaseHost).WorkMode == ApWorkMode.MouseDrag))
            {
                // A maximized host gets the NotPin drawing, otherwise the Pin drawing; the two
                // differ only in their cursor and reset shapes.
                if ((AdornedElement as BaseHost).IsMaximized)
                    DrawNotPinAdorner(drawingContext);
                else
                    DrawPinAdorner(drawingContext);
            }
        }

        /// <summary>
        /// DrawPinAdorner
        /// </summary>
        /// <param name="drawingContext"></param>
        private void DrawPinAdorner(DrawingContext drawingContext)
        {
            Brush fillBrush;
            Brush stroke;
            Brush btnBrush;
            Geometry btnGeometry;
            Geometry curGeometry;
            Geometry rstGeomemtry;

            ScrollViewer scrv;

            // Not frozen means a press is in progress and uses the hover and focus resources;
            // frozen uses the active border brush for both fill and stroke.
            if (!this.FrozenMode)
            {
                fillBrush = FindResource("Button.Mouse.Over.Background") as Brush;
                stroke = FindResource("Button.Focus.Border") as Brush;
            }
            else
            {
                fillBrush = FindResource("Button.Focus.BorderActive") as Brush;
                stroke = FindResource("Button.Focus.BorderActive") as Brush;
            }

            btnBrush = FindResource("Button.Focus.Background") as Brush;

            btnGeometry = Geometry.Parse(Constants.ZOOM_BTN_PATH);
            curGeometry = Geometry.Parse(Constants.CURSOR_ARROW_PATH);
            rstGeomemtry = Geometry.Parse(Constants.RESET_ZOOM_PATH);

            // Placement follows the nearest ScrollViewer ancestor; without one nothing is drawn
            // and innAdornerLoc is not updated.
            scrv = (AdornedElement as Control).GetParent<ScrollViewer>();

            if (scrv == null)
                return;

            // X is the viewport's right edge minus the 36 wide button and an 18 margin, e.g.
            // offset 100 and width 800 give 100 + 800 - 54 = 846. Y is host height minus adorner
            // height plus vertical offset plus 10; when the heights match it reduces to
            // VerticalOffset + 10.
            this.innAdornerLoc = new Point(scrv.HorizontalOffset + scrv.ViewportWidth - 36 - 18, (AdornedElement as Control).ActualHeight - (this.ActualHeight - scrv.VerticalOffset) + 10);

            // All three shapes are drawn relative to innAdornerLoc; the matching Pop stops the
            // translation from reaching later drawing.
            drawingContext.PushTransform(new TranslateTransform(this.innAdornerLoc.X, this.innAdornerLoc.Y));
            {
                // The outline uses the state stroke over the fixed background, while the inner
                // shapes are filled and outlined with one brush.
                drawingContext.DrawGeometry(btnBrush, new Pen(stroke, 1), btnGeometry);
                drawingContext.DrawGeometry(fillBrush, new Pen(fillBrush, 1), curGeometry);
                drawingContext.DrawGeometry(fillBrush, new Pen(fillBrush, 1), rstGeomemtry);
            }
            drawingContext.Pop();
        }

        /// <summary>
        /// DrawNotPinAdorner
        /// </summary>
        /// <param name="drawingContext"></param>
        private void DrawNotPinAdorner(DrawingContext drawingContext)
        {
            Brush fillBrush;
            Brush stroke;
            Brush btnBrush;
            Geometry btnGeometry;
            Geometry curGeometry;
            Geometry rstGeomemtry;

            ScrollViewer scrv;

            if (!this.FrozenMode)
            {
                fillBrush = FindResource("Button.Mouse.Over.Background") as Brush;
                stroke = FindResource("Button.Focus.Border") as Brush;
            }
            else
            {
                fillBrush = FindResource("Button.Focus.BorderActive") as Brush;
                stroke = FindResource("Button.Focus.BorderActive") as Brush;
            }

            btnBrush = FindResource("Button.Focus.Background") as Brush;

            btnGeometry = Geometry.Parse(Constants.ZOOM_BTN_PATH);
            // Only these two shapes differ from DrawPinAdorner; a placement change must be made in
            // both methods, since both set the square the hit test uses.
            curGeometry = Geometry.Parse(Constants.CURSOR_ARROW_3_PATH);
            rstGeomemtry = Geometry.Parse(Constants.RESET_ZOOM3_PATH);

            scrv = (AdornedElement as Control).GetParent<ScrollViewer>();

            if (scrv == null)
                return;

            this.innAdornerLoc = new Point(scrv.HorizontalOffset + scrv.ViewportWidth - 36 - 18, (AdornedElement as Control).ActualHeight - (this.ActualHeight - scrv.VerticalOffset) + 10);

            drawingContext.PushTransform(new TranslateTransform(this.innAdornerLoc.X, this.innAdornerLoc.Y));
            {
                drawingContext.DrawGeometry(btnBrush, new Pen(stroke, 1), btnGeometry);
                drawingContext.DrawGeometry(fillBrush, new Pen(fillBrush, 1), curGeometry);
                drawingContext.DrawGeometry(fillBrush, new Pen(fillBrush, 1), rstGeomemtry);
            }

            drawingContext.Pop();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="associatedObject"></param>
        public static void Initialize(DiagramHost associatedObject)
        {
            AdornerLayer layer;
            Adorner[] adms;

            // The layer is null when the host has no AdornerDecorator ancestor yet; nothing is
            // attached then, and a later call can try again.
            layer = AdornerLayer.GetAdornerLayer(associatedObject);

            if (layer == null)
                return;

            adms = layer.GetAdorners(associatedObject);

            // GetAdorners returns null when the element has none; the type check stops repeated
            // calls from adding a second button adorner.
            if (adms == null || !adms.OfType<CanvasButtonsAdorner>().Any())
                layer.Add(new CanvasButtonsAdorner(associatedObject));
        }

        /// <summary>
        /// Refresh
        /// </summary>
        /// <param name="associatedObject"></param>
        public static void Refresh(DiagramHost associatedObject)
        {
            AdornerLayer layer;
            Adorner[] adms;
            CanvasButtonsAdorner cbr;

            if (associatedObject == null)
                return;

            layer = AdornerLayer.GetAdornerLayer(associatedObject);

            if (layer == null)
                return;

            adms = layer.GetAdorners(associatedObject);

            if (adms == null)
                return;

            // Refresh only redraws an adorner Initialize already added; each missing piece makes
            // it a silent no-op.
            cbr = adms.OfType<CanvasButtonsAdorner>().FirstOrDefault();

            if (cbr == null)
                return;

            // The redraw recomputes innAdornerLoc from the current scroll offsets, so the button
            // and its hit square move together.
            cbr.InvalidateVisual();
        }
        #endregion
    }
}
