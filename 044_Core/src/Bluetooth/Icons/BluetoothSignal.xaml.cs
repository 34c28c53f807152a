/*
 * Draws a four-bar signal icon: bars bar_1 to bar_4 in the canvas get the on brush when their
 * index is at most Strength, and the off brush otherwise. A Strength change repaints through the
 * property callback, and setting either brush repaints at once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Core.Bluetooth.Icons
{
    /// <summary>
    /// Manager for Bluetooth signal icon
    /// </summary>
    public partial class BluetoothSignal : UserControl
    {
        #region Fields

        /// <summary>
        /// Strength defaults to 0, so all bars show the off brush; any value of 4 or more lights
        /// all four bars.
        /// </summary>
        public static readonly DependencyProperty StrengthProperty = DependencyProperty.Register("Strength", typeof(byte), typeof(BluetoothSignal), new UIPropertyMetadata((byte)0, new PropertyChangedCallback(StrengthChanged)));
        private Brush barOffFill;
        private Brush barOnFill;

        #endregion Fields

        #region constructor

        public BluetoothSignal()
        {
            InitializeComponent();
        }
        #endregion constructor

        #region Properties

        public Brush BarOffFill
        {
            get { return barOffFill; }
            set
            {
                barOffFill = value;
                SetColors();
            }
        }

        public Brush BarOnFill
        {
            get { return barOnFill; }
            set
            {
                barOnFill = value;
                SetColors();
            }
        }

        public byte Strength
        {
            get { return (byte)GetValue(StrengthProperty); }

            set
            {
                SetValue(StrengthProperty, value);
            }
        }

        #endregion Properties

        #region Private methods

        private static void StrengthChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            BluetoothSignal control = sender as BluetoothSignal;
            control.SetColors();
        }

        /// <summary>
        /// Example: with Strength 2, bars 1 and 2 get barOnFill and bars 3 and 4 get barOffFill.
        /// The brushes are plain fields, so they only take effect through this repaint.
        /// </summary>
        private void SetColors()
        {
            for (int i = 1; i <= 4; i++ )
            {
                (canvas.FindName(string.Format("bar_{0}", i)) as Rectangle).Fill = i <= Strength ? barOnFill : barOffFill;
            }
        }
        #endregion Private methods
    }
}
