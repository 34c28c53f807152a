/*
 * Draws a single-output filter block whose picture and number of inputs are set through two
 * dependency properties. ControlMode picks a Brush resource by key and paints it as the background
 * of canvas1. It falls back to the "notfound" resource and then to red, so a background is always
 * set. InputPinCount rebuilds the input pins in inputBay through UpdateInternalVisuals. The one
 * output pin is registered once in the constructor.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// Interaction logic for SimpleFilterControl.xaml
    /// </summary>
    public partial class SimpleFilterControl : GraphHostControl
    {
        public static readonly DependencyProperty ControlModeProperty =
            DependencyProperty.Register("ControlMode",
                typeof(ControlModes),
                typeof(SimpleFilterControl),
                new UIPropertyMetadata(ControlModes.Undefined, new PropertyChangedCallback(ControlModeChanged)));

        public static readonly DependencyProperty InputPinCountProperty =
            DependencyProperty.Register("InputPinCount",
                typeof(int),
                typeof(SimpleFilterControl),
                new UIPropertyMetadata(0, new PropertyChangedCallback(InputPinCountChanged)));

        /// <summary>
        /// Undefined has no case in ControlModeChanged, so it shows the "notfound" brush.
        /// </summary>
        public enum ControlModes
        {
            Undefined,
            Limiter,
            Lowpass,
            TimeDelayOff,
            TimeDelayOn,
            Derivator,
            Ramp,
            Integrator,
            SpeedWindow
        }

        [Category("GraphHost")]
        public ControlModes ControlMode
        {
            get { return (ControlModes)GetValue(ControlModeProperty); }
            set { SetValue(ControlModeProperty, value); }
        }

        [Category("GraphHost")]
        public int InputPinCount
        {
            get { return (int)GetValue(InputPinCountProperty); }
            set { SetValue(InputPinCountProperty, value); }
        }

        #region construction
        public SimpleFilterControl()
        {
            InitializeComponent();
            // Input pins are not created here. They exist only after InputPinCount changes from
            // its default of 0 and UpdateInternalVisuals runs.
            OutputPins.Add(outPin);
        }
        #endregion

        public static void ControlModeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SimpleFilterControl control = sender as SimpleFilterControl;
            if (control == null)
                return;
            ControlModes orientation = (ControlModes)e.NewValue;
            Canvas graph = control.canvas1;
            // Any children on the canvas are removed, so only the background brush shows the mode.
            graph.Children.Clear();


            Brush toUse = null;
            switch (orientation)
            {
                case ControlModes.Limiter:
                    // TryFindResource returns null when no resource has the key, and the null
                    // falls through to the fallbacks below. A resource that exists but is not a
                    // Brush would make this cast throw.
                    toUse = (Brush)control.TryFindResource("limiter");
                    break;
                case ControlModes.Lowpass:
                    toUse = (Brush)control.TryFindResource("lowpass");
                    break;
                case ControlModes.TimeDelayOff:
                    toUse = (Brush)control.TryFindResource("timedelayoff");
                    break;
                case ControlModes.TimeDelayOn:
                    toUse = (Brush)control.TryFindResource("timedelayon");
                    break;
                case ControlModes.Derivator:
                    toUse = (Brush)control.TryFindResource("derivator");
                    break;
                case ControlModes.Ramp:
                    toUse = (Brush)control.TryFindResource("ramp");
                    break;
                case ControlModes.Integrator:
                    toUse = (Brush)control.TryFindResource("integration");
                    break;
                case ControlModes.SpeedWindow:
                    toUse = (Brush)control.TryFindResource("speedwindow");
                    break;
            }
            if (toUse == null)
                toUse = (Brush)control.TryFindResource("notfound");

            if (toUse == null)
                toUse = Brushes.Red;

            graph.Background = toUse;
        }

        #region overrides
        /// <summary>
        /// Discards all input pins and creates new ones, so pin objects taken earlier are no longer
        /// in InputPins. A count of 0 or less leaves no input pins. For example, a count of 3 adds
        /// three pins to inputBay and to InputPins in the same order.
        /// </summary>
        public override void UpdateInternalVisuals()
        {
            inputBay.Children.Clear();
            InputPins.Clear();
            for (int i = 0; i < InputPinCount; i++)
            {
                GraphHost.Controls.InputPin pin = new InputPin();
                inputBay.Children.Add(pin);
                InputPins.Add(pin);
            }

        }
        #endregion
        #region events

        /// <summary>
        /// Runs on every change of InputPinCount, so setting it in XAML or code rebuilds the pins
        /// straight away.
        /// </summary>
        private static void InputPinCountChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as SimpleFilterControl).UpdateInternalVisuals();
        }


        #endregion
    }
}
