/*
 * Draws a live outline of a block element while its extension handle is dragged and works out how
 * many inputs the block would have at the current drag position. The caller must call
 * SetBlockElement before anything else; it fixes the vertical drag limits and makes a detached
 * copy of the block to use as a preview. The caller must also call SetPointerPosition before any
 * update, because that value sets the drag direction. Each UpdateAdorner call turns the pointer
 * into block-local coordinates, resizes the preview to the clamped input count, and requests a
 * redraw. Each row is a fixed 45 units high, so heights and input counts convert directly into one
 * another.
 */
using System;
using System.Collections.Generic;

using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;

using System.Windows.Media;
using System.Windows;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    public partial class ExtensionHandleAdorner : AccessableAdorner
    {
        /// <summary>
        /// Block being resized; every method except the constructor and SetPointerPosition
        /// dereferences it, so it must be set through SetBlockElement first.
        /// </summary>
        private BlockElement blockElement;
        /// <summary>
        /// Detached copy of the block whose input count is changed for the preview, so the real
        /// block stays as it is during the drag.
        /// </summary>
        private BlockElement previewElement;
        /// <summary>
        /// Drag position in the block's own coordinates, with the block's top edge at Y = 0.
        /// </summary>
        private Point currentDraggingPoint;
        /// <summary>
        /// Only its Y is used: a drag point below it means growing, anything else means shrinking.
        /// </summary>
        private Point pointerPosition;
        /// <summary>
        /// Height from the most recent preview measurement that passed the 5-unit change test in
        /// UpdatePreviewElement.
        /// </summary>
        private double previewHeight;
        /// <summary>
        /// Outline heights for the minimum and maximum visible input counts; OnRender keeps the
        /// drawn edge between them.
        /// </summary>
        private double minDraggingY;
        private double maxDraggingY;
        /// <summary>
        /// Width and height of the pill-shaped grip drawn at the dragged edge.
        /// </summary>
        private readonly Size thumbSize = new Size(24d, 12d);

        public ExtensionHandleAdorner(UIElement adornedElement) : base(adornedElement)
        {
            // Keeps the adorner from taking mouse input, so the drag keeps reaching the elements
            // under it.
            IsHitTestVisible = false;
        }

        /// <summary>
        /// The order matters: the preview needs the new dragging point, and the redraw needs the
        /// resized preview.
        /// </summary>
        public void UpdateAdorner(Point point)
        {
            SetCurrentDraggingPoint(point);

            UpdatePreviewElement();

            InvalidateVisual();
        }

        public int GetNewInputCount()
        {
            int newInputCount = CalculateNewInputCount();

            // The limits apply to visible inputs, but placeholder counts include hidden ones, so
            // the hidden count is added. With min 1, max 4 and 2 hidden, the result stays between
            // 3 and 6.
            int minInputCount = blockElement.MinVisibleInputCount + blockElement.HiddenInputPlaceholders.Count;
            int maxInputCount = blockElement.MaxVisibleInputCount + blockElement.HiddenInputPlaceholders.Count;

            if (newInputCount < minInputCount)
            {
                newInputCount = minInputCount;
            }

            if (newInputCount > maxInputCount)
            {
                newInputCount = maxInputCount;
            }

            return newInputCount;
        }

        /// <summary>
        /// With no additive groups, neither branch runs and the current placeholder count is
        /// returned unchanged.
        /// </summary>
        private int CalculateNewInputCount()
        {
            int newInputCount = blockElement.InputPlaceholders.Count;
            var extensionHandle = (ExtensionHandle)blockElement.ExtensionHandle;

            if (extensionHandle.AdditiveInputGroups.Count == 1)
            {
                CalculateNewInputCountIfOnlyInputGroup(out newInputCount);
            }
            else if (extensionHandle.AdditiveInputGroups.Count > 1)
            {
                CalculateNewInputCountIfMultipleInputGroups(out newInputCount);
            }

            return newInputCount;
        }

        /// <summary>
        /// Works in steps of one input. With ActualHeight 100 and a drag Y of 200 going down, row
        /// bottoms at 145 and 190 fit and 235 does not, so two inputs are added.
        /// </summary>
        private void CalculateNewInputCountIfOnlyInputGroup(out int newInputCount)
        {
            newInputCount = blockElement.InputPlaceholders.Count;

            // Anzahl der Inputs an der aktuell betrachteten Position
            int inputCount = blockElement.InputPlaceholders.Count;

            var extensionHandle = (ExtensionHandle)blockElement.ExtensionHandle;
            ExtensionHandle.AdditiveInputGroup addInputGrp = extensionHandle.AdditiveInputGroups[0];

            // Aktuell betrachtete Y-Koordinate und letzte passende Y-Koordinate
            double currentY = blockElement.ActualHeight;
            double lastMatchingY = currentY;

            // Going down starts at the next input not yet added; going up walks back over the
            // inputs already added.
            if (currentDraggingPoint.Y > pointerPosition.Y)
            {
                // Abwärts: je Input eine Zeile hinzufügen, solange die Maus unterhalb liegt
                for (int index = extensionHandle.NextAdditiveInputInOnlyInputGroup; index < addInputGrp.Inputs.Count; index++)
                {
                    double nextY = currentY + 45d;
                    inputCount++;

                    // nextY grows each pass, so the last passing step is the deepest row whose
                    // bottom is still at or above the drag point.
                    if (nextY > lastMatchingY && nextY <= currentDraggingPoint.Y)
                    {
                        lastMatchingY = nextY;
                        newInputCount = inputCount;
                    }

                    currentY = nextY;
                }
            }
            else
            {
                // Aufwärts: je Input eine Zeile entfernen
                for (int index = extensionHandle.NextAdditiveInputInOnlyInputGroup - 1; index >= 0; index--)
                {
                    double previousY = currentY - 45d;
                    inputCount--;

                    // A row is removed while its bottom edge is at or below the drag point. With
                    // height 200 and a drag Y of 120, bottoms 200 and 155 pass and 110 does not,
                    // so two inputs are removed.
                    if (previousY < lastMatchingY && previousY + 45d >= currentDraggingPoint.Y)
                    {
                        lastMatchingY = previousY;
                        newInputCount = inputCount;
                    }

                    currentY = previousY;
                }
            }
        }

        /// <summary>
        /// Works like the single-group method, but a whole group is added or removed at once. A
        /// group of 3 inputs spans 135 units and is only counted once the drag passes its full
        /// height.
        /// </summary>
        private void CalculateNewInputCountIfMultipleInputGroups(out int newInputCount)
        {
            newInputCount = blockElement.InputPlaceholders.Count;

            // Anzahl der Inputs an der aktuell betrachteten Position
            int inputCount = blockElement.InputPlaceholders.Count;

            var extensionHandle = (ExtensionHandle)blockElement.ExtensionHandle;

            // Aktuell betrachtete Y-Koordinate und letzte passende Y-Koordinate
            double currentY = blockElement.ActualHeight;
            double lastMatchingY = currentY;

            if (currentDraggingPoint.Y > pointerPosition.Y)
            {
                // Abwärts: je Inputgruppe alle ihre Inputs hinzufügen
                for (int groupIndex = extensionHandle.NextAdditiveInputGroup; groupIndex < extensionHandle.AdditiveInputGroups.Count; groupIndex++)
                {
                    int groupInputCount = extensionHandle.AdditiveInputGroups[groupIndex].Inputs.Count;
                    double groupHeight = groupInputCount * 45d;
                    double nextY = currentY + groupHeight;
                    inputCount += groupInputCount;

                    if (nextY > lastMatchingY && nextY <= currentDraggingPoint.Y)
                    {
                        lastMatchingY = nextY;
                        newInputCount = inputCount;
                    }

                    currentY = nextY;
                }
            }
            else
            {
                // Aufwärts: je Inputgruppe alle ihre Inputs entfernen
                for (int groupIndex = extensionHandle.NextAdditiveInputGroup - 1; groupIndex >= 0; groupIndex--)
                {
                    int groupInputCount = extensionHandle.AdditiveInputGroups[groupIndex].Inputs.Count;
                    double groupHeight = groupInputCount * 45d;
                    double previousY = currentY - groupHeight;
                    inputCount -= groupInputCount;

                    if (previousY < lastMatchingY && previousY + groupHeight >= currentDraggingPoint.Y)
                    {
                        lastMatchingY = previousY;
                        newInputCount = inputCount;
                    }

                    currentY = previousY;
                }
            }
        }

        /// <summary>
        /// Returns true only when the measured preview height changed by 5 units or more; smaller
        /// changes leave previewHeight as it was.
        /// </summary>
        private bool UpdatePreviewElement()
        {
            int newInputCount = GetNewInputCount();

            // Covers an update that arrives while no preview copy exists.
            if (previewElement == null)
            {
                previewElement = (BlockElement)blockElement.ShallowCopy();
                previewElement.DetachBehaviors();
            }

            previewElement.SetInputCount(newInputCount, false);
            // Measuring with unlimited space gives the preview's natural height for the new input
            // count.
            previewElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            if (Math.Abs(previewHeight - previewElement.DesiredSize.Height) < 5d)
            {
                return false;
            }

            previewHeight = previewElement.DesiredSize.Height;

            return true;
        }

        public void SetCurrentDraggingPoint(Point currentPosition)
        {
            // Subtracts the block's position to get block-local coordinates; X also gets a fixed
            // shift of 22.
            this.currentDraggingPoint = currentPosition.Translate(-this.blockElement.X + 22d, -this.blockElement.Y);
        }

        /// <summary>
        /// Clamps the edge to the drag limits, draws the preview outline ending at that edge in
        /// block-local space, then draws the grip centred on it.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (this.previewElement == null)
            {
                return;
            }

            var blockBackgroundBrush = FindResource("DravevioBrush.Block.Background") as System.Windows.Media.Brush;
            var pen = new Pen(FindResource("DravevioBrush.StandardColor.Frame") as Brush, 0.6);

            // Falls über dem Block gedragt wird
            if (this.currentDraggingPoint.Y < this.minDraggingY)
            {
                // The clamped value is written back to the field, so reads made before the next
                // SetCurrentDraggingPoint see the limited value.
                this.currentDraggingPoint = new Point(this.currentDraggingPoint.X, this.minDraggingY);
            }

            // Falls unter des Blocks gedragt wird
            if (this.currentDraggingPoint.Y >= this.maxDraggingY)
            {
                this.currentDraggingPoint = new Point(this.currentDraggingPoint.X, this.maxDraggingY);
            }

            // Dragged element
            var draggedGeometry = new PathGeometry(new List<PathFigure>
            {
                this.previewElement.BuildOutlineFigure(this.currentDraggingPoint.Y, out List<PlaceholderDrawingData> geometryOfExistingInputs)
            });

            // Moves the origin to the block's position so block-local geometry lands over the
            // block; the Pop at the end undoes this.
            drawingContext.PushTransform(new TranslateTransform(this.blockElement.X, this.blockElement.Y));

            drawingContext.DrawGeometry(blockBackgroundBrush, pen, draggedGeometry);

            // Thumb
            var draggingToolkitColorBrush = FindResource("DravevioBrush.StandardColor.Black") as System.Windows.Media.Brush;
            // The 24×12 grip sits centred on the block's width. Its top is 6 units above the edge,
            // which centres it vertically, and a corner radius of half its height makes the ends
            // round.
            drawingContext.DrawRoundedRectangle(
                draggingToolkitColorBrush,
                null,
                new Rect(this.blockElement.DesiredSize.Width / 2d - this.thumbSize.Width / 2d, this.currentDraggingPoint.Y - 6d, this.thumbSize.Width, this.thumbSize.Height),
                this.thumbSize.Height / 2d,
                this.thumbSize.Height / 2d
            );

            drawingContext.Pop();
        }

        internal void SetPointerPosition(Point position)
        {
            // Sets the reference point that decides whether the next calculation adds or removes
            // inputs.
            this.pointerPosition = position;
        }

        internal void SetBlockElement(BlockElement element)
        {
            this.blockElement = element;

            Size desiredSize = this.blockElement.DesiredSize;

            // Höhe des Blocks ohne die sichtbaren Inputs
            double baseHeight = desiredSize.Height - this.blockElement.VisibleInputPlaceholders.Count * 45d;

            // Base height is the block without its visible rows. With a desired height of 190 and
            // 2 visible inputs, the base is 100; min 1 and max 4 then give limits of 145 and 280.
            this.minDraggingY = baseHeight + this.blockElement.MinVisibleInputCount * 45d;
            this.maxDraggingY = baseHeight + this.blockElement.MaxVisibleInputCount * 45d;

            // Replaces any earlier preview, so each new block starts from a copy of its own state.
            this.previewElement = (BlockElement)this.blockElement.ShallowCopy();
            this.previewElement.DetachBehaviors();
        }
    }
}
