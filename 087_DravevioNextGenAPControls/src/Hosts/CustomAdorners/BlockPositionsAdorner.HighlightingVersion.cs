/*
 * Draws outline placeholders at the free block slots on the diagram host while a block is dragged,
 * and fills the slot nearest the dragged block. ArrangeOverride rebuilds the shared
 * LastAvailableBlockPositions list from DiagramHostHelper by scanning a grid and keeping spots
 * that do not overlap existing areas. OnDragOver picks the closest of those positions and asks for
 * a redraw. OnRender then draws one cached outline at every position. A drop, or the static
 * ClearAdorner, turns off highlighting and drops the cached outline, so the next drag builds a new
 * one.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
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
      /// <summary>
      /// Shows the free block positions on the current diagram host while a block is dragged.
      /// </summary>
      public BlockPositionsAdorner() : base(DiagramHostHelper.Resolve().GetHost())
      {
         // The host's ActualWidth and ActualHeight bound the grid scan in ArrangeOverride.
         hostElement = (FrameworkElement)AdornedElement;
         AdornedElement.AddHandler(UIElement.DropEvent, new DragEventHandler(OnDrop));
         AdornedElement.AddHandler(UIElement.DragOverEvent, new DragEventHandler(OnDragOver));
         Unloaded += OnUnloaded;
      }

      private FrameworkElement hostElement;
      private Point closestPosition;
      private bool isHighlighting;
      private BlockElement placeholderElement;
      private PathFigure placeholderFigure;

      public static double LeftBlockSpaceGap => 210;

      public static double TopBlockSpaceGap => 60;

      public BlockElement DraggedBlockElement { get; set; }

      private void OnUnloaded(object sender, RoutedEventArgs e)
      {
         // Removal works with new delegate instances because delegates with the same target and
         // method compare equal.
         AdornedElement.RemoveHandler(UIElement.DropEvent, new DragEventHandler(OnDrop));
         AdornedElement.RemoveHandler(UIElement.DragOverEvent, new DragEventHandler(OnDragOver));
      }

      /// <summary>
      /// The nearest position is measured from the block's would-be top-left corner, not from the
      /// cursor. For example, a cursor at (500,300) with a 200x100 block gives (400,250). With no
      /// positions, FirstOrDefault yields (0,0).
      /// </summary>
      private void OnDragOver(object sender, DragEventArgs e)
      {
         // get a leftTopPoint of where the element is dragged
         var point = e.GetPosition((UIElement)sender);

         // modify position of blockElement, make it right where is dragged, otherwise it stay under your mouse cursor while dragging.
         var leftTopCorner = new Point(point.X - DraggedBlockElement.ActualWidth / 2, point.Y - DraggedBlockElement.ActualHeight / 2);

         // get all possible positions
         var areas = DiagramHostHelper.Resolve().LastAvailableBlockPositions;

         // get the closest free position
         closestPosition = areas.OrderBy(r => r.DistanceTo(leftTopCorner)).FirstOrDefault();

         isHighlighting = true;

         InvalidateVisual();
      }

      private void OnDrop(object sender, DragEventArgs e)
      {
         ClearAdorner();
      }

      protected override void OnRender(DrawingContext drawingContext)
      {
         if (!isHighlighting)
            return;

         var highlightBrush = FindResource("FreeMarkerBrush") as Brush;
         var borderPen = new Pen(FindResource("DiagramHost_BlockBorder") as Brush, 0.6);

         // The outline figure is built once per drag and reused on every render until ClearAdorner
         // resets it.
         if (placeholderElement is null)
         {
            placeholderElement = (BlockElement)DraggedBlockElement.ShallowCopy();
            placeholderFigure = placeholderElement.BuildOutlineFigure(0, out _);
         }

         foreach (var posPoint in DiagramHostHelper.Resolve().LastAvailableBlockPositions)
         {
            // Points are compared exactly, so only the slot equal to closestPosition is filled;
            // all others get just the border.
            var fillBrush = closestPosition != posPoint ? null : highlightBrush;

            // Each translate is popped after drawing, so offsets do not add up across positions.
            drawingContext.PushTransform(new TranslateTransform(posPoint.X, posPoint.Y));

            drawingContext.DrawGeometry(fillBrush,
                                        borderPen,
                                        new PathGeometry(new List<PathFigure>
                                        {
                                             placeholderFigure
                                        }));

            drawingContext.Pop();
         }
      }

      protected override Size ArrangeOverride(Size finalSize)
      {
         const double topBlockSpaceGap = 60;

         // The list is emptied first, so it holds only the positions from this arrange pass.
         DiagramHostHelper.Resolve().LastAvailableBlockPositions.Clear();

         var host = AdornedElement as DiagramHost;

         var areas = new List<Rect>();
         areas.AddRange(host.GetBlockAreasWithDiagramOutputs());
         areas.AddRange(host.GetStandAloneIoElementTotalAreas());

         // Each occupied area is padded by 60 above and below, with its width unchanged. For
         // example, (100,200,150,80) becomes (100,140,150,200).
         var tempAreasWithBorder = areas.Select(area => new Rect(new Point(area.X - 0, area.Y - topBlockSpaceGap), new Size(area.Width + 0, area.Height + (topBlockSpaceGap * 2))))
            .ToList();

         var isOnDiagram = DraggedBlockElement.GetParent<DiagramHost>() != null;

         // layout logic
         // build the corner points of the new free space points in LastAvailableBlockPositions
         for (double left = LeftBlockSpaceGap; left < hostElement.ActualWidth; left += 270)
         {
            // Columns start at 210 and step 270 while inside the host width; each column starts
            // ready to place.
            var canPlace = true;
            var lastPlacedTop = 60.0;

            // Rows step by 60 and run 600 past the visible height, so slots below the current view
            // are offered too.
            for (double top = TopBlockSpaceGap; top < hostElement.ActualHeight + (60 * 10); top += topBlockSpaceGap)
            {
               if (canPlace)
               {
                  lastPlacedTop = top;

                  // get the left top corner
                  var position = new Point(left, top);
                  // Only the dragged block's size is used; the candidate rectangle is that size at
                  // the grid point.
                  var blockArea = host.GetBlockAreaWithDiagramOutputs(DraggedBlockElement);
                  var newBlockArea = new Rect(position, new Size(blockArea.Width, blockArea.Height));

                  // skip positions where other elements reside
                  if (!tempAreasWithBorder.Any(area => area.IntersectsWith(newBlockArea)))
                  {
                     // add position to lastAvailableBlockPositions
                     DiagramHostHelper.Resolve().LastAvailableBlockPositions.Add(position);
                     // After a placement the column pauses until top exceeds lastPlacedTop plus
                     // the block height. For example, a slot at 60 with height 100 re-enables at
                     // top 180, so the next candidate is 240.
                     canPlace = false;
                  }
               }

               // add a little space between the blocks
               if (top + 60 > lastPlacedTop + DraggedBlockElement.ActualHeight + 60)
                  canPlace = true;
            }
         }

         // add the current position of a block already on the diagram
         if (isOnDiagram)
            DiagramHostHelper.Resolve().LastAvailableBlockPositions.Add(DraggedBlockElement.Bounds.Location);

         // DesiredSize, not finalSize, is passed on to the base arrange.
         return base.ArrangeOverride(DesiredSize);
      }

      /// <summary>
      /// Finds the first BlockPositionsAdorner on the host's adorner layer and resets it. It
      /// returns quietly when there is no host, no layer or no such adorner.
      /// </summary>
      public static void ClearAdorner(BaseConnectionHost associatedObject)
      {
         if (associatedObject is null)
            return;

         if (AdornerLayer.GetAdornerLayer(associatedObject) is not AdornerLayer layer)
            return;

         var adorners = layer.GetAdorners(associatedObject);
         if (adorners == null)
            return;

         var positionsAdorner = adorners.OfType<BlockPositionsAdorner>().FirstOrDefault();

         if (positionsAdorner is null)
            return;

         positionsAdorner.ClearAdorner();
      }

      public void ClearAdorner()
      {
         isHighlighting = false;
         placeholderElement = null;
         placeholderFigure = null;
         // The redraw runs with isHighlighting false, so OnRender draws nothing.
         InvalidateVisual();
      }
   }
}
