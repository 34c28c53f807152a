/*
 * Answers questions about the diagram's blocks, their input and output placeholders, stand-alone
 * IO elements and connections. Placeholder and element queries start from GetBlockElements, and
 * several build on each other: GetAllInputs feeds the draggable list and the value inverters, and
 * GetBlockIoPlaceholders feeds GetBlockIoElements. Hit tests turn block-relative placeholder
 * positions into host coordinates by adding the block's X and Y. Connection queries scan
 * Connections, skip those without a Path, and test path points against a block's or element's
 * bounds, in some cases grown by 5 units above and below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.Hosts
{
    public partial class DiagramHost : BaseConnectionHost
    {
        #region public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<BaseBlockIoElement> GetBlockOutputs()
        {
            var blocks = GetBlockElements();
            return blocks.Where(t => t.OutputPlaceholder != null).Select(t => (BaseBlockIoElement)t.OutputPlaceholder.IoElement)
                .Union(blocks.SelectMany(t => t.InputPlaceholders).Select(t => (BaseBlockIoElement)t.IoElement));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<BaseBlockIoElement> GetAllInputs()
        {
            var loadedPlaceholders = new List<BaseBlockIoElement>();
            foreach (var placeholder in GetBlockElements().SelectMany(t => t.InputPlaceholders))
            {
                if (placeholder.IoElement != null)
                {
                    loadedPlaceholders.Add((BaseBlockIoElement)placeholder.IoElement);
                }
            }

            loadedPlaceholders.AddRange(GetStandAloneIoElements());
            return loadedPlaceholders;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BlockIoPlaceholder GetIoPlaceholder(Guid blockId, Point screenMousePoint)
        {
            var block = GetBlockElement(blockId);

            var returnValue = block.InputPlaceholders.FirstOrDefault(t => t.IoElement == null);

            if (returnValue != null)
            {
                return returnValue;
            }

            // The first placeholder is the starting candidate. The strict comparison below keeps
            // the earlier one on equal length: names "A", "Speed", "Gain" select "Speed".
            var longest = (BlockIoPlaceholder)block.InputPlaceholders.FirstOrDefault();

            foreach (var tmpValue in block.InputPlaceholders)
            {
                if (longest == null)
                {
                    continue;
                }

                if (string.IsNullOrWhiteSpace(tmpValue.DisplayName))
                {
                    continue;
                }

                if (tmpValue.DisplayName.Length > (longest.DisplayName ?? string.Empty).Length)
                {
                    longest = tmpValue;
                }
            }

            var mousePoint = ConvertBlockPointToHostPoint(block, new Point(longest.X, longest.Y));

            // The hit area begins at the label's host position and takes the measured text size as
            // its width and height.
            var rect = new Rect(mousePoint, longest.MeasureTextBlockSize());

            return !screenMousePoint.IsInsideRect(rect, 0d) ? null : longest;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point ConvertBlockPointToHostPoint(BlockElement block, Point point)
        {
            return new Point(block.X + point.X, block.Y + point.Y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BlockIoPlaceholder GetIoPlaceholder(Guid placeholderId)
        {
            foreach (var tmpBlock in GetBlockElements())
            {
                var tmpPlaceholder = tmpBlock.InputPlaceholders.FirstOrDefault(t => t.IoElement?.Id == placeholderId) ??
                                     tmpBlock.GetAdditionalOutputs().FirstOrDefault(t => t.IoElement?.Id == placeholderId);

                if (tmpPlaceholder != null)
                {
                    return tmpPlaceholder;
                }

                if (((BlockIoPlaceholder)tmpBlock.OutputPlaceholder).IoElement?.Id == placeholderId)
                    return (BlockIoPlaceholder)tmpBlock.OutputPlaceholder;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IEnumerable<Rect> ConvertPlaceholdersToRects(Thickness margin)
        {
            // Each rectangle is the placeholder's area on the host, grown by the given margin.
            return GetBlockElements().SelectMany(t => t.InputPlaceholders)
                .Select(t => t.GetBounds())
                .Select(r => new Rect(r.X - margin.Left, r.Y - margin.Top, r.Width + margin.Left + margin.Right, r.Height + margin.Top + margin.Bottom));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal IEnumerable<Rect> GetInputRects()
        {
            return ConvertPlaceholdersToRects(new Thickness(0));
        }
        #endregion

        #region private methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private BlockElement GetMostLeftTopBlock(List<BlockElement> blockElements)
        {
            var returnValue = blockElements[0];
            foreach (var tmp in blockElements)
            {
                if (tmp.Y < returnValue.Y)
                {
                    returnValue = tmp;
                }
                else if (tmp.Y.Equals(returnValue.Y) && tmp.X < returnValue.X)
                {
                    returnValue = tmp;
                }
            }

            return returnValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BlockIoPlaceholder> GetBlockIoPlaceholders()
        {
            var blockElements = GetBlockElements().ToList();
            var bioList = blockElements.SelectMany(t => t.InputPlaceholders).ToList();
            bioList.AddRange(blockElements.Select(t => t.OutputPlaceholder as BlockIoPlaceholder).ToList());
            return bioList.OfType<BlockIoPlaceholder>().ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BaseBlockIoElement> GetBlockIoElements()
        {
            var loadedPlaceholders = new List<BaseBlockIoElement>();
            foreach (var placeholder in GetBlockIoPlaceholders())
            {
                if (placeholder.IoElement != null)
                {
                    loadedPlaceholders.Add((BaseBlockIoElement)placeholder.IoElement);
                }
            }

            return loadedPlaceholders;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IEnumerable<LabeledElement> GetAllDraggableOurAndInputs()
        {
            var returnvalue = new List<LabeledElement>();
            var inputList = GetAllInputs();
            returnvalue.AddRange(inputList);
            // Only outputs shown on the diagram count as draggable. Inputs are taken regardless.
            var outputList = GetBlockOutputs().Where(t => t != null && t.DiagramOutputPlaceholder != null);
            returnvalue.AddRange(outputList);
            return returnvalue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Point> GetAvailableStandAloneInputPoints(BaseBlockIoElement draggedElement)
        {
            var returnValue = new List<Point>();
            var blockAreasWithDiagramOutputs =
                GetBlockAreasWithDiagramOutputs().ToList();

            var standAloneElementAreas =
                GetStandAloneIoElementTotalAreas().ToList();

            for (var y = 60.0; y < ActualHeight; y += 120)
            {
                for (var x = 210.0; x < ActualWidth; x += 135)
                {
                    var tmpRect = new Rect(x - 60, y - 60, draggedElement.Bounds.Width + 120,
                        draggedElement.Bounds.Height + 120);

                    var intersectsBlock =
                        blockAreasWithDiagramOutputs.Any(tmpRect.IntersectsWith);

                    var intersectsStandAlone =
                        standAloneElementAreas.Any(tmpRect.IntersectsWith);

                    if (!intersectsBlock && !intersectsStandAlone)
                    {
                        returnValue.Add(new Point(x, y));
                    }
                }
            }

            return returnValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ValueInverter> GetAllValueInverters()
        {
            return GetAllInputs().OfType<BooleanIoElement>().Where(t => t.ValueInverter != null)
                .Select(t => t.ValueInverter).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BaseConnectionElement> GetConnectionsInArea(BlockElement block)
        {
            var returnValue = new List<BaseConnectionElement>();
            var blockTotalArea = block.GetTotalBoundsWithDiagramOutputList();

            var blockBoundsWithMargin = new Thickness(0, 5, 0, 5);
            var blockBoundsWithMarginRect = new Rect(
                blockTotalArea.X - blockBoundsWithMargin.Left,
                blockTotalArea.Y - blockBoundsWithMargin.Top,
                blockTotalArea.Width + blockBoundsWithMargin.Left + blockBoundsWithMargin.Right,
                blockTotalArea.Height + blockBoundsWithMargin.Top + blockBoundsWithMargin.Bottom);

            foreach (var tmp in Connections)
                if (tmp.Path != null)
                    if (tmp.Path.AllPoints.Any(t => t.IsInsideRect(blockBoundsWithMarginRect)))
                        returnValue.Add(tmp);

            return returnValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BaseConnectionElement> GetConnectionsInArea(BaseBlockIoElement standAloneInput)
        {
            var returnValue = new List<BaseConnectionElement>();
            var standAloneInputTotalArea = standAloneInput.GetTotalBounds();

            var elementBoundsWithMargin = new Thickness(0, 5, 0, 5);
            var standAloneInputBoundsWithMarginRect = new Rect(
                standAloneInputTotalArea.X - elementBoundsWithMargin.Left,
                standAloneInputTotalArea.Y - elementBoundsWithMargin.Top,
                standAloneInputTotalArea.Width + elementBoundsWithMargin.Left + elementBoundsWithMargin.Right,
                standAloneInputTotalArea.Height + elementBoundsWithMargin.Top + elementBoundsWithMargin.Bottom);

            foreach (var tmp in Connections)
                if (tmp.Path != null)
                    if (tmp.Path.AllPoints.Any(t => t.IsInsideRect(standAloneInputBoundsWithMarginRect)))
                        returnValue.Add(tmp);

            return returnValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BaseConnectionElement> GetConnectionsOfBlock(BlockElement block)
        {
            var returnValue = new List<BaseConnectionElement>();

            var outputPlaceholderConnections = GetConnections(block.OutputPlaceholder);
            returnValue.AddRange(outputPlaceholderConnections);

            var inputPlaceholders = block.InputPlaceholders;

            foreach (var tmp in inputPlaceholders)
            {
                returnValue.AddRange(GetConnections(tmp));
            }

            returnValue.AddRange(GetConnectionsInArea(block));

            return returnValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BaseConnectionElement> GetConnectionsOfBlockAndCrossingConnections(BlockElement block)
        {
            var returnValue = GetConnectionsOfBlock(block);

            returnValue.AddRange(GetConnectionsInArea(block));

            return returnValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<BaseConnectionElement> CollectConnectionsInBlockArea(BlockElement block)
        {
            var connectionElements = new List<BaseConnectionElement>();
            var blockRect = block.GetTotalBoundsWithDiagramOutputList();
            foreach (var connectionElement in Connections)
            {
                if (connectionElement.Path == null) continue;
                if (connectionElement.OutputElement.Equals(block.OutputPlaceholder)) continue;

                foreach (var connectionPoint in connectionElement.Path.AllPoints)
                {
                    if (!connectionPoint.IsInsideRect(blockRect)) continue;
                    if (!connectionElement.Path.AllPoints.Last().Equals(connectionPoint))
                    {
                        connectionElements.Add(connectionElement);
                        break;
                    }
                }
            }

            return connectionElements;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool HasConnection(BaseElement element1, BaseElement element2)
        {
            return
                Connections.Where(t =>
                    ((t.InputElement.Equals(element1) &&
                      t.OutputElement.Equals(element2)) ||
                     (t.InputElement.Equals(element2) && t.OutputElement.Equals(element1)))).ToList().Count > 0;
        }
        #endregion
    }
}
