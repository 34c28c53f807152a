/*
 * Shows where a dragged block I/O element can go on a diagram host: slots inside blocks that
 * accept its type, and free stand-alone spots on the host itself. ArrangeOverride rebuilds both
 * candidate lists and stores them on the shared object returned by DiagramHostHelper.Resolve().
 * Drag-over picks the single closest candidate and records it both in this adorner's fields and on
 * that shared object. OnRender outlines the dragged element's shape at every candidate and fills
 * the closest one. Drawing happens only while DragCompleted is true, which OnDrop sets and
 * ClearAdorner resets, and Initialize adds at most one adorner per host for GetAdorner and the
 * static ClearAdorner to find.
 */
namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners {
    #region Using Directives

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
    using Dravevio.NextGenAP.Controls.Models;
    using Dravevio.NextGenAP.Controls.Models.DropInfos;
    using Dravevio.NextGenAP.Core.Models;

    #endregion

    public partial class IoElementPositionsAdorner : AccessableAdorner {
        #region Public Properties

        /// <summary>
        /// Counts only the in-block placeholder candidates from the last arrange pass; stand-alone
        /// rectangles are not included.
        /// </summary>
        public Int32 AvailablePositionsCount
        {
            get
            {
                return DiagramHostHelper.Resolve().LastAvailableIoElementPositions.Count();
            }
        }

        #endregion

        #region Private Methods

        private void OnElementDragOver(Object sender, DragEventArgs e) {
            if (DraggedElement == null) { return; }

            // The mouse point is taken relative to the element raising the event, and later steps
            // compare it with host-coordinate points.
            var mousePosition = e.GetPosition((UIElement)sender);
            var host = (DiagramHost)DiagramHostHelper.Resolve().GetHost();

            FindClosestAvailablePlace(mousePosition, host);
        }

        public void FindClosestAvailablePlace_ONLY_UNIT_TESTS(Point mousePosition, DiagramHost diagramHost, BaseBlockIoElement draggedElement) {
            DraggedElement = draggedElement;
            FindClosestAvailablePlace(mousePosition, diagramHost);
        }

        private void FindClosestAvailablePlace(Point mousePosition, DiagramHost diagramHost) {
            if (diagramHost == null || DraggedElement == null) {
                return;
            }

            // The current placeholder is passed along with the dragged element, so the element's
            // own slot can be considered; the result is null when no slot qualifies.
            BlockIoPlaceholder closestAvailablePlace = diagramHost.FindClosestAvailableInputPlaceholder(mousePosition, DraggedElement,
                DraggedElement.Placeholder);
            // Stays (0,0) if the stand-alone lookup throws, and (0,0) fails the X > 0 and Y > 0
            // checks below, so a found placeholder then wins.
            Point closestAvailablePosition = default;

            try {
                Double currentX = DraggedElement.X;
                Double currentY = DraggedElement.Y;

                // An element sitting in a block stores X and Y relative to that block, so they are
                // moved into host coordinates before the stand-alone search.
                if (DraggedElement.Placeholder?.ParentBlock != null) {
                    var currentPos = diagramHost.ConvertBlockPointToHostPoint((BlockElement)DraggedElement.Placeholder.ParentBlock,
                        new Point(DraggedElement.X, DraggedElement.Y));

                    currentX = currentPos.X;
                    currentY = currentPos.Y;
                }

                closestAvailablePosition =
                    diagramHost.FindClosestAvailablePlaceForStandAloneInput(mousePosition, DraggedElement, new Point(currentX, currentY));
            }
            catch (Exception) {
                // A failed stand-alone search ends the drag-over step only when there is no
                // placeholder either; otherwise the placeholder is still used.
                if (closestAvailablePlace == null) {
                    ClearPositions();
                    return;
                }
            }

            if (closestAvailablePlace == null) {
                // The exact type is compared, so subclasses of these two types are not treated as
                // in-block only. These two types never get a stand-alone spot here and lose any
                // earlier pick. For other types with no valid stand-alone point, the previous pick
                // is kept.
                if (DraggedElement.GetType() == typeof(BooleanIoElement) ||
                    DraggedElement.GetType() == typeof(NumericIoElement)) {
                    ClearPositions();
                }
                else if (closestAvailablePosition.X > 0 && closestAvailablePosition.Y > 0) {
                    PositionsStandAlone(closestAvailablePosition);
                }

                InvalidateVisual();
                return;
            }

            if (DraggedElement.GetType() != typeof(BooleanIoElement) &&
                DraggedElement.GetType() != typeof(NumericIoElement)) {
                // The placeholder's X and Y are block-relative, so they are converted to host
                // coordinates before distances are compared.
                var relativeClosestIoElementPos =
                    diagramHost.ConvertBlockPointToHostPoint((BlockElement)closestAvailablePlace.ParentBlock,
                        new Point(closestAvailablePlace.X, closestAvailablePlace.Y));

                // For example, with the mouse at (100,100), a stand-alone point at (110,100) is 10
                // away and a slot at (100,130) is 30 away, so the stand-alone point wins. On a tie
                // the slot is chosen.
                if (mousePosition.DistanceTo(closestAvailablePosition) <
                    mousePosition.DistanceTo(relativeClosestIoElementPos) &&
                    closestAvailablePosition.X > 0 && closestAvailablePosition.Y > 0) {
                    PositionsStandAlone(closestAvailablePosition);
                    InvalidateVisual();
                    return;
                }
            }

            PositionsInBlock(closestAvailablePlace);
            InvalidateVisual();
        }


        /// <summary>
        /// Records a slot as the closest pick and clears the stand-alone pick. Locally this is an
        /// empty Rect; on the shared object it is the (-1,-1,0,0) rectangle.
        /// </summary>
        private void PositionsInBlock(BlockIoPlaceholder bestPlace)
        {
            LastClosestAvailableStandAlonePosition = new Rect();
            LastClosestAvailableIoElementPosition = bestPlace;
            DiagramHostHelper.Resolve().LastClosestAvailableIoElementPosition = LastClosestAvailableIoElementPosition;
            DiagramHostHelper.Resolve().LastClosestAvailableStandAlonePosition = new Rect(-1, -1, 0, 0);
        }

        private void PositionsStandAlone(Point position)
        {
            // The rectangle takes the dragged element's rendered size, so it matches the outline
            // drawn at that spot.
            LastClosestAvailableStandAlonePosition = new Rect(position.X, position.Y, DraggedElement.ActualWidth, DraggedElement.ActualHeight);
            LastClosestAvailableIoElementPosition = null;
            DiagramHostHelper.Resolve().LastClosestAvailableIoElementPosition = null;
            DiagramHostHelper.Resolve().LastClosestAvailableStandAlonePosition = LastClosestAvailableStandAlonePosition;
        }

        /// <summary>
        /// Resets only this adorner's fields; the picks stored on the shared object are left as
        /// they are.
        /// </summary>
        private void ClearPositions() {
            LastClosestAvailableStandAlonePosition = new Rect();
            LastClosestAvailableIoElementPosition = null;
        }

        protected override Size ArrangeOverride(Size finalSize) {
            if (DraggedElement == null)
            {
                return base.ArrangeOverride(finalSize);
            }

            // The shared list is emptied in place, so anything holding it sees the new candidates
            // after this pass.
            var availableIoElementPositions = DiagramHostHelper.Resolve().LastAvailableIoElementPositions;
            availableIoElementPositions.Clear();

            // When the dragged element is one of its own parent block's additional outputs, both
            // candidate lists are left empty and nothing is offered.
            if (DraggedElement.Placeholder?.ParentBlock != null &&
                ((BlockElement)DraggedElement.Placeholder.ParentBlock).GetAdditionalOutputs().Select(placeholder => placeholder.IoElement).Any(CheckIfClosest)) {
                DiagramHostHelper.Resolve().LastAvailableStandAlonePositions.Clear();
                return base.ArrangeOverride(finalSize);
            }

            var host = (DiagramHost)AdornedElement;
            // Keeps visible input slots whose type equals the dragged element's type or is one of
            // its base classes.
            availableIoElementPositions.AddRange(host.GetBlockElements()
                .SelectMany(block => block.VisibleInputPlaceholders).Where(GetBlockPlaceHolder));

            if (DraggedElement.Placeholder?.ParentBlock != null) {
                // Adds the element's current slot, so dropping it back where it came from stays a
                // valid choice.
                availableIoElementPositions.Add(DraggedElement.Placeholder);
            }

            if (DraggedElement.GetType() == typeof(BooleanIoElement) ||
                DraggedElement.GetType() == typeof(NumericIoElement))
            {
                DiagramHostHelper.Resolve().LastAvailableStandAlonePositions.Clear();
                return base.ArrangeOverride(finalSize);
            }

            var availablePositions = host.GetAvailableStandAloneInputPoints(DraggedElement);
            var rectPositions = new List<Rect>();
            foreach (var position in availablePositions) {
                // Each rectangle keeps the dragged element's bounds size and takes only the
                // position of the found point.
                var finalRect = DraggedElement.Bounds;
                finalRect.X = position.X;
                finalRect.Y = position.Y;
                rectPositions.Add(finalRect);
            }

            // An element with a placeholder but no parent block is already stand-alone, so its
            // current spot is offered as well.
            if (DraggedElement.Placeholder != null && DraggedElement.Placeholder.ParentBlock == null) {
                rectPositions.Add(new Rect(DraggedElement.X, DraggedElement.Y,
                    DraggedElement.ActualWidth, DraggedElement.ActualHeight));
            }

            // The shared stand-alone list is replaced by a new list rather than cleared in place.
            DiagramHostHelper.Resolve().LastAvailableStandAlonePositions = rectPositions;
            return base.ArrangeOverride(finalSize);
        }

        private void OnDrop(Object sender, DragEventArgs e) {
            // The payload is fetched under the base drop-info type and cast with as, so any other
            // payload type becomes null.
            var dropInfo = e.Data.GetData(typeof(BaseElementDropInfo)) as IoElementDropInfo;

            if (dropInfo == null) {
                // A foreign drop forgets the dragged element and hides the outlines.
                DraggedElement = null;
                ClearAdorner();
                return;
            }

            var element = dropInfo.Element as BaseBlockIoElement;
            // A drop whose element is not a block I/O element leaves the current state untouched.
            if (element == null) {
                return;
            }

            DraggedElement = element;
            DragCompleted = true;
        }

        private void OnDragLeave(Object sender, DragEventArgs e) {
            ClearAdorner();
        }

        #endregion

        #region Public Methods

        public static void Initialize(DiagramHost associatedObject) {
            var layer = AdornerLayer.GetAdornerLayer(associatedObject);
            if (layer == null) {
                return;
            }

            var adorners = layer.GetAdorners(associatedObject);

            // Returns early if the host already has one of these adorners, so calling this
            // repeatedly adds only one.
            if (adorners != null && adorners.OfType<IoElementPositionsAdorner>().Any()) {
                return;
            }

            layer.Add(new IoElementPositionsAdorner(associatedObject));
        }

        public static IoElementPositionsAdorner GetAdorner(DiagramHost associatedObject) {
            var layer = AdornerLayer.GetAdornerLayer(associatedObject);
            if (layer == null) {
                return null;
            }

            var adorners = layer.GetAdorners(associatedObject);

            return adorners?.OfType<IoElementPositionsAdorner>().FirstOrDefault();
        }

        protected override void OnRender(DrawingContext drawingContext) {
            if (!DragCompleted) {
                return;
            }

            // FindResource throws when a key cannot be found, so both brushes must exist in
            // reachable resources.
            Brush closestBrush = FindResource("BelowAccessabilityWarningThresholdBrush") as Brush;
            var TryToFindResource = FindResource("IOElementPositionsBorderColor");
            Brush borderBrush = TryToFindResource as Brush;
            Brush brush = null;

            PathFigure iOElementPathFigure = null;

            if (DraggedElement != null) {
                // The dragged element's shape is built once and reused at every candidate through
                // a translate transform.
                iOElementPathFigure = new PathFigure();
                DraggedElement.DrawBlockIoElement(ref iOElementPathFigure);
            }

            foreach (var element in DiagramHostHelper.Resolve().LastAvailableIoElementPositions) {
                // Slot coordinates are block-relative and are converted to host coordinates before
                // drawing.
                var position = DiagramHostHelper.Resolve()
                    .ConvertBlockPointToHostPoint((BlockElement)element.ParentBlock, new Point(element.X, element.Y));

                drawingContext.PushTransform(new TranslateTransform(position.X, position.Y));

                // The closest slot is matched by reference to the recorded placeholder. Only that
                // slot is filled, and the others get just the 0.6-wide border.
                if (LastClosestAvailableIoElementPosition == element)
                {
                    brush = closestBrush;
                }
                else
                {
                    brush = null;
                }

                drawingContext.DrawGeometry(brush, new Pen(borderBrush, 0.6), new PathGeometry(new List<PathFigure>()
                {
                    iOElementPathFigure
                }));
                // Pops the transform pushed above, so the next candidate does not add to this
                // offset.
                drawingContext.Pop();
            }

            foreach (var button in DiagramHostHelper.Resolve().LastAvailableStandAlonePositions)
            {
                // Stand-alone rectangles are already in host coordinates; only their corner is
                // used for the offset.
                drawingContext.PushTransform(new TranslateTransform(button.X, button.Y));

                // Rect is a struct, so the closest spot is found by equal position and size rather
                // than by identity.
                if (button == LastClosestAvailableStandAlonePosition)
                {
                    brush = closestBrush;
                }
                else
                {
                    brush = null;
                }

                drawingContext.DrawGeometry(brush, new Pen(borderBrush, 0.6), new PathGeometry(new List<PathFigure>()
                {
                    iOElementPathFigure
                }));
                drawingContext.Pop();
            }
        }

        /// <summary>
        /// Does nothing when the control has no adorner layer or no adorner of this type.
        /// </summary>
        public static void ClearAdorner(BaseConnectionHost associatedObject) {
            var layer = AdornerLayer.GetAdornerLayer(associatedObject);
            if (layer == null) {
                return;
            }

            var adorners = layer.GetAdorners(associatedObject);

            var positionsAdorner = adorners?.OfType<IoElementPositionsAdorner>().FirstOrDefault();

            positionsAdorner?.ClearAdorner();
        }

        public void ClearAdorner() {
            // With DragCompleted false, OnRender draws nothing on the repaint that
            // InvalidateVisual requests.
            DragCompleted = false;
            InvalidateVisual();
        }

        protected override AutomationPeer OnCreateAutomationPeer() {
            return new BlockIoElementPositionsAdornerAutomationPeer(this);
        }

        #endregion

        /// <summary>
        /// True only for the dragged element itself. ArrangeOverride uses it to detect whether the
        /// element is among its parent block's additional outputs.
        /// </summary>
        private bool CheckIfClosest(BaseIoElement io) {
            return io == DraggedElement;
        }

        private bool GetBlockPlaceHolder(BlockIoPlaceholder b) {
            // For example, a slot typed for a base class accepts any dragged subclass, but a slot
            // typed for a subclass rejects a dragged base-class element.
            return b.IoElementType == DraggedElement.GetType() ||
                   DraggedElement.GetType().IsSubclassOf(b.IoElementType);
        }
    }
}
