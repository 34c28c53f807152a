/*
 * A boolean diagram output for parameters that shows either a value checkbox or an address view.
 * In the address view, the address text uses the BusCurrentStateWriteParameterBrush color. The
 * viewer is centered vertically and placed a quarter of the width in. Each measure pass sets a
 * boolean tooltip while the viewer is a child, and clears it otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Abstract;

namespace Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs
{
    public class ParameterBooleanDiagramOutput : BooleanDiagramOutput
    {
        public ParameterBooleanDiagramOutput()
        {
        }

        public ParameterBooleanDiagramOutput(string name, string shortName) : base(name, shortName)
        {
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown));
        }

        protected override void OnUnloaded()
        {
            base.OnUnloaded();
            // Removal works with a fresh delegate because delegates for the same method and target
            // compare equal.
            RemoveHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown));
        }

        protected override string GetDefaultDisplayName()
        {
            return Localization.Localization.GetString("PARAMETER");
        }
        
        protected override string GetDefaultShortName()
        {
            return Localization.Localization.GetString("PARAMETER_SHORTNAME");
        }

        /// <summary>
        /// Recomputed on every access, so each read of ValueViewer reapplies the address text
        /// foreground.
        /// </summary>
        internal override UIElement ValueViewer => GetValueViewer();

        protected override UIElement GetValueViewer()
        {
            if (DisplayMode == IoDisplayMode.Value)
            {
                return ValueCheckBox;
            }

            // A child that is not a TextBlock is returned without recoloring.
            if (!(AddressViewBox.Child is TextBlock addressTextBlock))
                return AddressViewBox;
            addressTextBlock.Foreground = FindResource("BusCurrentStateWriteParameterBrush") as Brush;

            return AddressViewBox;
        }

        protected override void ArrangeViewer(UIElement element, Size arrangeBounds)
        {
            if (element == null)
                return;

            UpdateAddressViewer();

            // Example: with DesiredSize 80x40 and an element of 20x16, x = 80/4 - 2 = 18 and y =
            // 20 - 8 = 12.
            element.Arrange(new Rect(DesiredSize.Width / 4.0 - 2.0, DesiredSize.Height / 2.0 - element.DesiredSize.Height / 2.0, element.DesiredSize.Width, element.DesiredSize.Height));
        }

        protected override Size MeasureOverride(Size constraint)
        {
            Size result = base.MeasureOverride(constraint);

            // Value mode tests the checkbox and any other mode tests AddressViewBox, since
            // ValueViewer calls GetValueViewer.
            if (InternalChildren.Contains(ValueViewer))
            {
                ToolTip = CreateBooleanToolTip();
                if (ValueCheckBox != null)
                {
                    // The inner checkbox gets the same tooltip, so hovering over it shows the text
                    // too.
                    ValueCheckBox.BooleanValueCheckBox.ToolTip = ToolTip;
                }
            }
            else
            {
                ToolTip = null;
            }

            return result;
        }
    }
}
