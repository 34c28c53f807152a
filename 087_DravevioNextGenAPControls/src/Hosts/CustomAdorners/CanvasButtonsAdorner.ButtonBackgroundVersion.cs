/*
 * Draws a maximize or minimize button over a DiagramHost and toggles the host's IsMaximized when
 * the button is clicked. Initialize adds one adorner per host, and Refresh makes an existing one
 * redraw. Pressing the left button anywhere on the host sets the pressed state. Releasing toggles
 * only when the pointer is inside the button area, whose position the drawing code updates on each
 * render.
 */
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    public partial class CanvasButtonsAdorner : Adorner
    {
        private readonly DiagramHost associatedObject;
        private bool isButtonPressed;
        private Point buttonPosition;

        public CanvasButtonsAdorner(DiagramHost associatedObject) : base(associatedObject)
        {
            this.associatedObject = associatedObject;
            // Passing true also delivers events that other handlers have already marked handled,
            // so clicks on the diagram still reach the adorner.
            associatedObject.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(ButtonBackground_MouseLeftButtonDown), true);
            associatedObject.AddHandler(PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(ButtonBackground_MouseLeftButtonUp), true);
        }

        public static void Initialize(DiagramHost associatedObject)
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);
            // GetAdornerLayer returns null when no adorner layer exists above the host.
            if (adornerLayer == default) return;

            var existingAdorners = adornerLayer.GetAdorners(associatedObject);
            // Prevents a second adorner from being stacked on the same host.
            if (existingAdorners != default && existingAdorners.OfType<CanvasButtonsAdorner>().Any()) return;

            adornerLayer.Add(new CanvasButtonsAdorner(associatedObject));
        }

        public static void Refresh(DiagramHost associatedObject)
        {
            if (associatedObject == default) return;

            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);

            if (adornerLayer == default) return;

            var existingAdorners = adornerLayer.GetAdorners(associatedObject);

            var currentAdorner = existingAdorners?.OfType<CanvasButtonsAdorner>().FirstOrDefault();

            if (currentAdorner != default)
            {
                currentAdorner.InvalidateVisual();
            }
        }

        private void ButtonBackground_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isButtonPressed = true;
            InvalidateVisual();
        }

        private void ButtonBackground_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The hit area is 36 by 36 from buttonPosition as last drawn, and a release outside it
            // leaves IsMaximized unchanged.
            if (!e.GetPosition(associatedObject).IsInsideRect(new Rect(buttonPosition, new Size(36, 36)), 0))
            {
                return;
            }

            isButtonPressed = false;
            associatedObject.IsMaximized = !associatedObject.IsMaximized;
            InvalidateVisual();
        }
    }
}
