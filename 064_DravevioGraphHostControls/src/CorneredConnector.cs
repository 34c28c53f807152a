/*
 * A connector that draws its path as one polyline running from StartPoint through each waypoint to
 * EndPoint. When HasCorners is set, each segment is drawn as two axis-aligned steps, with the turn
 * placed at SplitOffset along the segment. HasCorners, PreferHorizontalLines and SplitOffset all
 * share one change callback that rebuilds the drawing. The endpoint bindings are set up only once
 * the control has loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// Interaction logic for CorneredConnector.xaml
    /// </summary>
    public partial class CorneredConnector
    {
        /// <summary>
        /// All three properties use HasCornersChanged, so any change to them redraws the whole
        /// path.
        /// </summary>
        public static readonly DependencyProperty HasCornersProperty = DependencyProperty.Register("HasCorners", typeof(bool), typeof(CorneredConnector),
                                                                                            new UIPropertyMetadata(true, HasCornersChanged));
        public static readonly DependencyProperty PreferHorizontalLinesProperty = DependencyProperty.Register("PreferHorizontalLines", typeof(bool), typeof(CorneredConnector),
                                                                                            new UIPropertyMetadata(true, HasCornersChanged));
        /// <summary>
        /// 0.5 puts the turn halfway; 0 puts it at a segment's first point, 1 at its second, and
        /// values outside 0 to 1 put it beyond the segment.
        /// </summary>
        public static readonly DependencyProperty SplitOffsetProperty = DependencyProperty.Register("SplitOffset", typeof(double), typeof(CorneredConnector),
                                                                                            new UIPropertyMetadata(0.5, HasCornersChanged));

        public CorneredConnector() : base()
        {
            InitializeComponent();
            Loaded += CorneredConnector_Loaded;
        }

        [System.ComponentModel.Category("GraphHost")]
        public bool HasCorners
        {
            get
            {
                return (bool)GetValue(HasCornersProperty);
            }
            set
            {
                SetValue(HasCornersProperty, value);
            }
        }

        [System.ComponentModel.Category("GraphHost")]
        public bool PreferHorizontalLines
        {
            get
            {
                return (bool)GetValue(PreferHorizontalLinesProperty);
            }
            set
            {
                SetValue(PreferHorizontalLinesProperty, value);
            }
        }

        [System.ComponentModel.Category("GraphHost")]
        public double SplitOffset
        {
            get
            {
                return (double)GetValue(SplitOffsetProperty);
            }
            set
            {
                SetValue(SplitOffsetProperty, value);
            }
        }

        /// <summary>
        /// Rebuilds the drawing from scratch on each call, replacing any earlier polyline in
        /// canvas1.
        /// </summary>
        protected override void RefreshVisual()
        {
            if (canvas1 == null)
            {
                return;
            }

            // Clearing first stops repeated refreshes from piling up old polylines.
            canvas1.Children.Clear();

            Polyline polyline = new Polyline();

            // First create the manual polyline
            PointCollection pl1 = new PointCollection();
            pl1.Add(StartPoint);
            foreach (Point waypoint in Waypoints)
            {
                pl1.Add(waypoint);
            }
            pl1.Add(EndPoint);

            //--- then create the final path. if there are "corners", introduce additional points
            PointCollection pl2 = new PointCollection();
            // Each segment c1 to c2 becomes c1 and two turn points, and EndPoint is added after
            // the loop because the loop only adds each segment's start. Example: start (0,0), no
            // waypoints, end (100,40), horizontal preferred, offset 0.5 gives (0,0), (50,0),
            // (50,40), (100,40).
            if (HasCorners)
            {
                for (int idx = 0; idx < (pl1.Count - 1); idx++)
                {
                    Point c1 = pl1[idx];
                    Point c2 = pl1[idx + 1];

                    pl2.Add(c1);

                    // Vertical preference splits on Y instead: for the same points it gives (0,0),
                    // (0,20), (100,20), (100,40).
                    if (!PreferHorizontalLines)
                    {
                        double YPoint = c1.Y + (c2.Y - c1.Y) * SplitOffset;
                        pl2.Add(new Point(c1.X, YPoint));
                        pl2.Add(new Point(c2.X, YPoint));
                    }
                    else
                    {
                        double XPoint = c1.X + (c2.X - c1.X) * SplitOffset;
                        pl2.Add(new Point(XPoint, c1.Y));
                        pl2.Add(new Point(XPoint, c2.Y));
                    }
                }
                pl2.Add(EndPoint);
            }
            else
            {
                // Without corners the path is just the straight segments through start, waypoints
                // and end.
                foreach (Point pp in pl1)
                {
                    pl2.Add(pp);
                }
            }

            polyline.Points = pl2;
            polyline.StrokeThickness = 1;
            polyline.Stroke = Brushes.Black;

            // zorder...
            polyline.StrokeLineJoin = PenLineJoin.Round;
            polyline.StrokeStartLineCap = PenLineCap.Round;
            polyline.StrokeEndLineCap = PenLineCap.Round;
            // A negative ZIndex draws the line below any canvas1 child left at the default 0.
            polyline.SetValue(Canvas.ZIndexProperty, -1);

            var converter1 = new ControlPinActivityConverter();
            var converter2 = new ControlPinColorConverter();

            // These bindings are set after the literal thickness and brush, and set values from
            // this control's IsDefault and IsConnected through the two converters, so they replace
            // those literals.
            BindingOperations.SetBinding(polyline, Polyline.StrokeThicknessProperty, new Binding("IsDefault") { Source = this, Converter = converter1 });
            BindingOperations.SetBinding(polyline, Polyline.StrokeProperty, new Binding("IsConnected") { Source = this, Converter = converter2 });
            canvas1.Children.Add(polyline);
        }

        private static void HasCornersChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var de = sender as CorneredConnector;
            if (de != null)
            {
                de.RefreshVisual();
            }
        }

        /// <summary>
        /// Endpoint bindings are set up here, on Loaded, not in the constructor.
        /// </summary>
        private void CorneredConnector_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateEndpointBindings();
        }
    }
}
