using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Messages.UserInterface;

namespace Dravevio.NextGenAP.Controls.Hosts
{
    /// <summary>
    /// Members of the diagram host that its other pieces use and no piece of the tree declares.
    /// </summary>
    public partial class DiagramHost
    {
        /// <summary>Whether an auto-scroll request is pending for the next measure pass.</summary>
        private bool _isAutoScrollPending;

        /// <summary>The direction of the pending auto-scroll.</summary>
        private AutoScrollMessage.ScrollingDirection _autoScrollDirection;

        public DiagramHost()
        {
            ConnectionFactory = new Models.ConnectionFactory.DiagramHostConnectionFactory(this);
            ConnectionsWaitingRefresh = new System.Collections.Generic.List<Abstract.BaseConnectionElement>();
        }

        private static double CalculateDistance(Point a, Point b)
        {
            return (a - b).Length;
        }

        /// <summary>A print copy is laid out like the diagram on screen.</summary>
        private Size GetPrintModePageSize()
        {
            return GetPageSize();
        }

        /// <summary>Widens the given size to the right and bottom edges of the blocks and outputs.</summary>
        private void FindBiggestElementBounds(ref double width, ref double height)
        {
            foreach (var bounds in Items.OfType<BaseElement>().Where(e => !(e is Abstract.BaseConnectionElement)).Select(e => e.GetTotalBounds()))
            {
                width = Math.Max(width, bounds.Right);
                height = Math.Max(height, bounds.Bottom);
            }
        }

        /// <summary>Widens the given size to the right and bottom edges of the stand-alone io elements.</summary>
        private void FindBiggestIoElementBounds(ref double width, ref double height)
        {
            foreach (var bounds in GetStandAloneIoElementTotalAreas())
            {
                width = Math.Max(width, bounds.Right);
                height = Math.Max(height, bounds.Bottom);
            }
        }

        /// <summary>Takes the connections of a block output off the diagram before the output is removed.</summary>
        public void RemoveOutputPlaceholder(Abstract.BlockIoPlaceholder placeholder)
        {
            RemoveConnections(placeholder);
        }

        /// <summary>
        /// Called for each unconnected additional output of a block; that output is the block's free
        /// slot, so no further slot is added.
        /// </summary>
        public void TryInsertNewOutput(Abstract.BlockIoPlaceholder mainOutput, Abstract.BlockIoPlaceholder freeOutput)
        {
        }

        /// <summary>Whether the host shows live values of a connected drive.</summary>
        public bool IsOnlineMode { get; private set; }

        /// <summary>The brush the connections are drawn with.</summary>
        public SolidColorBrush ConnectionRoutingStroke { get; set; }

        private static Color GetConnectionRoutingStrokeColor()
        {
            return Colors.Black;
        }

        /// <summary>Puts every element of the diagram into the host's print mode.</summary>
        private void RefreshPrintMode()
        {
            foreach (var element in Items.OfType<BaseElement>())
            {
                element.IsPrintMode = IsPrintMode;
            }
        }

        /// <summary>Routes the connections the host was loaded with.</summary>
        private void CreateConnections()
        {
            if (Connections.Any())
            {
                RefreshConnections(Connections, null, true);
            }
        }

        // The connections of the diagram output lists and of the stand-alone inputs are items of
        // the restored state and are routed with the others in CreateConnections.
        private void CreateListConnections()
        {
        }

        private void CreateStandAloneIoElementConnections()
        {
        }

        private void CreateDiagramListPlaceholders()
        {
            foreach (var block in GetBlockElements())
            {
                block.InvalidateMeasure();
            }
        }

        private void UpdateBlockPlaceholders()
        {
            foreach (var block in GetBlockElements())
            {
                block.InvalidateVisual();
            }
        }

        private void UpdateDiagramLayout()
        {
            InvalidateMeasure();
            InvalidateArrange();
        }

        private void DiagramHostUnloaded()
        {
            ConnectionsWaitingRefresh?.Clear();
        }

        /// <summary>Whether a point of the host lies within the area the host shows.</summary>
        private bool IsPointInsideElementLayer(Point point)
        {
            return new Rect(RenderSize).Contains(point);
        }

        /// <summary>Lays the item containers out again after the items changed.</summary>
        private void RefreshContainerPositions()
        {
            InvalidateArrange();
        }

        /// <summary>Remeasures the stand-alone inputs, whose positions follow the blocks they feed.</summary>
        private void SubscribeInputPositionInDiagram()
        {
            foreach (var input in GetStandAloneIoElements())
            {
                input.InvalidateMeasure();
            }
        }

        /// <summary>Gives an element that has no place yet the top of the diagram; print copies keep theirs.</summary>
        private static void SetElementYPositionHistoryIfInDiagram(BaseElement element, bool isPrintMode)
        {
            if (!isPrintMode && double.IsNaN(element.Y))
            {
                element.Y = 0;
            }
        }

        private static void SetElementYPositionWithoutHistory(BaseElement element, double y)
        {
            element.Y = y;
        }

        private static Size MeasureElement(UIElement element)
        {
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return element.DesiredSize;
        }

        /// <summary>The block that comes first on the diagram, from top to bottom.</summary>
        private static BlockElements.BlockElement GetNextBlockInOrder(System.Collections.Generic.List<BlockElements.BlockElement> blocks)
        {
            return blocks.OrderBy(b => b.Y).ThenBy(b => b.X).FirstOrDefault();
        }

        /// <summary>Puts a block above the other items; null leaves the order as it is.</summary>
        private void SetToFront(BaseElement element)
        {
            if (element != null)
            {
                System.Windows.Controls.Panel.SetZIndex(element, Items.Count);
            }
        }
    }
}
