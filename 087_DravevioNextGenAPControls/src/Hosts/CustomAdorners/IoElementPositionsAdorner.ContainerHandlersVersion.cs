/*
 * Shows the places where a dragged IO element can be dropped on a diagram host: block input
 * placeholders that accept its type, and free standalone positions. The closest of these places is
 * filled in. ContainerDropHandler records the dragged element and turns drawing on.
 * ArrangeOverride then rebuilds the candidate lists on the object returned by
 * DiagramHostHelper.Resolve(), each drag-over picks the candidate nearest the mouse, and OnRender
 * outlines every candidate and fills the chosen one. Because the lists and the last choice live on
 * that shared object, other code reading them sees what this adorner computed.
 */
namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    using System;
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
    using Dravevio.NextGenAP.Controls.Models.DropInfos;
    using Dravevio.NextGenAP.Core.Extensions;
    using Dravevio.NextGenAP.Core.Models;

    public partial class IoElementPositionsAdorner : AccessableAdorner
    {
        /// <summary>
        /// Element whose drop targets are shown. Every search and the layout pass return early
        /// while it is null, and only ContainerDropHandler or the unit-test entry point sets it.
        /// </summary>
        private BaseBlockIoElement draggedElement;

        /// <summary>
        /// Placeholder currently chosen as nearest. It is null whenever a standalone position is
        /// chosen instead, so at most one of the two choices is active.
        /// </summary>
        private BlockIoPlaceholder closestAvailableIoElementPosition;

        /// <summary>
        /// Rectangle of the chosen standalone position. It is a zero rectangle at the origin when
        /// none is chosen, and OnRender fills a standalone candidate only when that candidate
        /// equals this value in position and size.
        /// </summary>
        private Rect closestAvailableStandAlonePosition;

        /// <summary>
        /// Gates OnRender. While false, nothing is drawn, even though the candidate lists may still
        /// hold entries.
        /// </summary>
        private bool isDragging;

        /// <summary>
        /// Counts only block placeholder candidates from the last layout pass; standalone positions
        /// are not included.
        /// </summary>
        public int AvailablePositionsCount
        {
            get
            {
                List<BlockIoPlaceholder> ioElementPositions = DiagramHostHelper.Resolve().LastAvailableIoElementPositions;
                return ioElementPositions.Count();
            }
        }

        private void ContainerDragOverHandler(object sender, DragEventArgs e)
        {
            if (this.draggedElement == null)
            {
                return;
            }

            // The mouse position is taken relative to the element that raised the event, and the
            // search compares it with host points.
            Point mousePosition = e.GetPosition((UIElement)sender);
            this.FindClosestAvailablePlace(mousePosition, DiagramHostHelper.Resolve().GetHost());
        }

        /// <summary>
        /// Test entry point that sets the dragged element directly and runs the search against the
        /// given host instead of the resolved one. The element it sets stays recorded afterwards.
        /// </summary>
        public void FindClosestAvailablePlace_ONLY_UNIT_TESTS(Point mousePosition, DiagramHost diagramHost, BaseBlockIoElement draggedElement)
        {
            this.draggedElement = draggedElement;
            this.FindClosestAvailablePlace(mousePosition, diagramHost);
        }

        /// <summary>
        /// Chooses between the nearest matching placeholder and the nearest free standalone spot,
        /// then stores the choice locally and on the shared object, and redraws. Boolean and
        /// numeric elements may only go into placeholders. For other elements, the standalone spot
        /// wins when it is strictly nearer and lies at positive coordinates. If no placeholder is
        /// found and the spot is not valid, the earlier choice is left unchanged.
        /// </summary>
        private void FindClosestAvailablePlace(Point mousePosition, DiagramHost diagramHost)
        {
            if (diagramHost == null)
            {
                return;
            }

            if (this.draggedElement == null)
            {
                return;
            }

            BlockIoPlaceholder closestPlaceholder = diagramHost.FindClosestAvailableInputPlaceholder(mousePosition, this.draggedElement, this.draggedElement.Placeholder);
            Point closestAvailable = new Point();

            // If the standalone search throws, closestAvailable stays at (0,0). That value fails
            // the positive-coordinate checks below, so an existing placeholder is then chosen.
            // With no placeholder at all, the choice is cleared instead.
            try
            {
                double x = this.draggedElement.X;
                double y = this.draggedElement.Y;

                // The element's X and Y are block-relative while it sits in a block's placeholder,
                // so they are converted to host coordinates before the standalone search.
                if (this.draggedElement.Placeholder != null && this.draggedElement.Placeholder.ParentBlock != null)
                {
                    Point point = diagramHost.ConvertBlockPointToHostPoint(this.draggedElement.Placeholder.ParentBlock, new Point(this.draggedElement.X, this.draggedElement.Y));
                    x = point.X;
                    y = point.Y;
                }

                closestAvailable = diagramHost.FindClosestAvailablePlaceForStandAloneInput(mousePosition, this.draggedElement, new Point(x, y));
            }
            catch (Exception)
            {
                if (closestPlaceholder == null)
                {
                    this.ClearClosestPosition();
                    return;
                }
            }

            bool isBooleanOrNumeric = this.draggedElement.GetType() == typeof(BooleanIoElement) || this.draggedElement.GetType() == typeof(NumericIoElement);

            if (closestPlaceholder != null)
            {
                if (isBooleanOrNumeric)
                {
                    this.SetClosestIoElementPosition(closestPlaceholder);
                }
                else
                {
                    Point placeholderPoint = diagramHost.ConvertBlockPointToHostPoint(closestPlaceholder.ParentBlock, new Point(closestPlaceholder.X, closestPlaceholder.Y));

                    // Example: with the mouse at (100,100), a placeholder at host point (130,100)
                    // and a free spot at (90,100), the distances are 30 and 10, so the standalone
                    // spot is chosen.
                    if (closestAvailable.DistanceTo(mousePosition) < placeholderPoint.DistanceTo(mousePosition) && closestAvailable.X > 0 && closestAvailable.Y > 0)
                    {
                        this.SetClosestStandAlonePosition(closestAvailable);
                    }
                    else
                    {
                        this.SetClosestIoElementPosition(closestPlaceholder);
                    }
                }
            }
            else if (isBooleanOrNumeric)
            {
                this.ClearClosestPosition();
            }
            else if (closestAvailable.X > 0 && closestAvailable.Y > 0)
            {
                this.SetClosestStandAlonePosition(closestAvailable);
            }

            this.InvalidateVisual();
        }

        /// <summary>
        /// Makes a placeholder the choice. On the shared object, the standalone choice is replaced
        /// by a zero-size rectangle at (-1,-1).
        /// </summary>
        private void SetClosestIoElementPosition(BlockIoPlaceholder closestPlaceholder)
        {
            this.closestAvailableStandAlonePosition = new Rect();
            this.closestAvailableIoElementPosition = closestPlaceholder;
            DiagramHostHelper.Resolve().LastClosestAvailableIoElementPosition = this.closestAvailableIoElementPosition;
            DiagramHostHelper.Resolve().LastClosestAvailableStandAlonePosition = new Rect(-1, -1, 0, 0);
        }

        /// <summary>
        /// Makes a standalone spot the choice, sized from the dragged element's actual width and
        /// height, and removes any placeholder choice locally and on the shared object.
        /// </summary>
        private void SetClosestStandAlonePosition(Point closestAvailable)
        {
            this.closestAvailableStandAlonePosition = new Rect(closestAvailable.X, closestAvailable.Y, this.draggedElement.ActualWidth, this.draggedElement.ActualHeight);
            this.closestAvailableIoElementPosition = null;
            DiagramHostHelper.Resolve().LastClosestAvailableIoElementPosition = null;
            DiagramHostHelper.Resolve().LastClosestAvailableStandAlonePosition = this.closestAvailableStandAlonePosition;
        }

        /// <summary>
        /// Resets only this adorner's fields. The shared object keeps its last recorded choice.
        /// </summary>
        private void ClearClosestPosition()
        {
            this.closestAvailableIoElementPosition = null;
            this.closestAvailableStandAlonePosition = new Rect();
        }

        /// <summary>
        /// Rebuilds the candidate lists on each layout pass. The placeholder list is cleared in
        /// place, so holders of that list see the update, while the standalone list is replaced by
        /// a new one. An element that is one of its parent block's additional outputs gets no
        /// candidates at all.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (this.draggedElement == null)
            {
                return base.ArrangeOverride(finalSize);
            }

            List<BlockIoPlaceholder> ioPlaceholders = DiagramHostHelper.Resolve().LastAvailableIoElementPositions;
            ioPlaceholders.Clear();

            BlockIoPlaceholder ownPlaceholder = this.draggedElement.Placeholder;

            if (ownPlaceholder != null && ownPlaceholder.ParentBlock != null && ownPlaceholder.ParentBlock.GetAdditionalOutputs().Select(n => n.IoElement).Any(n => n == this.draggedElement))
            {
                DiagramHostHelper.Resolve().LastAvailableStandAlonePositions.Clear();
                return base.ArrangeOverride(finalSize);
            }

            IEnumerable<BlockElement> blocks = ((DiagramHost)this.AdornedElement).GetBlockElements();

            // Accepts a visible input placeholder when its element type equals the dragged
            // element's type or is a base class of it.
            ioPlaceholders.AddRange(blocks.SelectMany(block => block.VisibleInputPlaceholders).Where(b => b.IoElementType == this.draggedElement.GetType() || this.draggedElement.GetType().IsSubclassOf(b.IoElementType)));

            // The element's own placeholder is offered, so it can be dropped back where it came
            // from.
            if (ownPlaceholder != null && ownPlaceholder.ParentBlock != null)
            {
                ioPlaceholders.Add(ownPlaceholder);
            }

            // Boolean and numeric elements get placeholder candidates only, which matches the rule
            // in FindClosestAvailablePlace.
            if (this.draggedElement.GetType() == typeof(BooleanIoElement) || this.draggedElement.GetType() == typeof(NumericIoElement))
            {
                DiagramHostHelper.Resolve().LastAvailableStandAlonePositions.Clear();
                return base.ArrangeOverride(finalSize);
            }

            IEnumerable<Point> availableStandAloneInputPoints = ((DiagramHost)this.AdornedElement).GetAvailableStandAloneInputPoints(this.draggedElement);

            List<Rect> standAloneIoPlaceholders = new List<Rect>();

            foreach (Point availableStandAloneInputPoint in availableStandAloneInputPoints)
            {
                // Each standalone candidate keeps the dragged element's bounds size and moves to
                // the free point.
                Rect position = this.draggedElement.Bounds;

                position.X = availableStandAloneInputPoint.X;
                position.Y = availableStandAloneInputPoint.Y;

                standAloneIoPlaceholders.Add(position);
            }

            // An element that is already standalone, with a placeholder but no parent block, can
            // also go back to its current spot.
            if (ownPlaceholder != null && ownPlaceholder.ParentBlock == null)
            {
                standAloneIoPlaceholders.Add(new Rect(this.draggedElement.X, this.draggedElement.Y, this.draggedElement.ActualWidth, this.draggedElement.ActualHeight));
            }

            DiagramHostHelper.Resolve().LastAvailableStandAlonePositions = standAloneIoPlaceholders;

            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// Takes the drag data stored under the BaseElementDropInfo type. If it is not IO-element
        /// drop info, the dragged element is forgotten and drawing stops. If its element is not a
        /// block IO element, the previous state is kept.
        /// </summary>
        private void ContainerDropHandler(object sender, DragEventArgs e)
        {
            IoElementDropInfo dropInfo = e.Data.GetData(typeof(BaseElementDropInfo)) as IoElementDropInfo;

            if (dropInfo == null)
            {
                this.draggedElement = null;
                this.ClearAdorner();
                return;
            }

            BaseBlockIoElement element = dropInfo.Element as BaseBlockIoElement;

            if (element == null)
            {
                return;
            }

            this.draggedElement = element;
            this.isDragging = true;
        }

        private void AdornedElementDragLeaveHandler(object sender, DragEventArgs e)
        {
            this.ClearAdorner();
        }

        /// <summary>
        /// Attaches at most one adorner of this kind per host and does nothing when the host has no
        /// adorner layer.
        /// </summary>
        public static void Initialize(DiagramHost associatedObject)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(associatedObject);

            if (layer == null)
            {
                return;
            }

            Adorner[] existingAdorners = layer.GetAdorners(associatedObject);

            if (existingAdorners != null && existingAdorners.OfType<IoElementPositionsAdorner>().Any())
            {
                // host already has an adorner
                return;
            }

            layer.Add(new IoElementPositionsAdorner(associatedObject));
        }

        /// <summary>
        /// Returns the first such adorner on the host, or null when there is no layer or no
        /// adorner.
        /// </summary>
        public static IoElementPositionsAdorner GetAdorner(DiagramHost associatedObject)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(associatedObject);

            if (layer == null)
            {
                return null;
            }

            Adorner[] adorners = layer.GetAdorners(associatedObject);

            if (adorners == null)
            {
                return null;
            }

            IoElementPositionsAdorner ioElementPositionsAdorner = adorners.OfType<IoElementPositionsAdorner>().FirstOrDefault();

            if (ioElementPositionsAdorner == null)
            {
                return null;
            }

            return ioElementPositionsAdorner;
        }

        /// <summary>
        /// Draws the dragged element's outline once per candidate, moved to that candidate, and
        /// fills only the chosen one. Every PushTransform is matched by a Pop, so offsets do not
        /// add up across candidates.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            Brush brush = null;

            if (!this.isDragging)
            {
                return;
            }

            Brush fillBrush = this.FindResource(ResourceBrushKeys.Primary400ThemeBrushKey) as Brush;
            Brush outlineBrush = this.FindResource(ResourceBrushKeys.HighlightColorBrushKey) as Brush;

            PathFigure outline = null;

            if (this.draggedElement != null)
            {
                outline = new PathFigure();

                // The outline is built once from the dragged element and reused at every position
                // through the translate transforms.
                this.draggedElement.DrawBlockIoElement(ref outline);
            }

            foreach (BlockIoPlaceholder position in DiagramHostHelper.Resolve().LastAvailableIoElementPositions)
            {
                // Placeholder coordinates are block-relative and must be converted to host points;
                // standalone rectangles are used as they are.
                Point hostPointOfBlockIoPlaceholder = DiagramHostHelper.Resolve().ConvertBlockPointToHostPoint(position.ParentBlock, new Point(position.X, position.Y));

                drawingContext.PushTransform(new TranslateTransform(hostPointOfBlockIoPlaceholder.X, hostPointOfBlockIoPlaceholder.Y));

                if (this.closestAvailableIoElementPosition == position)
                {
                    brush = fillBrush;
                }
                else
                {
                    brush = null;
                }

                drawingContext.DrawGeometry(brush, new Pen(outlineBrush, 0.6), new PathGeometry(new List<PathFigure> { outline }));

                drawingContext.Pop();
            }

            foreach (Rect availablePosition in DiagramHostHelper.Resolve().LastAvailableStandAlonePositions)
            {
                drawingContext.PushTransform(new TranslateTransform(availablePosition.X, availablePosition.Y));

                brush = null;

                if (availablePosition == this.closestAvailableStandAlonePosition)
                {
                    brush = fillBrush;
                }

                drawingContext.DrawGeometry(brush, new Pen(outlineBrush, 0.6), new PathGeometry(new List<PathFigure> { outline }));

                drawingContext.Pop();
            }
        }

        /// <summary>
        /// Looks up this host's adorner of this kind and stops its drawing. Nothing happens when
        /// there is no layer or adorner.
        /// </summary>
        public static void ClearAdorner(BaseConnectionHost associatedObject)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(associatedObject);

            if (layer == null)
            {
                return;
            }

            Adorner[] existingAdorners = layer.GetAdorners(associatedObject);

            if (existingAdorners == null)
            {
                return;
            }

            IoElementPositionsAdorner adorner = existingAdorners.OfType<IoElementPositionsAdorner>().FirstOrDefault();

            if (adorner == null)
            {
                return;
            }

            adorner.ClearAdorner();
        }

        /// <summary>
        /// Only stops drawing. The dragged element, the chosen position and the shared lists are
        /// kept.
        /// </summary>
        public void ClearAdorner()
        {
            this.isDragging = false;
            this.InvalidateVisual();
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new BlockIoElementPositionsAdornerAutomationPeer(this);
        }
    }
}
