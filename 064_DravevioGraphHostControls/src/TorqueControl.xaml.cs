/*
 * Draws a function-selector block. Each entry of funcList gets a pin on an arc around the output
 * pin, fed by two horizontal lines from two vertical buses that carry inputs A and B. Four fixed
 * pins (zero, speed, torque and power) sit on the same arc. A selector line runs from the pin
 * chosen by SelectedFunctionIndex to that hub, and the selected inputs are reported to the parent
 * canvas. The list pins and lines are built once on Loaded; later size, angle or index changes
 * only reposition them through UpdateInternalConnections.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Core.Lib.Interface;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// Interaction logic for TorqueControl.xaml
    /// </summary>
    public partial class TorqueControl
    {
        #region Constructor

        /// <summary>
        /// Pin order in InputPins matters: index 1 is inputA, 2 is inputB and 3 is internalPin4,
        /// which the selection switch in UpdateInternalConnections addresses by position.
        /// </summary>
        public TorqueControl()
        {
            InitializeComponent();

            this.InputPins.Add(internalPin1);
            this.InputPins.Add(inputA);
            this.InputPins.Add(inputB);
            this.InputPins.Add(internalPin4);

            this.ControlPins.Add(ctrlPin);

            this.OutputPins.Add(outPin);
            Loaded += TorqueControl_Loaded;
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Angle in degrees that trims both ends of the arc the list pins are spread over; with the
        /// default 40 the pins use the 100 degrees between 40 and 140.
        /// </summary>
        public static readonly DependencyProperty ConnectorArcStartAngleProperty =
            DependencyProperty.Register("ConnectorArcStartAngle", typeof(double), typeof(TorqueControl), new UIPropertyMetadata(40.0, ConnectorArcStartAngleChanged));

        /// <summary>
        /// Active function: 2, 3 and 8 pick the speed, torque and power pins, 4 to 7 pick list pins
        /// 0 to 3, and values outside 2 to 9 point the selector at the zero pin.
        /// </summary>
        public static readonly DependencyProperty SelectedFunctionIndexProperty =
            DependencyProperty.Register("SelectedFunctionIndex", typeof(int), typeof(TorqueControl), new UIPropertyMetadata(0, SelectedFunctionIndexChanged));

        #endregion

        #region Properties

        [System.ComponentModel.Category("GraphHost")]
        public double ConnectorArcStartAngle
        {
            get { return (double)GetValue(ConnectorArcStartAngleProperty); }
            set { SetValue(ConnectorArcStartAngleProperty, value); }
        }

        [System.ComponentModel.Category("GraphHost")]
        public int SelectedFunctionIndex
        {
            get { return (int)GetValue(SelectedFunctionIndexProperty); }
            set { SetValue(SelectedFunctionIndexProperty, value); }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Binds PrimaryParameter to the path resolved from ParameterGroup, ParameterId and the
        /// data context, then drives SelectedFunctionIndex one-way from that parameter's
        /// ValueAsObject through Uint32ToInt32Converter; nothing is bound without a data context or
        /// with a null or empty path.
        /// </summary>
        public override void OnRebindRequest()
        {
            if (this.DataContext == null)
                return;

            string bindingPath = Utils.GetDravevioParameterPath(this.ParameterGroup, this.ParameterId, GetValue(FrameworkElement.DataContextProperty) as IGraphHostDataContext);
            if (!string.IsNullOrEmpty(bindingPath))
            {
                BindingOperations.SetBinding(this, PrimaryParameterProperty, new Binding(bindingPath));

                Uint32ToInt32Converter c = new Uint32ToInt32Converter();
                // Source takes the PrimaryParameter object present right after the binding above,
                // so that binding must be set first; a later change of PrimaryParameter leaves
                // this binding on the old object until the next rebind.
                BindingOperations.SetBinding(this, TorqueControl.SelectedFunctionIndexProperty, new Binding("ValueAsObject")
                {
                    Source = this.PrimaryParameter,
                    Mode = BindingMode.OneWay,
                    Converter = c
                });
            }
        }

        /// <summary>
        /// Repositions only, so it moves pins and lines already created on Loaded.
        /// </summary>
        public override void UpdateInternalVisuals()
        {
            UpdateInternalConnections(false);
        }

        /// <summary>
        /// A new size moves the hub and the list rows, so the layout is recomputed.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            UpdateInternalConnections(false);
        }

        #endregion

        #region Dependency Property Methods

        private static void ConnectorArcStartAngleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TorqueControl blc = sender as TorqueControl;
            if (blc != null)
                blc.UpdateInternalConnections(false);
        }

        private static void SelectedFunctionIndexChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as TorqueControl).UpdateInternalConnections(false);
        }

        #endregion

        #region Helper Methods

        private void ConstructConnections()
        {
            this.internalGraphicsArea.Children.Clear();

            foreach (var item in this.funcList.Items)
            {
                CornerInputPin p = new CornerInputPin();
                this.internalGraphicsArea.Children.Add(p);

                Line l1 = new Line();
                l1.Stroke = Brushes.Black;
                l1.StrokeThickness = 1;
                this.internalGraphicsArea.Children.Add(l1);

                Line l2 = new Line();
                l2.Stroke = Brushes.Black;
                l2.StrokeThickness = 1;
                this.internalGraphicsArea.Children.Add(l2);
            }
        }

        /// <summary>
        /// Depth-first search returning the first descendant of the given type, testing each child
        /// before descending into it; returns null when none exists.
        /// </summary>
        private TChildItem FindVisualChild<TChildItem>(DependencyObject obj)
            where TChildItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                if (child != null && child is TChildItem)
                    return (TChildItem)child;

                else
                {
                    TChildItem childOfChild = FindVisualChild<TChildItem>(child);

                    if (childOfChild != null)
                        return childOfChild;
                }
            }

            return default(TChildItem);
        }

        /// <summary>
        /// The only full rebuild; every other caller passes false and reuses what this created.
        /// </summary>
        private void TorqueControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateInternalConnections(true);
        }

        /// <summary>
        /// Lays everything out from the output pin's position and the rows of funcList, recreating
        /// pins and lines first when asked. List pins, fixed pins and labels come first, then the
        /// selector line, the control pin and the default-pin flags.
        /// </summary>
        private void UpdateInternalConnections(bool bRequiresReconstruction)
        {
            if (bRequiresReconstruction)
                ConstructConnections();

            CornerInputPin[] connectionPoints = this.internalGraphicsArea.Children.OfType<CornerInputPin>().ToArray();
            Line[] connectionLines = this.internalGraphicsArea.Children.OfType<Line>().ToArray();

            // count is the number of pins built at the last rebuild; the loop below assumes
            // funcList still holds at least that many items.
            int count = connectionPoints.Count();

            // X positions of the two vertical buses: internalLine1 carries input A at 35,
            // internalLine2 carries input B at 48.
            int lineAXPos = 35;
            int lineBXPos = 48;

            // Hub point in graphics-area coordinates; the arc, the selector line's end and the
            // control pin are all placed from it.
            var midpoint = outPin.TranslatePoint(outPin.InternalAttachmentPoint, internalGraphicsArea);

            // Inputs A and B go at half and one and a half times the hub height, less 8; with
            // midpoint.Y 100 their tops are 42 and 142.
            inputA.SetValue(Canvas.TopProperty, midpoint.Y - midpoint.Y / 2 - 8);
            inputB.SetValue(Canvas.TopProperty, midpoint.Y + midpoint.Y / 2 - 8);

            // Radius grows with the entry count and is capped at 80: 4 entries give 20 + 4/12 · 60
            // = 40, and 12 or more give 80.
            double r = 20 + (count / 12.0) * 60.0;

            if (r > 80.0)
                r = 80.0;

            for (int i = 0; i < count; i++)
            {
                // Reaches the dtgrid element inside each item's template, which needs the
                // ListBoxItem containers to be generated.
                ListBoxItem lbItem = (ListBoxItem)funcList.ItemContainerGenerator.ContainerFromItem(funcList.Items[i]);

                ContentPresenter myContentPresenter = FindVisualChild<ContentPresenter>(lbItem);

                Grid myUIElement = (Grid)myContentPresenter.ContentTemplate.FindName("dtgrid", myContentPresenter);

                double elementWidth = myUIElement.ActualWidth;
                // Margins are included so that elementHeight / 2 lands mid-row.
                double elementHeight = myUIElement.ActualHeight + myUIElement.Margin.Top + myUIElement.Margin.Bottom;

                var xpos = 35;

                var p = myUIElement.TranslatePoint(new Point(xpos, elementHeight / 2), this.internalGraphicsArea);
                connectionPoints[i].ConnectorAttachmentPoint = new System.Windows.Point(p.X, p.Y);

                // Spreads pins from astart up to, but not reaching, π - astart, the first item
                // highest; angle 0 points straight down from the hub and π/2 straight left. With 4
                // items at 40 degrees, i = 0 gets 3/4 · 100 + 40 = 115 degrees, then 90, 65 and
                // 40.
                double angle = (double)(count - 1 - i) / count;
                double astart = Utils.Deg2Rad(ConnectorArcStartAngle);
                angle = angle * (System.Math.PI - astart * 2.0) + astart;
                Vector v = new Vector(-System.Math.Sin(angle) * r, System.Math.Cos(angle) * r);
                connectionPoints[i].InternalAttachmentPoint = midpoint + v;

                connectionLines[i * 2].X1 = lineAXPos;
                connectionLines[i * 2].X2 = p.X;
                connectionLines[i * 2].Y1 = p.Y - 4;
                connectionLines[i * 2].Y2 = p.Y - 4;

                connectionLines[i * 2 + 1].X1 = lineBXPos;
                connectionLines[i * 2 + 1].X2 = p.X;
                connectionLines[i * 2 + 1].Y1 = p.Y + 4;
                connectionLines[i * 2 + 1].Y2 = p.Y + 4;
            }

            // Nothing to create, just age out quietly.
            if (connectionLines.Count() == 0)
            {
                // With an empty list at the last rebuild, none of the fixed pins, labels, selector
                // line or control pin below is updated.
                return;
            }

            Canvas area1 = staticLinesArea;
            // Buses run from fixed tops, 64 for A and 88 for B, down to the last row's feeds;
            // Count - 2 is that row's upper line and Count - 1 its lower.
            internalLine1.X1 = lineAXPos;
            internalLine1.X2 = lineAXPos;
            internalLine1.Y1 = 64;
            internalLine1.Y2 = connectionLines[connectionLines.Count() - 2].Y1;

            internalLine2.X1 = lineBXPos;
            internalLine2.X2 = lineBXPos;
            internalLine2.Y1 = 88;
            internalLine2.Y2 = connectionLines[connectionLines.Count() - 1].Y1;

            // Bus B is stretched down to input B's connector when that lies below the last row.
            System.Windows.Point bConLoc = inputB.TranslatePoint(inputB.ConnectorAttachmentPoint, internalGraphicsArea);

            if (internalLine2.Y2 < bConLoc.Y)
                internalLine2.Y2 = bConLoc.Y;

            internalLine2.Stroke = Brushes.Black;

            // Stubs from x 16 to each bus at the inputs' heights, measured in staticLinesArea
            // coordinates.
            internalLine3.X1 = 16;
            internalLine3.X2 = lineAXPos;
            internalLine3.Y1 = inputA.TranslatePoint(inputA.InternalAttachmentPoint, area1).Y;
            internalLine3.Y2 = internalLine3.Y1;

            internalLine4.X1 = 16;
            internalLine4.X2 = lineBXPos;
            internalLine4.Y1 = inputB.TranslatePoint(inputB.InternalAttachmentPoint, area1).Y;
            internalLine4.Y2 = internalLine4.Y1;

            internalLine4.Stroke = Brushes.Black;

            // Fixed pins share the list radius, 20 degrees apart: zero at π (straight up), speed
            // at π - 20°, torque at π - 40°, power at 20° just left of straight down; with r = 40
            // the power pin lands at the hub plus (-13.7, 37.6).
            double offset = Utils.Deg2Rad(20);

            // Update Zero Point Location
            internalPin1.ConnectorAttachmentPoint = new System.Windows.Point(0, 40);
            double angle2 = Math.PI + (offset * 0);
            Vector v2 = new Vector(-System.Math.Sin(angle2) * r, System.Math.Cos(angle2) * r);
            internalPin1.InternalAttachmentPoint = midpoint + v2;
            internalPin1.CornerPositionPercentage = 0.7f;

            // Update Zero Label Location
            zerolabel.SetValue(Canvas.LeftProperty, (double)64);
            // Each label sits 18 above its pin's connector, all at left 64.
            zerolabel.SetValue(Canvas.TopProperty, internalPin1.ConnectorAttachmentPoint.Y - 18);

            // Update Speed Point Location
            internalPin2.ConnectorAttachmentPoint = new Point(internalLine1.X1, internalLine1.Y1);
            double angle3 = Math.PI + offset * -1;
            Vector v3 = new Vector(-System.Math.Sin(angle3) * r, System.Math.Cos(angle3) * r);
            internalPin2.InternalAttachmentPoint = midpoint + v3;
            internalPin2.CornerPositionPercentage = 0.7f;

            // Update Speed Label Location
            speedlabel.SetValue(Canvas.LeftProperty, (double)64);
            speedlabel.SetValue(Canvas.TopProperty, internalPin2.ConnectorAttachmentPoint.Y - 18);

            // Update Torque Point Location
            internalPin3.ConnectorAttachmentPoint = new Point(internalLine2.X1, 88);
            double angle4 = Math.PI + offset * -2;
            Vector v4 = new Vector(-System.Math.Sin(angle4) * r, System.Math.Cos(angle4) * r);
            internalPin3.InternalAttachmentPoint = midpoint + v4;
            internalPin3.CornerPositionPercentage = 0.7f;

            // Update Torque Label Location
            torquelabel.SetValue(Canvas.LeftProperty, (double)64);
            torquelabel.SetValue(Canvas.TopProperty, internalPin3.ConnectorAttachmentPoint.Y - 18);

            // Update Power Point Location
            internalPin4.ConnectorAttachmentPoint = new Point(0, this.ActualHeight - 40);
            double angle5 = 2.0 * System.Math.PI + offset;
            Vector v5 = new Vector(-System.Math.Sin(angle5) * r, System.Math.Cos(angle5) * r);
            internalPin4.InternalAttachmentPoint = midpoint + v5;
            internalPin4.CornerPositionPercentage = 0.7f;

            // Update Power Label Location
            powerlabel.SetValue(Canvas.LeftProperty, (double)64);
            powerlabel.SetValue(Canvas.TopProperty, internalPin4.ConnectorAttachmentPoint.Y - 18);

            // Update Selector Line Location
            if (SelectedFunctionIndex > 1 && SelectedFunctionIndex < 10)
            {
                // Indices 4 to 7 map to list pins 0 to 3, so the list needs at least
                // SelectedFunctionIndex - 3 entries.
                if (SelectedFunctionIndex >= 4 && SelectedFunctionIndex <= 7)
                {
                    functionSelectorLine.X1 = connectionPoints[SelectedFunctionIndex - 4].InternalAttachmentPoint.X;
                    functionSelectorLine.Y1 = connectionPoints[SelectedFunctionIndex - 4].InternalAttachmentPoint.Y;
                }
                else if (SelectedFunctionIndex == 2)
                {
                    functionSelectorLine.X1 = internalPin2.InternalAttachmentPoint.X;
                    functionSelectorLine.Y1 = internalPin2.InternalAttachmentPoint.Y;
                }
                else if (SelectedFunctionIndex == 3)
                {
                    functionSelectorLine.X1 = internalPin3.InternalAttachmentPoint.X;
                    functionSelectorLine.Y1 = internalPin3.InternalAttachmentPoint.Y;
                }
                else if (SelectedFunctionIndex == 8)
                {
                    functionSelectorLine.X1 = internalPin4.InternalAttachmentPoint.X;
                    functionSelectorLine.Y1 = internalPin4.InternalAttachmentPoint.Y;
                }

                // Records which inputs feed the active function: 2 takes input A, 3 input B, 8 the
                // power pin, any other in-range index both A and B; a GraphHostCanvas parent then
                // redraws its wires.
                SelectedInputPins.Clear();
                switch (SelectedFunctionIndex)
                {
                    case 2:
                        SelectedInputPins.Add(InputPins[1]);
                        break;
                    case 3:
                        SelectedInputPins.Add(InputPins[2]);
                        break;
                    case 8:
                        SelectedInputPins.Add(InputPins[3]);
                        break;
                    default:
                        SelectedInputPins.Add(InputPins[1]);
                        SelectedInputPins.Add(InputPins[2]);
                        break;
                }

                GraphHostCanvas c = this.Parent as GraphHostCanvas;

                if (c != null)
                    c.UpdateConnectionVisuals();
            }
            else
            {
                // Out-of-range indices, including the default 0, start the selector at the zero
                // pin and leave SelectedInputPins unchanged.
                functionSelectorLine.X1 = internalPin1.InternalAttachmentPoint.X;
                functionSelectorLine.Y1 = internalPin1.InternalAttachmentPoint.Y;
            }

            functionSelectorLine.X2 = midpoint.X;
            functionSelectorLine.Y2 = midpoint.Y;

            // Colour follows outPin.IsConnected; the binding is recreated on every update.
            var binding = new Binding("IsConnected") { Source = outPin, Converter = new ControlPinColorConverter() };
            BindingOperations.SetBinding(functionSelectorLine, Line.StrokeProperty, binding);

            // Starting at or above the hub, the control pin's height shrinks by half the line's
            // vertical extent and 7 per index, with a nudge set by the line's shape. Hub (150,
            // 100), r = 40, index 2: start (136.3, 62.4), left 150 - 13.7/2 + 2 = 145.2, height
            // 100 - 18.8 - 14 = 67.2, top 100.
            if (functionSelectorLine.Y2 >= functionSelectorLine.Y1)
            {
                if (functionSelectorLine.X1 == functionSelectorLine.X2)
                {
                    ctrlPin.SetValue(Canvas.LeftProperty, (double)midpoint.X - ((functionSelectorLine.X2 - functionSelectorLine.X1)/2) - 8);
                    ctrlPin.Height = midpoint.Y - ((functionSelectorLine.Y2 - functionSelectorLine.Y1) / 2) - (SelectedFunctionIndex * 7);
                    ctrlPin.SetValue(Canvas.TopProperty, (double)midpoint.Y);
                }
                else if (SelectedFunctionIndex == 1)
                {
                    ctrlPin.SetValue(Canvas.LeftProperty, (double)midpoint.X - ((functionSelectorLine.X2 - functionSelectorLine.X1) / 2) - 4);
                    ctrlPin.Height = midpoint.Y - ((functionSelectorLine.Y2 - functionSelectorLine.Y1) / 2) - (SelectedFunctionIndex * 7);
                    ctrlPin.SetValue(Canvas.TopProperty, (double)midpoint.Y);
                }
                else
                {
                    ctrlPin.SetValue(Canvas.LeftProperty, (double)midpoint.X - ((functionSelectorLine.X2 - functionSelectorLine.X1) / 2) + 2);
                    ctrlPin.Height = midpoint.Y - ((functionSelectorLine.Y2 - functionSelectorLine.Y1) / 2) - (SelectedFunctionIndex * 7);
                    ctrlPin.SetValue(Canvas.TopProperty, (double)midpoint.Y);
                }
            }
            else
            {
                // Starting below the hub, as for index 8, the nudge is a third of the horizontal
                // extent; height loses 1.5 and top gains 0.5 per index, giving midpoint.Y - 12 and
                // midpoint.Y + 4 at index 8.
                ctrlPin.SetValue(Canvas.LeftProperty, (double)midpoint.X - ((functionSelectorLine.X2 - functionSelectorLine.X1) / 3));
                ctrlPin.Height = midpoint.Y - (SelectedFunctionIndex * 1.5);
                ctrlPin.SetValue(Canvas.TopProperty, (double)midpoint.Y + (SelectedFunctionIndex * 0.5));
            }
            // Connector at the pin's bottom, 8 across.
            ctrlPin.ConnectorAttachmentPoint = new Point(8, ctrlPin.Height);

            functionSelectorLine.StrokeThickness = IsInDefaultLine ? 3 : 1;

            // A negative DefaultInputIndex flags every input when IsInDefaultLine, otherwise only
            // that index; zero and power pins are cleared after, so only A or B stays flagged.
            for (int i = 0; i < InputPins.Count; ++i)
            {
                if (DefaultInputIndex < 0 || DefaultInputIndex == i)
                {
                    InputPins[i].IsDefaultPin = IsInDefaultLine;
                }
                else
                {
                    InputPins[i].IsDefaultPin = false;
                }
            }

            for (int i = 0; i < OutputPins.Count; ++i)
            {
                OutputPins[i].IsDefaultPin = IsInDefaultLine;
            }

            internalPin1.IsDefaultPin = false;
            internalPin4.IsDefaultPin = false;

            // Forces a layout pass so the moved pins and lines take their new positions at once.
            UpdateLayout();
        }

        #endregion
    }
}
