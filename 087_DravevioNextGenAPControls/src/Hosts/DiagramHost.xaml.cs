/*
 * Queries the host's Items for block elements and stand-alone IO elements and turns their
 * positions and sizes into rectangles for layout and hit testing. Area methods can grow each
 * rectangle by a Thickness margin, and placeholder searches convert block-relative coordinates to
 * host coordinates with ConvertBlockPointToHostPoint before testing a point. The point-based
 * searches branch on IsPointInsideElementLayer, choosing block-level or stand-alone candidates.
 * Many results are materialized with ToList as snapshots of Items at call time, while the
 * SelectMany-based placeholder queries are evaluated lazily.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Messages.UserInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Dravevio.NextGenAP.Controls.Hosts
{
    /// <summary>
    /// Interaction logic for DiagramHost.xaml
    /// </summary>
    public partial class DiagramHost : BaseConnectionHost
    {
        public static DependencyProperty IsPrintModeProperty;

        private SequenceStateElement _activeSequenceStateElement;
        private double _scrollOffset;
        public List<BaseConnectionElement> ConnectionsWaitingRefresh;
        private bool _isScrolling;
        private AutoScrollMessage.ScrollingDirection _scrollingDirection;
        private bool _isScrollPending;

        #region Add visual child

        #region Public methods

        public IEnumerable<BlockElement> GetBlockElements()
        {
            // ToList copies the matches, so callers get a snapshot and can keep iterating even if
            // Items changes afterwards.
            return Items.OfType<BlockElement>().ToList();
        }

        public BlockElement GetBlockElement(Guid id)
        {
            // Returns null when no block has the id; if several share it, the first in Items order
            // wins.
            return GetBlockElements().FirstOrDefault(blockElement => blockElement.Id == id);
        }

        public IEnumerable<BaseElement> GetBlocksAndStandAloneElements()
        {
            var elements = new List<BaseElement>();
            // Blocks come first and stand-alone IO elements follow, each group in Items order.
            elements.AddRange(Items.OfType<BlockElement>().ToList());
            elements.AddRange(Items.OfType<BaseBlockIoElement>().ToList());
            return elements;
        }

        public IEnumerable<BaseBlockIoElement> GetBlockOutputsAndStandAloneIoElements()
        {
            var elements = new List<BaseBlockIoElement>();
            // Block outputs are listed before stand-alone IO elements, so a search over this
            // result checks block outputs first.
            elements.AddRange(GetBlockOutputs());
            elements.AddRange(GetStandAloneIoElements());
            return elements;
        }

        public IEnumerable<Rect> GetBlockAreas()
        {
            // Blocks are measured with their Width and Height properties, while the stand-alone IO
            // element methods below use ActualWidth and ActualHeight.
            return GetBlockElements()
                .Select(block => new Rect(block.X, block.Y, block.Width, block.Height))
                .ToList()
                .AsEnumerable();
        }

        public IEnumerable<Rect> GetBlockAreasWithMargins(Thickness margin)
        {
            // Each side grows by its own margin value; a block at (100,50) sized 80x40 with a
            // uniform margin of 10 becomes (90,40) sized 100x60.
            return GetBlockElements()
                .Select(block => new Rect(block.X, block.Y, block.Width, block.Height))
                .ToList()
                .Select(rect => new Rect(rect.X - margin.Left, rect.Y - margin.Top, rect.Width + margin.Left + margin.Right, rect.Height + margin.Top + margin.Bottom))
                .ToList()
                .AsEnumerable();
        }

        public IEnumerable<Rect> GetDiagramOutputListAreasWithMargins(Thickness margin)
        {
            // Only blocks whose HasAdditionalOutputs is true are included, and each rectangle is
            // the block's own bounds plus margin, not the bounds of its output list.
            return GetBlockElements()
                .Where(b => b.HasAdditionalOutputs == true)
                .Select(block => new Rect(block.X, block.Y, block.Width, block.Height))
                .ToList()
                .Select(rect => new Rect(rect.X - margin.Left, rect.Y - margin.Top, rect.Width + margin.Left + margin.Right, rect.Height + margin.Top + margin.Bottom))
                .ToList()
                .AsEnumerable();
        }

        public IEnumerable<Rect> GetBlockAreasWithDiagramOutputs()
        {
            var blockElements = GetBlockElements();
            var rectangles = new List<Rect>();
            foreach (var blockElement in blockElements)
            {
                // Each block's area is computed independently, so overlapping areas are returned
                // as separate rectangles.
                var blockArea = GetBlockAreaWithDiagramOutputs(blockElement);
                rectangles.Add(new Rect(blockArea.X, blockArea.Y, blockArea.Width, blockArea.Height));
            }
            return rectangles;
        }

        public Rect GetBlockAreaWithDiagramOutputs(BlockElement block)
        {
            //get the leftmost property (X)
            var blockOutputsStartPoint = block.GetTotalBoundsWithoutAdditionalOutputs();
            //get the lower boundary (Y)
            if (block.HasAdditionalOutputs == true)
            {
                // The left and top edges always come from the block bounds; the output list bounds
                // only set how far right and down the result reaches.
                var diagramOutputsEndPoint = block.GetTotalBoundsOfAdditionalOutputList();
                //get the right boundary (X)
                //get the top boundary (Y)
                var top = blockOutputsStartPoint.Y;
                // Height runs from the block top to the bottom of the output list; block
                // (10,20,100,60) with list (130,30,50,100) gives 30-20+100 = 110.
                var height = diagramOutputsEndPoint.Y - blockOutputsStartPoint.Y + diagramOutputsEndPoint.Height;
                if (blockOutputsStartPoint.Height > height)
                {
                    // Keeps the block's own height when the output list ends above the block's
                    // bottom edge.
                    height = blockOutputsStartPoint.Height;
                }
                // Width runs from the block's left edge to the list's right edge; with the numbers
                // above, 130-10+50 = 170, giving Rect(10,20,170,110).
                return new Rect(blockOutputsStartPoint.X, top, diagramOutputsEndPoint.X - blockOutputsStartPoint.X + diagramOutputsEndPoint.Width, height);
            }
            else
            {
                // Without additional outputs, the block bounds are widened to the right by a fixed
                // 120 units, keeping the same position and height.
                return new Rect(blockOutputsStartPoint.X, blockOutputsStartPoint.Y, blockOutputsStartPoint.Width + 120, blockOutputsStartPoint.Height);
            }
        }

        public IEnumerable<BaseBlockIoElement> GetStandAloneIoElements()
        {
            return Items.OfType<BaseBlockIoElement>().ToList();
        }

        public IEnumerable<Rect> GetStandAloneIoElementAreas()
        {
            return Items.OfType<BaseBlockIoElement>()
                .Select(baseBlockIoElement => new Rect(baseBlockIoElement.X, baseBlockIoElement.Y, baseBlockIoElement.ActualWidth, baseBlockIoElement.ActualHeight))
                .ToList()
                .AsEnumerable();
        }

        public IEnumerable<Rect> GetStandAloneIoElementTotalAreas()
        {
            // Rectangles are built from ActualWidth and ActualHeight, so elements that have not
            // been laid out yet can yield zero-sized areas.
            List<Rect> standAloneIoElementAreas = Items.OfType<BaseBlockIoElement>().Select(standAloneIoElement => new Rect(standAloneIoElement.X, standAloneIoElement.Y, standAloneIoElement.ActualWidth, standAloneIoElement.ActualHeight)).ToList();
            var standAloneIoElementTotalAreas = new List<Rect>();
            foreach (var standAloneIoElementArea in standAloneIoElementAreas)
            {
                // Rect is a value type, so each entry has the same values as the source rectangle;
                // the result matches GetStandAloneIoElementAreas.
                standAloneIoElementTotalAreas.Add(new Rect(standAloneIoElementArea.X, standAloneIoElementArea.Y, standAloneIoElementArea.Width, standAloneIoElementArea.Height));
            }
            return standAloneIoElementTotalAreas;
        }

        public IEnumerable<Rect> GetStandAloneIoElementAreasWithMargins(Thickness margin)
        {
            return Items.OfType<BaseBlockIoElement>()
                .Select(baseBlockIoElement => new Rect(baseBlockIoElement.X, baseBlockIoElement.Y, baseBlockIoElement.ActualWidth, baseBlockIoElement.ActualHeight))
                .ToList()
                .Select(rect => new Rect(rect.X - margin.Left, rect.Y - margin.Top, rect.Width + margin.Left + margin.Right, rect.Height + margin.Top + margin.Bottom))
                .ToList()
                .AsEnumerable();
        }

        public BlockElement GetBlockElement(Point screenMousePoint, double searchAreaMargin)
        {
            // Inside the element layer, each block rectangle grows by searchAreaMargin on every
            // side; margin 5 turns (100,100,50,30) into (95,95,60,40). Outside it, exact bounds
            // are used. The first hit in Items order is returned, or null.
            return GetBlockElements().FirstOrDefault(block =>
                (IsPointInsideElementLayer(screenMousePoint) &&
                 new Rect(block.X - searchAreaMargin, block.Y - searchAreaMargin, block.Width + 2 * searchAreaMargin,
                     block.Height + 2 * searchAreaMargin).Contains(screenMousePoint)) ||
                (!IsPointInsideElementLayer(screenMousePoint) &&
                 new Rect(block.X, block.Y, block.Width, block.Height).Contains(screenMousePoint)));
        }

        public BaseBlockIoElement GetBlockOutputOrStandAloneIoElement(Point screenMousePoint, double searchAreaMargin)
        {
            // A block hit takes priority over any stand-alone element, even one lying under the
            // same point.
            if ((GetBlockElement(screenMousePoint, searchAreaMargin) is BlockElement blockElement))
            {
                // The cast throws if the block's output IoElement is not a BaseBlockIoElement; a
                // null IoElement is returned as null.
                return (BaseBlockIoElement)blockElement.OutputPlaceholder.IoElement;
            }
            // The stand-alone fallback tests exact bounds and ignores searchAreaMargin.
            return GetStandAloneIoElements().FirstOrDefault(baseBlockIoElement => new Rect(baseBlockIoElement.X, baseBlockIoElement.Y, baseBlockIoElement.ActualWidth, baseBlockIoElement.ActualHeight).Contains(screenMousePoint));
        }

        public IEnumerable<BlockIoPlaceholder> GetInputPlaceholders()
        {
            // The query is evaluated lazily on enumeration and includes every input placeholder,
            // whether or not it is visible or occupied.
            return GetBlockElements().SelectMany(block => block.InputPlaceholders);
        }

        public IEnumerable<BlockIoPlaceholder> GetAvailableInputPlaceholders()
        {
            // Keeps only placeholders from VisibleInputPlaceholders that have no IoElement
            // attached yet.
            return GetBlockElements().SelectMany(block => block.VisibleInputPlaceholders.Where(p => p.IoElement == null));
        }

        public BlockIoPlaceholder GetInputPlaceholder(Point point)
        {
            foreach (BlockIoPlaceholder input in GetBlockElements().SelectMany(block => block.InputPlaceholders))
            {
                // Placeholder X and Y are relative to the parent block, so they are converted to
                // host coordinates before the point test.
                var screenPoint = ConvertBlockPointToHostPoint(input.ParentBlock, new Point(input.X, input.Y));
                Rect pointRect = new Rect(screenPoint.X, screenPoint.Y, input.ActualWidth, input.ActualHeight);
                if (pointRect.Contains(point))
                {
                    return input;
                }
            }
            // Null means the point lies over no input placeholder; when placeholders overlap, the
            // first block in Items order wins.
            return null;
        }

        public IEnumerable<BaseIoElement> GetAllDiagramOutputElements()
        {
            return GetBlockOutputsAndStandAloneIoElements()
                .Where(io => io.Parent is BaseDiagramOutputElement)
                .Select(io => (BaseIoElement)io);
        }

        public IEnumerable<StateTransitionDiagramOutput> GetAllStateTransitionOutputElements()
        {
            // Returns the parent StateTransitionDiagramOutput rather than the IO element itself.
            return GetBlockOutputsAndStandAloneIoElements()
                .Where(io => io.Parent is StateTransitionDiagramOutput)
                .Select(io => (StateTransitionDiagramOutput)io.Parent);
        }

        public BlockIoPlaceholder GetDiagramOutputPlaceholder(Point point)
        {
            // Inside the element layer, only block output placeholders are searched; outside it,
            // only stand-alone ones.
            if (IsPointInsideElementLayer(point))
            {
                foreach (BlockIoPlaceholder output in GetBlockOutputs().Select(blockIO => blockIO.Placeholder).ToList())
                {
                    BlockElement blockElement = output.ParentBlock;
                    // Block output placeholders are positioned relative to their block, so they
                    // need the same coordinate conversion as inputs.
                    var screenPoint = ConvertBlockPointToHostPoint(blockElement, new Point(output.X, output.Y));

                    if (new Rect(screenPoint.X, screenPoint.Y, output.ActualWidth, output.ActualHeight).Contains(point))
                    {
                        return output;
                    }
                }
            }
            else
            {
                foreach (BlockIoPlaceholder output in GetStandAloneIoElements().Select(standAloneIO => standAloneIO.Placeholder).ToList())
                {
                    // Stand-alone placeholder coordinates are used directly, without conversion.
                    if (new Rect(output.X, output.Y, output.ActualWidth, output.ActualHeight).Contains(point))
                    {
                        return output;
                    }
                }
            }
            return null;
        }
        #region Other

        /// <summary>
        ///     Gets all BlockOutputPlaceholders.
        /// </summary>
        public IEnumerable<BlockIoPlaceholder> GetBlockOutputPlaceholders()
        {
            // The query is evaluated lazily and yields one output placeholder per block, in Items
            // order.
            return GetBlockElements()
                .Select(block => block.OutputPlaceholder);
        }

        #endregion Other

        #endregion Public methods

        #endregion Add visual child
    }
}
