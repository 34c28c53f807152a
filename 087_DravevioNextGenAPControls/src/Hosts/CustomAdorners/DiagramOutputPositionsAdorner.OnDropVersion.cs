/*
 * Shows, over a DiagramHost, the places where a dragged diagram output could go. OnDragOver
 * records the dragged output in hoveredOutput. The next ArrangeOverride uses it to rebuild a
 * position list kept on the object DiagramHostHelper.Resolve() returns. OnDrop picks the closest
 * placeholder and turns drawing on, so OnRender outlines every listed position and fills the
 * closest one. A drag event or a ClearAdorner call turns drawing off again.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract;
using Dravevio.NextGenAP.Controls.Models;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners {
    public partial class DiagramOutputPositionsAdorner : AccessableAdorner {
        /// <summary>
        /// A payload that is not an IoElementDropInfo clears hoveredOutput, while one whose element
        /// is not a diagram output leaves the earlier value in place.
        /// </summary>
        void OnDragOver(object sender, DragEventArgs e) {
            var dropInfo = e.Data.GetData(typeof(BaseElementDropInfo)) as IoElementDropInfo;

            if (dropInfo == null) {
                hoveredOutput = null;
                return;
            }

            var droppedDiagramOutput = dropInfo.Element as BaseDiagramOutputElement;

            if (droppedDiagramOutput == null) {
                return;
            }

            hoveredOutput = droppedDiagramOutput as BaseDiagramOutputElement;
        }

        /// <summary>
        /// The shared position list is rebuilt only while an output is hovered; otherwise it keeps
        /// its last contents.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize) {
            if (hoveredOutput == null) {
 	            return base.ArrangeOverride(finalSize);
            }

            var allBlockOutputs = ((DiagramHost)AdornedElement).GetBlockOutputs();
            // IsSubclassOf is false for equal types, so an output exactly of a placeholder's
            // IoElementType does not match it; only strictly derived types do.
            var allBlockOutputsWithTheSameType = allBlockOutputs.Where(b => hoveredOutput.GetType().IsSubclassOf(b.DiagramOutputPlaceholder.IoElementType));

            // Every block output is measured with unbounded space, and the lazy filter above is
            // only evaluated afterwards by AddRange.
            foreach (var blockOutput in allBlockOutputs) {
                blockOutput.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }

            var diagrams = DiagramHostHelper.Resolve().LastAvailableDiagramOutputPositions;

            // Clearing first keeps entries from earlier passes from piling up as duplicates.
            diagrams.Clear();
            diagrams.AddRange(allBlockOutputsWithTheSameType);

            return base.ArrangeOverride(finalSize);
        }

        void OnDrop(object sender, DragEventArgs e) {
            var droppedDiagramOutput = (e.Data.GetData(typeof(BaseElementDropInfo)) as IoElementDropInfo)?.Element as BaseDiagramOutputElement;

            if (droppedDiagramOutput == null) {
	            return;
            }

            // The point is taken relative to the element that raised the event, which the
            // closest-place search receives as is.
            var dropPosition = e.GetPosition((UIElement)sender);
            FindClosestAvailablePlace(dropPosition, droppedDiagramOutput);

            // Drawing is switched on only after a drop, and InvalidateVisual schedules OnRender to
            // draw the highlights.
            isAdornerActive = true;
            InvalidateVisual();
        }

        void FindClosestAvailablePlace(Point mousePosition, BaseDiagramOutputElement ioElement) {
            // A result that is not a BlockIoPlaceholder becomes null, which clears the earlier
            // closest choice.
            var blockIoPlaceholder = ((DiagramHost)AdornedElement).FindClosestAvailableDiagramOutputPlaceholder(mousePosition, ioElement, ioElement.DiagramOutputPlaceholder) as BlockIoPlaceholder;

            closestPlaceholder = blockIoPlaceholder;
            // The helper gets the same value, so other code reading it sees this adorner's choice.
            DiagramHostHelper.Resolve().LastClosestAvailableDiagramOutputPosition = blockIoPlaceholder;
        }

        /// <summary>
        /// Public entry to the private search so tests can run it without raising drag events.
        /// </summary>
        public void FindClosestAvailablePlace_ONLY_UNIT_TESTS(Point mousePosition, BaseDiagramOutputElement ioElement) {
            FindClosestAvailablePlace(mousePosition, ioElement);
        }

        void OnDrag(object sender, DragEventArgs e) {
            ClearAdorner();
        }

        /// <summary>
        /// Adds an adorner only when the host has a layer and none of this type is attached yet, so
        /// repeated calls leave at most one.
        /// </summary>
        public static void Initialize(DiagramHost associatedObject) {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(associatedObject);
            if (layer == null) {
	            return;
            }

            Adorner[] adorners = layer.GetAdorners(associatedObject);
            if (adorners == null) {
                layer.Add(new DiagramOutputPositionsAdorner(associatedObject));
                return;
            }

            if (adorners.OfType<DiagramOutputPositionsAdorner>().Any()) {
				return;
            }

            layer.Add(new DiagramOutputPositionsAdorner(associatedObject));
        }

        /// <summary>
        /// Returns the first adorner of this type on the host, or null when there is no layer or
        /// none is attached.
        /// </summary>
        public static DiagramOutputPositionsAdorner GetAdorner(DiagramHost associatedObject) {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(associatedObject);
            if (layer == null) {
	            return null;
            }

            Adorner[] adorners = layer.GetAdorners(associatedObject);
            if (adorners == null) {
	            return null;
            }

            DiagramOutputPositionsAdorner adorner = adorners.OfType<DiagramOutputPositionsAdorner>().FirstOrDefault();
            if (adorner == null) {
	            return null;
            }

            return adorner;
        }

        protected override void OnRender(DrawingContext drawingContext) {
            if (!isAdornerActive) {
                return;
            }

            Brush foregroundBrush = FindResource(Colors.APColor5) as Brush;
            Brush backgroundBrush = FindResource(Colors.APColor7) as Brush;
            // One shape is built from the first listed position and reused for every position.
            PathFigure arrowHeadsPath = null;

            foreach (var blockOutput in DiagramHostHelper.Resolve().LastAvailableDiagramOutputPositions) {
                var placeholder = blockOutput.DiagramOutputPlaceholder;

                if (arrowHeadsPath == null) {
                    // For anything other than exactly StateTransitionDiagramOutput, the
                    // placeholder builds the shape; a state transition output draws it itself.
                    if (hoveredOutput.GetType() != typeof(StateTransitionDiagramOutput)) {
                        placeholder.ik4uDPpXfx(ref arrowHeadsPath);
                    }
                    else if (hoveredOutput is StateTransitionDiagramOutput stateTransitionDiagramOutput) {
                        stateTransitionDiagramOutput.DrawDiagramOutputElement(ref arrowHeadsPath);
                    }
                }

                // A placeholder with no parent block already has host coordinates; one inside a
                // block has its point converted from block to host space.
                if (blockOutput.Placeholder.ParentBlock == null) {
                    drawingContext.PushTransform(new TranslateTransform(placeholder.X, placeholder.Y));
                }
                else {
                    BlockElement blockElement = blockOutput.Placeholder.ParentBlock as BlockElement;
                    Point blockPosition = DiagramHostHelper.Resolve().ConvertBlockPointToHostPoint(blockElement, new Point(placeholder.X, placeholder.Y));

                    drawingContext.PushTransform(new TranslateTransform(blockPosition.X, blockPosition.Y));
                }

                // Only the closest placeholder is filled; every other position is drawn as an
                // outline only.
                Brush fillBrush = placeholder == closestPlaceholder ? foregroundBrush : null;
                drawingContext.DrawGeometry(fillBrush, new Pen(backgroundBrush, 0.6), new PathGeometry(new List<PathFigure> { arrowHeadsPath }));
                // Popping each transform keeps the translations from adding up across positions.
                drawingContext.Pop();
            }
        }

        /// <summary>
        /// Looks up this host's adorner and switches its drawing off, doing nothing when there is
        /// no layer or adorner.
        /// </summary>
        public static void ClearAdorner(BaseConnectionHost associatedObject) {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(associatedObject);
            if (layer == null) {
                return;
            }

            Adorner[] adorners = layer.GetAdorners(associatedObject);
            
            if (adorners == null) {
	            return;
            }

            DiagramOutputPositionsAdorner adorner = adorners.OfType<DiagramOutputPositionsAdorner>().FirstOrDefault();
            if (adorner == null) {
	            return;
            }

            adorner.ClearAdorner();
        }

        /// <summary>
        /// Only hides the drawing; the position list and closestPlaceholder keep their values.
        /// </summary>
        public void ClearAdorner() {
            isAdornerActive = false;
            InvalidateVisual();
        }
    }
}
