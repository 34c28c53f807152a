/*
 * Draws the possible drop targets for a dragged diagram output on a WPF adorner over a
 * DiagramHost, and tracks which target is nearest the cursor. Initialize attaches at most one such
 * adorner to a host. OnDragEnter remembers the dragged element, and ArrangeOverride collects the
 * matching block outputs into a list held on the resolved DiagramHostHelper. OnDragOver picks the
 * closest placeholder, turns visibility on and requests a redraw, and OnRender then outlines every
 * listed position and fills only the closest one. OnDragLeave and both ClearAdorner methods hide
 * the shapes again, but the shared list and closest placeholder stay on the helper.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Controls.Models.DropInfos;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    /// <summary>
    /// Positions from where the block outputs may drag has to be store in this class
    /// </summary>
    public partial class DiagramOutputPositionsAdorner : AccessableAdorner
    {
        /// <summary>
        /// initialize the opposite positions
        /// </summary>
        public static void Initialize(DiagramHost associatedObject)
        {
            // GetAdornerLayer yields null when no adorner layer exists above the host, for example
            // before it is in a visual tree; in that case nothing is attached.
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);

            if (adornerLayer == null)
                return;

            Adorner[] adorners = adornerLayer.GetAdorners(associatedObject);

            // This guard keeps a single adorner of this type per host, so calling Initialize more
            // than once adds nothing.
            if (adorners != null && adorners.OfType<DiagramOutputPositionsAdorner>().Any())
                return;

            adornerLayer.Add(new DiagramOutputPositionsAdorner(associatedObject));
        }

        /// <summary>
        /// Returns the first adorner of this type on the host, or null when there is no layer or no
        /// such adorner.
        /// </summary>
        public static DiagramOutputPositionsAdorner GetAdorner(DiagramHost associatedObject)
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);

            if (adornerLayer == null)
                return null;

            Adorner[] adorners = adornerLayer.GetAdorners(associatedObject);

            if (adorners == null)
                return null;

            return adorners.OfType<DiagramOutputPositionsAdorner>().FirstOrDefault();
        }


        protected override void OnRender(DrawingContext drawingContext)
        {
            // Nothing is drawn until OnDragOver sets the positions visible; ClearAdorner switches
            // them off again.
            if (!ArePositionsVisible)
                return;

            // load resources
            var diagramOutputBrush = (FindResource(ColorsAndBrushes.DiagramOutputBackground) as Brush);
            var diagramOutputPenBrush = (FindResource(ColorsAndBrushes.DiagramOutputStroke) as Brush);
            // The bracket figure is built once, while handling the first position, and then reused
            // for every later position; only the pushed translation differs between them.
            PathFigure bracketPathFigure = null;

            var positions = ((DiagramHostHelper)DiagramHostHelper.Resolve()).LastAvailableDiagramOutputPositions;
            foreach (var ioElement in positions)
            {
                var placeholder = (BlockIoPlaceholder)ioElement.DiagramOutputPlaceholder;

                if (bracketPathFigure == null)
                {
                    // draw diagram output siblings
                    if (UnderlyingIOElementType.GetType() == typeof(StateTransitionDiagramOutput))
                    {
                        var stateTransitionDiagramOutput = UnderlyingIOElementType as StateTransitionDiagramOutput;

                        if (stateTransitionDiagramOutput != null)
                        {
                            stateTransitionDiagramOutput.DrawDiagramOutputElement(ref bracketPathFigure);
                        }
                    }
                    else
                    {
                        placeholder.DrawDiagramOutputPlaceholder(ref bracketPathFigure);
                    }
                }

                // A placeholder inside a block has block-relative coordinates and is converted to
                // host coordinates. A placeholder without a parent block is treated as already
                // host-relative.
                if (ioElement.Placeholder.ParentBlock != null)
                {
                    var block = (BlockElement)ioElement.Placeholder.ParentBlock;
                    var blockPoint = ((DiagramHostHelper)DiagramHostHelper.Resolve()).ConvertBlockPointToHostPoint(block, new Point(placeholder.X, placeholder.Y));
                    drawingContext.PushTransform(new TranslateTransform(blockPoint.X, blockPoint.Y));
                }
                else
                {
                    drawingContext.PushTransform(new TranslateTransform(placeholder.X, placeholder.Y));
                }

                // The closest position is matched by reference and filled. Every other position
                // gets a null brush, so only its outline is stroked.
                var brush = ReferenceEquals(LastClosestAvailableDiagramOutputPosition, placeholder) ? diagramOutputBrush : null;
                // render that possible drop target
                drawingContext.DrawGeometry(brush, new Pen(diagramOutputPenBrush, 0.6), new PathGeometry(new List<PathFigure>() { bracketPathFigure }));
                // Popping undoes this position's translation, so translations do not add up across
                // iterations of the loop.
                drawingContext.Pop();
            }
        }

        /// <summary>
        /// On arrange add all matching output positions to the position list
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // With no dragged element remembered, the shared position list is left unchanged.
            if (UnderlyingIOElementType == null)
                return base.ArrangeOverride(finalSize);

            var diagramOutputs = ((DiagramHost)AdornedElement).GetBlockOutputs();
            // An output qualifies only when the dragged element's runtime type is a strict
            // subclass of its placeholder's IoElementType, because IsSubclassOf returns false for
            // the type itself. The query is lazy and runs at AddRange, after the measure pass.
            var diagramOutputSiblings = diagramOutputs.Where((b) => UnderlyingIOElementType.GetType().IsSubclassOf(((BlockIoPlaceholder)b.DiagramOutputPlaceholder).IoElementType));

            // Each output is measured with unbounded space so it computes its unconstrained
            // desired size.
            foreach (var port in diagramOutputs)
                port.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            // add all matching outputs to the possible positions
            var lastAvailableDiagramOutputPositions = ((DiagramHostHelper)DiagramHostHelper.Resolve()).LastAvailableDiagramOutputPositions;
            // Clearing first makes the list hold only this pass's matches instead of accumulating
            // results from earlier arranges.
            lastAvailableDiagramOutputPositions.Clear();
            lastAvailableDiagramOutputPositions.AddRange(diagramOutputSiblings);
            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// On drag enter remember the dragged diagram output element
        /// </summary>
        private void OnDragEnter(object e, DragEventArgs args)
        {
            // The payload is requested under the BaseElementDropInfo key and narrowed to
            // IoElementDropInfo. Any other payload clears the remembered element.
            IoElementDropInfo dropInfo = args.Data.GetData(typeof(BaseElementDropInfo)) as IoElementDropInfo;

            if (dropInfo == null)
            {
                UnderlyingIOElementType = null;
                return;
            }

            // An IoElementDropInfo whose element is not a diagram output leaves the previously
            // remembered element in place.
            if (dropInfo.Element is BaseDiagramOutputElement)
                UnderlyingIOElementType = dropInfo.Element as BaseDiagramOutputElement;
        }

        /// <summary>
        /// On drag over find the closest available place and show the positions
        /// </summary>
        private void OnDragOver(object e, DragEventArgs args)
        {
            IoElementDropInfo dropInfo = args.Data.GetData(typeof(BaseElementDropInfo)) as IoElementDropInfo;
            

            if (dropInfo == null)
                return;
            
            var diagramOutputElement = dropInfo.Element as BaseDiagramOutputElement;
            
            if (diagramOutputElement == null)
                return;

            // The position is taken relative to the sender, so the sender must be a UIElement or
            // the cast throws.
            var position = args.GetPosition((UIElement)e);

            this.FindClosestAvailablePlace(position, diagramOutputElement);
            ArePositionsVisible = true;
            // Invalidating triggers OnRender, which redraws with the newly chosen closest position
            // highlighted.
            this.InvalidateVisual();            
        }

        /// <summary>
        /// finds the closest available place and sets the "LastClosestAvailableDiagramOutputPosition" if possible
        /// </summary>
        private void FindClosestAvailablePlace(Point mousePosition, BaseDiagramOutputElement ioElement)
        {
            BlockIoPlaceholder placeholderElement = null;

            // The host runs the search, given the cursor point, the element and that element's own
            // placeholder. The result may be null when nothing is found, which leaves no position
            // filled.
            placeholderElement = (BlockIoPlaceholder)((DiagramHost)AdornedElement).FindClosestAvailableDiagramOutputPlaceholder(mousePosition, ioElement, ioElement.DiagramOutputPlaceholder);

            // The result is stored on the adorner for rendering and also on the shared helper for
            // code outside this class.
            LastClosestAvailableDiagramOutputPosition = placeholderElement;
            ((DiagramHostHelper)DiagramHostHelper.Resolve()).LastClosestAvailableDiagramOutputPosition = placeholderElement;
        }

        /// <summary>
        /// Just for UnitTest!
        /// </summary>
        public void FindClosestAvailablePlace_ONLY_UNIT_TESTS(Point mousePosition, BaseDiagramOutputElement ioElement)
        {
            // Lets tests run the closest-place search directly, without raising a drag event.
            FindClosestAvailablePlace(mousePosition, ioElement);
        }

        /// <summary>
        /// Hide opposite position
        /// </summary>
        private void OnDragLeave(object e, DragEventArgs args)
        {
            // Leaving the drag only hides the shapes; the collected positions and the closest
            // placeholder are kept.
            this.ClearAdorner();
        }

        /// <summary>
        /// hides the opposite position
        /// </summary>
        public void ClearAdorner()
        {
            // Hiding works by flipping the visibility flag and redrawing, which makes OnRender
            // return early.
            ArePositionsVisible = false;
            this.InvalidateVisual();
        }

        /// <summary>
        /// hides the opposite position
        /// </summary>
        public static void ClearAdorner(BaseConnectionHost associatedObject)
        {
            // This static variant finds the adorner on any BaseConnectionHost and returns quietly
            // when there is no layer or no adorner of this type.
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);

            if (adornerLayer == null)
                return;

            Adorner[] adorners = adornerLayer.GetAdorners(associatedObject);

            if (adorners == null)
                return;

            DiagramOutputPositionsAdorner positionAdorner = adorners.OfType<DiagramOutputPositionsAdorner>().FirstOrDefault();

            if (positionAdorner == null)
                return;

            positionAdorner.ClearAdorner();
        }

    }
}
