/*
 * Draws a logic or arithmetic block with one output pin and a changeable number of inputs.
 * ControlMode selects a Brush resource by key for the background of canvas1. A missing resource
 * falls back to "notfound" and then to red. InputPinCount triggers UpdateInternalVisuals, which
 * rebuilds the input pins and then marks default pins. DefaultInputIndex decides which input, or
 * all of them, follows IsInDefaultLine.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// Interaction logic for SimpleMathsControl.xaml
    /// </summary>
    public partial class SimpleMathsControl : GraphHostControl
    {
        /// <summary>
        /// Undefined and Generic have no case in ControlModeChanged, so both show the "notfound"
        /// brush.
        /// </summary>
        public enum ControlModes { Undefined, Generic, Add, Multiply, Subtract, Divide, Minimum, Maximum, Abs, GreaterThan, LessThan, GreaterThanOrEqual, LessThanOrEqual, Equal, Inequal, Or, Xor, And, Not, SetReset }

        #region dependency

        public static readonly DependencyProperty ControlModeProperty =
            DependencyProperty.Register("ControlMode",
                typeof(ControlModes),
                typeof(SimpleMathsControl),
                new UIPropertyMetadata(ControlModes.Undefined, new PropertyChangedCallback(ControlModeChanged)));

        /// <summary>
        /// Defaults to 0, so the block has no inputs until this property is set.
        /// </summary>
        public static readonly DependencyProperty InputPinCountProperty =
            DependencyProperty.Register("InputPinCount",
                typeof(int),
                typeof(SimpleMathsControl),
                new UIPropertyMetadata(0, new PropertyChangedCallback(InputPinCountChanged)));


        #endregion
        #region properties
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
        #endregion


        #region construction
        public SimpleMathsControl()
        {
            InitializeComponent();
            // The output pin comes from the XAML and is added once. UpdateInternalVisuals never
            // clears OutputPins.
            OutputPins.Add(outPin);
        }
        #endregion

        #region static events
        public static void ControlModeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SimpleMathsControl control = sender as SimpleMathsControl;
            if (control == null)
                return;
            ControlModes orientation = (ControlModes)e.NewValue;
            Canvas graph = control.canvas1;
            // Removes any children from the canvas, so the background brush alone shows the
            // operation.
            graph.Children.Clear();


            Brush toUse = null;
            switch (orientation)
            {
                case ControlModes.Add:
                    // If "plus" is missing, TryFindResource returns null and the fallbacks below
                    // apply. A resource with this key that is not a Brush would make the cast
                    // throw.
                    toUse = (Brush)control.TryFindResource("plus");
                    break;
                case ControlModes.Subtract:
                    toUse = (Brush)control.TryFindResource("minus");
                    break;
                case ControlModes.Divide:
                    toUse = (Brush)control.TryFindResource("divide");
                    break;
                case ControlModes.Multiply:
                    toUse = (Brush)control.TryFindResource("multiply");
                    break;
                case ControlModes.Minimum:
                    toUse = (Brush)control.TryFindResource("min");
                    break;
                case ControlModes.Maximum:
                    toUse = (Brush)control.TryFindResource("max");
                    break;
                case ControlModes.Abs:
                    toUse = (Brush)control.TryFindResource("abs");
                    break;
                case ControlModes.Or:
                    toUse = (Brush)control.TryFindResource("or");
                    break;
                case ControlModes.Xor:
                    toUse = (Brush)control.TryFindResource("xor");
                    break;
                case ControlModes.And:
                    toUse = (Brush)control.TryFindResource("and");
                    break;
                case ControlModes.Not:
                    toUse = (Brush)control.TryFindResource("not");
                    break;
                case ControlModes.GreaterThan:
                    toUse = (Brush)control.TryFindResource("gt");
                    break;
                case ControlModes.LessThan:
                    toUse = (Brush)control.TryFindResource("lt");
                    break;
                case ControlModes.GreaterThanOrEqual:
                    toUse = (Brush)control.TryFindResource("gte");
                    break;
                case ControlModes.LessThanOrEqual:
                    toUse = (Brush)control.TryFindResource("lte");
                    break;
                case ControlModes.Equal:
                    toUse = (Brush)control.TryFindResource("equal");
                    break;
                case ControlModes.Inequal:
                    toUse = (Brush)control.TryFindResource("inequal");
                    break;
                case ControlModes.SetReset:
                    toUse = (Brush)control.TryFindResource("setreset");
                    break;
            }
            // Reached with null for any mode that has no case, and for any key that is not found.
            if (toUse == null)
                toUse = (Brush)control.TryFindResource("notfound");

            if (toUse == null)
                toUse = Brushes.Red;

            graph.Background = toUse;
        }
        #endregion

        #region overrides
        /// <summary>
        /// New InputPin objects replace all earlier ones on every call, so references to old pins
        /// are left out of both inputBay and InputPins.
        /// </summary>
        public override void UpdateInternalVisuals()
        {
            inputBay.Children.Clear();
            InputPins.Clear();
            for (int i = 0; i < InputPinCount; i++)
            {
                InputPin pin = new InputPin();
                inputBay.Children.Add(pin);
                InputPins.Add(pin);
            }

            // A negative DefaultInputIndex lets every input follow IsInDefaultLine. Otherwise only
            // the pin at that index follows it, and the rest are cleared. For example, with 3
            // pins, DefaultInputIndex 1 and IsInDefaultLine true, pin 1 becomes a default pin and
            // pins 0 and 2 do not. An index beyond the pin count clears them all.
            for (int a = 0; a < InputPins.Count; a++)
                if (DefaultInputIndex < 0 || DefaultInputIndex == a)
                    InputPins[a].IsDefaultPin = IsInDefaultLine;
                else
                    InputPins[a].IsDefaultPin = false;

            // The output pin is not affected by DefaultInputIndex. It always follows
            // IsInDefaultLine.
            for (int a = 0; a < OutputPins.Count; a++)
                OutputPins[a].IsDefaultPin = IsInDefaultLine;
        }
        #endregion
        #region events

        /// <summary>
        /// Runs on every change of InputPinCount, so the pins and their default flags are rebuilt
        /// together.
        /// </summary>
        private static void InputPinCountChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as SimpleMathsControl).UpdateInternalVisuals();
        }


        #endregion
    }
}
