using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    /// <summary>
    /// Is used to visualize the available places for diagram outputs while they will be dragged. Because the adorner is only visible while elements are dragged it is easy to maintain all informations. 
    /// </summary>
    public partial class DiagramOutputPositionsAdorner : AccessableAdorner
    {
        #region properties

        /// <summary>The diagram output being dragged over the host, null when none is.</summary>
        public BaseDiagramOutputElement DraggedDiagramInput { get; private set; }

        /// <summary>Whether the dragged output may be dropped, so the free positions are shown.</summary>
        public bool CanDiagramOutputsDrop { get; private set; }

        /// <summary>The free position nearest to the pointer, highlighted while dragging.</summary>
        public BlockIoPlaceholder LastClosestAvailableDiagramOutputPosition { get; private set; }

        public DiagramOutputPositionsAdorner(DiagramHost associatedObject) : base(associatedObject)
        {
            IsHitTestVisible = false;
            associatedObject.AddHandler(DragEnterEvent, new DragEventHandler(DiagramOutputDragEntered), true);
            associatedObject.AddHandler(PreviewDragOverEvent, new DragEventHandler(DiagramOutputPreviewDragOver), true);
            associatedObject.AddHandler(DragLeaveEvent, new DragEventHandler(DiagramOutputDragLeave), true);
        }

        #endregion properties

        #region public methods

        #region private

        /// <summary>
        ///     <para>Handler for event 'DragEnter' belonging to drop target 'AssociatedObject'. This event handler is called when an element is dragged into the drop target.</para>
        ///     <para>remembers the dragged diagram output of the drop info</para>
        ///     <para>sets the dragged diagram output to null if the data holds no io element drop info</para>
        /// </summary>
        /// <param name="sender">Source of the drag event ('AssociatedObject')</param>
        /// <param name="e">Drag event data for drop target ('AssociatedObject')</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DiagramOutputDragEntered(object sender, DragEventArgs e)
        {
            // Only an io element drop info can carry a diagram output. Any other payload resets
            // the remembered output, so a stale one is not used for matching.
            if (e.Data.GetData(typeof(BaseElementDropInfo)) is IoElementDropInfo ioElementDropInfo)
            {
                // If the info holds an io element that is not a diagram output, the previously
                // remembered output is kept.
                if (ioElementDropInfo.Element is BaseDiagramOutputElement ioElementFrameworkObject)
                {
                    DraggedDiagramInput = ioElementFrameworkObject;
                }
            }
            else
            {
                DraggedDiagramInput = null;
            }
        }

        /// <arrange>
        ///     <summary>
        ///         <para>collects the block outputs whose placeholder type is a base type of the dragged diagram output as the available positions</para>
        ///         <para>Called to arrange and size the content of a System.Windows.Controls.Control object.</para>
        ///     </summary>
        ///     <param name="finalSize">The computed size that is used to arrange the content.</param>
        ///     <returns>The size that is actually used after the element is arranged in layout.</returns>
        /// </arrange>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Size ArrangeOverride(Size finalSize)
        {
            // With no dragged diagram output there is nothing to match against, and the previously
            // published positions stay as they were.
            if (DraggedDiagramInput == null)
                return base.ArrangeOverride(finalSize);

            // Candidates are all block outputs whose placeholder type is a base class of the
            // dragged output's type. IsSubclassOf is strict, so a placeholder typed exactly as the
            // dragged type is not a candidate.
            var diagramOutputs = ((DiagramHost)AdornedElement).GetBlockOutputs();
            // This query is deferred. It runs when AddRange enumerates it below, so it sees the
            // outputs after they have been measured.
            var blockOutputsWithParentBlock = diagramOutputs.Where(b => DraggedDiagramInput.GetType().IsSubclassOf(b.DiagramOutputPlaceholder.IoElementType));

            // Each block output is measured with unbounded size before the positions are
            // published. The rendering and the closest-place search then work with current desired
            // sizes.
            foreach (BaseBlockIoElement diagramOutput in diagramOutputs)
            {
                diagramOutput.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }

            // The list lives in the shared helper, not in the adorner. OnRender and the drop
            // handling read the same instance, so it is cleared and refilled in place rather than
            // replaced.
            var lastAvailableDiagramOutputPositions = DiagramHostHelper.Resolve().LastAvailableDiagramOutputPositions;
            lastAvailableDiagramOutputPositions.Clear();
            lastAvailableDiagramOutputPositions.AddRange(blockOutputsWithParentBlock);
            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        ///     <para>Handler for the drag over event belonging to drop target 'AssociatedObject'.</para>
        ///     <para>if a diagram output is dragged, the drop becomes possible, the closest available place next to the mouse is searched and the adorner is redrawn</para>
        /// </summary>
        /// <param name="sender">Source of the drag event ('drop target' - 'AssociatedObject')</param>
        /// <param name="e">Drag event data for drop target ('AssociatedObject')</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DiagramOutputPreviewDragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(typeof(BaseElementDropInfo)) is IoElementDropInfo ioElementDropInfo)
            {
                if (ioElementDropInfo.Element is BaseDiagramOutputElement ioElementFrameworkObject)
                {
                    // Dropping is only enabled here. It stays enabled until ClearAdorner resets it
                    // on drag leave.
                    CanDiagramOutputsDrop = true;

                    // The position is taken relative to the sender, so the closest-place search
                    // works in that element's coordinates.
                    Point mousePosition = e.GetPosition((UIElement)sender);

                    FindClosestAvailablePlace(mousePosition, (BaseDiagramOutputElement)ioElementDropInfo.Element);

                    // The closest place may change on every drag-over, so the adorner is redrawn
                    // each time to move the filled highlight.
                    this.InvalidateVisual();
                }
            }
        }

        /// <summary>
        ///     <para>makes the search for the closest available place accessible for unit tests</para>
        /// </summary>
        /// <param name="mousePosition">the position of the mouse</param>
        /// <param name="ioElement">the dragged diagram output</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FindClosestAvailablePlace_ONLY_UNIT_TESTS(Point mousePosition, BaseDiagramOutputElement ioElement)
        {
            FindClosestAvailablePlace(mousePosition, ioElement);
        }

        /// <summary>
        ///     <para>searches the closest available placeholder next to the mouse position for the dragged diagram output</para>
        ///     <para>and stores it in the adorner and in the diagram host helper</para>
        /// </summary>
        /// <param name="mousePosition">the position of the mouse</param>
        /// <param name="ioElement">the dragged diagram output</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FindClosestAvailablePlace(Point mousePosition, BaseDiagramOutputElement ioElement)
        {
            // Invokes method FindClosestAvailableDiagramOutputPlaceholder() of class DiagramHost with parameter 'mousePosition', 'ioElement'
            BlockIoPlaceholder closestAvailableDiagramOutputPlaceholder =
                ((DiagramHost)AdornedElement).FindClosestAvailableDiagramOutputPlaceholder(mousePosition, ioElement,
                    ioElement.DiagramOutputPlaceholder);

            // The result is stored twice. OnRender compares against the adorner's copy, and the
            // helper's copy remains available for the drop. Both may be null when no placeholder
            // is found.
            LastClosestAvailableDiagramOutputPosition = closestAvailableDiagramOutputPlaceholder;

            DiagramHostHelper.Resolve().LastClosestAvailableDiagramOutputPosition =
                closestAvailableDiagramOutputPlaceholder;
        }

        /// <drag-drop>
        ///     <summary>
        ///         <para>Handler for the drag leave event. This event is fired when a drag-and-drop operation leaves the control.</para>
        ///         <para>clears the adorner</para>
        ///     </summary>
        /// </drag-drop>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DiagramOutputDragLeave(object sender, DragEventArgs e)
        {
            this.ClearAdorner();
        }

        #endregion private

        #region  override methods
        #endregion override methods

        #region protected
        #endregion protected
        #region public
        /// <summary>
        /// is called when the adorner layer should be initialized. initializes the adorner layer if not done and an adorner of type diagramoutputpositionsadorner does not exist
        /// </summary>
        /// <param name="associatedObject">the diagramhost to which the adorner should be bound. it is mapped to the layout and hooked into the available  events</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Initialize(DiagramHost associatedObject)
        {
            var adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);

            // Before the host is in a visual tree with an adorner decorator, there is no layer.
            // Nothing is attached then, and a later call can retry.
            if (adornerLayer == null)
                return;

            Adorner[] adorners = adornerLayer.GetAdorners(associatedObject);

            // Only one adorner of this type is kept per host, so calling this repeatedly does not
            // stack duplicate highlights.
            if (adorners != null && adorners.OfType<DiagramOutputPositionsAdorner>().Any())
                return;

            var resizeAdorner = new DiagramOutputPositionsAdorner(associatedObject);
            adornerLayer.Add(resizeAdorner);
        }

        /// <summary>
        /// returns the instance of this adorner that is associated with the diagram host
        /// </summary>
        /// <param name="associatedObject">the diagramhost to which the adorner should be bound.</param>
        /// <returns>the instance of the <see cref="DiagramOutputPositionsAdorner"/> which is associated to the provided diagram host</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DiagramOutputPositionsAdorner GetAdorner(DiagramHost associatedObject)
        {
            /*Gets the AdornerLayer for the specified visual element*/
            var adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);

            if (adornerLayer == null)
                return null;
            /*Returns the array of adorners associated with the supplied UIElement.*/
            Adorner[] adorners = adornerLayer.GetAdorners(associatedObject);

            DiagramOutputPositionsAdorner adorner;
            if (adorners == null)
                return null;
            else
                adorner = adorners.OfType<DiagramOutputPositionsAdorner>().FirstOrDefault();

            if (adorner == null)
                return null;

            return adorner;
        }

        /// <render>
        ///     <summary>
        ///         <para>Called when this visual should render its content. Outlines every available diagram output position and fills the closest one. This is called by the layout system.</para>
        ///         <param name="drawingContext">The drawing context to use to perform the arrange operation.</param>
        ///     </summary>
        /// </render>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Drawing only happens while a diagram output is over the host. After ClearAdorner the
            // invalidated visual renders empty.
            if (CanDiagramOutputsDrop)
            {
                Brush acceptableBrush = FindResource("AcceptableBrush") as Brush;
                Brush borderBrush = FindResource("AlternativeBorder") as Brush;

                // The outline geometry is built once, from the first position, and reused for
                // every slot. All slots are therefore drawn with the same shape.
                PathFigure placeholderOutputRenderingArea = null;

                foreach (var blockOutput in DiagramHostHelper.Resolve().LastAvailableDiagramOutputPositions)
                {
                    var diagramOutputPlaceholder = blockOutput.DiagramOutputPlaceholder;

                    if (placeholderOutputRenderingArea == null)
                    {
                        // For a state transition output, the shape comes from the dragged element
                        // itself. For all other outputs, it comes from the first position's
                        // placeholder.
                        if (DraggedDiagramInput.GetType() == typeof(StateTransitionDiagramOutput))
                        {
                            if (DraggedDiagramInput is StateTransitionDiagramOutput stateTransitionDiagramConnection)
                            {
                                stateTransitionDiagramConnection.DrawDiagramOutputElement(ref placeholderOutputRenderingArea);
                            }
                        }
                        else
                        {
                            diagramOutputPlaceholder.GetShadowInstanceDiagramOutData(ref placeholderOutputRenderingArea);
                        }
                    }

                    var blockPlaceholderNextTo = blockOutput.Placeholder; // der Platzhalter der auf dem Block nebenan ist
                    // A placeholder that sits on a block gives coordinates relative to that block,
                    // so they are converted to host coordinates. Without a parent block, X and Y
                    // are used directly as host coordinates.
                    if (blockPlaceholderNextTo.ParentBlock != null)
                    {
                        var blockNextTo = (BlockElement) blockPlaceholderNextTo.ParentBlock;
                        Point absoluteDesitinationPoint = DiagramHostHelper.Resolve().ConvertBlockPointToHostPoint(blockNextTo, new Point(diagramOutputPlaceholder.X, diagramOutputPlaceholder.Y));

                        // Each slot is drawn by translating the shared geometry. Each push is
                        // matched by the Pop below, so the translations do not add up across
                        // slots.
                        drawingContext.PushTransform(new System.Windows.Media.TranslateTransform(absoluteDesitinationPoint.X,
                            absoluteDesitinationPoint.Y));
                    }
                    else
                    {
                        drawingContext.PushTransform(
                            new System.Windows.Media.TranslateTransform(diagramOutputPlaceholder.X, diagramOutputPlaceholder.Y));
                    }

                    // Only the slot that matches the last closest placeholder, compared by
                    // reference, is filled. All others get just the outline.
                    Brush fillBrush = LastClosestAvailableDiagramOutputPosition == diagramOutputPlaceholder ? acceptableBrush : null;

                    // The fill brush is null for slots that are not the closest, which draws the
                    // outline only.
                    drawingContext.DrawGeometry(fillBrush, new Pen(borderBrush, 0.6), new PathGeometry(new List<PathFigure>()
                    {
                        placeholderOutputRenderingArea
                    }));

                    drawingContext.Pop();
                }
            }
        }

        /// <summary>
        /// is called to clear the adorner of type DiagramOutputPositionsAdorner.
        /// it resets the adornment elements if a associated adorner is available 
        /// </summary>
        /// <param name="associatedObject">the host on which the adorner should be cleared</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearAdorner(BaseConnectionHost associatedObject)
        {
            var adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);
            if (adornerLayer == null)
                return;

            Adorner[] adorners = adornerLayer.GetAdorners(associatedObject);

            DiagramOutputPositionsAdorner adorner;
            if (adorners == null)
                return;
            else
                adorner = adorners.OfType<DiagramOutputPositionsAdorner>().FirstOrDefault();

            if (adorner == null)
                return;

            // The static overload does nothing when there is no layer or no adorner of this type
            // on the host.
            adorner.ClearAdorner();
        }

        /// <summary>
        /// resets the adorner so that the diagram outputs can no longer be dropped and redraws it
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearAdorner()
        {
            // The published positions and the closest place are left untouched here. Only the
            // drawing is turned off.
            CanDiagramOutputsDrop = false;
            this.InvalidateVisual();
        }

        #endregion public
        #endregion public methods
    }
}
