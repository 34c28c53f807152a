/*
 * Draws a maximize or restore button over a DiagramHost through WPF's adorner layer and flips the
 * host's IsMaximized flag when the button is clicked. Initialize attaches at most one such adorner
 * per host, and Refresh forces it to redraw. OnRender picks which button to draw from the host's
 * state. Each draw method recomputes _buttonPosition from the enclosing ScrollViewer, and the
 * click handler hit-tests against that same stored position, so a click only lands where the
 * button was last drawn.
 */
using Dravevio.NextGenAP.Core.Models;
using System.Linq;
using Dravevio.NextGenAP.Core.BaseClasses;
using System.Windows;
using System.Windows.Input;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    public partial class CanvasButtonsAdorner : System.Windows.Documents.Adorner
    {
        /// <summary>
        /// Toggles IsMaximized only when the pointer, measured in host coordinates, falls inside
        /// the 36×36 square at _buttonPosition. That is the same origin the draw methods translate
        /// to. After the toggle, InvalidateVisual makes OnRender swap between the restore and
        /// maximize drawings.
        /// </summary>
        private void OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (e.GetPosition(this._host).IsInsideRect(new Rect(this._buttonPosition, new Size(36, 36)), 0.0))
            {
                this._isButtonPressed = false;
                this._host.IsMaximized = !this._host.IsMaximized;
                base.InvalidateVisual();
            }
        }

        /// <summary>
        /// Marks the button as pressed and redraws it, so the draw methods switch to the pressed
        /// brushes until OnButtonClick clears the flag.
        /// </summary>
        private void OnButtonMouseDown(object sender, MouseButtonEventArgs e)
        {
            this._isButtonPressed = true;
            base.InvalidateVisual();
        }

        /// <summary>
        /// Draws nothing unless the host is in MDI or Classic mode. In that case _buttonPosition is
        /// not recomputed either.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            ApWorkMode workMode = this._host.WorkMode;
            if (workMode != ApWorkMode.MDI && workMode != ApWorkMode.Classic)
            {
                return;
            }
            if (this._host.IsMaximized)
            {
                this.DrawRestoreButton(drawingContext);
                return;
            }
            this.DrawMaximizeButton(drawingContext);
        }

        private void DrawRestoreButton(System.Windows.Media.DrawingContext drawingContext)
        {
            // The stroke brushes depend on the pressed state, while the fill resource is the same
            // in both states.
            System.Windows.Media.Brush brush = this.FindResource(this._isButtonPressed ? "PhaseStartSelectedBorderColor" : "ControlTextColor") as System.Windows.Media.Brush;
            System.Windows.Media.Brush brush2 = this.FindResource(this._isButtonPressed ? "PhaseStartSelectedBorderColor" : "ControlBorderBrush") as System.Windows.Media.Brush;
            System.Windows.Media.Brush brush3 = this.FindResource("PhaseStartSelectedBackgroundColor") as System.Windows.Media.Brush;
            System.Windows.Media.Geometry geometry = System.Windows.Media.Geometry.Parse("F1 M 37,3L 7,3L 7,13L 14,21.5237L 11.9503,30L 20,30L 20,61L 24,61L 24,30L 32,30L 29.9529,22.0999L 37,13L 37,3 Z M 29,5L 32,5L 32,11L 29,11L 29,5 Z M 18,5L 25,5L 25,11L 18,11L 18,5 Z M 12,6L 15,6L 15,11L 12,11L 12,6 Z M 12.3822,14L 16.4715,9.2729L 26.6421,9.2729L 31.5071,14L 12.3822,14 Z");
            System.Windows.Media.Geometry geometry2 = System.Windows.Media.Geometry.Parse("M16.5,19.599999809265137C16.666003036499023,22.893000602722168,16.666003036499023,24.293000221252441,16.5,27.587000846862793");
            System.Windows.Media.Geometry geometry3 = System.Windows.Media.Geometry.Parse("");
            // Without a ScrollViewer ancestor there is no viewport to anchor to, so nothing is
            // drawn and _buttonPosition keeps its previous value. The return comes before
            // PushTransform, so no transform is left unbalanced.
            System.Windows.Controls.ScrollViewer parent = FrameworkElementExtensions.GetParent<System.Windows.Controls.ScrollViewer>(this._host);
            if (parent == null)
            {
                return;
            }
            // The button sits 54 units (36 for its width plus an 18 margin) left of the visible
            // right edge. Example: HorizontalOffset 100 and ViewportWidth 800 give X = 846. For Y,
            // with host and adorner both 1000 high and VerticalOffset 200, the result is 1000 −
            // 800 + 10 = 210, which is 10 below the top of the scrolled view.
            this._buttonPosition = new Point(parent.HorizontalOffset + parent.ViewportWidth - 36.0 - 18.0, this._host.ActualHeight - (base.ActualHeight - parent.VerticalOffset) + 10.0);
            // The translation lets the path coordinates be written relative to the button's
            // corner. Pop at the end undoes it so later drawing is not shifted.
            drawingContext.PushTransform(new System.Windows.Media.TranslateTransform(this._buttonPosition.X, this._buttonPosition.Y));
            drawingContext.DrawGeometry(brush3, new System.Windows.Media.Pen(brush2, 1.0), geometry);
            drawingContext.DrawGeometry(brush, new System.Windows.Media.Pen(brush, 1.0), geometry2);
            drawingContext.DrawGeometry(brush, new System.Windows.Media.Pen(brush, 1.0), geometry3);
            drawingContext.Pop();
        }

        private void DrawMaximizeButton(System.Windows.Media.DrawingContext drawingContext)
        {
            System.Windows.Media.Brush brush = this.FindResource(this._isButtonPressed ? "PhaseStartSelectedBorderColor" : "ControlTextColor") as System.Windows.Media.Brush;
            System.Windows.Media.Brush brush2 = this.FindResource(this._isButtonPressed ? "PhaseStartSelectedBorderColor" : "ControlBorderBrush") as System.Windows.Media.Brush;
            System.Windows.Media.Brush brush3 = this.FindResource("PhaseStartSelectedBackgroundColor") as System.Windows.Media.Brush;
            System.Windows.Media.Geometry geometry = System.Windows.Media.Geometry.Parse("F1 M 37,3L 7,3L 7,13L 14,21.5237L 11.9503,30L 20,30L 20,61L 24,61L 24,30L 32,30L 29.9529,22.0999L 37,13L 37,3 Z M 29,5L 32,5L 32,11L 29,11L 29,5 Z M 18,5L 25,5L 25,11L 18,11L 18,5 Z M 12,6L 15,6L 15,11L 12,11L 12,6 Z M 12.3822,14L 16.4715,9.2729L 26.6421,9.2729L 31.5071,14L 12.3822,14 Z");
            System.Windows.Media.Geometry geometry2 = System.Windows.Media.Geometry.Parse("M19.099973487854,9L19.099973487854,29.599999809265137 6,28.5 6,10z");
            System.Windows.Media.Geometry geometry3 = System.Windows.Media.Geometry.Parse("");
            System.Windows.Controls.ScrollViewer parent = FrameworkElementExtensions.GetParent<System.Windows.Controls.ScrollViewer>(this._host);
            if (parent == null)
            {
                return;
            }
            // Same placement as in DrawRestoreButton, so the hit test in OnButtonClick stays
            // aligned whichever button is shown.
            this._buttonPosition = new Point(parent.HorizontalOffset + parent.ViewportWidth - 36.0 - 18.0, this._host.ActualHeight - (base.ActualHeight - parent.VerticalOffset) + 10.0);
            drawingContext.PushTransform(new System.Windows.Media.TranslateTransform(this._buttonPosition.X, this._buttonPosition.Y));
            drawingContext.DrawGeometry(brush3, new System.Windows.Media.Pen(brush2, 1.0), geometry);
            drawingContext.DrawGeometry(brush, new System.Windows.Media.Pen(brush, 1.0), geometry2);
            drawingContext.DrawGeometry(brush, new System.Windows.Media.Pen(brush, 1.0), geometry3);
            drawingContext.Pop();
        }

        public static void Initialize(DiagramHost associatedObject)
        {
            // AdornerLayer.GetAdornerLayer returns null when the host has no adorner layer above
            // it, for example before it is in a visual tree. In that case nothing is attached, and
            // a later call can retry.
            System.Windows.Documents.AdornerLayer adornerLayer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(associatedObject);
            if (adornerLayer == null)
            {
                return;
            }
            System.Windows.Documents.Adorner[] adorners = adornerLayer.GetAdorners(associatedObject);
            // Guards against repeated calls stacking several adorners, which would draw the button
            // twice.
            if (adorners != null && adorners.OfType<CanvasButtonsAdorner>().Any<CanvasButtonsAdorner>())
            {
                return;
            }
            adornerLayer.Add(new CanvasButtonsAdorner(associatedObject));
        }

        /// <summary>
        /// Redraws the existing adorner after the host's WorkMode or IsMaximized changes elsewhere.
        /// It does nothing when the host is null, has no adorner layer or has no
        /// CanvasButtonsAdorner. Unlike Initialize, it never creates one.
        /// </summary>
        public static void Refresh(DiagramHost associatedObject)
        {
            if (associatedObject == null)
            {
                return;
            }
            System.Windows.Documents.AdornerLayer adornerLayer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(associatedObject);
            if (adornerLayer == null)
            {
                return;
            }
            System.Windows.Documents.Adorner[] adorners = adornerLayer.GetAdorners(associatedObject);
            if (adorners == null)
            {
                return;
            }
            CanvasButtonsAdorner canvasButtonsAdorner = adorners.OfType<CanvasButtonsAdorner>().FirstOrDefault<CanvasButtonsAdorner>();
            if (canvasButtonsAdorner != null)
            {
                canvasButtonsAdorner.InvalidateVisual();
            }
        }
    }
}
