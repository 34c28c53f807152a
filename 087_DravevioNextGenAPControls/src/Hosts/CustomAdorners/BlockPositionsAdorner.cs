/*
 * Finds the free spots where a dragged block could be dropped on a diagram host, draws the block's
 * outline at each one, and fills the spot nearest the cursor. ArrangeOverride rebuilds the shared
 * LastAvailableBlockPositions list held by the resolved DiagramHostHelper. OnDragOver picks the
 * nearest entry from that list and raises the flag that lets OnRender draw. OnDrop and both
 * ClearAdorner methods lower that flag and drop the cached outline. DraggedBlockElement must be
 * set before arrange, drag-over or render, because all three read it without a null check.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract;
using Dravevio.NextGenAP.Core.Models;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    public partial class BlockPositionsAdorner : AccessableAdorner
    {
        public static double TopBlockSpaceGap => 60.0;
        public static double LeftBlockSpaceGap => 210.0;

        public BlockElement DraggedBlockElement { get; set; }

        private void OnAdornedElementUnloaded(object sender, RoutedEventArgs args)
        {
            // Detaches the drop and drag-over handlers from the adorned element when it unloads.
            AdornedElement.RemoveHandler(UIElement.DropEvent, VhfW82jQKr);
            AdornedElement.RemoveHandler(UIElement.DragOverEvent, y8sWCnE2gP);
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            var position = e.GetPosition((UIElement)sender);
            // Treats the cursor as the block's centre to get its top-left corner, e.g. cursor
            // (500,300) with a 200x100 block gives (400,250).
            var leftTopCorner = new Point(position.X - DraggedBlockElement.ActualWidth / 2.0, position.Y - DraggedBlockElement.ActualHeight / 2.0);
            var availablePositions = ((DiagramHostHelper)DiagramHostHelper.Resolve()).LastAvailableBlockPositions;
            // Picks the candidate with the smallest DistanceTo that corner; an empty list gives
            // the default Point (0,0).
            AQDW9g2Unj = availablePositions.OrderBy(point => point.DistanceTo(leftTopCorner)).FirstOrDefault();
            e5cWF62c2O = true;
            InvalidateVisual();
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            ClearAdorner();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            ((DiagramHostHelper)DiagramHostHelper.Resolve()).LastAvailableBlockPositions.Clear();

            var diagramHost = (DiagramHost)AdornedElement;
            var occupiedAreas = new List<Rect>();
            occupiedAreas.AddRange(diagramHost.GetBlockAreasWithDiagramOutputs());
            occupiedAreas.AddRange(diagramHost.GetStandAloneIoElementTotalAreas());
            // Stretches every occupied area by 60 above and 60 below but not sideways, so a
            // candidate must keep that vertical gap from other blocks.
            var inflatedAreas = occupiedAreas.Select(x => new Rect(new Point(x.X, x.Y - TopBlockSpaceGap), new Size(x.Width, x.Height + TopBlockSpaceGap * 2))).ToList();

            var isInDiagram = DraggedBlockElement.GetParent<DiagramHost>() != null;

            // Columns start at 210 and step by 270 across the width of A2WWsyyrUD; rows run 600
            // past its height.
            for (var left = LeftBlockSpaceGap; left < A2WWsyyrUD.ActualWidth; left += 270.0)
            {
                var canPlace = true;
                var lastPlacedTop = 60.0;
                for (var top = TopBlockSpaceGap; top < A2WWsyyrUD.ActualHeight + 600.0; top += 60.0)
                {
                    // After a spot is accepted in a column, testing pauses until the rows have
                    // passed the accepted block's height.
                    if (canPlace)
                    {
                        lastPlacedTop = top;
                        var blockPosition = new Point(left, top);
                        var blockArea = diagramHost.GetBlockAreaWithDiagramOutputs(DraggedBlockElement);
                        var newBlockArea = new Rect(blockPosition, new Size(blockArea.Width, blockArea.Height));
                        // A spot is kept only if the dragged block's full area, outputs included,
                        // touches none of the stretched areas.
                        if (!inflatedAreas.Any(area => area.IntersectsWith(newBlockArea)))
                        {
                            ((DiagramHostHelper)DiagramHostHelper.Resolve()).LastAvailableBlockPositions.Add(blockPosition);
                            canPlace = false;
                        }
                    }

                    // Simplifies to top > lastPlacedTop + height. For example, with a height of
                    // 100 and a spot accepted at 60, the check passes at 180, so the next spot
                    // tested is 240.
                    if (top + 60.0 > lastPlacedTop + DraggedBlockElement.ActualHeight + 60.0)
                    {
                        canPlace = true;
                    }
                }
            }

            // A block that already sits in a diagram also gets its current location as a
            // candidate.
            if (isInDiagram)
            {
                ((DiagramHostHelper)DiagramHostHelper.Resolve()).LastAvailableBlockPositions.Add(DraggedBlockElement.Bounds.Location);
            }

            return base.ArrangeOverride(DesiredSize);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (!e5cWF62c2O)
            {
                return;
            }

            var hoverBrush = FindResource("FlowchartPositionHoverColorBrush") as Brush;
            var pen = new Pen(FindResource("FlowchartPositionBrush") as Brush, 0.6);

            // Builds the outline figure once from a shallow copy of the dragged block and reuses
            // it for every position.
            if (t4KWfOmUqJ == null)
            {
                t4KWfOmUqJ = (BlockElement)DraggedBlockElement.ShallowCopy();
                List<PlaceholderDrawingData> placeholderData;
                XfiWvWPXdf = t4KWfOmUqJ.CYFJFkbpnJ(out placeholderData);
            }

            foreach (var position in ((DiagramHostHelper)DiagramHostHelper.Resolve()).LastAvailableBlockPositions)
            {
                // Only the position equal to the nearest one gets the hover fill; the others get
                // an outline only.
                Brush fill = AQDW9g2Unj != position ? null : hoverBrush;
                drawingContext.PushTransform(new TranslateTransform(position.X, position.Y));
                drawingContext.DrawGeometry(fill, pen, new PathGeometry(new List<PathFigure> { XfiWvWPXdf }));
                drawingContext.Pop();
            }
        }

        /// <summary>
        /// Returns quietly when the host, its adorner layer or its adorners are missing, and clears
        /// only the first BlockPositionsAdorner it finds.
        /// </summary>
        public static void ClearAdorner(BaseConnectionHost associatedObject)
        {
            if (associatedObject == null)
            {
                return;
            }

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

            var positionsAdorner = adorners.OfType<BlockPositionsAdorner>().FirstOrDefault();
            if (positionsAdorner != null)
            {
                positionsAdorner.ClearAdorner();
            }
        }

        public void ClearAdorner()
        {
            e5cWF62c2O = false;
            // Nulling the cached copy and figure makes the next render rebuild them from whatever
            // block is dragged then.
            t4KWfOmUqJ = null;
            XfiWvWPXdf = null;
            InvalidateVisual();
        }
    }
}
