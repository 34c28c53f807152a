/*
 * Shows where a dragged block could be dropped on a diagram host. During arrange, it scans the
 * host in columns and rows for free spots and stores them in a shared position list. While a drag
 * is over the host, it draws a placeholder outline at each spot and fills the one nearest the
 * dragged block. DragOver picks that nearest spot and turns drawing on, and ClearAdorner turns
 * drawing off and drops the cached preview. DraggedBlockElement must be set before arrange or
 * drag-over runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    public partial class BlockPositionsAdorner : Abstract.AccessableAdorner
    {
        public BlockElement DraggedBlockElement { get; set; }

        private void Adorner_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps a repeated Loaded from registering the drop and
            // drag-over handlers twice.
            AdornedElement.RemoveHandler(DropEvent, dropHandler);
            AdornedElement.RemoveHandler(DragOverEvent, dragOverHandler);
            AdornedElement.AddHandler(DropEvent, dropHandler);
            AdornedElement.AddHandler(DragOverEvent, dragOverHandler);
        }

        private void Adorner_DragOver(object sender, DragEventArgs e)
        {
            Point mousePos = e.GetPosition((UIElement)sender);
            // The cursor is treated as the block's centre, so distances are measured from its
            // implied top-left corner; for example, cursor (300,200) with a 100x80 block gives
            // (250,160).
            Point leftTopCorner = new Point(mousePos.X - DraggedBlockElement.ActualWidth / 2, mousePos.Y - DraggedBlockElement.ActualHeight / 2);
            IEnumerable<Point> placeholdersWithOutputs = DiagramHostHelper.Resolve().LastAvailableBlockPositions;

            // When no positions are stored, FirstOrDefault yields the default point (0,0).
            nearestPosition = placeholdersWithOutputs.OrderBy(r => r.DistanceTo(leftTopCorner)).FirstOrDefault();

            isDragOverActive = true;
            InvalidateVisual();
        }

        private void Adorner_DragLeave(object sender, DragEventArgs e)
        {
            ClearAdorner();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The shared list is rebuilt on every arrange, so DragOver and OnRender read positions
            // from the latest layout.
            DiagramHostHelper.Resolve().LastAvailableBlockPositions.Clear();

            var host = (DiagramHost)AdornedElement;

            var areasWithOutputs = new List<Rect>();
            areasWithOutputs.AddRange(host.GetBlockAreasWithDiagramOutputs());
            areasWithOutputs.AddRange(host.GetStandAloneIoElementTotalAreas());
            // Each occupied area is stretched by TopBlockSpaceGap above and below; for example,
            // y=100 with height 50 becomes y=40 with height 170.
            List<Rect> hitTestRects = areasWithOutputs.Select(x => new Rect(new Point(x.X, x.Y - TopBlockSpaceGap), new Size(x.Width, x.Height + 2 * TopBlockSpaceGap))).ToList();

            // Read before the scan; only a block already inside a DiagramHost gets its current
            // location appended after the scan.
            bool shouldContinue = DraggedBlockElement.GetParent<DiagramHost>() != null;
            double currentLeft = LeftBlockSpaceGap;
            // Columns start at 210 and step by 270, and rows step by 60 down to 600 past the
            // host's height.
            while (currentLeft < hostElement.ActualWidth)
            {
                bool verticalSearchMode = true;
                double lastPositionTop = TopBlockSpaceGap;
                double currentTop = TopBlockSpaceGap;
                while (currentTop < hostElement.ActualHeight + 600)
                {
                    if (verticalSearchMode)
                    {
                        lastPositionTop = currentTop;
                        Point position = new Point(currentLeft, currentTop);
                        // Only this area's width and height are used; the candidate's location
                        // comes from the scan.
                        Rect blockArea = host.GetBlockAreaWithDiagramOutputs(DraggedBlockElement);
                        Rect availableArea = new Rect(position, new Size(blockArea.Width, blockArea.Height));
                        if (!hitTestRects.Any(area => area.IntersectsWith(availableArea)))
                        {
                            DiagramHostHelper.Resolve().LastAvailableBlockPositions.Add(position);
                            verticalSearchMode = false;
                        }
                    }

                    // After a hit, the search pauses until the block's height is cleared; for
                    // example, height 80 with a hit at 60 re-enables at 180, so the next candidate
                    // checked is 240.
                    if (currentTop + TopBlockSpaceGap > lastPositionTop + DraggedBlockElement.ActualHeight + TopBlockSpaceGap)
                    {
                        verticalSearchMode = true;
                    }

                    currentTop += TopBlockSpaceGap;
                }

                currentLeft += 270;
            }

            if (shouldContinue)
            {
                DiagramHostHelper.Resolve().LastAvailableBlockPositions.Add(DraggedBlockElement.Bounds.Location);
            }

            return base.ArrangeOverride(DesiredSize);
        }

        public static double TopBlockSpaceGap => 60;

        public static double LeftBlockSpaceGap => 210;

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Nothing is drawn until DragOver sets the flag, and ClearAdorner resets it.
            if (!isDragOverActive)
            {
                return;
            }

            var brush = FindResource(ColorsAndBrushes.HighlightElementBrush) as Brush;
            var penPoint = new Pen(FindResource(ColorsAndBrushes.InformationBrush) as Brush, 0.6);

            // The preview copy and its figure are built once per drag and reused for every spot;
            // ClearAdorner nulls them so the next drag rebuilds them.
            if (previewBlockElement == null)
            {
                previewBlockElement = (BlockElement)DraggedBlockElement.ShallowCopy();
                placeholderFigure = previewBlockElement.CreateIoPlaceholdersWithBlockOutputs(out List<PlaceholderDrawingData> draggedBlockSymbolInfos);
            }

            foreach (var point in DiagramHostHelper.Resolve().LastAvailableBlockPositions)
            {
                // Only the spot equal to nearestPosition is filled; the others get just the
                // outline.
                Brush pointBrush = point == nearestPosition ? brush : null;
                // The figure is drawn at each spot through a translation, and Pop removes it so
                // offsets don't accumulate.
                drawingContext.PushTransform(new TranslateTransform(point.X, point.Y));
                drawingContext.DrawGeometry(pointBrush, penPoint, new PathGeometry(new List<PathFigure> { placeholderFigure }));
                drawingContext.Pop();
            }
        }

        /// <summary>
        /// Finds this adorner on the host's adorner layer and resets it, returning quietly if the
        /// host, the layer or the adorner is missing.
        /// </summary>
        public static void ClearAdorner(BaseConnectionHost associatedObject)
        {
            if (associatedObject == null)
            {
                return;
            }

            var layer = AdornerLayer.GetAdornerLayer(associatedObject);
            var adorners = layer?.GetAdorners(associatedObject);
            var blockPositionsAdorner = adorners?.OfType<BlockPositionsAdorner>().FirstOrDefault();

            if (blockPositionsAdorner == null)
            {
                return;
            }

            blockPositionsAdorner.ClearAdorner();
        }

        public void ClearAdorner()
        {
            placeholderFigure = null;
            isDragOverActive = false;
            previewBlockElement = null;
            // The repaint runs OnRender, which now returns early and so erases the placeholders.
            InvalidateVisual();
        }
    }
}
