/*
 * Two numeric diagram output elements built on NumericDiagramOutput, each taking its default
 * display and short names from resources, picking the value or address view box to show, and
 * placing it inside its own bounds. The parameter element attaches a left-button handler while it
 * is loaded and detaches it on unload. It also sets a tooltip during measure whenever its viewer
 * is a child.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Core.BaseClasses;

namespace Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.NumericDiagramOutputs
{
    public class ParameterNumericDiagramOutput : NumericDiagramOutput
    {
        public ParameterNumericDiagramOutput()
        {
        }

        public ParameterNumericDiagramOutput(string name, string shortName) : base(name, shortName)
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
            // A new delegate over the same instance and method compares equal, so this removes the
            // handler added in OnLoaded.
            RemoveHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown));
        }

        protected override string GetDefaultDisplayName()
        {
            // FindResource throws if the key is not found, and the cast throws if the resource is
            // not a string.
            return (string)FindResource("Parameter");
        }

        protected override string GetDefaultShortName()
        {
            return (string)FindResource("Parameter_ShortName");
        }

        /// <summary>
        /// Each read calls GetValueViewer again, so it re-picks the box and re-sets the text
        /// colour.
        /// </summary>
        internal override UIElement ValueViewer => GetValueViewer();

        protected override UIElement GetValueViewer()
        {
            var valueArea = (DisplayMode == IoDisplayMode.Value)
                ? ValueViewBox
                : AddressViewBox;

            // If the resource is not a Brush, the "as" cast yields null and the foreground is
            // cleared.
            if (valueArea.Child is TextBlock valueElement)
                valueElement.Foreground = FindResource("Basic_Model_Foreground") as Brush;

            return valueArea;
        }

        protected override void ArrangeViewer(UIElement element, Size arrangeBounds)
        {
            if (element != null)
            {
                UpdateAddressViewer();
                // The viewer starts one third across plus one and is centred vertically. For
                // example, a desired size of 90×30 with a 20-high element gives x = 31 and y = 15
                // − 10 = 5.
                element.Arrange(new Rect(
                    DesiredSize.Width / 3 + 1,
                    DesiredSize.Height / 2 - element.DesiredSize.Height / 2,
                    element.DesiredSize.Width,
                    element.DesiredSize.Height));
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            var desiredSize = base.MeasureOverride(constraint);

            // The tooltip is only present while the current viewer is one of the panel's children.
            if (InternalChildren.Contains(ValueViewer))
                ToolTip = CreateNumericToolTip();
            else
                ToolTip = null;

            return desiredSize;
        }
    }

    public class AnalogDiagramOutput : NumericDiagramOutput
    {
        public AnalogDiagramOutput()
        {
        }

        public AnalogDiagramOutput(string name, string shortName) : base(name, shortName)
        {
        }

        protected override string GetDefaultDisplayName()
        {
            return (string)FindResource("Analog_Output");
        }

        protected override string GetDefaultShortName()
        {
            return (string)FindResource("Analog_Output_ShortName");
        }

        protected override UIElement GetValueViewer()
        {
            var valueViewer = (UIElement)null;

            // The address box is used in Address mode, or when the model is shown in the card or
            // diagram and the mode is not Value. Otherwise the value box is used, with its text
            // aligned left.
            if ((DisplayMode == IoDisplayMode.Address) || ((ShowModelInCard || ShowModelAndValueInDiagram) && (DisplayMode != IoDisplayMode.Value)))
            {
                valueViewer = AddressViewBox;
            }
            else
            {
                valueViewer = ValueViewBox;

                if (ValueViewBox.Child is TextBlock valueControl)
                    valueControl.TextAlignment = TextAlignment.Left;
            }

            return valueViewer;
        }

        protected override void ArrangeViewer(UIElement element, Size arrangeBounds)
        {
            // The same test as in GetValueViewer, so only the address box is arranged here: at the
            // left edge and centred vertically. In the value case this method arranges nothing.
            if ((DisplayMode == IoDisplayMode.Address)
                || ((ShowModelInCard || ShowModelAndValueInDiagram) && (DisplayMode != IoDisplayMode.Value)))
            {
                if (element != null)
                {
                    element.Arrange(new Rect(
                        0,
                        DesiredSize.Height / 2 - element.DesiredSize.Height / 2,
                        element.DesiredSize.Width,
                        element.DesiredSize.Height));
                }
            }
        }
    }
}
