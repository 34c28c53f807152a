using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract;
using Dravevio.NextGenAP.Core.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    /// <summary>
    /// Adorner class to visualize the extension handle preview
    /// </summary>
    public partial class ExtensionHandleAdorner : AccessableAdorner
    {
        #region Public Methods()

        /// <summary>
        /// Updates the adorner by using the mouse position.
        /// A new rendering will be triggered.
        /// </summary>
        /// <param name="point">The position of the mouse passed from handle</param>
        public void UpdateAdorner(Point point)
        {
            // The dragging point must be stored before the input count is recomputed, because the
            // count is derived from it.
            SetCurrentDraggingPoint(point);

            // Rebuilds the preview with the new count before InvalidateVisual, so that OnRender
            // draws the updated preview; the returned height-change flag is not used here.
            RemoveUnnecessaryInputPlaceholders();

            InvalidateVisual();
        }

        public int GetNewInputCount()
        {
            var newInputCount = GetInputCountFromDraggingPoint();

            // The lower bound counts hidden placeholders as well, because the drag only controls
            // visible inputs; e.g. MinVisibleInputCount 2 with 1 hidden placeholder gives a floor
            // of 3.
            if (newInputCount < _onAdornedElement.MinVisibleInputCount + _onAdornedElement.HiddenInputPlaceholders.Count)
            {
                newInputCount = _onAdornedElement.MinVisibleInputCount + _onAdornedElement.HiddenInputPlaceholders.Count;
            }

            // The upper bound is shifted by the hidden placeholders in the same way; the lower
            // clamp runs first, so if the minimum exceeds the maximum, the maximum wins.
            if (newInputCount > _onAdornedElement.MaxVisibleInputCount + _onAdornedElement.HiddenInputPlaceholders.Count)
            {
                newInputCount = _onAdornedElement.MaxVisibleInputCount + _onAdornedElement.HiddenInputPlaceholders.Count;
            }

            return newInputCount;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Calculates the input count belonging to the current dragging point
        /// </summary>
        private int GetInputCountFromDraggingPoint()
        {
            // This is the fallback when the handle has no additive groups, which leaves the
            // current count unchanged.
            var inputCount = _onAdornedElement.InputPlaceholders.Count;

            if (_onAdornedElement.ExtensionHandle.AdditiveInputGroups.Count == 1)
            {
                GetInputCountForSingleAdditiveInputGroup(out inputCount);
            }
            else if (_onAdornedElement.ExtensionHandle.AdditiveInputGroups.Count > 1)
            {
                GetInputCountForMultipleAdditiveInputGroups(out inputCount);
            }

            return inputCount;
        }

        /// <summary>
        /// Calculates the input count when the inputs are added one by one
        /// </summary>
        /// <param name="inputCount">The input count belonging to the dragging point</param>
        private void GetInputCountForSingleAdditiveInputGroup(out int inputCount)
        {
            inputCount = _onAdornedElement.InputPlaceholders.Count;
            var currentCount = _onAdornedElement.InputPlaceholders.Count;
            var additiveInputGroup = _onAdornedElement.ExtensionHandle.AdditiveInputGroups[0];

            double currentHeight;
            double lastValidHeight;
            currentHeight = lastValidHeight = _onAdornedElement.ActualHeight;

            if (_currentDraggingPoint.Y > _startPoint.Y)
            {
                // Dragging downwards: add inputs as long as they fit above the dragging point
                for (int i = _onAdornedElement.ExtensionHandle.NextAdditiveInputInOnlyInputGroup; i < additiveInputGroup.Inputs.Count; i++)
                {
                    var nextHeight = currentHeight + 45d;
                    // The count is advanced even for rejected steps, so a later accepted step
                    // carries every input before it.
                    currentCount++;
                    // A step is accepted only when its lower edge has been reached or passed; e.g.
                    // a block 100 high accepts one input once the point is at 145 and a second at
                    // 190.
                    if (nextHeight > lastValidHeight && nextHeight <= _currentDraggingPoint.Y)
                    {
                        lastValidHeight = nextHeight;
                        inputCount = currentCount;
                    }
                    currentHeight = nextHeight;
                }
                return;
            }

            // Dragging upwards: remove inputs that lie below the dragging point
            for (int i = _onAdornedElement.ExtensionHandle.NextAdditiveInputInOnlyInputGroup - 1; i >= 0; i--)
            {
                var nextHeight = currentHeight - 45d;
                currentCount--;
                // An input is removed once the point is at or above its lower edge; e.g. from
                // height 190 and a point at 170, the input spanning 145 to 190 goes.
                if (nextHeight < lastValidHeight && nextHeight + 45d >= _currentDraggingPoint.Y)
                {
                    lastValidHeight = nextHeight;
                    inputCount = currentCount;
                }
                currentHeight = nextHeight;
            }
        }

        /// <summary>
        /// Calculates the input count when the inputs are added group by group
        /// </summary>
        /// <param name="inputCount">The input count belonging to the dragging point</param>
        private void GetInputCountForMultipleAdditiveInputGroups(out int inputCount)
        {
            inputCount = _onAdornedElement.InputPlaceholders.Count;
            var currentCount = _onAdornedElement.InputPlaceholders.Count;

            double currentHeight;
            double lastValidHeight;
            currentHeight = lastValidHeight = _onAdornedElement.ActualHeight;

            if (_currentDraggingPoint.Y > _startPoint.Y)
            {
                // Dragging downwards: add groups as long as they fit above the dragging point
                for (int i = _onAdornedElement.ExtensionHandle.NextAdditiveInputGroup; i < _onAdornedElement.ExtensionHandle.AdditiveInputGroups.Count; i++)
                {
                    var groupInputCount = _onAdornedElement.ExtensionHandle.AdditiveInputGroups[i].Inputs.Count;
                    // Each group is treated as its inputs times 45, so a 3-input group needs 135
                    // of drag before it is added as a whole.
                    var groupHeight = groupInputCount * 45d;
                    var nextHeight = currentHeight + groupHeight;
                    currentCount += groupInputCount;
                    if (nextHeight > lastValidHeight && nextHeight <= _currentDraggingPoint.Y)
                    {
                        lastValidHeight = nextHeight;
                        inputCount = currentCount;
                    }
                    currentHeight = nextHeight;
                }
                return;
            }

            // Dragging upwards: remove groups that lie below the dragging point
            for (int i = _onAdornedElement.ExtensionHandle.NextAdditiveInputGroup - 1; i >= 0; i--)
            {
                var groupInputCount = _onAdornedElement.ExtensionHandle.AdditiveInputGroups[i].Inputs.Count;
                var groupHeight = groupInputCount * 45d;
                var nextHeight = currentHeight - groupHeight;
                currentCount -= groupInputCount;
                if (nextHeight < lastValidHeight && nextHeight + groupHeight >= _currentDraggingPoint.Y)
                {
                    lastValidHeight = nextHeight;
                    inputCount = currentCount;
                }
                currentHeight = nextHeight;
            }
        }

        /// <summary>
        /// Applies the new input count to the preview element
        /// </summary>
        /// <returns>True if the height of the preview element has changed</returns>
        private bool RemoveUnnecessaryInputPlaceholders()
        {
            // Update the display count of the block inputs
            var newInputCount = GetNewInputCount();

            if (_previewElement == null)
            {
                // Created lazily in case no adorned element set one; behaviors are detached so the
                // copy does not react to input like the real block.
                _previewElement = (BlockElement)_onAdornedElement.ShallowCopy();
                _previewElement.DetachBehaviors();
            }

            _previewElement.SetInputCount(newInputCount, false);

            // Calculate the new size of the preview element
            _previewElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            // Changes under 5 units are treated as unchanged, so tiny measurement differences do
            // not count as a height change.
            if (Math.Abs(_lastDesiredHeight - _previewElement.DesiredSize.Height) < 5d)
            {
                return false;
            }
            _lastDesiredHeight = _previewElement.DesiredSize.Height;
            return true;
        }
        #endregion

        #region Clean Drawing

        /// <summary>
        /// Sets the point where the dragging of the block occurs
        /// </summary>
        /// <param name="currentPosition">The current mouse position</param>
        public void SetCurrentDraggingPoint(Point currentPosition)
        {
            // The point is moved into the block's coordinates; the extra 22 on X is an offset of
            // the handle position.
            _currentDraggingPoint = currentPosition.Translate(-_onAdornedElement.X + 22d, -_onAdornedElement.Y);
        }

        /// <summary>
        /// Handles the drawing of the adorner
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Nothing is drawn until an element has been assigned through SetAdornedElement.
            if (_previewElement == null)
                return;

            var fillBrush = FindResource(_fillBrushResourceKey) as Brush;
            var borderPen = new Pen(FindResource(_borderBrushResourceKey) as Brush, 0.6d);

            // Keep the dragging point within the valid dragging area
            if (_currentDraggingPoint.Y < _minValidHeight)
                _currentDraggingPoint = new Point(_currentDraggingPoint.X, _minValidHeight);
            // The point is clamped here as well as through the count, so the knob never leaves the
            // area between the min and max input heights.
            if (_currentDraggingPoint.Y >= _maxValidHeight)
                _currentDraggingPoint = new Point(_currentDraggingPoint.X, _maxValidHeight);

            // Draw the lines visualizing the valid dragging area
            var geometry = new PathGeometry(new List<PathFigure> { _previewElement.DrawValidArea(_currentDraggingPoint.Y, out var _) });

            // Set the position from which the handle extends based on the element
            drawingContext.PushTransform(new TranslateTransform(_onAdornedElement.X, _onAdornedElement.Y));
            drawingContext.DrawGeometry(fillBrush, borderPen, geometry);

            // Draw the dragging indicator
            var knobBrush = FindResource(_hasReachedMinCountResourceKey) as Brush;
            // The knob is centred horizontally on the block and lifted by 6 so it straddles the
            // dragging line; its corner radius is half its height, which makes it a pill.
            drawingContext.DrawRoundedRectangle(knobBrush, null, new Rect(_onAdornedElement.DesiredSize.Width / 2d - _resizeKnobVisual.Width / 2d, _currentDraggingPoint.Y - 6d, _resizeKnobVisual.Width, _resizeKnobVisual.Height), _resizeKnobVisual.Height / 2d, _resizeKnobVisual.Height / 2d);

            drawingContext.Pop();
        }

        /// <summary>
        /// Sets the point where the dragging has started
        /// </summary>
        internal void SetStartPoint(Point startPoint)
        {
            _startPoint = startPoint;
        }

        /// <summary>
        /// Sets the element the adorner belongs to and calculates the valid dragging area
        /// </summary>
        internal void SetAdornedElement(BlockElement blockElement)
        {
            _onAdornedElement = blockElement;

            var desiredSize = _onAdornedElement.DesiredSize;
            // The fixed part of the block is worked out as height minus 45 for each visible input;
            // e.g. 235 with 3 inputs gives 100, so a min of 1 and a max of 5 give heights of 145
            // and 325.
            var heightWithoutInputs = desiredSize.Height - _onAdornedElement.VisibleInputPlaceholders.Count * 45d;
            _minValidHeight = heightWithoutInputs + _onAdornedElement.MinVisibleInputCount * 45d;
            _maxValidHeight = heightWithoutInputs + _onAdornedElement.MaxVisibleInputCount * 45d;

            // A new preview is made on every assignment, so nothing from a previous block is
            // carried over.
            _previewElement = (BlockElement)_onAdornedElement.ShallowCopy();
            _previewElement.DetachBehaviors();
        }
        #endregion
    }
}
