using System.Windows;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// A GraphHost-Pin rendered with a single line.
    /// (like the name short input pin)
    /// </summary>
    public partial class MixerInputPin : GraphHostPin
    {
        #region CTor
        public MixerInputPin()
        {
            InitializeComponent();

            // Wires attach at the left middle and the block side is at the right edge of the
            // 16-pixel line.
            ConnectorAttachmentPoint = new Point(0, 8);
            InternalAttachmentPoint = new Point(16, 8);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Dependency property storing the pin mode selected in initialization of
        /// the mixer input pin.
        /// </summary>
        public static readonly DependencyProperty PinModeProperty = DependencyProperty.Register("PinMode",
        typeof(PinModes), typeof(MixerInputPin), new UIPropertyMetadata(PinModes.Undefined, PinModeChanged));
        public PinModes PinMode
        {
            get { return (PinModes)GetValue(PinModeProperty); }
            set { SetValue(PinModeProperty, value); }
        }

        /// <summary>
        /// Undefined leaves the label text unchanged, so switching back to Undefined keeps the
        /// previous sign. The handler assumes it runs only on a MixerInputPin.
        /// </summary>
        private static void PinModeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            MixerInputPin pin = sender as MixerInputPin;

            switch ((PinModes)e.NewValue)
            {
                case PinModes.Add: pin.pinLabel.Text = "+"; break;
                case PinModes.Subtract: pin.pinLabel.Text = "-"; break;
            }
        }
        #endregion

        #region Enums
        /// <summary>
        /// Modes availablefor this type of pin.
        /// Add or Subtract.
        /// </summary>
        public enum PinModes { Undefined, Add, Subtract }
        #endregion
    }
}
