/*
 * A line control whose inner line is redrawn to span the control's Width or Height, chosen by the
 * Orientation property. The change callback moves one end of the inner line and binds it to the
 * control's size. IsConnected is a plain bindable flag with no callback.
 */
using System.Windows;
using System.Windows.Data;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// Interaction logic for ConnectorLine.xaml
    /// </summary>
    public partial class ConnectorLine
    {
        /// <summary>
        /// Undefined is the registered default, so no layout is applied until Orientation is first
        /// set to another value.
        /// </summary>
        public enum Orientations
        {
            Undefined,
            Horizontal,
            Vertical,
        }

        public static readonly DependencyProperty IsConnectedProperty = DependencyProperty.Register("IsConnected", typeof(bool), typeof(ConnectorLine),
                                                                                            new UIPropertyMetadata(false));

        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientations), typeof(ConnectorLine),
                                                                                                     new UIPropertyMetadata(Orientations.Undefined, OrientationChanged));

        public ConnectorLine() : base()
        {
            InitializeComponent();
        }

        [System.ComponentModel.Category("GraphHost")]
        public bool IsConnected
        {
            get
            {
                return (bool)GetValue(IsConnectedProperty);
            }
            set
            {
                SetValue(IsConnectedProperty, value);
            }
        }

        [System.ComponentModel.Category("GraphHost")]
        public Orientations Orientation
        {
            get
            {
                return (Orientations)GetValue(OrientationProperty);
            }
            set
            {
                SetValue(OrientationProperty, value);
            }
        }

        /// <summary>
        /// Setting a local X2 or Y2 to 0 replaces any binding left on it by the other branch, so
        /// switching orientation never leaves both ends bound.
        /// </summary>
        private static void OrientationChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ConnectorLine cl = sender as ConnectorLine;
            if (cl == null)
            {
                return;
            }

            // Every value other than Horizontal, including Undefined, takes the vertical branch.
            if ((Orientations)e.NewValue == Orientations.Horizontal)
            {
                // Binding to the control itself keeps the line's end on the control's right edge
                // as its Width changes.
                Binding b = new Binding("Width");
                b.Source = cl;
                BindingOperations.SetBinding(cl.myLine, System.Windows.Shapes.Line.X2Property, b);

                cl.myLine.Y2 = 0;
            }
            else
            {
                cl.myLine.X2 = 0;

                // Y2 follows the control's Height, so the line stretches down the full height
                // while X2 stays 0.
                Binding b = new Binding("Height");
                b.Source = cl;
                BindingOperations.SetBinding(cl.myLine, System.Windows.Shapes.Line.Y2Property, b);
            }
        }
    }
}
