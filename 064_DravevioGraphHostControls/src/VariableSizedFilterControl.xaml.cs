/*
 * Shows a filter block whose ControlMode picks both a background brush resource for canvas1 and a
 * title, and whose InputPinCount sets how many input pins sit in inputBay. The single output pin
 * is added once in the constructor. The input pins are discarded and rebuilt on every count
 * change.
 */
using System.Windows;
using System.Windows.Media;
using Dravevio.GraphHost;

namespace Dravevio.GraphHost.Controls
{
    public partial class VariableSizedFilterControl
    {
        #region Nested Enums
        /// <summary>
        /// Undefined is the default value, so a control whose mode is never changed keeps the
        /// initial ControlText, since the change callback does not run for the default.
        /// </summary>
        public enum ControlModes
        {
            Undefined,
            Limiter,
            Ramp,
            Shape,
            Pid,
            Rfe,
            CriticalSpeed,
            OscDamp
        }
        #endregion

        #region Constructor
        public VariableSizedFilterControl()
        {
            InitializeComponent();
            OutputPins.Add(outPin);
        }
        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty ControlModeProperty =
    DependencyProperty.Register("ControlMode",
        typeof(ControlModes),
        typeof(VariableSizedFilterControl),
        new UIPropertyMetadata(ControlModes.Undefined, ControlModeChanged));

        public static readonly DependencyProperty ControlTextProperty =
            DependencyProperty.Register("ControlText", typeof(string), typeof(VariableSizedFilterControl), new UIPropertyMetadata("[VARIABLE SIZED FILTER CONTROL]"));

        /// <summary>
        /// Default 0 means no input pins until a count is set; a negative value also yields none,
        /// as the loop does not run.
        /// </summary>
        public static readonly DependencyProperty InputPinCountProperty =
            DependencyProperty.Register("InputPinCount", typeof(int), typeof(VariableSizedFilterControl), new UIPropertyMetadata(0, InputPinCountChanged));

        #endregion

        #region Properties
        [System.ComponentModel.Category("GraphHost")]
        public ControlModes ControlMode
        {
            get { return (ControlModes)GetValue(ControlModeProperty); }
            set { SetValue(ControlModeProperty, value); }
        }

        [System.ComponentModel.Category("GraphHost")]
        public string ControlText
        {
            get { return (string)GetValue(ControlTextProperty); }
            set { SetValue(ControlTextProperty, value); }
        }

        [System.ComponentModel.Category("GraphHost")]
        public int InputPinCount
        {
            get { return (int)GetValue(InputPinCountProperty); }
            set { SetValue(InputPinCountProperty, value); }
        }
        #endregion

        #region Methods

        #region Dependency Property Methods
        /// <summary>
        /// Clears canvas1's children, then maps the new mode to a brush resource key and a title.
        /// Undefined, or any value outside the listed modes, gets no key and no title here.
        /// </summary>
        public static void ControlModeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            VariableSizedFilterControl vsfc = sender as VariableSizedFilterControl;

            if (vsfc == null)
                return;

            ControlModes newmode = (ControlModes)e.NewValue;

            var canvas = vsfc.canvas1;
            canvas.Children.Clear();

            Brush b = null;
            string ct = string.Empty;

            switch (newmode)
            {
                case ControlModes.Limiter:
                    // TryFindResource gives null for a missing key, but a found resource that is
                    // not a Brush makes the cast throw.
                    b = (Brush)vsfc.TryFindResource("limiter");
                    ct = "LIMITER";
                    break;
                case ControlModes.Ramp:
                    b = (Brush)vsfc.TryFindResource("ramp");
                    ct = "RAMP";
                    break;
                case ControlModes.Shape:
                    b = (Brush)vsfc.TryFindResource("shape");
                    ct = "SHAPE";
                    break;
                case ControlModes.Pid:
                    b = (Brush)vsfc.TryFindResource("pid");
                    ct = "PID";
                    break;
                case ControlModes.Rfe:
                    b = (Brush)vsfc.TryFindResource("rfe");
                    ct = "RFE";
                    break;
                case ControlModes.CriticalSpeed:
                    b = (Brush)vsfc.TryFindResource("critspeed");
                    ct = "CRITICAL SPEEDS";
                    break;
                case ControlModes.OscDamp:
                    b = (Brush)vsfc.TryFindResource("oscdamp");
                    ct = "OSCILLATION DAMPING";
                    break;
                default:
                    break;
            }

            // A missing brush falls back to the notfound resource, then to red, so the canvas
            // always gets a background.
            if (b == null)
                b = (Brush)vsfc.TryFindResource("notfound");

            if (b == null)
                b = Brushes.Red;

            // Undefined and unlisted modes end up titled [UNKNOWN FILTER].
            if (string.IsNullOrWhiteSpace(ct))
                ct = "[UNKNOWN FILTER]";

            vsfc.ControlText = ct;

            canvas.Background = b;
        }

        #endregion Dependency Property Methods

        /// <summary>
        /// Clears both the panel and InputPins before creating InputPinCount fresh pins, so any pin
        /// added to InputPins elsewhere is dropped as well.
        /// </summary>
        public override void UpdateInternalVisuals()
        {
            this.inputBay.Children.Clear();
            this.InputPins.Clear();
            for (int i = 0; i < InputPinCount; ++i)
            {
                InputPin ip = new InputPin();
                this.inputBay.Children.Add(ip);
                this.InputPins.Add(ip);
            }
        }

        /// <summary>
        /// Any count change rebuilds the input pins immediately.
        /// </summary>
        private static void InputPinCountChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as VariableSizedFilterControl).UpdateInternalVisuals();
        }

        #endregion Methods
    }
}
