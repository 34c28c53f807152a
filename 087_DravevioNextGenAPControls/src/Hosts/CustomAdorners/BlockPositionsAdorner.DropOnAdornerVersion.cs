/*
 * Shows where a dragged block could be dropped on a diagram host. Each arrange pass scans a grid
 * of top-left positions and keeps, in a list shared through DiagramHostHelper, those where the
 * dragged block's area would not overlap existing block areas or stand-alone IO areas. While
 * dragging over the host, it picks the candidate nearest the block's top-left corner and redraws.
 * Rendering outlines every candidate and fills the nearest one. A drop or an explicit clear resets
 * the drag state and cached placeholder, so the outlines disappear.
 */
using Dravevio.Tools.Common.Localization;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Core.Models;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract;
using Core.Lib;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    public partial class BlockPositionsAdorner : AccessableAdorner
    {
        /// <summary>
        /// Set by DragOverAdorner. If the candidate list is empty, FirstOrDefault leaves it at
        /// (0,0).
        /// </summary>
        private Point closestDropPoint;
        private bool isDragActive;
        /// <summary>
        /// Cached on the first render of a drag and cleared by ClearAdorner, so the next drag
        /// rebuilds the shape from the current dragged block.
        /// </summary>
        private BlockElement placeholderBlock;
        private PathFigure pathFigure;

        #region Properties

        public BlockElement DraggedBlockElement { get; set; }

        #endregion

        #region EventHandlers

        private void AssociatedObjectOnLoaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps a single subscription for each event even if Loaded
            // fires more than once.
            AdornedElement.RemoveHandler(DropEvent, (DragEventHandler)DropOnAdorner);
            AdornedElement.RemoveHandler(DragOverEvent, (DragEventHandler)DragOverAdorner);
            AdornedElement.AddHandler(DropEvent, (DragEventHandler)DropOnAdorner);
            AdornedElement.AddHandler(DragOverEvent, (DragEventHandler)DragOverAdorner);
        }

        private void DragOverAdorner(object sender, DragEventArgs e)
        {
            var position  = e.GetPosition((UIElement)sender);
            // The cursor is treated as the block's centre. A cursor at (300,200) with a 120x80
            // block gives the corner (240,160).
            var leftTopCorner = new Point(position.X - DraggedBlockElement.ActualWidth / 2,
                position.Y - DraggedBlockElement.ActualHeight / 2);
            closestDropPoint = DiagramHostHelper.Resolve().LastAvailableBlockPositions
                .OrderBy(x => x.DistanceTo(leftTopCorner))
                .FirstOrDefault();
            isDragActive = true;

            InvalidateVisual();
        }

        private void DropOnAdorner(object sender, DragEventArgs e)
        {
            ClearAdorner();
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        protected override Size ArrangeOverride(Size finalSize)
        {
            // The list is rebuilt on every arrange, so the candidates follow the current layout.
            DiagramHostHelper.Resolve().LastAvailableBlockPositions.Clear();

            var diagramHost = (DiagramHost)AdornedElement;

            var areas = new List<Rect>();
            areas.AddRange(diagramHost.GetBlockAreasWithDiagramOutputs());
            areas.AddRange(diagramHost.GetStandAloneIoElementTotalAreas());

            // Each occupied area is stretched by TopBlockSpaceGap above and below. A rect at y=100
            // with height 40 becomes y=40 with height 160, and its width is unchanged.
            var otherBlocks = areas.Select(x => new Rect(new Point(x.X - 0, x.Y - BlockPositionsAdorner.TopBlockSpaceGap),
                new Size(x.Width + 0, x.Height + 2 * BlockPositionsAdorner.TopBlockSpaceGap))).ToList();

            var isInDiagram = DraggedBlockElement.GetParent<DiagramHost>() != null;

            // Columns are 270 apart starting at 210. Rows are 60 apart starting at 60 and run 600
            // past the canvas height.
            var xPoint = LeftBlockSpaceGap;
            while (xPoint < diagramCanvas.ActualWidth)
            {
                // When true, the current row may take a candidate. After a placement it stays
                // false until the rows pass the placed block's height.
                var horDir = true;
                var lastPlacedY = 60d;
                var yPoint = TopBlockSpaceGap;

                while (yPoint < diagramCanvas.ActualHeight + 600)
                {
                    if (horDir)
                    {
                        lastPlacedY = yPoint;

                        // Create blockArea
                        Point blockTopLeftCorner = new Point(xPoint, yPoint);
                        // Only the size is used; the area is moved to the candidate corner.
                        var newBlockBounds = diagramHost.GetBlockAreaWithDiagramOutputs(DraggedBlockElement);
                        var newBlockArea = new Rect(blockTopLeftCorner,
                            new Size(newBlockBounds.Width, newBlockBounds.Height));

                        if (!otherBlocks.Any(area => area.IntersectsWith(newBlockArea)))
                        {
                            DiagramHostHelper.Resolve().LastAvailableBlockPositions.Add(blockTopLeftCorner);
                            horDir = false;
                        }
                    }

                    // Reduces to yPoint > lastPlacedY + height. For a block placed at 60 with
                    // height 100, placing resumes at the 180 iteration, so the next row tried is
                    // 240.
                    if (yPoint + 60 > lastPlacedY + DraggedBlockElement.ActualHeight + 60)
                    {
                        horDir = true;
                    }

                    yPoint += 60;
                }

                xPoint += 270;
            }

            if (isInDiagram)
            {
                // The block's current location is offered even though it is not checked for
                // overlap, so a block already in the diagram can go back where it was.
                DiagramHostHelper.Resolve().LastAvailableBlockPositions.Add(DraggedBlockElement.Bounds.Location);
            }

            return base.ArrangeOverride(DesiredSize);
        }

        public static double TopBlockSpaceGap => 60;
        public static double LeftBlockSpaceGap => 210;

        /// <inheritdoc />
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (isDragActive)
            {
                var lastAvailableBlockBrush = FindResource(nameof(ColorsAndBrushes.BlockPlaceholderColor)) as Brush;

                var pen = new Pen(FindResource(nameof(ColorsAndBrushes.TextBoxFocusedBackground)) as Brush, .6);

                if (placeholderBlock == null)
                {
                    // SetPlaceholders gives a figure in block-local coordinates, which the
                    // transform below moves to each candidate.
                    placeholderBlock = (BlockElement)DraggedBlockElement.ShallowCopy();
                    pathFigure = placeholderBlock.SetPlaceholders(out _);
                }

                foreach (var point in DiagramHostHelper.Resolve().LastAvailableBlockPositions)
                {
                    // Only the nearest candidate is filled; the others get an outline with no
                    // fill.
                    var brush = point == closestDropPoint ? lastAvailableBlockBrush : null;

                    drawingContext.PushTransform(new TranslateTransform(point.X, point.Y));

                    drawingContext.DrawGeometry(brush, pen, new PathGeometry(new List<PathFigure> {pathFigure}));

                    // Pop undoes the push so translations don't add up across candidates.
                    drawingContext.Pop();
                }
            }
        }

        /// <summary>
        /// Returns quietly when the host, its adorner layer or its adorners are missing, and clears
        /// only the first BlockPositionsAdorner found.
        /// </summary>
        public static void ClearAdorner(BaseConnectionHost associatedObject)
        {
            AdornerLayer adornerLayer;
            Adorner[] adorners;
            if (associatedObject == null) return;
            if ((adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject)) == null) return;
            if ((adorners = adornerLayer.GetAdorners(associatedObject)) == null) return;
            var instance = adorners.OfType<BlockPositionsAdorner>().FirstOrDefault();
            instance?.ClearAdorner();
        }

        /// <summary>
        /// The shared position list is left as is. InvalidateVisual makes OnRender run with
        /// isDragActive false, so nothing is drawn.
        /// </summary>
        public void ClearAdorner()
        {
            isDragActive = false;
            placeholderBlock = null;
            pathFigure = null;
            InvalidateVisual();
        }

        #endregion
    }
}
