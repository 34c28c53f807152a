/*
 * Draws an input pin as a bent path made of two lines and an ellipse. The first line runs from the
 * connector point to a corner point, the second runs from the corner to the internal point, and
 * the ellipse is centred on the internal point. The corner lies a fraction,
 * CornerPositionPercentage, of the horizontal distance between the two points. UpdatePinGraphics
 * rebuilds all three shapes when that fraction changes, when either attachment point changes
 * through the base class callback, and when the render size changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// A Graphhost-Pin rendered in a corner.
    /// </summary>
    public partial class CornerInputPin : GraphHostPin
    {
        public CornerInputPin()
        {
            InitializeComponent();

            ConnectorAttachmentPoint = new Point(0, 16);
            // The internal end takes its X from the Width that InitializeComponent left on the
            // control; later resizes redraw the shapes but do not move this point.
            InternalAttachmentPoint = new Point(this.Width, 32);

            CornerPositionPercentage = 0.5f;
        }

        #region Properties
        public static readonly DependencyProperty CornerPositionPercentageProperty = DependencyProperty.Register("CornerPositionPercentage",
        typeof(float), typeof(CornerInputPin), new UIPropertyMetadata(0.5f, CornerPositionChanged));

        public float CornerPositionPercentage
        {
            get { return (float)GetValue(CornerPositionPercentageProperty); }
            set { SetValue(CornerPositionPercentageProperty, value); }
        }
        #endregion

        /// <summary>
        /// Updates the graphical representation of this pin.
        /// Call this whenever the position, rotation or corner position changes.
        /// </summary>
        public override void UpdatePinGraphics()
        {
            // get points
            Point externalPoint = ConnectorAttachmentPoint;
            Point internalPoint = InternalAttachmentPoint;

            // calculate percentagePoint
            double dX = internalPoint.X - externalPoint.X;
            // Only X is interpolated, so the corner keeps the connector's Y. With connector
            // (0,16), internal (40,32) and 0.5, dX is 40 and the corner is (20,16), so the first
            // line is horizontal and the second slopes down to (40,32).
            Point cornerPoint = externalPoint + new Vector(dX * CornerPositionPercentage, 0);

            // calculate ellipse render point
            Point ellipseRenderPosition = internalPoint - new Vector(ellipse1.Width / 2, ellipse1.Height / 2);

            line1.X1 = externalPoint.X;
            line1.X2 = cornerPoint.X;
            line1.Y1 = externalPoint.Y;
            line1.Y2 = cornerPoint.Y;

            line2.X1 = cornerPoint.X;
            line2.X2 = internalPoint.X;
            line2.Y1 = cornerPoint.Y;
            line2.Y2 = internalPoint.Y;

            ellipse1.SetValue(Canvas.LeftProperty, ellipseRenderPosition.X);
            ellipse1.SetValue(Canvas.TopProperty, ellipseRenderPosition.Y);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            UpdatePinGraphics();
        }

        /// <summary>
        /// Static callback for CornerPositionPercentage; a sender that is not a CornerInputPin is
        /// ignored.
        /// </summary>
        private static void CornerPositionChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CornerInputPin pin = sender as CornerInputPin;
            if (pin != null) pin.UpdatePinGraphics();
        }
    }
}
