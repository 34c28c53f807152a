/*
 * Highlights the places where a dragged block I/O element could be dropped on a diagram host and
 * marks the closest one. ArrangeOverride gathers the candidates into shared state on
 * DiagramHostHelper.Resolve(): matching block input placeholders and stand-alone rectangles. The
 * drag-over handler picks the nearest candidate and records it both in local fields and in that
 * shared state. OnRender then outlines the dragged element's shape at every candidate and fills
 * only the chosen one. OnDrop sets the dragged element and arms painting, and ClearAdorner disarms
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    public partial class IoElementPositionsAdorner : AccessableAdorner
    {
        /// <summary>
        /// Reads the shared list that ArrangeOverride refills, so the count reflects the last
        /// arrange pass.
        /// </summary>
        public int AvailablePositionsCount => DiagramHostHelper.Resolve().LastAvailableIoElementPositions.Count();

        private void OnDraggingOverDiagramHost(object sender, DragEventArgs e)
        {
            // Drags that arrive before OnDrop has set a block I/O element are ignored.
            if (_draggedElement == null)
            {
                return;
            }

            // The position is taken relative to the sender, which is then compared with host
            // coordinates.
            var dragPosition = e.GetPosition((UIElement) sender);
            var diagramHost = DiagramHostHelper.Resolve().GetHost();

            FindClosestAvailablePlace(dragPosition, diagramHost);
        }

        /// <summary>
        /// Sets the dragged element directly instead of through OnDrop, so painting stays unarmed
        /// and only the selection state changes.
        /// </summary>
        public void FindClosestAvailablePlace_ONLY_UNIT_TESTS(
            Point mousePosition, 
            DiagramHost diagramHost, 
            BaseBlockIoElement draggedElement) {

            _draggedElement = draggedElement;

            FindClosestAvailablePlace(mousePosition, diagramHost);
        }

        /// <summary>
        /// Weighs two candidates: the closest block input placeholder and the closest stand-alone
        /// point. Boolean and numeric elements only ever take a block placeholder. Other types take
        /// the stand-alone point when it is strictly nearer and both of its coordinates are
        /// positive.
        /// </summary>
        private void FindClosestAvailablePlace(Point dragPosition, DiagramHost diagramHost)
        {
            if (diagramHost == null || _draggedElement == null)
            {
                return;
            }

            var closestPlaceholder = diagramHost.FindClosestAvailableInputPlaceholder(
                dragPosition,
                _draggedElement,
                _draggedElement.Placeholder);
            // If the stand-alone lookup throws, this stays at (0,0), which fails the
            // positive-coordinate tests below, so the block placeholder wins.
            Point closestPlaceholderPosition = default;

            try
            {
                // The element's X/Y are in its parent block's coordinates when it sits on a block,
                // so they are converted to host coordinates before the lookup.
                var mouseCorrectedX = _draggedElement.X;
                var mouseCorrectedY = _draggedElement.Y;

                if (_draggedElement.Placeholder?.ParentBlock != null)
                {
                    var inputPoint = diagramHost.ConvertBlockPointToHostPoint(
                        _draggedElement.Placeholder.ParentBlock,
                        new Point(_draggedElement.X, _draggedElement.Y));

                    mouseCorrectedX = inputPoint.X;
                    mouseCorrectedY = inputPoint.Y;
                }

                closestPlaceholderPosition = diagramHost.FindClosestAvailablePlaceForStandAloneInput(
                    dragPosition,
                    _draggedElement,
                    new Point(mouseCorrectedX, mouseCorrectedY));
            }
            catch (Exception)
            {
                // With neither candidate available, the selection is cleared and the method
                // returns without repainting.
                if (closestPlaceholder == null)
                {
                    ResetClosestAvailablePlaceholder();
                    return;
                }
            }

            if (closestPlaceholder != null)
            {
                if (_draggedElement.GetType() == typeof(BooleanIoElement) ||
                    _draggedElement.GetType() == typeof(NumericIoElement))
                {
                    SaveClosestAvailablePlaceholder(closestPlaceholder);
                }
                else
                {
                    // Converts the placeholder into host coordinates so the two distances below
                    // are compared in the same space.
                    var placeholderPosition = diagramHost.ConvertBlockPointToHostPoint(
                        closestPlaceholder.ParentBlock,
                        new Point(closestPlaceholder.X, closestPlaceholder.Y));

                    // Example: drag at (110,100), stand-alone point (100,100) at distance 10,
                    // placeholder at host (150,100) at distance 40, so the stand-alone point is
                    // saved.
                    if (PointExtensions.DistanceTo(closestPlaceholderPosition, dragPosition) <
                        PointExtensions.DistanceTo(placeholderPosition, dragPosition) &&
                        closestPlaceholderPosition.X > 0 &&
                        closestPlaceholderPosition.Y > 0)
                    {
                        SaveClosestAvailableStandAlonePlaceholder(closestPlaceholderPosition);
                    }
                    else
                    {
                        SaveClosestAvailablePlaceholder(closestPlaceholder);
                    }
                }
            }
            else if (_draggedElement.GetType() == typeof(BooleanIoElement) ||
                     _draggedElement.GetType() == typeof(NumericIoElement))
            {
                // Boolean and numeric elements with no placeholder in reach end up with no
                // selection.
                ResetClosestAvailablePlaceholder();
            }
            else if (closestPlaceholderPosition.X > 0 && closestPlaceholderPosition.Y > 0)
            {
                SaveClosestAvailableStandAlonePlaceholder(closestPlaceholderPosition);
            }

            // Repaints so OnRender fills the newly chosen position.
            InvalidateVisual();
        }

        /// <summary>
        /// Publishes the placeholder and writes a zero-size rect at (-1,-1) as the stand-alone
        /// position, so the two kinds of selection never coexist.
        /// </summary>
        private void SaveClosestAvailablePlaceholder(BlockIoPlaceholder closestPlaceholder)
        {
            _currentClosestPlaceholderPos = default;
            _closestAvailablePlaceholder = closestPlaceholder;

            DiagramHostHelper.Resolve().LastClosestAvailableIoElementPosition = _closestAvailablePlaceholder;
            DiagramHostHelper.Resolve().LastClosestAvailableStandAlonePosition = new Rect(
                -1,
                -1,
                0,
                0);
        }

        /// <summary>
        /// OnRender fills a stand-alone rect only when it equals this one by value, so X, Y, width
        /// and height must all match an entry in LastAvailableStandAlonePositions.
        /// </summary>
        private void SaveClosestAvailableStandAlonePlaceholder(Point closestPlaceholderPosition)
        {
            _currentClosestPlaceholderPos = new Rect(
            closestPlaceholderPosition.X,
            closestPlaceholderPosition.Y,
            _draggedElement.ActualWidth,
            _draggedElement.ActualHeight);
            _closestAvailablePlaceholder = null;

            DiagramHostHelper.Resolve().LastClosestAvailableIoElementPosition = null;
            DiagramHostHelper.Resolve().LastClosestAvailableStandAlonePosition = _currentClosestPlaceholderPos;
        }

        /// <summary>
        /// Only the local fields are cleared; the shared Last* values keep whatever was published
        /// last.
        /// </summary>
        private void ResetClosestAvailablePlaceholder()
        {
            _currentClosestPlaceholderPos = default;
            _closestAvailablePlaceholder = null;
        }

        /// <summary>
        /// Rebuilds the candidate sets on every arrange pass while an element is being dragged.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (_draggedElement == null)
            {
                return base.ArrangeOverride(finalSize);
            }

            var allPlaceholders = DiagramHostHelper.Resolve().LastAvailableIoElementPositions;
            // The shared list is cleared in place, so any caller holding it sees the refill.
            allPlaceholders.Clear();

            // If the dragged element is itself one of its parent block's additional outputs
            // (matched by reference), no positions are offered: the placeholder list stays empty
            // and the stand-alone list is cleared.
            if (_draggedElement.Placeholder?.ParentBlock != null &&
                _draggedElement.Placeholder.ParentBlock.GetAdditionalOutputs()
                    .Select(placeholder => placeholder.IoElement)
                    .Any(HasSameIoElementType))
            {
                DiagramHostHelper.Resolve().LastAvailableStandAlonePositions.Clear();

                return base.ArrangeOverride(finalSize);
            }

            var allBlocks = ((DiagramHost) AdornedElement).GetBlockElements();

            // Only visible input placeholders whose type accepts the dragged element are kept.
            allPlaceholders.AddRange(allBlocks.SelectMany(block => block.VisibleInputPlaceholders)
                .Where(HasSamePlaceholderType));

            if (_draggedElement.Placeholder?.ParentBlock != null)
            {
                // Adds the element's current placeholder so its starting spot stays a valid
                // target; the cast requires that placeholder to be a BlockIoPlaceholder.
                allPlaceholders.Add((BlockIoPlaceholder) _draggedElement.Placeholder);
            }

            // Boolean and numeric elements get no stand-alone positions.
            if (_draggedElement.GetType() == typeof(BooleanIoElement) ||
                _draggedElement.GetType() == typeof(NumericIoElement))
            {
                DiagramHostHelper.Resolve().LastAvailableStandAlonePositions.Clear();

                return base.ArrangeOverride(finalSize);
            }

            var standAloneInputPoints = ((DiagramHost) AdornedElement).GetAvailableStandAloneInputPoints(
                _draggedElement);

            var standAlonePlaceholders = new List<Rect>();

            foreach (var freePoint in standAloneInputPoints)
            {
                // Rect is a struct, so this copies Bounds and moving it leaves the element's own
                // bounds unchanged.
                var freePointPlaceholder = _draggedElement.Bounds;
                freePointPlaceholder.X = freePoint.X;
                freePointPlaceholder.Y = freePoint.Y;

                standAlonePlaceholders.Add(freePointPlaceholder);
            }

            // An element already standing alone, with a placeholder but no parent block, gets its
            // current spot offered as well.
            if (_draggedElement.Placeholder != null && _draggedElement.Placeholder.ParentBlock == null)
            {
                standAlonePlaceholders.Add(new Rect(
                    _draggedElement.X,
                    _draggedElement.Y,
                    _draggedElement.ActualWidth,
                    _draggedElement.ActualHeight));
            }

            // Replaces the shared list rather than clearing it.
            DiagramHostHelper.Resolve().LastAvailableStandAlonePositions = standAlonePlaceholders;

            return base.ArrangeOverride(finalSize);
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            // Despite its name, this handler arms painting when an I/O element drop info arrives.
            // Any other payload clears the dragged element, so OnRender paints nothing.
            if (e.Data.GetData(typeof(BaseElementDropInfo)) is IoElementDropInfo dropInfo)
            {
                // Drop info for other element kinds returns early and keeps the previous dragged
                // element and painting state.
                if (!(dropInfo.Element is BaseBlockIoElement ioElement))
                {
                    return;
                }

                _draggedElement = ioElement;
                _canPaintOverAllPositions = true;
            }
            else
            {
                _draggedElement = null;
            }
        }

        private void OnMouseLeave(object sender, DragEventArgs e)
        {
            // Stops painting but keeps the dragged element and the current selection.
            ClearAdorner();
        }

        /// <summary>
        /// Adds at most one adorner per host and does nothing when the host has no adorner layer.
        /// </summary>
        public static void Initialize(DiagramHost associatedObject)
        {
            var adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);

            if (adornerLayer == null)
            {
                return;
            }

            var adorners = adornerLayer.GetAdorners(associatedObject);
            if (adorners?.OfType<IoElementPositionsAdorner>().Any() == true)
            {
                return;
            }

            adornerLayer.Add(new IoElementPositionsAdorner(associatedObject));
        }

        /// <summary>
        /// Returns the host's first adorner of this type, or null when there is no layer or no
        /// adorner.
        /// </summary>
        public static IoElementPositionsAdorner GetAdorner(DiagramHost associatedObject)
        {
            var adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);

            if (adornerLayer == null)
            {
                return null;
            }

            var adorners = adornerLayer.GetAdorners(associatedObject);
            if (adorners == null)
            {
                return null;
            }

            var ioPositionsAdorner = adorners.OfType<IoElementPositionsAdorner>().FirstOrDefault();
            return ioPositionsAdorner;
        }

        /// <summary>
        /// Builds the dragged element's outline once and reuses it at every candidate, moving it
        /// there with a translate transform.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (!_canPaintOverAllPositions || _draggedElement == null)
            {
                return;
            }

            // FindResource throws when a key is missing, and the `as` cast gives null for a
            // resource that is not a Brush.
            var brush = FindResource(ResourceKeys.BrushIoPlaceholderBackground) as Brush;
            var pen = FindResource(ResourceKeys.BrushForestGreen) as Brush;

            PathFigure pathFigure = null;

            if (_draggedElement != null)
            {
                pathFigure = new PathFigure();
                _draggedElement.DrawBlockIoElement(ref pathFigure);
            }

            foreach (var location in DiagramHostHelper.Resolve().LastAvailableIoElementPositions)
            {
                // Block placeholders are stored in block coordinates and must be converted; the
                // stand-alone rects below are already in host coordinates.
                var point = DiagramHostHelper.Resolve().ConvertBlockPointToHostPoint(location.ParentBlock,
                    new Point(location.X, location.Y));

                drawingContext.PushTransform(new TranslateTransform(point.X, point.Y));

                // The closest placeholder is matched by reference and filled; every other
                // candidate gets only the 0.6-wide outline.
                var brushFinal = _closestAvailablePlaceholder == location ? brush : null;

                drawingContext.DrawGeometry(
                    brushFinal,
                    new Pen(
                        pen,
                        0.6),
                    new PathGeometry(new List<PathFigure>(
                        new[] {pathFigure})));
                // Pops the translate so the next candidate is drawn from the original origin.
                drawingContext.Pop();
            }

            foreach (var location in DiagramHostHelper.Resolve().LastAvailableStandAlonePositions)
            {
                drawingContext.PushTransform(new TranslateTransform(location.X, location.Y));

                var customBrush = location == _currentClosestPlaceholderPos ? brush : null;

                drawingContext.DrawGeometry(
                    customBrush,
                    new Pen(
                        pen,
                        0.6),
                    new PathGeometry(new List<PathFigure>(
                        new[] {pathFigure})));
                drawingContext.Pop();
            }
        }

        /// <summary>
        /// Finds this adorner on a connection host and disarms its painting; it returns quietly if
        /// there is no layer or no adorner.
        /// </summary>
        public static void ClearAdorner(BaseConnectionHost associatedObject)
        {
            var adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);

            if (adornerLayer == null)
            {
                return;
            }

            var adorners = adornerLayer.GetAdorners(associatedObject);
            if (adorners == null)
            {
                return;
            }

            var ioPositionsAdorner = adorners.OfType<IoElementPositionsAdorner>().FirstOrDefault();

            ioPositionsAdorner?.ClearAdorner();
        }

        public void ClearAdorner()
        {
            // Only disarms painting; the next OnDrop with an I/O element arms it again.
            _canPaintOverAllPositions = false;
            InvalidateVisual();
        }

        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            return new Abstract.Automation.BlockIoElementPositionsAdornerAutomationPeer(this);
        }

        /// <summary>
        /// Compares identity, not type: only the dragged element instance itself matches.
        /// </summary>
        private bool HasSameIoElementType(BaseIoElement element) => ReferenceEquals(element, _draggedElement);

        /// <summary>
        /// A placeholder matches when its declared type equals the dragged element's type or is one
        /// of its base classes.
        /// </summary>
        private bool HasSamePlaceholderType(BlockIoPlaceholder ioPlaceholder) =>
            ioPlaceholder.IoElementType == _draggedElement.GetType() ||
            _draggedElement.GetType().IsSubclassOf(ioPlaceholder.IoElementType);
    }
}
