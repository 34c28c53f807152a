/*
 * Turns a drag of an extension handle into a new input count for a block element, and draws a
 * preview of the resized block. SetElement must run first: it stores the element, works out how
 * far up and down the handle may go, and makes a detached copy to use as the preview.
 * SetDragStartPoint sets the point that decides whether a drag adds inputs or removes them. Each
 * UpdateAdorner call shifts the pointer by the element's position and counts 45-unit rows from it.
 * It then applies the count to the preview and requests a render, which draws the preview outline
 * and the handle at the pointer's height.
 */
using System.Windows;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    using System;
    using System.Collections.Generic;

    using Dravevio.NextGenAP.Controls.Abstract;
    using Dravevio.NextGenAP.Controls.Abstract.Primitives;
    using Dravevio.NextGenAP.Controls.BlockElements;
    using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract;
    using Dravevio.NextGenAP.Core;
    using Dravevio.NextGenAP.Core.Models;

    public partial class ExtensionHandleAdorner : AccessableAdorner
    {
        /// <summary>
        /// The order matters: the pointer must be stored before the preview reads it, and the
        /// preview must be current before the visual is invalidated, so that OnRender draws the new
        /// count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateAdorner(Point point)
        {
            this.SetCurrentDraggingPoint(point);
            this.UpdatePreviewElement();
            this.InvalidateVisual();
        }

        /// <summary>
        /// Keeps the count from the pointer between the element's minimum and maximum visible
        /// counts, each raised by the number of hidden placeholders, since hidden inputs are
        /// counted in the total too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetNewInputCount()
        {
            int newCount = this.GetInputCountFromMousePoint();

            if (newCount < this.Element.MinVisibleInputCount + this.Element.HiddenInputPlaceholders.Count)
            {
                newCount = this.Element.MinVisibleInputCount + this.Element.HiddenInputPlaceholders.Count;
            }

            // The maximum is checked second, so it wins if the two bounds ever cross.
            if (newCount > this.Element.MaxVisibleInputCount + this.Element.HiddenInputPlaceholders.Count)
            {
                newCount = this.Element.MaxVisibleInputCount + this.Element.HiddenInputPlaceholders.Count;
            }

            return newCount;
        }

        /// <summary>
        /// Starts from the current placeholder count, so an element with no additive groups keeps
        /// its count. One group is resized one input at a time, and several groups are resized a
        /// whole group at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetInputCountFromMousePoint()
        {
            int inputCount = this.Element.InputPlaceholders.Count;

            if (this.Element.ExtensionHandle.AdditiveInputGroups.Count == 1)
            {
                this.CalcSingleGroupInputCount(out inputCount);
            }
            else if (this.Element.ExtensionHandle.AdditiveInputGroups.Count > 1)
            {
                this.CalcMultiGroupInputCount(out inputCount);
            }

            return inputCount;
        }

        /// <summary>
        /// Each input row is 45 units tall, measured from the element's current bottom edge.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalcSingleGroupInputCount(out int expectedInputPlaceholderCount)
        {
            expectedInputPlaceholderCount = this.Element.InputPlaceholders.Count;
            int placeholderCount = this.Element.InputPlaceholders.Count;
            ExtensionHandle.AdditiveInputGroup inputGroup = this.Element.ExtensionHandle.AdditiveInputGroups[0];
            double matchedPosY;
            double currentPosY;
            matchedPosY = currentPosY = this.Element.ActualHeight;

            // A drag is downward when the pointer lies below the start point, and only the inputs
            // not yet added are tried.
            if (this.mouseDraggingPoint.Y > this.dragStartPoint.Y)
            {
                for (int inputIndex = this.Element.ExtensionHandle.NextAdditiveInputInOnlyInputGroup; inputIndex < inputGroup.Inputs.Count; inputIndex++)
                {
                    // The last row whose bottom edge is still at or above the pointer sets the
                    // count. For example, with a height of 200 and the pointer at 300, rows end at
                    // 245 and 290, so two inputs are added. The row ending at 335 is past the
                    // pointer.
                    double nextPosY = currentPosY + 45;
                    placeholderCount++;
                    if (nextPosY > matchedPosY && nextPosY <= this.mouseDraggingPoint.Y)
                    {
                        matchedPosY = nextPosY;
                        expectedInputPlaceholderCount = placeholderCount;
                    }

                    currentPosY = nextPosY;
                }
            }
            else
            {
                // Walks down from the last added input index to zero, one 45-unit row per step.
                // The lowest row whose bottom edge is still at or below the pointer sets the
                // count. Each step lowers the placeholder count by one, so at most the added
                // inputs are removed.
                for (int inputIndex = this.Element.ExtensionHandle.NextAdditiveInputInOnlyInputGroup - 1; inputIndex >= 0; inputIndex--)
                {
                    double previousPosY = currentPosY - 45;
                    placeholderCount--;
                    if (previousPosY < matchedPosY && previousPosY + 45 >= this.mouseDraggingPoint.Y)
                    {
                        matchedPosY = previousPosY;
                        expectedInputPlaceholderCount = placeholderCount;
                    }

                    currentPosY = previousPosY;
                }
            }
        }

        /// <summary>
        /// Works like the single-group case, except that each step covers a whole group, and both
        /// its height and its count change are the group's input count times 45.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalcMultiGroupInputCount(out int expectedInputPlaceholderCount)
        {
            expectedInputPlaceholderCount = this.Element.InputPlaceholders.Count;
            int placeholderCount = this.Element.InputPlaceholders.Count;
            double matchedPosY;
            double currentPosY;
            matchedPosY = currentPosY = this.Element.ActualHeight;

            if (this.mouseDraggingPoint.Y > this.dragStartPoint.Y)
            {
                for (int groupIndex = this.Element.ExtensionHandle.NextAdditiveInputGroup; groupIndex < this.Element.ExtensionHandle.AdditiveInputGroups.Count; groupIndex++)
                {
                    int groupInputCount = this.Element.ExtensionHandle.AdditiveInputGroups[groupIndex].Inputs.Count;
                    // Example: with a height of 200, groups of 2 and 3 inputs and the pointer at
                    // 320, the first group ends at 290 and is added (+2). The second would end at
                    // 425, so it is not added.
                    double groupHeight = groupInputCount * 45d;
                    double nextPosY = currentPosY + groupHeight;
                    placeholderCount += groupInputCount;
                    if (nextPosY > matchedPosY && nextPosY <= this.mouseDraggingPoint.Y)
                    {
                        matchedPosY = nextPosY;
                        expectedInputPlaceholderCount = placeholderCount;
                    }

                    currentPosY = nextPosY;
                }
            }
            else
            {
                // When dragging upward, the already added groups are walked from the most recent
                // one. Each step removes one group's inputs and keeps the highest group edge that
                // is still at or below the pointer.
                for (int groupIndex = this.Element.ExtensionHandle.NextAdditiveInputGroup - 1; groupIndex >= 0; groupIndex--)
                {
                    int groupInputCount = this.Element.ExtensionHandle.AdditiveInputGroups[groupIndex].Inputs.Count;
                    double groupHeight = groupInputCount * 45d;
                    double previousPosY = currentPosY - groupHeight;
                    placeholderCount -= groupInputCount;
                    if (previousPosY < matchedPosY && previousPosY + groupHeight >= this.mouseDraggingPoint.Y)
                    {
                        matchedPosY = previousPosY;
                        expectedInputPlaceholderCount = placeholderCount;
                    }

                    currentPosY = previousPosY;
                }
            }
        }

        /// <summary>
        /// Returns true only when the preview's measured height differs by 5 units or more from the
        /// last stored height, and stores the new height only in that case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool UpdatePreviewElement()
        {
            int newCount = this.GetNewInputCount();

            if (this.previewElement == null)
            {
                // The copy is made again only if none exists yet. Detaching its behaviors keeps
                // the preview from acting like the real element.
                this.previewElement = (BlockElement)this.Element.ShallowCopy();
                this.previewElement.DetachBehaviors();
            }

            this.previewElement.SetInputCount(newCount, false);
            // An unbounded measure gives the preview's natural height for the new input count.
            this.previewElement.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

            if (Math.Abs(this.previewElementHeight - this.previewElement.DesiredSize.Height) < 5)
            {
                return false;
            }

            this.previewElementHeight = this.previewElement.DesiredSize.Height;
            return true;
        }

        /// <summary>
        /// Subtracts the element's position so the point can be compared with the element's height.
        /// X is also moved 22 units to the right. Example: (150, 300) with the element at (100,
        /// 120) becomes (72, 180).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCurrentDraggingPoint(Point currentPosition)
        {
            this.mouseDraggingPoint = PointExtensions.Translate(
                currentPosition, -this.Element.X + 22, -this.Element.Y);
        }

        /// <summary>
        /// Draws nothing until a preview exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (this.previewElement == null)
            {
                return;
            }

            Brush blockColor = this.FindResource(nameof(PropertyNames.DARK_GRAY_9)) as Brush;
            Pen pen = new Pen(this.FindResource(nameof(PropertyNames.DARK_GRAY_7)) as Brush, 0.6);

            // This clamp changes the stored pointer to the range set in SetElement. The next
            // SetCurrentDraggingPoint call overwrites it.
            if (this.mouseDraggingPoint.Y < this.minAdditiveInputPos)
            {
                this.mouseDraggingPoint = new Point(this.mouseDraggingPoint.X, this.minAdditiveInputPos);
            }

            if (this.mouseDraggingPoint.Y >= this.maxAdditiveInputPos)
            {
                this.mouseDraggingPoint = new Point(this.mouseDraggingPoint.X, this.maxAdditiveInputPos);
            }

            List<PlaceholderDrawingData> lines;
            // The preview outline is built with its bottom at the clamped pointer height. The
            // placeholder lines that come back from the call are not drawn here.
            PathGeometry pathGeometry = new PathGeometry(
                new List<PathFigure> { this.previewElement.GetPathGeometry(this.mouseDraggingPoint.Y, out lines) });

            // The pointer and the geometry use element-relative coordinates, so the drawing is
            // moved to the element's position. Pop below undoes the move.
            drawingContext.PushTransform(new TranslateTransform(this.Element.X, this.Element.Y));
            drawingContext.DrawGeometry(blockColor, pen, pathGeometry);

            Brush overlayColor = this.FindResource(nameof(PropertyNames.DARK_GRAY_9)) as Brush;
            // The handle is centered on the element's width, with its top 6 units above the
            // pointer. A corner radius of half the height makes a pill shape.
            drawingContext.DrawRoundedRectangle(overlayColor, null,
                new Rect((this.Element.DesiredSize.Width / 2) - (this.TriggerRect.Width / 2),
                    this.mouseDraggingPoint.Y - 6, this.TriggerRect.Width, this.TriggerRect.Height), this.TriggerRect.Height / 2, this.TriggerRect.Height / 2);

            drawingContext.Pop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetDragStartPoint(Point startPoint)
        {
            this.dragStartPoint = startPoint;
        }

        /// <summary>
        /// Must be called before any update or render, because every other member reads Element and
        /// the limits set here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetElement(BlockElement element)
        {
            this.Element = element;
            Size desiredSize = this.Element.DesiredSize;
            // Subtracting the visible rows gives the height without inputs. Example: height 250
            // and 3 visible inputs give 115. With a minimum of 2 and a maximum of 6, the limits
            // become 205 and 385.
            double baseHeight = desiredSize.Height - this.Element.VisibleInputPlaceholders.Count * 45;
            this.minAdditiveInputPos = baseHeight + this.Element.MinVisibleInputCount * 45;
            this.maxAdditiveInputPos = baseHeight + this.Element.MaxVisibleInputCount * 45;
            // Always replaces the preview, so a preview from an earlier element is never reused.
            this.previewElement = (BlockElement)this.Element.ShallowCopy();
            this.previewElement.DetachBehaviors();
        }
    }
}
