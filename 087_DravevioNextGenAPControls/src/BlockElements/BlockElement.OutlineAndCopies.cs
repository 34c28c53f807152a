/*
 * Builds the outline of a block as a WPF path figure, and makes deep and shallow copies of a
 * block. The outline is a rectangle of the block's default width, at least as tall as the
 * requested minimum height. After the rectangle, points climb the left edge, one per visible input
 * placeholder. Placeholders without an attached IoElement are drawn as shadow inputs and reported
 * back to the caller. Both copy methods build a fresh instance of the runtime type by reflection,
 * then replace its placeholder collections with clones and copy the extension handle state. The
 * last method pads or trims the input list and is used only by unit tests.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.BlockElements
{
    public partial class BlockElement : BaseElement, ISelectable, IOrdered
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal PathFigure BuildOutlineFigure(double minimumHeight, out List<PlaceholderDrawingData> placeholderDrawingData)
        {
            PathFigure figure = new PathFigure();
            // The height grows only when minimumHeight exceeds the default: a default of 60 with a
            // minimum of 90 gives 90, while a minimum of 40 keeps 60.
            double blockHeight = Math.Max(DefaultSize.Height, minimumHeight);
            placeholderDrawingData = new List<PlaceholderDrawingData>();
            // These four points trace top-left, top-right, bottom-right and bottom-left, so the
            // outline then runs back up along the left edge at x = 0.
            AddLineTo(figure, 0, 0);
            AddLineTo(figure, DefaultSize.Width, 0);
            AddLineTo(figure, DefaultSize.Width, blockHeight);
            AddLineTo(figure, 0, blockHeight);

            // Iterating from the last index down makes y shrink at each step, so the points keep
            // climbing from the bottom-left corner toward the top.
            for (int i = VisibleInputPlaceholders.Count - 1; i >= 0; i--)
            {
                // Handle rows are 45 units apart, counted from _titleHeight plus 2; with _titleHeight
                // = 0 and i = 1 this gives 47 before snapping.
                double y = _titleHeight + 2 + 45d * i;
                // Continuing the example, 47 % 15 = 2, so y becomes 47 + 2 + 2 = 51; a placeholder
                // 20 units tall then puts the point at 71.
                double additiveHeight = y % 15;
                y += additiveHeight + 2;
                // The edge point sits at the bottom of the placeholder, not its top.
                y += VisibleInputPlaceholders[i].RenderSize.Height;
                AddLineTo(figure, 0, y);

                var placeholder = VisibleInputPlaceholders[i];
                if (placeholder == null)
                {
                    continue;
                }

                Point location = new Point(0, y);
                // Connected placeholders contribute only their edge point; only unconnected ones
                // are drawn as a shadow and added to placeholderDrawingData.
                if (placeholder.IoElement != null)
                {
                    continue;
                }

                // The placeholder receives the figure and the same location that is then recorded,
                // so its shadow and the drawing data refer to one point.
                placeholder.GetShadowInstanceInputData(figure, location);
                placeholderDrawingData.Add(new PlaceholderDrawingData(placeholder, location));
            }

            // Closing the figure joins the last left-edge point back to the start at (0, 0).
            figure.IsClosed = true;
            return figure;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddLineTo(PathFigure figure, double x, double y)
        {
            // Each segment is stroked, so every edge of the outline is drawn.
            figure.Segments.Add(new LineSegment(new Point(x, y), true));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override BaseElement DeepCopy()
        {
            var selfType = GetType();

            // When any public constructor takes a BlockType, the copy is created with this block's
            // _blockType; otherwise the parameterless constructor is used.
            var copy = selfType.GetConstructors().Any(constructor => constructor.GetParameters().Any(parameter => parameter.ParameterType == typeof(BlockType)))
                ? Activator.CreateInstance(selfType, new object[] { _blockType }) as BlockElement
                : Activator.CreateInstance(selfType) as BlockElement;

            SetBasicProperties(copy);

            if (copy == null)
            {
                return null;
            }

            copy._formattedText = _formattedText;
            // The placeholders made by the new instance's constructor are dropped and replaced
            // with clones of this block's placeholders.
            copy.InputPlaceholders.Clear();

            // Each placeholder is cloned through its own DeepCopy, keeping the original order.
            var blockIoPlaceholderClones = InputPlaceholders.Select(placeholder => placeholder.DeepCopy() as BlockIoPlaceholder)
                .ToList();

            var inputPlaceholders = new ObservableCollection<BlockIoPlaceholder>();
            blockIoPlaceholderClones.ForEach(inputPlaceholders.Add);
            copy.InputPlaceholders = inputPlaceholders;

            copy._outputPlaceholders.Clear();

            var outputPlaceholderClones = _outputPlaceholders.Select(placeholder => placeholder.DeepCopy() as BlockIoPlaceholder)
                .ToList();

            var outputPlaceholders = new ObservableCollection<BlockIoPlaceholder>();
            outputPlaceholderClones.ForEach(outputPlaceholders.Add);

            // Outputs are assigned through SetOutputPlaceholders, while inputs are set through the
            // InputPlaceholders property.
            copy.SetOutputPlaceholders(outputPlaceholders);

            copy.IsExtendable = IsExtendable;
            copy.MinVisibleInputCount = MinVisibleInputCount;
            copy.MaxVisibleInputCount = MaxVisibleInputCount;
            copy.ExecutionId = ExecutionId;
            copy.BlockIdentifier = BlockIdentifier;

            copy.ExtensionHandle.AdditiveInputGroups.Clear();
            // The copy receives the same group entries, added one by one; the groups themselves
            // are not cloned.
            ExtensionHandle.AdditiveInputGroups.ForEach(copy.ExtensionHandle.AdditiveInputGroups.Add);
            copy.ExtensionHandle.DestinationIndexForNextAdditiveInputGroup = ExtensionHandle.DestinationIndexForNextAdditiveInputGroup;
            copy.ExtensionHandle.Position = ExtensionHandle.Position;
            copy.ExtensionHandle.Visibility = ExtensionHandle.Visibility;

            return copy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override BaseElement ShallowCopy()
        {
            var selfType = GetType();

            var copy = selfType.GetConstructors().Any(constructor => constructor.GetParameters().Any(parameter => parameter.ParameterType == typeof(BlockType)))
                ? Activator.CreateInstance(selfType, new object[] { _blockType }) as BlockElement
                : Activator.CreateInstance(selfType) as BlockElement;

            // The new instance and its constructor-made inputs are unregistered before being
            // discarded. Unlike DeepCopy, this copy keeps no formatted text, ExecutionId or
            // BlockIdentifier and skips SetBasicProperties.
            copy.Unregister();

            foreach (var placeholder in copy.InputPlaceholders)
            {
                placeholder.Unregister();
            }

            copy.InputPlaceholders.Clear();

            // Placeholders are cloned with their own ShallowCopy rather than DeepCopy.
            var blockIoPlaceholderClones = InputPlaceholders.Select(placeholder => placeholder.ShallowCopy() as BlockIoPlaceholder)
                .ToList();

            var inputPlaceholders = new ObservableCollection<BlockIoPlaceholder>();
            blockIoPlaceholderClones.ForEach(inputPlaceholders.Add);
            copy.InputPlaceholders = inputPlaceholders;

            copy._outputPlaceholders.Clear();

            var outputPlaceholderClones = _outputPlaceholders.Select(placeholder => placeholder.ShallowCopy() as BlockIoPlaceholder)
                .ToList();

            var outputPlaceholders = new ObservableCollection<BlockIoPlaceholder>();
            outputPlaceholderClones.ForEach(outputPlaceholders.Add);

            copy.SetOutputPlaceholders(outputPlaceholders);

            copy.IsExtendable = IsExtendable;
            copy.MinVisibleInputCount = MinVisibleInputCount;
            copy.MaxVisibleInputCount = MaxVisibleInputCount;

            copy.ExtensionHandle.AdditiveInputGroups.Clear();
            ExtensionHandle.AdditiveInputGroups.ForEach(copy.ExtensionHandle.AdditiveInputGroups.Add);
            copy.ExtensionHandle.DestinationIndexForNextAdditiveInputGroup = ExtensionHandle.DestinationIndexForNextAdditiveInputGroup;
            copy.ExtensionHandle.Position = ExtensionHandle.Position;
            copy.ExtensionHandle.Visibility = ExtensionHandle.Visibility;

            return copy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetInputCountForNonExpandableBlocks_ONLY_UNIT_TESTS(int newInputCount, BlockType type)
        {
            // With 3 inputs, a newInputCount of 5 appends 2 placeholders: analog ones for Numeric
            // blocks, digital ones otherwise. A newInputCount of 1 removes the last 2, and an
            // equal count changes nothing.
            if (newInputCount >= InputPlaceholders.Count)
            {
                int inputsToAdd = newInputCount - InputPlaceholders.Count;
                for (int i = 0; i < inputsToAdd; i++)
                {
                    InputPlaceholders.Add(type != BlockType.Numeric
                        ? new DigitalInputPlaceholder()
                        : (BlockIoPlaceholder)new AnalogInputPlaceholder());
                }
            }
            else if (newInputCount <= InputPlaceholders.Count)
            {
                int inputsToRemove = InputPlaceholders.Count - newInputCount;
                for (int i = 0; i < inputsToRemove; i++)
                {
                    // Removal always takes the last entry, so the earliest inputs are kept.
                    InputPlaceholders.RemoveAt(InputPlaceholders.Count - 1);
                }
            }

        }
    }
}
