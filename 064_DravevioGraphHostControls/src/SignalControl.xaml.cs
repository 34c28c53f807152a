/*
 * Shows one drive parameter, or one bit of it, as a name box and a value box, with one input pin
 * and one output pin. When the control loads it rebinds, which reads the data context and binds
 * the primary parameter, the display name and the value through the path that Utils resolves from
 * ParameterGroup and ParameterId, and then it switches on auto-update for that parameter.
 * Unloading switches auto-update off again. When BitmaskPosition is -1 or above, the bit helpers
 * replace the bound name and value with the bit's own name and a 0 or 1. Changing
 * ControlOrientation reorders the two boxes and moves the pins.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// Interaction logic for SignalControl.xaml
    /// </summary>
    public partial class SignalControl : GraphHostControl
    {
        #region fields
        /// <summary>
        /// Set by OnRebindRequest and then passed to every Utils call, so the bit helpers and
        /// Online work on whatever context the last rebind found.
        /// </summary>
        public IGraphHostDataContext _dataContext;
        
        /// <summary>
        /// Held separately so the boxes can be added back after ControlOrientationChanged empties
        /// the stack panel that holds them.
        /// </summary>
        private Border _namebox;
        private Border _signalbox;

        #endregion

        #region construction
        /// <summary>
        /// Both pins are registered once here, and GetPin returns these same instances.
        /// </summary>
        public SignalControl()
        {
            this.InitializeComponent();

            _namebox = this.nameLayoutBox;
            _signalbox = this.signalBox;

            this.OutputPins.Add(outPin);
            this.InputPins.Add(inPin);
            Loaded += SignalControl_Loaded;
            Unloaded += SignalControl_UnLoaded;
        }
        #endregion

        #region properties
        /// <summary>
        /// Names where the value box sits relative to the name box. Undefined leaves the layout
        /// from the XAML as it is.
        /// </summary>
        public enum ControlOrientations
        {
            Undefined,
            ValueOnRight,
            ValueOnBottom,
            ValueOnLeft,
            ValueOnTop

        }

        [Category("GraphHost")]
        public ControlOrientations ControlOrientation
        {
            get { return (ControlOrientations)GetValue(ControlOrientationProperty); }
            set { SetValue(ControlOrientationProperty, value); }
        }

        public static readonly DependencyProperty ControlOrientationProperty =
            DependencyProperty.Register("ControlOrientation",
                typeof(ControlOrientations),
                typeof(SignalControl),
                new UIPropertyMetadata(ControlOrientations.Undefined, new PropertyChangedCallback(ControlOrientationChanged)));

        [Category("GraphHost")]
        public string SignalName
        {
            get { return (string)GetValue(SignalNameProperty); }
            set { SetValue(SignalNameProperty, value); }
        }

        public static readonly DependencyProperty SignalNameProperty =
            DependencyProperty.Register("SignalName",
                typeof(string),
                typeof(SignalControl),
                new UIPropertyMetadata("[signal name]"));




        /// <summary>
        /// WPF bindings and styles call SetValue directly, not this wrapper, so the bit check here
        /// only covers assignments made in code. Bound updates go through
        /// SignalValueChangedCallBack instead.
        /// </summary>
        [Category("GraphHost")]
        public object SignalValue
        {
            get { return GetValue(SignalValueProperty); }
            set
            {
                // if we can update the bit then dont actually set the value.
                if (!UpdateValueField_Bit())
                    SetValue(SignalValueProperty, value);
            }
        }

        public static readonly DependencyProperty SignalValueProperty =
            DependencyProperty.Register("SignalValue",
                typeof(object),
                typeof(SignalControl),
                new UIPropertyMetadata(string.Empty, new PropertyChangedCallback(SignalValueChangedCallBack)));
        #endregion
        #region overrides
        /// <summary>
        /// Until nameLayoutBox has been laid out its ActualWidth is 0, so no pin is handed out
        /// before the first layout pass. Index 0 is the only valid index for each pin type. A pin
        /// that is handed out is also made visible.
        /// </summary>
        public override GraphHostPin GetPin(PinTypes pinType, int pinIndex)
        {
            if (nameLayoutBox.ActualWidth == 0)
                return null;
            if (pinType == PinTypes.OutputPin && pinIndex == 0)
            { outPin.Visibility = Visibility.Visible; return outPin; }
            if (pinType == PinTypes.InputPin && pinIndex == 0)
            { inPin.Visibility = Visibility.Visible; return inPin; }

            return null;
        }

        /// <summary>
        /// Must run after DataContext is set. Loaded calls it before Online so that _dataContext
        /// exists before auto-update is switched on.
        /// </summary>
        public override void OnRebindRequest()
        {
            if (DataContext == null)
                return;

            _dataContext = GetValue(DataContextProperty) as IGraphHostDataContext;

            // An empty or null path skips all three bindings, but the visuals are still refreshed.
            string path = Utils.GetDravevioParameterPath(ParameterGroup, ParameterId, _dataContext);
            if (!String.IsNullOrEmpty(path))
            {
                BindingOperations.SetBinding(this, GraphHostControl.PrimaryParameterProperty, new Binding(path));
                // Source is the PrimaryParameter value read right after the binding above is set,
                // so later changes to PrimaryParameter are not picked up until the next rebind.
                // For example, ParameterId 5 is formatted as "05", so the bound Name appears after
                // "<group>.05 ".
                BindingOperations.SetBinding(this,
                    SignalNameProperty,
                    new Binding("Name") { Source = PrimaryParameter, StringFormat = ParameterGroup + "." + ParameterId.ToString("00") + " {0}" });
                BindingOperations.SetBinding(this, SignalValueProperty, new Binding("Value") { Source = PrimaryParameter });
            }
            UpdateInternalVisuals();
        }

        /// <summary>
        /// Each pin's default flag follows IsInDefaultLine, and then the bit name, if any,
        /// overwrites the bound display name.
        /// </summary>
        public override void UpdateInternalVisuals()
        {
            for (int a = 0; a < InputPins.Count; a++)
                InputPins[a].IsDefaultPin = IsInDefaultLine;

            for (int a = 0; a < OutputPins.Count; a++)
                OutputPins[a].IsDefaultPin = IsInDefaultLine;

            UpdateNameField_Bit();
        }
        #endregion
        #region events

        private static void ControlOrientationChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SignalControl control = sender as SignalControl;
            if (control == null)
                return;
            // For Undefined the stack keeps its children, and both points stay at (0,0), so both
            // pins are placed at the name box origin.
            ControlOrientations orientation = (ControlOrientations)e.NewValue;
            if (orientation != ControlOrientations.Undefined)
                control.stak.Children.Clear();

            Point pinpoint = new Point();
            Point namepoint = new Point();
            switch (orientation)
            {
                // The signal box is added first and the name box second. The order of Add decides
                // which box comes first in the stack.
                case ControlOrientations.ValueOnTop:
                    control.nameBox.TextAlignment = TextAlignment.Center;
                    control.stak.Children.Add(control._signalbox);
                    control.stak.Children.Add(control._namebox);
                    control.stak.Orientation = Orientation.Vertical;
                    pinpoint.X = -16;
                    pinpoint.Y = 44;
                    namepoint.X = 155;
                    namepoint.Y = 44;
                    break;
                case ControlOrientations.ValueOnRight:
                    control.nameBox.TextAlignment = TextAlignment.Right;
                    control.stak.Children.Add(control._namebox);
                    control.stak.Children.Add(control._signalbox);
                    control.stak.Orientation = Orientation.Horizontal;
                    pinpoint.X = -16;
                    pinpoint.Y = 14;
                    namepoint.X = 155;
                    namepoint.Y = 14;
                    break;
                case ControlOrientations.ValueOnBottom:
                    control.nameBox.TextAlignment = TextAlignment.Center;
                    control.stak.Children.Add(control._namebox);
                    control.stak.Children.Add(control._signalbox);
                    control.stak.Orientation = Orientation.Vertical;
                    pinpoint.X = -16;
                    pinpoint.Y = 14;
                    namepoint.X = 155;
                    namepoint.Y = 14;
                    break;
                case ControlOrientations.ValueOnLeft:
                    control.nameBox.TextAlignment = TextAlignment.Left;
                    control.stak.Children.Add(control._signalbox);
                    control.stak.Children.Add(control._namebox);
                    control.stak.Orientation = Orientation.Horizontal;
                    pinpoint.X = -16;
                    pinpoint.Y = 14;
                    namepoint.X = 155;
                    namepoint.Y = 14;
                    break;
            }

            //update the pin positions
            Border nameBox = control.nameLayoutBox;

            // The offsets are given in nameLayoutBox coordinates and converted to pinCanvas
            // coordinates, because the pins are positioned on that canvas with Canvas.Left and
            // Canvas.Top. The Top value is then shifted up by 8.
            Point namepos = nameBox.TranslatePoint(namepoint, control.pinCanvas);
            control.outPin.SetValue(Canvas.LeftProperty, namepos.X);
            control.outPin.SetValue(Canvas.TopProperty, namepos.Y - 8);

            Point pinpos = nameBox.TranslatePoint(pinpoint, control.pinCanvas);
            control.inPin.SetValue(Canvas.LeftProperty, pinpos.X);
            control.inPin.SetValue(Canvas.TopProperty, pinpos.Y - 8);


            //because we are in a canvas and this is not created... sigh...
            control.stak.SetValue(Panel.ZIndexProperty, 999);

        }



        /// <summary>
        /// Runs for every change of the property, including bound ones. When a bit is selected it
        /// overwrites valueBox with the masked bit.
        /// </summary>
        private static void SignalValueChangedCallBack(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            SignalControl control = property as SignalControl;
            control.UpdateValueField_Bit();
        }

        /// <summary>
        /// Passes _dataContext as it is at call time, so the result depends on the last
        /// OnRebindRequest having run.
        /// </summary>
        private void Online(bool autoUpdate)
        {
            Utils.SetDravevioParameterAutoUpdate(ParameterGroup, ParameterId, _dataContext, autoUpdate);
        }

        private void SignalControl_Loaded(object sender, RoutedEventArgs e)
        {
            OnRebindRequest();
            Online(true);
        }

        private void SignalControl_UnLoaded(object sender, RoutedEventArgs e)
        {
            Online(false);
        }
        #endregion
        #region bitfield special case
        /// <summary>
        /// updates the display of the parameter name, with the name of the bit, not the actual parameter
        /// </summary>
        private void UpdateNameField_Bit()
        {
            // A value of -1 or below means no bit is selected, and nameBox keeps its bound text.
            // BitmaskPosition is used as an index into BitNames, so it must be within that array.
            if (BitmaskPosition > -1)
            {
                string name = "-";
                ParameterViewModel p = Utils.GetDravevioParameter(ParameterGroup, ParameterId, _dataContext);
                if (p != null)
                {
                    name = p.Parameter.BitNames[BitmaskPosition];
                    if (String.IsNullOrEmpty(name))
                        name = "-";
                    uint mask = 1U << BitmaskPosition;
                    uint masked = (((UInt32)p.ValueAsObject) & mask) >> BitmaskPosition;
                }
                // For example, bit 4 with an empty bit name gives "P.<group>.<id>.4 -". The text
                // is also "-" when the parameter cannot be found.
                nameBox.Text = String.Format("P.{0}.{1}.{2} {3}", ParameterGroup, ParameterId, BitmaskPosition, name);
            }
        }


        /// <summary>
        /// Mask the bit 
        /// </summary>
        private bool UpdateValueField_Bit()
        {
            // Returns true only when a bit is selected and the parameter is found. Otherwise the
            // caller stores the value normally. ValueAsObject must hold a boxed uint for the
            // unboxing cast to succeed.
            if (BitmaskPosition > -1)
            {
                string value = "0";
                ParameterViewModel p = Utils.GetDravevioParameter(ParameterGroup, ParameterId, _dataContext);
                if (p != null)
                {
                    // Worked example: BitmaskPosition 3 and value 12 (binary 1100) give mask 8,
                    // then 12 & 8 = 8, and 8 >> 3 = 1, so "1" is shown.
                    uint mask = 1U << BitmaskPosition;
                    uint masked = (((UInt32)p.ValueAsObject) & mask) >> BitmaskPosition;
                    value = String.Format("{0}", masked);
                    this.valueBox.Text = value;
                    return true;
                }
            }
            return false;
        }
        #endregion


    }
}
