/*
 * Sizes the diagram host during layout and chooses drop targets for dragged input and output
 * elements. MeasureOverride picks either a print size or a page size. The page size does one of
 * two things: it enlarges the enclosing ScrollViewer's area by one step when an auto-scroll
 * message has set a pending scroll, or it wraps the furthest extent of elements, I/O elements and
 * connections. ReceiveAutoScrollMessage sets the shared _isAutoScrollPending and
 * _autoScrollDirection fields and requests a measure, and GetPageSize clears the flag once it has
 * used it. The three FindClosest methods share one pattern: collect candidate points in host
 * coordinates, take the one with the smallest CalculateDistance to the mouse, then resolve it back
 * to a placeholder or a position.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Models;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Messages.UserInterface;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.Hosts
{
    public partial class DiagramHost : BaseConnectionHost
    {
        /// <summary>
        /// The constraint is never consulted, so the host can report a size larger than the
        /// viewport, which is what lets the parent ScrollViewer scroll.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            if (IsPrintMode)
            {
                return GetPrintModePageSize();
            }
            return GetPageSize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Size GetPageSize()
        {
            // A host with no ScrollViewer ancestor measures as 0x0 in screen mode.
            ScrollViewer scrollViewerParent = this.GetParent<ScrollViewer>();

            if (scrollViewerParent == null)
            {
                return new Size(0, 0);
            }

            if (_isAutoScrollPending)
            {
                double scrollViewerWidth = scrollViewerParent.ActualWidth;
                double scrollViewerHeight = scrollViewerParent.ActualHeight;

                // An unset Width (NaN) falls back to the viewport width; otherwise the larger
                // value wins. For example, Width 800 in a 600-wide viewer gives 800, and scrolling
                // Right then makes it 830.
                double width = double.IsNaN((double) GetValue(WidthProperty)) ? scrollViewerWidth : Math.Max((double) GetValue(WidthProperty), scrollViewerWidth);
                double height = double.IsNaN((double) GetValue(HeightProperty)) ? scrollViewerHeight : Math.Max((double) GetValue(HeightProperty), scrollViewerHeight);

                // calculate additional size depending on the scrolling direction
                switch (_autoScrollDirection)
                {
                    // Only Right and Down add the 30-unit step; any other direction just returns
                    // the explicit size or the viewport size, whichever is larger.
                    case AutoScrollMessage.ScrollingDirection.Right:
                        width += 30;
                        break;
                    case AutoScrollMessage.ScrollingDirection.Down:
                        height += 30;
                        break;
                }

                // Clearing the flag here means the next measure pass returns to content-based
                // sizing unless another message arrives first.
                _isAutoScrollPending = false;
                return new Size(width, height);
            }

            // With no BaseElement items the page is 0x0, even if connections exist.
            if (Items.OfType<BaseElement>().Any() == false)
            {
                return new Size(0, 0);
            }

            double contentWidth = 0;
            double contentHeight = 0;

            // Both helpers update running maxima by ref, so each can only raise the width and
            // height found so far.
            FindBiggestElementBounds(ref contentWidth, ref contentHeight);
            FindBiggestIoElementBounds(ref contentWidth, ref contentHeight);

            if (Connections.Any())
            {
                // Connections are checked separately because their geometry can extend past every
                // element's bounds.
                contentWidth = Math.Max(contentWidth, FindBiggestX(Connections));
                contentHeight = Math.Max(contentHeight, FindBiggestY(Connections));
            }

            // adjust margin to compensate for this element's margin 
            contentWidth += 10;
            // For example, content reaching 400x300 yields a desired size of 410x310.
            contentHeight += 10;

            return new Size(contentWidth, contentHeight);
        }

        private void ReceiveAutoScrollMessage(AutoScrollMessage obj)
        {
            ScrollViewer scrollViewerParent = this.GetParent<ScrollViewer>();
            if (scrollViewerParent == null)
            {
                return;
            }

            // Messages aimed at a different ScrollViewer are ignored, so only the host inside the
            // scrolled viewer grows.
            if (scrollViewerParent.Equals(obj.ScrollViewer) == false)
            {
                return;
            }

            _isAutoScrollPending = true;
            _autoScrollDirection = obj.Direction;
            // This schedules MeasureOverride, which consumes the pending flag set above.
            InvalidateMeasure();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BlockIoPlaceholder FindClosestAvailableInputPlaceholder(Point mousePosition, BaseBlockIoElement ioElement, BlockIoPlaceholder currentPlaceholder)
        {
            // When the dragged element sits in an input placeholder and has connections, every
            // placeholder on that same parent block is excluded from the candidates.
            var availablePlaceholders = GetAvailableInputPlaceholders().Where((p) =>
            {
                if (ioElement.Placeholder != null && ioElement.Placeholder.Parent == p.Parent && ioElement.Placeholder.Type == BlockIoPlaceholderType.Input && GetConnections(ioElement).Any()) // BUGFIX 119580
                {
                    return false;
                }

                return true;
            }).ToList();

            // The current placeholder is added back so staying put remains an option. Parentless
            // or output-typed placeholders are not added. A duplicate entry does not change the
            // minimum.
            if (currentPlaceholder != null && currentPlaceholder.Parent != null && currentPlaceholder.Type != BlockIoPlaceholderType.Output)
            {
                availablePlaceholders.Add(currentPlaceholder);
            }

            if (availablePlaceholders.Any() == false)
            {
                return null;
            }

            List<Point> placeholdersPositions = new List<Point>();
            foreach (BlockIoPlaceholder placeholder in availablePlaceholders)
            {
                ///------------------------------------------------------------------------
                /// BuFix 109484: Not-Connected Block is jumping to another block placeholder
                ///----------
                /// When the block is not connected and the trash can is close to your mouse, 
                /// the block jump to the nex available block placeholder, because the mouse
                /// position point at Center of the block.
                ///----------
                /// Changing the attribute to 'half' of the placeholder's size will avoid the 
                /// problem, because will check from the Corner of the placeholder.
                ///------------------------------------------------------------------------

                Point point = ConvertBlockPointToHostPoint((BlockElement)placeholder.Parent, new Point(placeholder.X, placeholder.Y));
                // The block-relative corner is shifted to the placeholder centre. For example,
                // host point (100,50) with size 20x10 becomes (110,55).
                point = new Point(point.X + (placeholder.RenderSize.Width / 2), point.Y + (placeholder.RenderSize.Height / 2));
                placeholdersPositions.Add(point);
            }

            // Taking Min first and then FirstOrDefault means that when two points are equally
            // close, the one earlier in the list wins.
            var smallestDistance = placeholdersPositions.Select((p) => CalculateDistance(mousePosition, p)).Min();

            var selectedPoint = placeholdersPositions.FirstOrDefault((loc) => CalculateDistance(mousePosition, loc) == smallestDistance);

            // The chosen centre point, not the placeholder object, is passed on, so
            // GetInputPlaceholder has to resolve the placeholder from the point.
            return GetInputPlaceholder(selectedPoint);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point FindClosestAvailablePlaceForStandAloneInput(Point mousePosition, BaseBlockIoElement element, Point currentPosition)
        {
            var availableLocations = GetAvailableStandAloneInputPoints(element).ToList();

            // The current position is a candidate only for an element whose placeholder has no
            // parent block, and only when that position is not negative. (-1,-1) is used as the
            // "no place" value, as the return below shows.
            if (element.Placeholder != null && element.Placeholder.Parent == null && currentPosition.X > -1 && currentPosition.Y > -1)
            {
                availableLocations.Add(currentPosition);
            }

            if (!availableLocations.Any())
            {
                var returnPoint = new Point(-1, -1);
                return returnPoint;
            }

            List<Point> placeholdersPositions = new List<Point>();
            // This replaces the empty list created on the line above with a copy of the candidate
            // points.
            placeholdersPositions = availableLocations.Select(p => new Point(p.X, p.Y)).ToList();

            var smallestDistance = placeholdersPositions.Select(p => CalculateDistance(mousePosition, p)).Min();

            var selectedPoint = placeholdersPositions.FirstOrDefault(loc => CalculateDistance(mousePosition, loc) == smallestDistance);

            // The chosen point is treated as the element's centre and converted to its top-left.
            // For example, (200,120) with a 40x20 element gives (180,110).
            return new Point((selectedPoint.X) - element.ActualWidth / 2, (selectedPoint.Y) - element.ActualHeight / 2);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public BlockIoPlaceholder FindClosestAvailableDiagramOutputPlaceholder(Point mousePosition, BaseDiagramOutputElement ioElement, BlockIoPlaceholder currentPlaceholder)
        {
            // Outputs at the same Location as the dragged element are excluded, and each remaining
            // output is mapped to its DiagramOutputPlaceholder.
            var availablePlaceholders = GetBlockOutputs().Where((p) =>
            {
                if (((BaseBlockIoElement)p).Location == ioElement.Location)
                {
                    return false;
                }

                return true;
            }).Select(p => ((BaseBlockIoElement)p).DiagramOutputPlaceholder)
                .ToList();

            // The current placeholder is re-added only while its own I/O element's placeholder is
            // attached to a block.
            if (currentPlaceholder != null && ((BaseBlockIoElement)currentPlaceholder.IoElement).Placeholder.Parent != null)
            {
                availablePlaceholders.Add(currentPlaceholder);
            }

            if (availablePlaceholders.Any() == false)
            {
                return null;
            }

            var placeholdersPositions = new List<Point>();
            foreach (var placeholder in availablePlaceholders)
            {
                ///------------------------------------------------------------------------
                /// BuFix 109484: Not-Connected Block is jumping to another block placeholder
                ///----------
                /// When the block is not connected and the trash can is close to your mouse, 
                /// the block jump to the nex available block placeholder, because the mouse
                /// position point at Center of the block.
                ///----------
                /// Changing the attribute to 'half' of the placeholder's size will avoid the 
                /// problem, because will check from the Corner of the placeholder.
                ///------------------------------------------------------------------------
                var blockIoElement = placeholder.IoElement as BaseBlockIoElement;
                // Placeholders whose IoElement is not a BaseBlockIoElement are skipped, which can
                // leave no positions at all, hence the second emptiness check below.
                if (blockIoElement == null)
                {
                    continue;
                }

                var block = (BlockElement)blockIoElement.Placeholder.Parent;
                Point hostPoint = ConvertBlockPointToHostPoint(block, new Point(placeholder.X, placeholder.Y));
                Point point = new Point(hostPoint.X + (placeholder.RenderSize.Width / 2), hostPoint.Y + (placeholder.RenderSize.Height / 2));
                placeholdersPositions.Add(point);
            }

            if (placeholdersPositions.Any() == false)
            {
                return null;
            }

            var smallestDistance = placeholdersPositions.Select(p => CalculateDistance(mousePosition, p)).Min();

            var selectedPoint = placeholdersPositions.FirstOrDefault(loc => CalculateDistance(mousePosition, loc) == smallestDistance);

            // As with inputs, the winning centre point is resolved back to a placeholder by
            // GetDiagramOutputPlaceholder.
            return GetDiagramOutputPlaceholder(selectedPoint);
        }
    }
}
