/*
 * Tracks an IO element being dragged over a diagram host and shows where it may land. Drop stores
 * the dragged element and turns drawing on, and DragOver then picks the nearest target: either a
 * block input placeholder or a free stand-alone point. That choice is written both to this
 * adorner's fields and to the object returned by DiagramHostHelper.Resolve(). ArrangeOverride
 * fills that shared object's lists of candidate placeholders and stand-alone rectangles, and
 * OnRender outlines each candidate with the dragged element's shape, filling the chosen one.
 * ClearAdorner turns drawing off until the next Drop.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Documents;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract.Automation;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Controls.Models;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    public partial class IoElementPositionsAdorner : AccessableAdorner
    {
        public IoElementPositionsAdorner(DiagramHost associatedObject) : base(associatedObject)
        {
            // Handlers are attached to the host rather than the adorner, so drag events over any
            // part of the diagram reach this adorner while it stays in the adorner layer.
            associatedObject.AddHandler(DragOverEvent, new DragEventHandler(IoElementPositionsAdorner_DragOver));
            associatedObject.AddHandler(DropEvent, new DragEventHandler(IoElementPositionsAdorner_Drop));
            associatedObject.AddHandler(DragLeaveEvent, new DragEventHandler(IoElementPositionsAdorner_DragLeave));
        }

        #region Fields

        /// <summary>
        /// Resource key for the brush that fills the single closest position; looked up with
        /// FindResource on each render.
        /// </summary>
        private const string HighlightElementBrushKey = "ElementHighlightBrush";

        private const string AvailablePositionBorderBrushKey = "AvailablePositionBorderBrush";

        /// <summary>
        /// Gates OnRender: set by a Drop carrying an IO element, cleared by ClearAdorner.
        /// </summary>
        private bool _isEnabled;

        /// <summary>
        /// Closest stand-alone target in host coordinates; the empty default rectangle means no
        /// stand-alone target is chosen, and OnRender compares rectangles against it to decide
        /// which one to fill.
        /// </summary>
        private Rect _lastClosestStandAlonePosition;

        private BaseBlockIoElement _draggedElement;

        /// <summary>
        /// Closest placeholder target; at most one of this and the stand-alone rectangle is
        /// meaningful, since each save method resets the other.
        /// </summary>
        private BlockIoPlaceholder _lastClosestPosition;

        #endregion

        #region Drag Handling

        private void IoElementPositionsAdorner_DragOver(object sender, DragEventArgs e)
        {
            // Without a prior Drop carrying an IO element there is nothing to place, so dragging
            // leaves the state untouched.
            if (_draggedElement == null) return;

            var mousePosition = e.GetPosition((UIElement) sender);
            var diagramHost = (DiagramHost) DiagramHostHelper.Resolve().GetHost();

            FindClosestAvailablePlace(mousePosition, diagramHost);
        }

        /// <summary>
        /// Sets the dragged element directly so the placement choice can be driven without a real
        /// drag sequence.
        /// </summary>
        public void FindClosestAvailablePlace_ONLY_UNIT_TESTS(Point mousePosition, DiagramHost diagramHost,
            BaseBlockIoElement draggedElement)
        {
            _draggedElement = draggedElement;

            FindClosestAvailablePlace(mousePosition, diagramHost);
        }

        private void FindClosestAvailablePlace(Point b, DiagramHost c)
        {
            if (c == null) return;

            if (_draggedElement == null) return;

            // The placeholder is null for an element not attached to any placeholder; the later
            // checks treat that like a stand-alone element.
            var draggedPlaceholder = (BlockIoPlaceholder) _draggedElement.Placeholder;

            // Find closest position for _draggedElement with parent
            var closestAvailableIoElementPlaceholder =
                c.FindClosestAvailableInputPlaceholder(b, _draggedElement, draggedPlaceholder);

            // Stays at (0,0) if the stand-alone search throws, and the X > 0 and Y > 0 checks
            // below then reject it, so only a placeholder can be chosen in that case.
            var closestPoint = new Point();

            try
            {
                var positionX = _draggedElement.X;
                var positionY = _draggedElement.Y;

                // The element's X and Y are relative to its parent block, so they are converted to
                // host coordinates before the stand-alone search. Without a parent block they are
                // used as they are.
                if (draggedPlaceholder != null && draggedPlaceholder.ParentBlock != null)
                {
                    var currentPosition = c.ConvertBlockPointToHostPoint(draggedPlaceholder.ParentBlock,
                        new Point(_draggedElement.X,
                            _draggedElement.Y));

                    positionX = currentPosition.X;
                    positionY = currentPosition.Y;
                }

                // Find closest position for _draggedElement without parent
                closestPoint = c.FindClosestAvailablePlaceForStandAloneInput(
                    b, _draggedElement, new Point(positionX, positionY));
            }
            catch (System.Exception)
            {
                // With neither a placeholder nor a usable stand-alone point, both saved targets
                // are cleared and no redraw is requested.
                if (closestAvailableIoElementPlaceholder == null)
                {
                    ResetLastClosestAvailableStandAlonePosition();
                    return;
                }
            }

            var draggedType = _draggedElement.GetType();
            // Exact type match, so a subclass of either type takes the general branch that may
            // also pick a stand-alone point.
            var isBooleanOrNumeric = draggedType == typeof(BooleanIoElement) ||
                                     draggedType == typeof(NumericIoElement);

            if (closestAvailableIoElementPlaceholder != null)
            {
                // Boolean and numeric elements may only land on a placeholder, never stand-alone.
                if (isBooleanOrNumeric)
                {
                    SaveLastClosestAvailableIoElementPosition(closestAvailableIoElementPlaceholder);
                }
                else
                {
                    var placeholderPosition = c.ConvertBlockPointToHostPoint(
                        closestAvailableIoElementPlaceholder.ParentBlock,
                        new Point(closestAvailableIoElementPlaceholder.X, closestAvailableIoElementPlaceholder.Y));

                    // Whichever target is nearer the mouse wins. Example: mouse (55,45),
                    // stand-alone point (50,40) at about 7.1, placeholder at host (100,40) at
                    // about 45.3, so the stand-alone point is saved. A point with a zero or
                    // negative coordinate is never chosen.
                    if (closestPoint.DistanceTo(b) < placeholderPosition.DistanceTo(b) &&
                        closestPoint.X > 0 && closestPoint.Y > 0)
                    {
                        SaveLastClosestAvailableStandAlonePosition(closestPoint);
                    }
                    else
                    {
                        SaveLastClosestAvailableIoElementPosition(closestAvailableIoElementPlaceholder);
                    }
                }
            }
            else if (isBooleanOrNumeric)
            {
                ResetLastClosestAvailableStandAlonePosition();
            }
            else if (closestPoint.X > 0 && closestPoint.Y > 0)
            {
                SaveLastClosestAvailableStandAlonePosition(closestPoint);
            }

            // Redraws so the fill moves to the newly chosen target.
            InvalidateVisual();
        }

        private void SaveLastClosestAvailableIoElementPosition(BlockIoPlaceholder closestAvailableIoElementPlaceholder)
        {
            // new Rect() is a zero-sized rectangle at the origin, which matches none of the
            // stand-alone rectangles, so none is filled.
            _lastClosestStandAlonePosition = new Rect();
            _lastClosestPosition = closestAvailableIoElementPlaceholder;
            var blockHost = DiagramHostHelper.Resolve();

            blockHost.LastClosestAvailableIoElementPosition = _lastClosestPosition;

            // The host receives (-1,-1,0,0) rather than an empty rectangle to mark that no
            // stand-alone target is chosen.
            blockHost.LastClosestAvailableStandAlonePosition = new Rect(-1, -1, 0, 0);
        }

        private void SaveLastClosestAvailableStandAlonePosition(Point closestPoint)
        {
            _lastClosestPosition = null;
            // The rectangle takes the dragged element's actual size so it can equal one of the
            // candidate rectangles built in ArrangeOverride.
            _lastClosestStandAlonePosition = new Rect(closestPoint.X, closestPoint.Y, _draggedElement.ActualWidth,
                _draggedElement.ActualHeight);

            var blockHost = DiagramHostHelper.Resolve();

            blockHost.LastClosestAvailableIoElementPosition = null;
            blockHost.LastClosestAvailableStandAlonePosition = _lastClosestStandAlonePosition;
        }

        /// <summary>
        /// Only this adorner's fields are reset; the values already stored on the resolved host
        /// object are left as they were.
        /// </summary>
        private void ResetLastClosestAvailableStandAlonePosition()
        {
            _lastClosestStandAlonePosition = new Rect();
            _lastClosestPosition = null;
        }

        /// <inheritdoc />
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (_draggedElement == null) return base.ArrangeOverride(finalSize);

            var blockHost = DiagramHostHelper.Resolve();

            // The host's list is cleared in place on every arrange pass, so candidates are always
            // rebuilt from the current diagram.
            var availableIoElementPositions = blockHost.LastAvailableIoElementPositions;
            availableIoElementPositions.Clear();

            var draggedPlaceholder = (BlockIoPlaceholder) _draggedElement.Placeholder;

            // An additional output of its own block has no other available positions
            if (draggedPlaceholder != null && draggedPlaceholder.ParentBlock != null &&
                draggedPlaceholder.ParentBlock.GetAdditionalOutputs()
                    .Select(x => (BaseIoElement) x.IoElement).Any(x => x == _draggedElement))
            {
                blockHost.LastAvailableStandAlonePositions.Clear();
                return base.ArrangeOverride(finalSize);
            }

            var blockElements = ((DiagramHost) AdornedElement).GetBlockElements();

            // A placeholder qualifies when the element's type equals its IoElementType or derives
            // from it.
            availableIoElementPositions.AddRange(blockElements.SelectMany(block => block.VisibleInputPlaceholders)
                .Where(b => b.IoElementType == _draggedElement.GetType() ||
                            _draggedElement.GetType().IsSubclassOf(b.IoElementType)));

            if (draggedPlaceholder != null && draggedPlaceholder.ParentBlock != null)
            {
                // The element's current placeholder is added too, so dropping it back where it
                // came from counts as a valid target.
                availableIoElementPositions.Add(draggedPlaceholder);
            }

            // Boolean and numeric elements get placeholder candidates only, matching the
            // restriction in FindClosestAvailablePlace.
            if (_draggedElement.GetType() == typeof(BooleanIoElement) ||
                _draggedElement.GetType() == typeof(NumericIoElement))
            {
                blockHost.LastAvailableStandAlonePositions.Clear();
                return base.ArrangeOverride(finalSize);
            }

            // Search available stand alone positions where _draggedElement could be positioned
            var availableStandAlonePositions =
                ((DiagramHost) AdornedElement).GetAvailableStandAloneInputPoints(_draggedElement);

            var availablePositions = new List<Rect>();
            foreach (var availablePosition in availableStandAlonePositions)
            {
                // Each candidate copies the element's Bounds and moves it to the free point,
                // keeping the element's size.
                var pos = _draggedElement.Bounds;
                pos.X = availablePosition.X;
                pos.Y = availablePosition.Y;

                availablePositions.Add(pos);
            }

            // A placed element without a parent block keeps its current spot as a stand-alone
            // candidate.
            if (draggedPlaceholder != null && draggedPlaceholder.ParentBlock == null)
            {
                availablePositions.Add(
                    new Rect(_draggedElement.X, _draggedElement.Y, _draggedElement.ActualWidth,
                        _draggedElement.ActualHeight));
            }

            blockHost.LastAvailableStandAlonePositions = availablePositions;

            return base.ArrangeOverride(finalSize);
        }

        private void IoElementPositionsAdorner_Drop(object sender, DragEventArgs e)
        {
            // The data is read under the BaseElementDropInfo format and then cast; any drop that
            // is not an IoElementDropInfo clears the dragged element and hides the adorner.
            var blockElement = e.Data.GetData(typeof(BaseElementDropInfo)) as IoElementDropInfo;

            if (blockElement == null)
            {
                _draggedElement = null;
                ClearAdorner();
                return;
            }

            // Only block IO elements are tracked. For other elements the previous drag state is
            // left unchanged.
            if (blockElement.Element is BaseBlockIoElement draggedElement)
            {
                _draggedElement = draggedElement;

                // Ensures available positions will be drawn
                _isEnabled = true;
            }
        }

        private void IoElementPositionsAdorner_DragLeave(object sender, DragEventArgs e)
        {
            ClearAdorner();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds at most one adorner per host; returns without change if the host has no adorner
        /// layer or already carries one.
        /// </summary>
        public static void Initialize(DiagramHost associatedObject)
        {
            var layer = AdornerLayer.GetAdornerLayer(associatedObject);

            if (layer == null) return;

            var test = layer.GetAdorners(associatedObject);

            if (test != null && test.OfType<IoElementPositionsAdorner>().Any()) return;

            layer.Add(new IoElementPositionsAdorner(associatedObject));
        }

        public static IoElementPositionsAdorner GetAdorner(DiagramHost associatedObject)
        {
            var layer = AdornerLayer.GetAdornerLayer(associatedObject);

            if (layer == null) return null;

            var test = layer.GetAdorners(associatedObject);

            if (test == null) return null;

            var ioElementPositionsAdorner = test.OfType<IoElementPositionsAdorner>().FirstOrDefault();

            // The result is null when the host has no adorner layer, no adorners or none of this
            // type.
            return ioElementPositionsAdorner ?? null;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (!_isEnabled) return;

            var highlightElementBrush = FindResource(HighlightElementBrushKey) as Brush;
            var borderBrush = FindResource(AvailablePositionBorderBrushKey) as Brush;

            PathFigure figure = null;

            if (_draggedElement != null)
            {
                figure = new PathFigure();
                // The outline is built once from the dragged element and reused at every
                // candidate, translated to that candidate's position.
                _draggedElement.DrawBlockIoElement(ref figure);
            }

            // Paint available position for IoElements with parent
            foreach (var blockIoPlaceholder in DiagramHostHelper.Resolve().LastAvailableIoElementPositions)
            {
                // Placeholder coordinates are relative to their parent block and are converted to
                // host coordinates before the outline is moved there.
                var position = DiagramHostHelper.Resolve().ConvertBlockPointToHostPoint(blockIoPlaceholder.ParentBlock,
                    new Point(blockIoPlaceholder.X, blockIoPlaceholder.Y));

                drawingContext.PushTransform(new TranslateTransform(position.X, position.Y));
                // Reference comparison: only the placeholder saved as closest is filled; the rest
                // are outlined with a 0.6 pen.
                drawingContext.DrawGeometry(_lastClosestPosition == blockIoPlaceholder ? highlightElementBrush : null,
                    new Pen(borderBrush, 0.6), new PathGeometry(new List<PathFigure> { figure }));
                // Pop undoes the PushTransform so the translations do not add up across
                // iterations.
                drawingContext.Pop();
            }

            // Paint available position for IoElements without parent
            foreach (var rect in DiagramHostHelper.Resolve().LastAvailableStandAlonePositions)
            {
                drawingContext.PushTransform(new TranslateTransform(rect.X, rect.Y));

                // Rect equality compares position and size, so the fill applies only when both
                // match the saved closest rectangle.
                var brush = rect == _lastClosestStandAlonePosition ? highlightElementBrush : null;
                drawingContext.DrawGeometry(brush,
                    new Pen(borderBrush, 0.6), new PathGeometry(new List<PathFigure> { figure }));

                drawingContext.Pop();
            }
        }

        /// <summary>
        /// Looks up this host's adorner; does nothing if the host has no adorner layer or no
        /// adorner of this type.
        /// </summary>
        public static void ClearAdorner(BaseConnectionHost associatedObject)
        {
            var layer = AdornerLayer.GetAdornerLayer(associatedObject);

            if (layer == null) return;

            var test = layer.GetAdorners(associatedObject);

            if (test == null) return;

            var ioElementPositionsAdorner = test.OfType<IoElementPositionsAdorner>().FirstOrDefault();

            if (ioElementPositionsAdorner == null) return;

            ioElementPositionsAdorner.ClearAdorner();
        }

        public void ClearAdorner()
        {
            _isEnabled = false;
            InvalidateVisual();
        }

        #endregion

        #region Methods

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new BlockIoElementPositionsAdornerAutomationPeer(this);
        }

        /// <summary>
        /// Counts placeholder candidates only; stand-alone rectangles are not included.
        /// </summary>
        public int AvailablePositionsCount
        {
            get {
                var blockHost = (DiagramHostHelper) DiagramHostHelper.Resolve();
                return blockHost.LastAvailableIoElementPositions.Count();
            }
        }

        #endregion
    }
}
