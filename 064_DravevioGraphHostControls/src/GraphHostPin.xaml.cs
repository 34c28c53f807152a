/*
 * Base pin control. It stores where a connection attaches (ConnectorAttachmentPoint) and where the
 * pin meets its owning control (InternalAttachmentPoint), plus connection, default-pin and name
 * state. Changing either attachment point calls the virtual UpdatePinGraphics, which does nothing
 * here. A derived pin that overrides it therefore redraws its shapes whenever its constructor or a
 * caller moves those points.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// Base class and visual representation of a GraphHostPin.
    /// Normally, this UserControl-Derived class is the base class for
    /// all Graphhost Pin types incl. In-/Output, Shortinput, Cornerinput
    /// and Custom pin types.
    /// </summary>
    public class GraphHostPin : UserControl
    {
        #region Constructors
        public GraphHostPin()
        {
            // With snapping off, pin visuals render at their exact, possibly fractional,
            // coordinates instead of being aligned to device pixels.
            SnapsToDevicePixels = false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Both points default to (0,0), and the callback fires only on an actual change, so
        /// setting a point to (0,0) does not call UpdatePinGraphics.
        /// </summary>
        public static readonly DependencyProperty ConnectorAttachmentPointProperty = DependencyProperty.Register("ConnectorAttachmentPoint",
        typeof(Point), typeof(GraphHostPin), new UIPropertyMetadata(new Point(0, 0), ConnectorPointsChanged));
        public static readonly DependencyProperty InternalAttachmentPointProperty = DependencyProperty.Register("InternalAttachmentPoint",
        typeof(Point), typeof(GraphHostPin), new UIPropertyMetadata(new Point(0, 0), ConnectorPointsChanged));
        /// <summary>
        /// IsConnected, IsDefaultPin and PinName have no change callbacks, so changing them alone
        /// does not redraw the pin.
        /// </summary>
        public static readonly DependencyProperty IsConnectedProperty = DependencyProperty.Register("IsConnected",
        typeof(bool), typeof(GraphHostPin), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsDefaultPinProperty = DependencyProperty.Register("IsDefaultPin",
        typeof(bool), typeof(GraphHostPin), new UIPropertyMetadata(false));
        public static readonly DependencyProperty PinNameProperty = DependencyProperty.Register("PinName",
        typeof(string), typeof(GraphHostPin), new UIPropertyMetadata(string.Empty));

        public Point ConnectorAttachmentPoint
        {
            get { return (Point)GetValue(ConnectorAttachmentPointProperty); }
            set { SetValue(ConnectorAttachmentPointProperty, value); }
        }
        public Point InternalAttachmentPoint
        {
            get { return (Point)GetValue(InternalAttachmentPointProperty); }
            set { SetValue(InternalAttachmentPointProperty, value); }
        }
        public bool IsConnected
        {
            get { return (bool)GetValue(IsConnectedProperty); }
            set { SetValue(IsConnectedProperty, value); }
        }
        public bool IsDefaultPin
        {
            get { return (bool)GetValue(IsDefaultPinProperty); }
            set { SetValue(IsDefaultPinProperty, value); }
        }
        public string PinName
        {
            get { return (string)GetValue(PinNameProperty); }
            set { SetValue(PinNameProperty, value); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The base version does nothing, so a pin type without an override ignores
        /// attachment-point changes.
        /// </summary>
        public virtual void UpdatePinGraphics()
        {
            return;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Static callback shared by both attachment-point properties; a sender that is not a
        /// GraphHostPin is skipped.
        /// </summary>
        private static void ConnectorPointsChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            GraphHostPin pin = sender as GraphHostPin;
            if (pin != null) pin.UpdatePinGraphics();
        }
        #endregion
    }
}
