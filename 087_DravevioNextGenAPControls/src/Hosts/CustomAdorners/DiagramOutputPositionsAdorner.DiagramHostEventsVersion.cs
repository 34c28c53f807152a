/*
 * Shows where a dragged diagram output can be dropped on a DiagramHost. The Drop handler stores
 * the dragged diagram output element in toDrawIoElement. While that element is set,
 * ArrangeOverride refreshes the helper's shared LastAvailableDiagramOutputPositions list with
 * block outputs whose placeholder type the element can fill. DragOver looks up the closest
 * placeholder, stores it both on the adorner and in the helper, sets DEBUG and invalidates the
 * visual. OnRender then outlines every available position and fills the closest one. DragLeave and
 * ClearAdorner reset DEBUG so nothing is drawn; the static members find or add the adorner in the
 * host's adorner layer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Converters;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.Models.DropInfos;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    /// <summary>
    /// This adorner is to be attached to <see cref="DiagramHost"/> elements
    /// </summary>
    public partial class DiagramOutputPositionsAdorner : AccessableAdorner
    {
        private void DiagramHost_Drop(object sender, DragEventArgs e)
        {
            // The data is requested under the BaseElementDropInfo key but cast to
            // IoElementDropInfo, so it is null both when no such data is present and when it is
            // another drop info type.
            var dropInfo = e.Data.GetData(typeof(BaseElementDropInfo)) as IoElementDropInfo;

            if (dropInfo == null)
            {
                // Clearing the element makes the next ArrangeOverride skip refreshing the
                // available positions.
                toDrawIoElement = null;
                return;
            }

            if (!(dropInfo.Element is BaseDiagramOutputElement))
            {
                // A non-output IO element leaves any previously stored element in place.
                return;
            }

            toDrawIoElement = dropInfo.Element as BaseDiagramOutputElement;

        }

        /// <inheritdoc />
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (toDrawIoElement != null)
            {
                var ioElements = ((DiagramHost)this.AdornedElement).GetBlockOutputs();

                // IsSubclassOf is strict, so a placeholder whose IoElementType equals the dragged
                // type exactly is excluded. This query is deferred and runs only when AddRange
                // enumerates it.
                var withoutDiagramOutput = ioElements.Where(x => toDrawIoElement.GetType().IsSubclassOf(x.DiagramOutputPlaceholder.IoElementType));

                foreach (var element in ioElements)
                {
                    // Each output is measured with unbounded space.
                    element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                }

                // The list is shared through the helper, so it is cleared and refilled in place
                // rather than replaced.
                var availablePlaced = DiagramHostHelper.Resolve().LastAvailableDiagramOutputPositions;
                availablePlaced.Clear();
                availablePlaced.AddRange(withoutDiagramOutput);
            }

            return base.ArrangeOverride(finalSize);
        }

        private void DiagramHost_DragOver(object sender, DragEventArgs e)
        {
            var dropInfo = e.Data.GetData(typeof(BaseElementDropInfo)) as IoElementDropInfo;

            if (dropInfo == null)
            {
                return;
            }

            var ioElement = dropInfo.Element as BaseDiagramOutputElement;

            if (ioElement == null)
            {
                return;
            }

            // The position is relative to the sender, the element raising the drag event.
            var mousePosition = e.GetPosition((UIElement)sender);

            // The closest place must be stored before InvalidateVisual so the coming OnRender can
            // fill it.
            this.FindClosestAvailablePlace(mousePosition, ioElement);
            DEBUG = true;
            this.InvalidateVisual();
        }

        private void FindClosestAvailablePlace(Point mousePosition, BaseDiagramOutputElement ioElement)
        {
            // The host searches with the dragged element and that element's own placeholder.
            var closestAvailableDiagramOutPutPlace = ((DiagramHost)this.AdornedElement).FindClosestAvailableDiagramOutputPlaceholder(mousePosition, ioElement, ioElement.DiagramOutputPlaceholder);
            LastClosestAvailableDiagramOutputPosition = closestAvailableDiagramOutPutPlace;
            // Stored in the helper as well, so code holding only the helper can read the same
            // result.
            DiagramHostHelper.Resolve().LastClosestAvailableDiagramOutputPosition = closestAvailableDiagramOutPutPlace;
        }

        /// <summary>
        /// Public entry to the private lookup, without needing a drag event.
        /// </summary>
        public void FindClosestAvailablePlace_ONLY_UNIT_TESTS(Point mousePosition, BaseDiagramOutputElement ioElement)
        {
            this.FindClosestAvailablePlace(mousePosition, ioElement);
        }

        private void DiagramHost_DragLeave(object sender, DragEventArgs e)
        {
            this.ClearAdorner();
        }

        #region Static Elements
        public static void Initialize(DiagramHost associatedObject)
        {
            // GetAdornerLayer returns null when no adorner layer is found above the host, so
            // nothing can be added yet.
            var layer = AdornerLayer.GetAdornerLayer(associatedObject);
            if (layer == null)
            {
                return;
            }

            var adorners = layer.GetAdorners(associatedObject);
            // Checking for an existing instance keeps at most one of these adorners per host.
            if (adorners == null || !adorners.OfType<DiagramOutputPositionsAdorner>().Any())
            {
                // Add the adorner the first time
                layer.Add(new DiagramOutputPositionsAdorner(associatedObject));
            }
        }

        public static DiagramOutputPositionsAdorner GetAdorner(DiagramHost associatedObject)
        {
            var layer = AdornerLayer.GetAdornerLayer(associatedObject);
            if (layer == null)
            {
                return null;
            }

            var adorners = layer.GetAdorners(associatedObject);
            if (adorners == null)
            {
                return null;
            }
            else
            {
                // Returns the first instance found, or null if the host has none.
                return adorners.OfType<DiagramOutputPositionsAdorner>().FirstOrDefault();
            }
        }

        /// <inheritdoc />
        protected override void OnRender(DrawingContext drawingContext)
        {
            // DEBUG acts as the visibility switch: set by DragOver, reset by ClearAdorner.
            if (!DEBUG)
            {
                return;
            }

            var brush = this.FindResource(ColorsAndBrushes.TransitionCaptionDiaOutBrush) as Brush;
            var penBrush = this.FindResource(ColorsAndBrushes.TransitionCaptionDiaOutBorderPenBrush) as Brush;
            // One figure is built on the first pass and reused for every position; only the
            // transform changes per element.
            PathFigure rectangle = null;

            foreach (BaseBlockIoElement element in DiagramHostHelper.Resolve().LastAvailableDiagramOutputPositions)
            {
                var placeholder = element.DiagramOutputPlaceholder;

                if (rectangle == null)
                {
                    // Exact type comparison: only StateTransitionDiagramOutput draws its own
                    // shape; other types, subclasses included, use the first placeholder's figure.
                    if (toDrawIoElement?.GetType() == typeof(StateTransitionDiagramOutput))
                    {
                        var stateTransitionDiagramOutput = toDrawIoElement as StateTransitionDiagramOutput;
                        stateTransitionDiagramOutput?.DrawDiagramOutputElement(ref rectangle);
                    }
                    else
                    {
                        placeholder.DrawPlaceholderFigure(ref rectangle);
                    }
                }

                // Placeholder X/Y are block-relative, so they are converted to host coordinates
                // when there is a parent block; otherwise they are used as they are.
                var blockElement = (BlockElement)element.Placeholder.ParentBlock;
                if (blockElement != null)
                {
                    var movePoint=((DiagramHostHelper)DiagramHostHelper.Resolve()).ConvertBlockPointToHostPoint(blockElement,new Point(element.DiagramOutputPlaceholder.X, element.DiagramOutputPlaceholder.Y));
                    drawingContext.PushTransform(new TranslateTransform(movePoint.X, movePoint.Y));
                }
                else
                {
                    drawingContext.PushTransform(new TranslateTransform(element.DiagramOutputPlaceholder.X, element.DiagramOutputPlaceholder.Y));
                }

                // Reference equality with the closest placeholder picks the one filled shape; the
                // rest get only a 0.6-wide outline.
                drawingContext.DrawGeometry(placeholder == LastClosestAvailableDiagramOutputPosition ? brush : null, new Pen(penBrush, 0.6), new PathGeometry(new List<PathFigure> { rectangle }));
                // Each PushTransform is popped in the same pass, so offsets do not add up across
                // positions.
                drawingContext.Pop();
            }
        }

        /// <summary>
        /// Static counterpart for callers that only hold the host; it clears the first adorner of
        /// this type if there is one.
        /// </summary>
        public static void ClearAdorner(BaseConnectionHost associatedObject)
        {
            var layer = AdornerLayer.GetAdornerLayer(associatedObject);
            if (layer == null)
            {
                return;
            }

            var adorners = layer.GetAdorners(associatedObject);

            if (adorners == null)
            {
                return;
            }

            var adorner = adorners.OfType<DiagramOutputPositionsAdorner>().FirstOrDefault();

            if (adorner != null)
            {
                adorner.ClearAdorner();
            }
        }

        public void ClearAdorner()
        {
            // Only hides the drawing; the stored positions and closest place are left as they are.
            DEBUG = false;
            this.InvalidateVisual();
        }
        #endregion
    }
}
