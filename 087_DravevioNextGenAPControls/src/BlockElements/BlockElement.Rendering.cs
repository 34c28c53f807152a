/*
 * Lays out and draws a WPF block element. MeasureOverride rebuilds the child list from the
 * extension handle, the extension decorator, the output placeholders with their IO elements and
 * the visible input placeholders with theirs. Along the way it records each input's element in
 * _mappings and each output element in _additionalOutputs, then calls ExtendBlock. ArrangeOverride
 * positions only the handle and decorator, while setGridRowPadding and setGridColumnPadding place
 * an output element and its placeholder on a 15-unit grid. OnRender picks brushes by enabled state
 * and draws the outline from BuildOutlineFigure, the input group figures and labels, optional
 * lipsticks and the title header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.IoGroups;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.BlockElements
{
    public partial class BlockElement : BaseElement, ISelectable, IOrdered
    {
        protected override Size MeasureOverride(Size constraint)
        {
            // Everything is rebuilt on each measure pass; without clearing, elements would be
            // added to Children again, which WPF rejects for an element that already has a visual
            // parent.
            _mappings.Clear();
            _additionalOutputs.Clear();
            Children.Clear();

            if (IsExtendable)
            {
                Children.Add(ExtensionHandle);
                ExtensionHandle.Measure(constraint);
            }

            if (ExtensionCount > 0)
            {
                Children.Add(_extendDecorator);
                _extendDecorator.Measure(constraint);
            }

            //Measure OutputPlaceholders
            foreach (var outPlaceholder in _outputPlaceholders)
            {
                // An output placeholder without an element gets its own deep copy of
                // OutputPlaceholder's element, because one instance can have only one visual
                // parent.
                if (outPlaceholder.IoElement == null)
                    outPlaceholder.SetIoElement(OutputPlaceholder.IoElement.DeepCopy() as BaseIoElement);
                var io = (BaseBlockIoElement)outPlaceholder.IoElement;
                _additionalOutputs.Add(io);
                Children.Add(io);
                Children.Add(outPlaceholder);
                io.Measure(constraint);
                outPlaceholder.Measure(constraint);
            }

            //Measure VisibleInputPlaceholders
            foreach (var ioPlaceholder in VisibleInputPlaceholders)
            {
                // Each visible input gets a map entry, null at first, even if it has no element;
                // Dictionary.Add throws if the same placeholder appears twice.
                _mappings.Add(ioPlaceholder, null);
                Children.Add(ioPlaceholder);
                ioPlaceholder.Measure(constraint);
                if (ioPlaceholder.IoElement == null)
                    continue;
                var element = (BaseBlockIoElement)ioPlaceholder.IoElement;
                _mappings[ioPlaceholder] = element;
                Children.Add(element);
                element.Measure(constraint);
            }

            ExtendBlock();

            // The desired size is always DefaultSize, whatever the constraint or the children
            // measure.
            return new Size(DefaultSize.Width, DefaultSize.Height);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (IsExtendable)
            {
                // The handle is centred horizontally and sits 4 units above the bottom edge; for
                // width 100 and handle width 20, x is 40.
                ExtensionHandle.Arrange(
                    new Rect(DefaultSize.Width / 2d - ExtensionHandle.DesiredSize.Width / 2d, DefaultSize.Height - ExtensionHandle.DesiredSize.Height - 4d, ExtensionHandle.DesiredSize.Width, ExtensionHandle.DesiredSize.Height));
            }

            if (ExtensionCount > 0)
            {
                // The decorator's right edge meets the block's right edge, and a negative Y lifts
                // it fully above the block.
                _extendDecorator.Arrange(
                new Rect(DefaultSize.Width - _extendDecorator.DesiredSize.Width, -_extendDecorator.DesiredSize.Height,
                    _extendDecorator.DesiredSize.Width,
                    _extendDecorator.DesiredSize.Height));
            }
            // Only the handle and decorator are arranged here; the full arrangeBounds is returned
            // unchanged.
            return arrangeBounds;
        }

        private void setGridRowPadding(BaseBlockIoElement ioElement, int index)
        {
            double offsetX;
            double offsetY;
            var desiredSize = ioElement.DesiredSize;
            offsetX = desiredSize.Width + DefaultSize.Width;
            // Each index step moves down 60 units, four 15-unit grid cells: index 1 sits at
            // OutputPlaceholder.Y and index 2 sits 60 below it.
            offsetY = OutputPlaceholder.Y + (index - 1) * 15d * 4d;

            var r = offsetY;
            var adj = offsetY % 15;
            var s = ioElement.RenderSize;
            // The remainder is added, not subtracted, and the element is centred with a 5-unit
            // shift: offsetY 70 with height 20 gives 70 + (10 - 10 + 5) = 75.
            offsetY = r + (adj - s.Height / 2 + 5);

            // Adds the remainder to X, so 130 becomes 140.
            offsetX += offsetX % 15;

            // The index is used directly in _outputPlaceholders, so it must be within that list.
            _outputPlaceholders[index].X = offsetX;
            _outputPlaceholders[index].Y = offsetY;
            ioElement.X = offsetX;
            ioElement.Y = offsetY;

            ioElement.Arrange(new Rect(offsetX, offsetY, ioElement.RenderSize.Width, ioElement.RenderSize.Height));
        }

        private void setGridColumnPadding(BaseBlockIoElement ioElement)
        {
            double offsetX;
            double offsetY;
            // For width 100 and element width 30, x is 100 - 20 - 10 = 70.
            offsetX = DefaultSize.Width - 2 * ioElement.RenderSize.Width / 3 - 10;
            offsetY = (DefaultSize.Height / _additionalOutputs.Count - ioElement.RenderSize.Height) / 2;

            // With inputs present, the default Y is replaced: one input aligns with it, and two or
            // more use the midpoint of the first two (Y 30 and 60 give 45).
            if (VisibleInputPlaceholders.Count == 1)
                offsetY = VisibleInputPlaceholders[0].Y;
            else if (VisibleInputPlaceholders.Count > 1)
                offsetY = VisibleInputPlaceholders[0].Y +
                          (VisibleInputPlaceholders[1].Y - VisibleInputPlaceholders[0].Y) / 2;

            // 45 % 15 is 0, so Y becomes 45 - height/2 + 5.
            offsetY += offsetY % 15 - ioElement.RenderSize.Height / 2 + 5;

            _outputPlaceholders[0].X = offsetX;
            _outputPlaceholders[0].Y = offsetY;
            ioElement.X = offsetX;
            ioElement.Y = offsetY;

            // The arrange rect is 10 units wider than the element's render size.
            ioElement.Arrange(new Rect(offsetX, offsetY, ioElement.RenderSize.Width + 10, ioElement.RenderSize.Height));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Brush mainBrush, textBrush;

            if (IsEnabled)
            {
                mainBrush = TryFindResource("MainBrush") as Brush;
                textBrush = TryFindResource("TextBrush") as Brush;
            }
            else
            {
                mainBrush = TryFindResource("DisabledMainBrush") as Brush;
                textBrush = TryFindResource("DisabledTextBrush") as Brush;
            }

            // Clone gives a modifiable copy of the brush found as a resource.
            var borderColor = (TryFindResource("BorderColor") as Brush).Clone();

            // Called on every render, before the header code reads _formattedText.
            SetHeaderText();

            // The outline and the lipstick data are recalculated on every render.
            var mainFigure = GetInputLipsticks(out var lipsticks);

            //Drawing of the main figure on the grid.
            drawingContext.DrawGeometry(mainBrush, new Pen(textBrush, 1),
                new PathGeometry(new List<PathFigure> {mainFigure}));

            //Drawing input placeholders left side.
            foreach (var inputPlaceholder in VisibleInputPlaceholders)
            {
                var ioGroup = inputPlaceholder.IoGroup;
                // An input without an IoGroup gets neither a figure nor a label.
                if (ioGroup == null)
                {
                    continue;
                }

                var formattedInputText = ioGroup.GetIoGroupName(IsEnabled);

                //Cut off string if too long
                formattedInputText.Trimming = TextTrimming.CharacterEllipsis;
                // Labels start at a quarter of the width and stop 2 units short of the right edge:
                // for width 100, start 25, max width 73.
                formattedInputText.MaxTextWidth = 3 * DefaultSize.Width / 4d - 2;

                var inTextOffset = DefaultSize.Width / 4d;
                // Vertical centre of the placeholder.
                var inOffset = inputPlaceholder.Y + inputPlaceholder.RenderSize.Height / 2.0;

                ioGroup.RenderIoGroupFigure(drawingContext, new Point(inTextOffset, inOffset), IsEnabled);
                drawingContext.DrawText(formattedInputText, new Point(ioGroup.TextPosition.X + inTextOffset, ioGroup.TextPosition.Y + inOffset));
            }

            //handle drawing input lipsticks.
            if (!HideInputLipsticks)
            {
                foreach (var lipstickData in lipsticks)
                {
                    var lipstickFigure = new PathFigure();
                    lipstickFigure.StartPoint = lipstickData.StartingPoint;
                    // Segments go into an open figure drawn with a null fill, so the lipstick is
                    // stroked only.
                    lipstickData.PathSegments.ToList().ForEach(segment => lipstickFigure.Segments.Add(segment));
                    lipstickFigure.IsClosed = false;
                    drawingContext.DrawGeometry(null, new Pen(lipstickData.BorderBrush, 1),
                        new PathGeometry(new List<PathFigure> {lipstickFigure}));
                }
            }

            // Without a DisplayName, no header band or title is drawn.
            if (string.IsNullOrEmpty(DisplayName))
            {
                return;
            }

            // Centres the text in the title band, at least 1 unit down: band 20 and text 14 give
            // 3.
            var titleOffset = Math.Max(_titleHeight / 2.0 - _formattedText.Height / 2.0, 1);
            var titlePosition = new Point(1, titleOffset);

            //Drawing of the header at the top of the block.
            drawingContext.DrawRectangle(borderColor, null, new Rect(1, 1, DefaultSize.Width - 2, _titleHeight + 1));

            //Write block title.
            drawingContext.DrawText(_formattedText, titlePosition);
        }

        /// <summary>
        /// Calculates the main figure of the block and returns the drawing data for the input lipsticks.
        /// </summary>
        internal PathFigure GetInputLipsticks(out List<PlaceholderDrawingData> connections)
        {
            // OnRender uses both the returned outline and the lipstick list filled here.
            return BuildOutlineFigure(-1d, out connections);
        }
    }
}
