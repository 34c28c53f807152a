/*
 * Base for IO group figures: the constructor looks up two fill brushes, GetIoGroupName renders the
 * name as text, and DeepCopy carries the name into the copy. Subclasses draw their shape in
 * RenderIoGroupFigure and pick a brush from the same blockIsSelected flag as the label, so the
 * figure and its name share a colour.
 */
using System.Windows;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Resources;
using Dravevio.NextGenAP.Core.BaseClasses;
using Core.Lib.Extensions;

namespace Dravevio.NextGenAP.Controls.IoGroups
{
    /// <summary>
    /// base for IO groups
    /// </summary>
    public abstract class BaseIoGroup : BaseElement
    {
        /// <summary>
        /// The brush for an unselected block, and below it the brush for a selected one; each is
        /// null if the found resource is not a Brush.
        /// </summary>
        protected Brush _fillBrush;
        protected Brush _fillBrushWhenBlockSelected;
        

        /// <summary>
        /// IoGroup name
        /// </summary>
        public string IoGroupName { get; set; }

        /// <summary>
        /// Gets/Sets point where text shall be inserted.
        /// </summary>
        public Point TextPosition { get; protected set; }

        protected BaseIoGroup()
        {
            _fillBrush = FindResource("BlockItemIoGroupFill") as Brush;
            _fillBrushWhenBlockSelected =
                FindResource("BlockItemIoGroupFillWhenSelected") as Brush;
        }

        public FormattedText GetIoGroupName(bool blockIsSelected)
        {
            // A null name yields empty text rather than passing null to FormattedText.
            string text = IoGroupName ?? string.Empty;

            // The name is drawn left to right at a fixed size of 10, in the default typeface.
            return new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                ResourceConstants.DefaultTypeface, 10, blockIsSelected ? _fillBrushWhenBlockSelected : _fillBrush,
                this.GetPixelsPerDip());
        }

        /// <inheritdoc />
        public override BaseElement DeepCopy()
        {
            BaseIoGroup result = base.DeepCopy() as BaseIoGroup;

            if (result != null)
            {
                // string.Copy gives the copy its own string instance, and a null name stays null.
                result.IoGroupName = IoGroupName != null ? string.Copy(IoGroupName) : null;
            }


            return result;
        }

        public abstract void RenderIoGroupFigure(DrawingContext drawingContext, Point point, bool blockIsSelected);
    }
}
