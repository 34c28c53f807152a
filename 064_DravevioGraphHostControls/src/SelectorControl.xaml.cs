/*
 * Draws a selector block on a diagram: input pins, one to three output pins, straight lines
 * showing which inputs are routed to the outputs, and a control pin whose value picks the routing.
 * Changing ControlMode rebuilds the pins and lines through Reconstruct, while changes to
 * ControlPinValue, ControlPinEdge or the render size only re-route the existing lines.
 * UpdateGraphicsAndSelectedInputs is the shared path: it places each line between input and output
 * attachment points, fills SelectedInputPins, sizes and positions the control pin, marks default
 * pins and asks a parent GraphHostCanvas to redraw connections. OnRebindRequest ties
 * ControlPinValue to one bit-selected part of a bound parameter.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using Dravevio.GraphHost.Controls;
using Core.Lib.Interface;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using System.Linq.Expressions;
using Unity;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// Diagram component: Selector
    /// </summary>
    public partial class SelectorControl : GraphHostControl
    {
        /// <summary>
        /// Registers the two properties this class declares and gives the inherited ControlPinEdge
        /// a default of Top for selectors; each change callback leads into the shared redraw path.
        /// </summary>
        static SelectorControl()
        {
            // With the default of Undefined, Reconstruct builds no pins or lines, so nothing is
            // routed until a mode is set.
            ControlModeProperty = DependencyProperty.Register("ControlMode", typeof(ControlModes), typeof(SelectorControl), new UIPropertyMetadata(ControlModes.Undefined, ControlModeChanged));
            // A default of 0 selects the first input, or the first input of each pair in the
            // paired modes, once a mode is set.
            ControlPinValueProperty = DependencyProperty.Register("ControlPinValue", typeof(int), typeof(SelectorControl), new UIPropertyMetadata(0, ControlPinValueChanged));
            ControlPinEdgeProperty.OverrideMetadata(typeof(SelectorControl), new UIPropertyMetadata(ControlPinDirections.Top, ControlPinEdgeChanged));
        }

        /// <summary>
        /// Creates the component and registers its control pin
        /// </summary>
        public SelectorControl()
        {
            // ctrlPin is created from the XAML by InitializeComponent, so that call has to come
            // before the pin is added to ControlPins.
            InitializeComponent();
            ControlPins.Add(ctrlPin);
        }

        /// <summary>
        /// Available control modes
        /// </summary>
        public enum ControlModes
        {
            /// <summary>
            /// Reconstruct builds nothing for Undefined, and UpdateGraphicsAndSelectedInputs then
            /// returns early because both pin lists are empty.
            /// </summary>
            Undefined,
            /// <summary>
            /// In each named mode the first digit is the number of inputs Reconstruct creates and
            /// the second is the number of outputs and lines; Selector63 yields six inputs, three
            /// outputs and three lines.
            /// </summary>
            Selector21,
            Selector31,
            Selector41,
            /// <summary>
            /// Selector42 and Selector63 switch whole groups: value 0 routes the even-indexed
            /// inputs and any other value the odd-indexed ones.
            /// </summary>
            Selector42,
            Selector63
        }

        /// <summary>
        /// Control mode
        /// </summary>
        [Category("GraphHost")]
        public ControlModes ControlMode
        {
            get { return (ControlModes)GetValue(ControlModeProperty); }
            set { SetValue(ControlModeProperty, value); }
        }
        /// <summary>
        /// Assigned in the static constructor together with its change callback.
        /// </summary>
        public static readonly DependencyProperty ControlModeProperty;

        /// <summary>
        /// Control signal value
        /// </summary>
        [Category("GraphHost")]
        public int ControlPinValue
        {
            get { return (int)GetValue(ControlPinValueProperty); }
            set { SetValue(ControlPinValueProperty, value); }
        }
        /// <summary>
        /// Also assigned in the static constructor; its callback re-routes the lines without
        /// rebuilding the pins.
        /// </summary>
        public static readonly DependencyProperty ControlPinValueProperty;

        /// <summary>
        /// Dependency property changed callback of the <see cref="ControlMode"/> condition.
        /// </summary>
        /// <param name="sender">Indicates who sent the event.</param>
        /// <param name="e">Additional data.</param>
        public static void ControlModeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as SelectorControl).UpdateGraphicsAndSelectedInputs();
        }

        /// <summary>
        /// Handler for parameter group and ID updates.
        /// </summary>
        public override void OnRebindRequest()
        {
            // Without a data context there is nothing to resolve the parameter path against, so
            // the existing bindings stay as they are.
            if (DataContext == null)
            {
                return;
            }

            // Resolves ParameterGroup and ParameterId against the data context as an
            // IGraphHostDataContext; a null or empty path means neither binding below is set.
            var primaryParameterPath = Utils.GetDravevioParameterPath(ParameterGroup, ParameterId, GetValue(DataContextProperty) as IGraphHostDataContext);

            if (!string.IsNullOrEmpty(primaryParameterPath))
            {
                // PrimaryParameter is bound first because the next binding reads PrimaryParameter
                // as its Source when it is constructed; swapping the two lines would build that
                // binding on the previous parameter.
                BindingOperations.SetBinding(this, PrimaryParameterProperty, new Binding(primaryParameterPath));
                // One-way: the parameter's ValueAsObject flows into ControlPinValue through the
                // converter set to BitmaskPosition, and changes to ControlPinValue are not written
                // back. Each new value triggers ControlPinValueChanged, which re-routes the lines.
                BindingOperations.SetBinding(this, ControlPinValueProperty, new Binding("ValueAsObject") { Source = PrimaryParameter, Mode = BindingMode.OneWay, Converter = new Uint32ToInt32Converter { BitToTake = BitmaskPosition } });
            }
        }

        /// <summary>
        /// Update the core graphics
        /// </summary>
        public override void UpdateInternalVisuals()
        {
            // Passes false so the existing pins and lines are kept and only their coordinates, the
            // control pin and the default markings are recomputed.
            UpdateGraphicsAndSelectedInputs(false);
        }

        /// <summary>
        /// Is called when a component is rendered to the screen
        /// </summary>
        /// <param name="sizeInfo"></param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Line ends are taken from TranslatePoint on the laid-out pins, so they are recomputed
            // whenever the rendered size changes; the set of pins is left untouched.
            base.OnRenderSizeChanged(sizeInfo);
            UpdateGraphicsAndSelectedInputs(false);
        }

        /// <summary>
        /// Dependency property changed callback of the <see cref="ControlPinEdge"/> property.
        /// </summary>
        /// <param name="sender">Indicates who sent the event.</param>
        /// <param name="e">Additional data.</param>
        private static void ControlPinEdgeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The edge decides whether the control pin hangs down from the top or starts at the
            // first output, which UpdateInternalVisuals recomputes without rebuilding the pins.
            var instance = sender as SelectorControl;

            if (instance == null)
            {
                return;
            }

            // update the control visuals
            instance.UpdateInternalVisuals();
        }

        /// <summary>
        /// Dependency property changed callback of the <see cref="ControlPinValue"/> property.
        /// </summary>
        /// <param name="sender">Indicates who sent the event.</param>
        /// <param name="e">Additional data.</param>
        private static void ControlPinValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as SelectorControl).UpdateGraphicsAndSelectedInputs(false);
        }

        /// <summary>
        /// Reconstructs the display component
        /// </summary>
        private void Reconstruct()
        {
            // The visual bays and the InputPins/OutputPins lists are cleared together so that the
            // lists match the pins on screen; UpdateGraphicsAndSelectedInputs indexes these lists
            // directly.
            inputBay.Children.Clear();
            outputBay.Children.Clear();
            InputPins.Clear();
            OutputPins.Clear();

            // Removes the old connection lines; the update finds lines by type in this collection,
            // so leftover lines would shift the indices it uses.
            internalGraphics.Children.Clear();

            var mode = ControlMode;
            // Undefined, or any value without a case, leaves the bays, pin lists and graphics
            // empty.
            switch (mode)
            {
                case ControlModes.Selector21:
                    {
                        // Only the caps are set here; UpdateGraphicsAndSelectedInputs fills in the
                        // X and Y coordinates later.
                        internalGraphics.Children.Add(new Line { StrokeStartLineCap = PenLineCap.Round, StrokeEndLineCap = PenLineCap.Round });
                        for (int i = 0; i < 2; i++)
                        {
                            var iPin = new InputPin();
                            inputBay.Children.Add(iPin);
                            InputPins.Add(iPin);
                        }
                        var oPin = new OutputPin();
                        outputBay.Children.Add(oPin);
                        OutputPins.Add(oPin);
                        break;
                    }
                case ControlModes.Selector31:
                    {
                        internalGraphics.Children.Add(new Line { StrokeStartLineCap = PenLineCap.Round, StrokeEndLineCap = PenLineCap.Round });
                        for (int i = 0; i < 3; i++)
                        {
                            var iPin = new InputPin();
                            inputBay.Children.Add(iPin);
                            InputPins.Add(iPin);
                        }
                        var oPin = new OutputPin();
                        outputBay.Children.Add(oPin);
                        OutputPins.Add(oPin);
                        break;
                    }
                case ControlModes.Selector41:
                    {
                        internalGraphics.Children.Add(new Line { StrokeStartLineCap = PenLineCap.Round, StrokeEndLineCap = PenLineCap.Round });
                        for (int i = 0; i < 4; i++)
                        {
                            var iPin = new InputPin();
                            inputBay.Children.Add(iPin);
                            InputPins.Add(iPin);
                        }
                        var oPin = new OutputPin();
                        outputBay.Children.Add(oPin);
                        OutputPins.Add(oPin);
                        break;
                    }
                case ControlModes.Selector42:
                    {
                        // One line per output: Selector42 gets two lines, two outputs and four
                        // inputs, so each line switches between a pair of inputs.
                        for (int i = 0; i < 2; i++)
                            internalGraphics.Children.Add(new Line { StrokeStartLineCap = PenLineCap.Round, StrokeEndLineCap = PenLineCap.Round });
                        for (int i = 0; i < 4; i++)
                        {
                            var iPin = new InputPin();
                            inputBay.Children.Add(iPin);
                            InputPins.Add(iPin);
                        }
                        for (int i = 0; i < 2; i++)
                        {
                            var oPin = new OutputPin();
                            outputBay.Children.Add(oPin);
                            OutputPins.Add(oPin);
                        }
                        break;
                    }
                case ControlModes.Selector63:
                    {
                        // Selector63 uses three lines for three outputs over six inputs, with two
                        // candidate inputs per line.
                        for (int i = 0; i < 3; i++)
                            internalGraphics.Children.Add(new Line { StrokeStartLineCap = PenLineCap.Round, StrokeEndLineCap = PenLineCap.Round });
                        for (int i = 0; i < 6; i++)
                        {
                            var iPin = new InputPin();
                            inputBay.Children.Add(iPin);
                            InputPins.Add(iPin);
                        }
                        for (int i = 0; i < 3; i++)
                        {
                            var oPin = new OutputPin();
                            outputBay.Children.Add(oPin);
                            OutputPins.Add(oPin);
                        }
                        break;
                    }
            }
        }

        private void UpdateGraphicsAndSelectedInputs(bool bRequireReconstruct = true)
        {
            // Only the mode-change callback uses the default of true; value, edge and size changes
            // reuse the current pins.
            if (bRequireReconstruct)
                Reconstruct();

            // Covers Undefined mode and a control that has not been reconstructed yet, because the
            // indexing below needs at least one input and one output.
            if (InputPins.Count == 0 || OutputPins.Count == 0)
                return;

            var mode = ControlMode;
            // Lines come back in insertion order, so lines[k] is the k-th line Reconstruct added
            // and ends at OutputPins[k].
            var lines = internalGraphics.Children.OfType<Line>().ToArray();

            #region Reset
            // Set common attributes of the connection lines
            foreach (var line in lines)
            {
                line.Stroke = Brushes.Black;
                // IsInDefaultLine thickens every connection line to 3 instead of 1.
                if (IsInDefaultLine)
                    line.StrokeThickness = 3;
                else
                    line.StrokeThickness = 1;

                // Every line gets the same horizontal span, from the first input's attachment X to
                // the first output's attachment X, both translated into internalGraphics
                // coordinates; only the Y ends differ between lines.
                line.X1 = InputPins[0].TranslatePoint(InputPins[0].InternalAttachmentPoint, internalGraphics).X;
                line.X2 = OutputPins[0].TranslatePoint(OutputPins[0].InternalAttachmentPoint, internalGraphics).X;
            }

            foreach (var opin in OutputPins)
            {
                // Resets the spacing so that only the per-mode margins set below remain; the
                // single-output modes end up with no margin.
                opin.Margin = new Thickness(0);
            }
            #endregion

            // Read once so every branch below works from the same value.
            int valueToView = ControlPinValue;

            SelectedInputPins.Clear();

            #region Add the input attachments to the connections
            switch (mode)
            {
                case ControlModes.Selector21:
                    {
                        // For Selector21, 0 selects input 0 and any other value, negative values
                        // included, selects input 1.
                        if (valueToView == 0)
                        {
                            lines[0].Y1 = InputPins[0].TranslatePoint(InputPins[0].InternalAttachmentPoint, internalGraphics).Y;
                            SelectedInputPins.Add(InputPins[0]);
                        }
                        else
                        {
                            lines[0].Y1 = InputPins[1].TranslatePoint(InputPins[1].InternalAttachmentPoint, internalGraphics).Y;
                            SelectedInputPins.Add(InputPins[1]);
                        }
                        lines[0].Y2 = OutputPins[0].TranslatePoint(OutputPins[0].InternalAttachmentPoint, internalGraphics).Y;

                        break;
                    }
                case ControlModes.Selector31:
                    {
                        // Selector31 handles only 0, 1 and 2; for any other value no input is
                        // added to SelectedInputPins and Y1 keeps whatever value it had, while Y2
                        // is still set.
                        switch (valueToView)
                        {
                            case 0:
                                {
                                    lines[0].Y1 = InputPins[0].TranslatePoint(InputPins[0].InternalAttachmentPoint, internalGraphics).Y;
                                    SelectedInputPins.Add(InputPins[0]);
                                    break;
                                }
                            case 1:
                                {
                                    lines[0].Y1 = InputPins[1].TranslatePoint(InputPins[1].InternalAttachmentPoint, internalGraphics).Y;
                                    SelectedInputPins.Add(InputPins[1]);
                                    break;
                                }
                            case 2:
                                {
                                    lines[0].Y1 = InputPins[2].TranslatePoint(InputPins[2].InternalAttachmentPoint, internalGraphics).Y;
                                    SelectedInputPins.Add(InputPins[2]);
                                    break;
                                }
                        }

                        lines[0].Y2 = OutputPins[0].TranslatePoint(OutputPins[0].InternalAttachmentPoint, internalGraphics).Y;

                        break;
                    }
                case ControlModes.Selector41:
                    {
                        // As with Selector31, only 0 to 3 select an input; any other value leaves
                        // Y1 unchanged and SelectedInputPins empty.
                        switch (valueToView)
                        {
                            case 0:
                                {
                                    lines[0].Y1 = InputPins[0].TranslatePoint(InputPins[0].InternalAttachmentPoint, internalGraphics).Y;
                                    SelectedInputPins.Add(InputPins[0]);
                                    break;
                                }
                            case 1:
                                {
                                    lines[0].Y1 = InputPins[1].TranslatePoint(InputPins[1].InternalAttachmentPoint, internalGraphics).Y;
                                    SelectedInputPins.Add(InputPins[1]);
                                    break;
                                }
                            case 2:
                                {
                                    lines[0].Y1 = InputPins[2].TranslatePoint(InputPins[2].InternalAttachmentPoint, internalGraphics).Y;
                                    SelectedInputPins.Add(InputPins[2]);
                                    break;
                                }
                            case 3:
                                {
                                    lines[0].Y1 = InputPins[3].TranslatePoint(InputPins[3].InternalAttachmentPoint, internalGraphics).Y;
                                    SelectedInputPins.Add(InputPins[3]);
                                    break;
                                }
                        }

                        lines[0].Y2 = OutputPins[0].TranslatePoint(OutputPins[0].InternalAttachmentPoint, internalGraphics).Y;

                        break;
                    }
                case ControlModes.Selector42:
                    {
                        // Value 0 routes inputs 0 and 2 to outputs 0 and 1; any other value routes
                        // inputs 1 and 3, so each output switches between an adjacent pair of
                        // inputs.
                        if (valueToView == 0)
                        {
                            lines[0].Y1 = InputPins[0].TranslatePoint(InputPins[0].InternalAttachmentPoint, internalGraphics).Y;
                            SelectedInputPins.Add(InputPins[0]);
                            lines[1].Y1 = InputPins[2].TranslatePoint(InputPins[2].InternalAttachmentPoint, internalGraphics).Y;
                            SelectedInputPins.Add(InputPins[2]);
                        }
                        else
                        {
                            lines[0].Y1 = InputPins[1].TranslatePoint(InputPins[1].InternalAttachmentPoint, internalGraphics).Y;
                            SelectedInputPins.Add(InputPins[1]);
                            lines[1].Y1 = InputPins[3].TranslatePoint(InputPins[3].InternalAttachmentPoint, internalGraphics).Y;
                            SelectedInputPins.Add(InputPins[3]);
                        }
                        // An 8-unit bottom margin on the first output and an 8-unit top margin on
                        // the second push the two outputs apart vertically.
                        OutputPins[0].Margin = new Thickness(0, 0, 0, 8);
                        OutputPins[1].Margin = new Thickness(0, 8, 0, 0);
                        lines[0].Y2 = OutputPins[0].TranslatePoint(OutputPins[0].InternalAttachmentPoint, internalGraphics).Y;
                        lines[1].Y2 = OutputPins[1].TranslatePoint(OutputPins[1].InternalAttachmentPoint, internalGraphics).Y;
                        break;
                    }
                case ControlModes.Selector63:
                    {
                        // As in Selector42, value 0 selects inputs 0, 2 and 4, and any other value
                        // selects inputs 1, 3 and 5.
                        if (valueToView == 0)
                        {
                            lines[0].Y1 = InputPins[0].TranslatePoint(InputPins[0].InternalAttachmentPoint, internalGraphics).Y;
                            SelectedInputPins.Add(InputPins[0]);
                            lines[1].Y1 = InputPins[2].TranslatePoint(InputPins[2].InternalAttachmentPoint, internalGraphics).Y;
                            SelectedInputPins.Add(InputPins[2]);
                            lines[2].Y1 = InputPins[4].TranslatePoint(InputPins[4].InternalAttachmentPoint, internalGraphics).Y;
                            SelectedInputPins.Add(InputPins[4]);
                        }
                        else
                        {
                            lines[0].Y1 = InputPins[1].TranslatePoint(InputPins[1].InternalAttachmentPoint, internalGraphics).Y;
                            SelectedInputPins.Add(InputPins[1]);
                            lines[1].Y1 = InputPins[3].TranslatePoint(InputPins[3].InternalAttachmentPoint, internalGraphics).Y;
                            SelectedInputPins.Add(InputPins[3]);
                            lines[2].Y1 = InputPins[5].TranslatePoint(InputPins[5].InternalAttachmentPoint, internalGraphics).Y;
                            SelectedInputPins.Add(InputPins[5]);
                        }
                        lines[0].Y2 = OutputPins[0].TranslatePoint(OutputPins[0].InternalAttachmentPoint, internalGraphics).Y;
                        lines[1].Y2 = OutputPins[1].TranslatePoint(OutputPins[1].InternalAttachmentPoint, internalGraphics).Y;
                        lines[2].Y2 = OutputPins[2].TranslatePoint(OutputPins[1].InternalAttachmentPoint, internalGraphics).Y;
                        // Equal 8-unit top and bottom margins space the three outputs evenly.
                        OutputPins[0].Margin = new Thickness(0, 8, 0, 8);
                        OutputPins[1].Margin = new Thickness(0, 8, 0, 8);
                        OutputPins[2].Margin = new Thickness(0, 8, 0, 8);
                        break;
                    }
            }
            #endregion

            #region Adjust the control presenter
            // The attachment points of the first and last outputs, in internalGraphics
            // coordinates, mark the vertical range the control pin spans.
            var topTop = OutputPins.First().TranslatePoint(OutputPins.First().InternalAttachmentPoint, internalGraphics);
            var bottomTop = OutputPins.Last().TranslatePoint(OutputPins.Last().InternalAttachmentPoint, internalGraphics);

            // Adjust the horizontal position of the pin
            var lastLine = lines.Last();
            // Because every line shares the same X1 and X2, this is the distance from the input
            // attachments to the output attachments, minus 1; with X1 = 10 and X2 = 50 the pin
            // sits at Left = 39.
            ctrlPin.SetValue(Canvas.LeftProperty, lastLine.X2 - lastLine.X1 - 1);

            // On the Top edge the pin runs from y = 0 to just above the last output, with the
            // connector at the top and the internal point at the bottom; bottomTop.Y = 60 gives
            // Height 59. Otherwise it starts at the first output's Y, its Height is the last
            // output's Y, and the connector and internal points swap ends.
            if (ControlPinEdge == ControlPinDirections.Top)
            {
                // Adjust height of the control pin
                ctrlPin.Height = bottomTop.Y - 1;

                // Adjust position of the control pin
                ctrlPin.SetValue(Canvas.TopProperty, 0.0);

                // Adjust the connection points for tops/bottoms
                ctrlPin.ConnectorAttachmentPoint = new Point(8, 0);
                ctrlPin.InternalAttachmentPoint = new Point(8, ctrlPin.Height);
            }
            else
            {
                // Adjust height of the control pin
                ctrlPin.Height = bottomTop.Y;

                // Adjust position of the control pin
                ctrlPin.SetValue(Canvas.TopProperty, topTop.Y);

                // Adjust the connection points for tops/bottoms
                ctrlPin.ConnectorAttachmentPoint = new Point(8, ctrlPin.Height);
                ctrlPin.InternalAttachmentPoint = new Point(8, 0);
            }
            #endregion

            #region Handle default values
            for (int i = 0; i < InputPins.Count; i++)
            {
                // A negative DefaultInputIndex lets every input follow IsInDefaultLine; otherwise
                // only the input at that index does and the rest are cleared. With
                // DefaultInputIndex = 2 in Selector41, only InputPins[2] follows it.
                if (DefaultInputIndex < 0 || DefaultInputIndex == i)
                {
                    InputPins[i].IsDefaultPin = IsInDefaultLine;
                }
                else
                {
                    InputPins[i].IsDefaultPin = false;
                }
            }
            for (int i = 0; i < OutputPins.Count; i++)
            {
                // Outputs follow IsInDefaultLine whatever DefaultInputIndex is.
                OutputPins[i].IsDefaultPin = IsInDefaultLine;
            }

            // Update the connection visuals of the parent canvas
            var gParent = Parent as GraphHostCanvas;
            // Only a GraphHostCanvas parent is told to redraw its connections, so the wires
            // attached to these pins follow their new positions; under any other parent nothing is
            // redrawn.
            if (gParent != null)
            {
                gParent.UpdateConnectionVisuals();
            }
            #endregion
        }
    }
}
