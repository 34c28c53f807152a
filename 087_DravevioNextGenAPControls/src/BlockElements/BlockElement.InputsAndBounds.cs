/*
 * Manages a block element's variable inputs and computes its layout bounds. SetInputCount trims or
 * grows InputPlaceholders using cursors on ExtensionHandle.
 * DestinationIndexForNextAdditiveInputGroup marks where the next additive input is inserted, while
 * NextAdditiveInputInOnlyInputGroup (with one group) or NextAdditiveInputGroup (with several)
 * tracks how far the groups have been used. AddInputFromString inserts at that cursor and advances
 * it. The bounds methods measure the element first, then combine its boundary rect with input,
 * output, decorator and additional-output extents, and GetTotalBounds pads the combined result.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;

using static Dravevio.NextGenAP.Controls.Abstract.Primitives.ExtensionHandle;
using Dravevio.NextGenAP.Controls.Messages;

namespace Dravevio.NextGenAP.Controls.BlockElements
{
	public partial class BlockElement : BaseElement, ISelectable, IOrdered
	{
		#region Methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetInputCount(int newInputCount, bool updateConnections = false)
		{
			// A request below the minimum is logged and ignored, leaving placeholders and cursors
			// unchanged.
			if(newInputCount < MinVisibleInputCount)
			{
				global::Core.Lib.BaseClass.Logger.Instance.Error($"{nameof(newInputCount)} is below {nameof(MinVisibleInputCount)}");
				return;
			}

			// Ensure that the visualized BlockElement has the right number of inputs.
			if (newInputCount < this.InputPlaceholders.Count)
			{
				#region Remove redundant inputs

				var countDifference = this.InputPlaceholders.Count - newInputCount;

                int i;
                for (i=0; i < countDifference; i++)
				{
					// Inputs are removed one at a time from just before the insertion cursor, so
					// the most recently inserted additive input goes first. Math.Max holds the
					// index at 0 if the cursor is already at the start, and the cursor is lowered
					// after each removal so it stays just past the remaining additive inputs.
					var index = Math.Max(0, ExtensionHandle.DestinationIndexForNextAdditiveInputGroup - 1);
					var connectionHolder = InputPlaceholders[index];
					if (updateConnections)
					{
						// Only when asked is the removed holder published, and this happens while
						// it is still in the list.
						Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new ConnectionHolderRemovedMessage(connectionHolder));
					}
					InputPlaceholders.RemoveAt(index);

					ExtensionHandle.DestinationIndexForNextAdditiveInputGroup--;

					if(ExtensionHandle.AdditiveInputGroups.Count==1)
					{
						// With a single group, the per-input cursor steps back too, so removed
						// inputs are re-added later in the same order.
						ExtensionHandle.NextAdditiveInputInOnlyInputGroup--;
					}
				}

                // With several groups, whole groups are removed from the last added one backwards.
                // A group that keeps some of its inputs still counts as added, so the cursor stays
                // after it.
                if (ExtensionHandle.AdditiveInputGroups.Count > 1)
                {
					int remainingInputsToRemove = countDifference;

					// For example, with three groups of two inputs, NextAdditiveInputGroup at 3
					// and three inputs removed: group 2 brings the remainder to 1 and the cursor
					// to 2. Group 1 then brings it to -1, so the loop stops with the cursor still
					// at 2.
					for (int indexToRemoveExtension = ExtensionHandle.NextAdditiveInputGroup - 1; indexToRemoveExtension >= 0; indexToRemoveExtension--)
                    {
						remainingInputsToRemove -= ExtensionHandle.AdditiveInputGroups[indexToRemoveExtension].Inputs.Count;

						if (remainingInputsToRemove < 0)
						{
							break;
						}

						ExtensionHandle.NextAdditiveInputGroup--;

						if (remainingInputsToRemove == 0)
						{
                            break;
						}
                    }
                }
				#endregion
			}

			// Trimming leaves this difference at zero or below, so the method returns at the next
			// check.
			var numberOfInputsToAdd = newInputCount - InputPlaceholders.Count;

			if(numberOfInputsToAdd<=0)
			{
				return;
			}

			if (ExtensionHandle.AdditiveInputGroups.Count == 1)
			{
				while (numberOfInputsToAdd > 0)
				{
					var inputNameGroup = ExtensionHandle.AdditiveInputGroups[0];

					// Once every input of the single group is shown, the rest of the request is
					// silently dropped.
					if (ExtensionHandle.NextAdditiveInputInOnlyInputGroup >= inputNameGroup.Inputs.Count)
					{
						return;
					}

					// Add new inputs.
					AddInputFromString(inputNameGroup.Inputs[ExtensionHandle.NextAdditiveInputInOnlyInputGroup]);

					ExtensionHandle.NextAdditiveInputInOnlyInputGroup++;
					numberOfInputsToAdd--;
				}

                return;
			}

			if (ExtensionHandle.AdditiveInputGroups.Count > 1)
			{
				while (numberOfInputsToAdd > 0)
				{
					if (ExtensionHandle.NextAdditiveInputGroup >= ExtensionHandle.AdditiveInputGroups.Count)
					{
						return;
					}

					var inputNameGroup = ExtensionHandle.AdditiveInputGroups[ExtensionHandle.NextAdditiveInputGroup];

					// Several groups are only added whole, so a remainder smaller than the next
					// group ends the loop early. For example, with groups of two and three inputs
					// wanted, one group is added and the last input is dropped, leaving the count
					// one below newInputCount.
					if (numberOfInputsToAdd < inputNameGroup.Inputs.Count)
					{
						return;
					}

					foreach (var inputName in inputNameGroup.Inputs)
					{
						// Add new inputs.
						AddInputFromString(inputName);
					}

					ExtensionHandle.NextAdditiveInputGroup++;
					numberOfInputsToAdd -= inputNameGroup.Inputs.Count;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddInputFromString(AdditiveInput input)
		{
			BlockIoPlaceholder newInputPlaceholder;

			// Numeric inputs become analog placeholders and Boolean ones digital; any other type
			// adds nothing and leaves the insertion cursor where it is.
			switch (input.Type)
			{
				case AdditiveInput.InputType.Numeric:
					newInputPlaceholder = new AnalogInputPlaceholder(input.Name);
                    break;
				case AdditiveInput.InputType.Boolean:
					newInputPlaceholder = new DigitalInputPlaceholder(input.Name);
					break;
				default:
					newInputPlaceholder = null;
                    break;
			}

			if (newInputPlaceholder == null) return;


			// Inserting at the cursor and then advancing it keeps a group's inputs in their listed
			// order, ahead of the placeholders that follow the additive range.
			InputPlaceholders.Insert(ExtensionHandle.DestinationIndexForNextAdditiveInputGroup, newInputPlaceholder);
			ExtensionHandle.DestinationIndexForNextAdditiveInputGroup++;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void SetPrintMode(bool printModeValue)
		{
			// Print mode is pushed to every input and output placeholder and to the extend
			// decorator before the base class applies it.
			foreach (var blockNameDisplayElement in InputPlaceholders)
			{
				blockNameDisplayElement.IsPrintMode = printModeValue;
			}

			foreach (var blockNameDisplayElement in _outputPlaceholders)
			{
				blockNameDisplayElement.IsPrintMode = printModeValue;
			}

			this._extendDecorator.IsPrintMode = printModeValue;

			base.SetPrintMode(printModeValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rect GetTotalBoundsWithoutAdditionalOutputs()
		{
			// Measuring with an unbounded size comes first, so the layout is up to date before any
			// extents are read.
			this.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

			// Enumerable.Max throws on an empty sequence, so at least one input placeholder is
			// required. Two thirds of the widest input graphics extend the bounds leftward; for
			// example, 30 gives a leftOffset of 20.
			double leftOffset = this.InputPlaceholders.Max(blockElement => blockElement.MaxAdditionalGraphicalWidth) * 2.0 / 3.0;

			var outputBounds = this.OutputPlaceholder.GetTotalBounds();

			// The right side takes a third of the output's width (60 gives 20), unless an attached
			// diagram output placeholder exists, in which case its full width is used.
			double rightOffset = outputBounds.Width * 1.0 / 3.0;

			var additionalOutputPlaceholder = ((BaseBlockIoElement)this.OutputPlaceholder.ParentIoElement).DiagramOutputPlaceholder;

			if (additionalOutputPlaceholder != null && additionalOutputPlaceholder.ParentIoElement != null)
			{
				rightOffset = additionalOutputPlaceholder.GetTotalBounds().Width;
			}

			// The top is raised by the decorator's TopOffset and the height grows by the same
			// amount, so the bottom edge stays put.
			return new Rect(
				this.X - leftOffset,
				this.Y - this._extendDecorator.TopOffset,
				this.BoundaryRect.Width + leftOffset + rightOffset,
				this.BoundaryRect.Height + this._extendDecorator.TopOffset);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rect GetTotalBoundsWithoutAdditionalOutputsAndOrderLabel()
		{
			this.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

			double leftOffset = this.InputPlaceholders.Max(blockElement => blockElement.MaxAdditionalGraphicalWidth) * 2.0 / 3.0;

			var outputBounds = this.OutputPlaceholder.GetTotalBounds();

			double rightOffset = outputBounds.Width * 1.0 / 3.0;

			var additionalOutputPlaceholder = ((BaseBlockIoElement)this.OutputPlaceholder.ParentIoElement).DiagramOutputPlaceholder;

			if (additionalOutputPlaceholder != null && additionalOutputPlaceholder.ParentIoElement != null)
			{
				rightOffset = additionalOutputPlaceholder.GetTotalBounds().Width;
			}

			// Unlike GetTotalBoundsWithoutAdditionalOutputs, the decorator's TopOffset is left
			// out, so the rect starts at Y with the plain boundary height.
			return new Rect(
				this.X - leftOffset,
				this.Y,
				this.BoundaryRect.Width + leftOffset + rightOffset,
				this.BoundaryRect.Height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rect GetTotalBoundsOfAdditionalOutputList()
		{
			this.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

			// An empty Rect comes back here, and also when either end element or its diagram
			// output is missing.
			if (!this.HasAdditionalOutputs)
			{
				return new Rect();
			}

			var additionalOutputs = this.GetAdditionalOutputs().ToList();

			var previousElement = additionalOutputs[0].ParentIoElement as BaseBlockIoElement;
			var nextElement = additionalOutputs[additionalOutputs.Count - 1].ParentIoElement as BaseBlockIoElement;

			if (previousElement == null
				|| nextElement == null
				|| previousElement.DiagramOutputPlaceholder == null
				|| nextElement.DiagramOutputPlaceholder == null
				|| previousElement.DiagramOutputPlaceholder.ParentIoElement == null
				|| nextElement.DiagramOutputPlaceholder.ParentIoElement == null)
			{
				global::Core.Lib.BaseClass.Logger.Instance.Error($"{nameof(nextElement)} is null");
				return new Rect();
			}

			// The width comes from the first list element: two thirds of its width plus the width
			// of its diagram output's parent. The height runs to the bottom of the last element's
			// diagram output, while the top sits at the first diagram output's Y, offset from
			// this.Y.
			var width = previousElement.DesiredSize.Width * 2.0 / 3.0 + previousElement.DiagramOutputPlaceholder.ParentIoElement.DesiredSize.Width;

			var height = nextElement.DiagramOutputPlaceholder.Y + nextElement.DiagramOutputPlaceholder.ParentIoElement.DesiredSize.Height;

			Rect result = new Rect(
					this.X + previousElement.X,
					this.Y + previousElement.DiagramOutputPlaceholder.Y,
					width,
					height
				);

			// Only the first BooleanIoElement in the list is examined. If it has a value inverter,
			// the rect is widened leftward by the inverter's width, keeping the right edge fixed.
			foreach (var additionalOutput in additionalOutputs)
			{
				var booleanIoElement = additionalOutput.ParentIoElement as BooleanIoElement;
				if (booleanIoElement == null)
				{
					continue;
				}

				if (booleanIoElement.ValueInverter != null)
				{
					result.X -= booleanIoElement.ValueInverter.DesiredSize.Width;
					result.Width += booleanIoElement.ValueInverter.DesiredSize.Width;
				}

				break;
			}

			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Rect GetTotalBounds()
		{
			var result = this.GetTotalBoundsWithDiagramOutputList();

			// Pads by 5 on every side; for example, (10, 10, 100, 50) becomes (5, 5, 110, 60).
			result = new Rect(result.X - 5, result.Y - 5, result.Width + 10, result.Height + 10);

			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rect GetTotalBoundsWithDiagramOutputList()
		{
			var blockWithoutConnectionsBounds = GetTotalBoundsWithoutAdditionalOutputs();
			Rect result = blockWithoutConnectionsBounds;
			if (this.HasAdditionalOutputs)
			{
				var additionalOutputBounds = GetTotalBoundsOfAdditionalOutputList();
				double height;
				// The height is the larger of the block's own height and the distance from this.Y
				// to the list's bottom edge. The width is the list's right edge coordinate, and
				// the origin resets to X and Y, dropping the left and top offsets.
				if (blockWithoutConnectionsBounds.Height > additionalOutputBounds.Y - this.Y + additionalOutputBounds.Height)
				{
					height = blockWithoutConnectionsBounds.Height;
				}
				else
				{
					height = additionalOutputBounds.Y - this.Y + additionalOutputBounds.Height;
				}
				result = new Rect(this.X, this.Y, additionalOutputBounds.X + additionalOutputBounds.Width, height);
			}

			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddAdditionalOutput(BlockIoPlaceholder blockOutputPlaceholder)
		{
			// The placeholder is retyped as Input, and its parent element's diagram output is
			// attached to this block under that same parent. The cast requires that parent to be a
			// BaseBlockIoElement, and adding the placeholder to _outputPlaceholders lets
			// SetPrintMode reach it.
			blockOutputPlaceholder.Type = BlockIoPlaceholderType.Input;

			var targetElement = (BaseBlockIoElement)blockOutputPlaceholder.ParentIoElement;
			var targetOutputPlaceholder = targetElement.DiagramOutputPlaceholder;
			targetOutputPlaceholder.ParentBlock = this;
			targetOutputPlaceholder.ParentIoElement = blockOutputPlaceholder.ParentIoElement;

			_outputPlaceholders.Add(blockOutputPlaceholder);
		}
		#endregion
	}
}
