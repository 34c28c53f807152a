using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Controls.BlockElements;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
  /// <summary>
  /// Adds an adorner to give visual information about the shape of a BlockElement
  /// </summary>
  public partial class ExtensionHandleAdorner : AccessableAdorner
  {
    public void UpdateAdorner(Point point)
    {
      this.SetCurrentDraggingPoint(point);
      this.RecalculateHost();
      this.InvalidateVisual();
    }

    public int GetNewInputCount()
    {
      // Calculate the new input count from the dragging point
      int newInputCount = this.CalculateInputCount();
      // Valid range is offset by HiddenInputPlaceholders.Count, so min and max apply to visible
      // inputs while the returned count includes hidden ones. If min exceeds max, max wins because
      // it is checked last.
      if (newInputCount <
          (this.blockElement.MinVisibleInputCount +
          this.blockElement.HiddenInputPlaceholders.Count))
      {
        // The new count is smaller than the minimum, set the inputcount to the minimum
        newInputCount = (this.blockElement.MinVisibleInputCount +
          this.blockElement.HiddenInputPlaceholders.Count);
      }
      if (newInputCount <=
          (this.blockElement.MaxVisibleInputCount +
          this.blockElement.HiddenInputPlaceholders.Count))
      {
        return newInputCount;
      }
      // The new count is bigger than the maximum, set the inputcount to the maximum
      newInputCount = this.blockElement.MaxVisibleInputCount +
        this.blockElement.HiddenInputPlaceholders.Count;
      return newInputCount;
    }

    private int CalculateInputCount()
    {
      // No additive input groups are present, the blockelement contains a normal shape
      int newInputCount = this.blockElement.InputPlaceholders.Count;
      // With zero additive groups the count stays at the current InputPlaceholders.Count, so
      // dragging has no effect.
      if (this.blockElement.ExtensionHandle.AdditiveInputGroups.Count == 1)
      {
        // The blockElement contains fixed and additive inputs
        this.CalculateInputCountForSingleGroup(out newInputCount);
      }
      else if (this.blockElement.ExtensionHandle.AdditiveInputGroups.Count > 1)
      {
        // There are more then one additive input groups
        this.CalculateInputCountForMultipleGroups(out newInputCount);
      }
      return newInputCount;
    }

    private void CalculateInputCountForSingleGroup(out int newInputCount)
    {
      newInputCount = this.blockElement.InputPlaceholders.Count;
      var fillInputCount = this.blockElement.InputPlaceholders.Count;
      var createdInput = this.blockElement.ExtensionHandle.AdditiveInputGroups[0];
      // Steps are measured from the block's ActualHeight in 45-unit increments, one per input; the
      // dragging point is in block-local coordinates from SetCurrentDraggingPoint.
      double inputCountFillup = this.blockElement.ActualHeight;
      double matchedPosition = inputCountFillup;
      // The direction is decided by comparing against dragLimitPoint, not against the block
      // bottom, so a point between the two still takes the add branch and may match nothing.
      if (this.currentDraggingPoint.Y > this.dragLimitPoint.Y)
      {
        // The handle is dragged downwards, add inputs of the additive group
        int currentPosition = this.blockElement.ExtensionHandle.NextAdditiveInputInOnlyInputGroup;
        while (currentPosition < createdInput.Inputs.Count)
        {
          var nextPosition = inputCountFillup + 45;
          // Increase fillInputCount by one
          fillInputCount++;
          // Only a step whose bottom edge the pointer has passed counts. Example: ActualHeight
          // 200, pointer at 295 matches 245 but not 290+45, giving count + 2.
          if (nextPosition > matchedPosition && nextPosition <= this.currentDraggingPoint.Y)
          {
            matchedPosition = nextPosition;
            newInputCount = fillInputCount;
          }
          inputCountFillup = nextPosition;
          currentPosition++;
        }
        return;
      }
      // The handle is dragged upwards, remove inputs of the additive group
      int removePosition = this.blockElement.ExtensionHandle.NextAdditiveInputInOnlyInputGroup - 1;
      // The loop runs NextAdditiveInputInOnlyInputGroup times, so at most the added inputs can
      // be removed; the result is then clamped by GetNewInputCount.
      while (removePosition >= 0)
      {
        var previousPosition = inputCountFillup - 45;
        fillInputCount--;
        // Each step upward lowers the count while the step's lower edge is still at or below the
        // pointer, so the last matched step is the highest one still reaching the pointer.
        if (previousPosition < matchedPosition && previousPosition + 45 >= this.currentDraggingPoint.Y)
        {
          // previousPosition is almost at currentDraggingPoint
          matchedPosition = previousPosition;
          newInputCount = fillInputCount;
        }
        inputCountFillup = previousPosition;
        removePosition--;
      }
    }

    private void CalculateInputCountForMultipleGroups(out int newInputCount)
    {
      newInputCount = this.blockElement.InputPlaceholders.Count;
      int inputCountFillup = this.blockElement.InputPlaceholders.Count;
      double additivePlaceholderHeight = 45.00;
      double groupTop = this.blockElement.ActualHeight;
      double matchedGroupTop = groupTop;
      if (this.currentDraggingPoint.Y > this.dragLimitPoint.Y)
      {
        // The handle is dragged downwards, add whole input groups
        int inputGroup = this.blockElement.ExtensionHandle.NextAdditiveInputGroup;
        // Whole groups are added in order from NextAdditiveInputGroup; a group's height is its
        // input count times 45, e.g. a 3-input group needs 135 units of drag.
        while (inputGroup < this.blockElement.ExtensionHandle.AdditiveInputGroups.Count)
        {
          int currentSegmentInput = this.blockElement.ExtensionHandle.AdditiveInputGroups[inputGroup].Inputs.Count;
          double wholeGroupHeight = currentSegmentInput * additivePlaceholderHeight;
          double nextGroupHight = groupTop + wholeGroupHeight;
          inputCountFillup = inputCountFillup + currentSegmentInput;
          if (nextGroupHight > matchedGroupTop && nextGroupHight <= this.currentDraggingPoint.Y)
          {
            // The current group is in range
            matchedGroupTop = nextGroupHight;
            newInputCount = inputCountFillup;
          }
          groupTop = nextGroupHight;
          inputGroup++;
        }
        return;
      }
      // The handle is dragged upwards, remove whole input groups
      var continuousArrayStart = this.blockElement.ExtensionHandle.NextAdditiveInputGroup - 1;
      while (continuousArrayStart >= 0)
      {
        int currentSegmentInput = this.blockElement.ExtensionHandle.AdditiveInputGroups[continuousArrayStart].Inputs.Count;
        double wholeGroupHeight = currentSegmentInput * additivePlaceholderHeight;
        double previousGroupTop = groupTop - wholeGroupHeight;
        inputCountFillup = inputCountFillup - currentSegmentInput;
        if (previousGroupTop < matchedGroupTop && previousGroupTop + wholeGroupHeight >= this.currentDraggingPoint.Y)
        {
          // the previous segment is in range
          matchedGroupTop = previousGroupTop;
          newInputCount = inputCountFillup;
        }
        groupTop = previousGroupTop;
        continuousArrayStart--;
      }
    }

    /// <summary>
    /// Returns true only when the preview height changed by 5 units or more; smaller changes leave
    /// previousTestHeight as it was.
    /// </summary>
    private bool RecalculateHost()
    {
      var trueInputCount = this.GetNewInputCount();
      if (this.testBlockElement == null)
      {
        // The preview uses a copy with behaviors detached so changing its input count does not
        // alter the real block.
        this.testBlockElement = (BlockElement)this.blockElement.ShallowCopy();
        this.testBlockElement.DetachBehaviors();
      }
      this.testBlockElement.SetInputCount(trueInputCount, false);
      // Measuring with unbounded size gives the copy's natural height for the new input count.
      this.testBlockElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
      // Check if the size change was enough
      if (Math.Abs(this.previousTestHeight - this.testBlockElement.DesiredSize.Height) < 5.0)
      {
        // calculated height is the same as previous height
        // --> no resize of block element needed
        return false;
      }
      // Save the new calculated height of the test block
      // to check if the height change was enough later on
      this.previousTestHeight = this.testBlockElement.DesiredSize.Height;
      return true;
    }

    public void SetCurrentDraggingPoint(Point currentPosition)
    {
      // Moves the point into block-local coordinates; the extra 22 on X is applied here and so is
      // in every later use of the X value.
      this.currentDraggingPoint = currentPosition.Translate(-this.blockElement.X + 22, -this.blockElement.Y);
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      Brush resource = null;
      Pen myPen = null;
      PathGeometry pathGeometry = null;
      Brush resource1 = null;
      if (this.testBlockElement == null)
      {
        return;
      }
      // the width of the path segment is the width of the blockelement without the sides
      resource = this.FindResource("HandleAdornerBrush") as Brush;
      // The blue rectangle that marks the position of the handle
      myPen = new Pen(this.FindResource("HandleAdornerMarkerBrush") as Brush, 0.6);
      // Use the current dragging point to draw the line
      if (this.currentDraggingPoint.Y < this.minDraggingY)
      {
        this.currentDraggingPoint = new Point(this.currentDraggingPoint.X, this.minDraggingY);
      }
      if (this.currentDraggingPoint.Y >= this.maxDraggingY)
      {
        this.currentDraggingPoint = new Point(this.currentDraggingPoint.X, this.maxDraggingY);
      }
      // Create a PathFigure instance.
      List<PlaceholderDrawingData> placeholderDrawingData;
      pathGeometry = new PathGeometry(new List<PathFigure>() { this.testBlockElement.SetHandleAdornerStrokeInitialData(this.currentDraggingPoint.Y, out placeholderDrawingData) });
      // The outline is built in block-local coordinates, so it is shifted back to the block's
      // position before drawing and popped afterwards.
      drawingContext.PushTransform(new TranslateTransform(this.blockElement.X, this.blockElement.Y));
      // Shape of current handle position
      drawingContext.DrawGeometry(resource, myPen, pathGeometry);
      resource1 = this.FindResource("HandleAdornerMarkerNotRoundedBrush") as Brush;
      // Blue handle marker rectangle
      drawingContext.DrawRoundedRectangle(resource1, null, new Rect((this.blockElement.DesiredSize.Width / 2) - (this.handleMarkerSize.Width / 2), this.currentDraggingPoint.Y - 6, this.handleMarkerSize.Width, this.handleMarkerSize.Height), (this.handleMarkerSize.Height / 2), (this.handleMarkerSize.Height / 2));
      drawingContext.Pop();
    }

    internal void SetDragLimitPoint(Point point)
    {
      this.dragLimitPoint = point;
    }

    internal void SetBlockElement(BlockElement element)
    {
      this.blockElement = element;
      Size desiredSize = this.blockElement.DesiredSize;
      // Top of the input area of the block element
      double inputsTop = desiredSize.Height - this.blockElement.VisibleInputPlaceholders.Count * 45;
      this.minDraggingY = inputsTop + this.blockElement.MinVisibleInputCount * 45;
      this.maxDraggingY = inputsTop + this.blockElement.MaxVisibleInputCount * 45;
      // A fresh preview copy is made for each new block so OnRender never draws a stale block's
      // shape.
      this.testBlockElement = (BlockElement)this.blockElement.ShallowCopy();
      this.testBlockElement.DetachBehaviors();
    }
  }
}
