/*
 * Models a connection between named pins on two graph controls on a GraphHostCanvas, with its
 * geometry held as start, end and waypoint coordinates. Changing any of the four name properties
 * re-resolves the controls by name through the parent canvas, then the pins through each control.
 * It then copies each found pin's canvas position into StartPoint or EndPoint. Changes to the
 * geometry or to the pin negation flags call the virtual RefreshVisual, which is empty here, so a
 * derived class must override it to draw anything. The resolved Control and Pin properties and the
 * IsConnected and IsDefault flags have no change callbacks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dravevio.GraphHost.Controls
{
    public class GraphHostConnector : UserControl
    {
        /// <summary>
        /// All four name properties share OnConnectionChanged, so setting any one of them re-runs
        /// the resolution of both ends, not just the end that changed.
        /// </summary>
        public static readonly DependencyProperty Control1NameProperty = DependencyProperty.Register("Control1Name", typeof(String), typeof(GraphHostConnector), new UIPropertyMetadata(String.Empty, OnConnectionChanged)
            );
        /// <summary>
        /// Filled in by UpdateEndpointBindings from Control1Name; setting it directly starts no
        /// resolution and no redraw.
        /// </summary>
        public static readonly DependencyProperty Control1Property = DependencyProperty.Register("Control1", typeof(GraphHostControl), typeof(GraphHostConnector), new UIPropertyMetadata(null)
            );
        public static readonly DependencyProperty Control2NameProperty = DependencyProperty.Register("Control2Name", typeof(String), typeof(GraphHostConnector), new UIPropertyMetadata(String.Empty, OnConnectionChanged)
            );
        public static readonly DependencyProperty Control2Property = DependencyProperty.Register("Control2", typeof(GraphHostControl), typeof(GraphHostConnector), new UIPropertyMetadata(null)
            );
        /// <summary>
        /// StartPoint, EndPoint, Waypoints and both negation flags share WaypointsChanged, so a
        /// change to any of them calls RefreshVisual.
        /// </summary>
        public static readonly DependencyProperty EndPointProperty = DependencyProperty.Register("EndPoint", typeof(Point), typeof(GraphHostConnector), new UIPropertyMetadata(new Point(0.0, 0.0), WaypointsChanged));
        /// <summary>
        /// With no change callback, toggling IsConnected or IsDefault on its own does not redraw
        /// the connector.
        /// </summary>
        public static readonly DependencyProperty IsConnectedProperty = DependencyProperty.Register("IsConnected", typeof(Boolean), typeof(GraphHostConnector), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsDefaultProperty = DependencyProperty.Register("IsDefault", typeof(Boolean), typeof(GraphHostConnector), new UIPropertyMetadata(false));
        public static readonly DependencyProperty Pin1NameProperty = DependencyProperty.Register("Pin1Name", typeof(String), typeof(GraphHostConnector), new UIPropertyMetadata(String.Empty, OnConnectionChanged));
        public static readonly DependencyProperty Pin1NegatedProperty = DependencyProperty.Register("Pin1Negated", typeof(Boolean), typeof(GraphHostConnector), new UIPropertyMetadata(false, WaypointsChanged));
        public static readonly DependencyProperty Pin1Property = DependencyProperty.Register("Pin1", typeof(GraphHostPin), typeof(GraphHostConnector), new UIPropertyMetadata(null));
        public static readonly DependencyProperty Pin2NameProperty = DependencyProperty.Register("Pin2Name", typeof(String), typeof(GraphHostConnector), new UIPropertyMetadata(String.Empty, OnConnectionChanged));
        public static readonly DependencyProperty Pin2NegatedProperty = DependencyProperty.Register("Pin2Negated", typeof(Boolean), typeof(GraphHostConnector), new UIPropertyMetadata(false, WaypointsChanged));
        public static readonly DependencyProperty Pin2Property = DependencyProperty.Register("Pin2", typeof(GraphHostPin), typeof(GraphHostConnector), new UIPropertyMetadata(null));
        public static readonly DependencyProperty StartPointProperty = DependencyProperty.Register("StartPoint", typeof(Point), typeof(GraphHostConnector), new UIPropertyMetadata(new Point(0.0, 0.0), WaypointsChanged));
        /// <summary>
        /// The metadata default collection is one instance shared by every connector that has no
        /// value of its own. Adding points to the current collection does not fire
        /// WaypointsChanged; only assigning a different collection does.
        /// </summary>
        public static readonly DependencyProperty WaypointsProperty = DependencyProperty.Register("Waypoints", typeof(PointCollection), typeof(GraphHostConnector), new UIPropertyMetadata(new PointCollection(), WaypointsChanged));

        public GraphHostConnector()
        {
            // A fresh collection per connector keeps waypoints out of the shared default, and
            // since it differs from the default it also fires WaypointsChanged once.
            Waypoints = new PointCollection();
            // With pixel snapping off, the connector renders at the exact, possibly fractional,
            // coordinates computed for its pins.
            this.SnapsToDevicePixels = false;
        }

        [System.ComponentModel.Category("GraphHost")]
        public GraphHostControl Control1
        {
            get { return (GraphHostControl)GetValue(Control1Property); }
            set { SetValue(Control1Property, value); }
        }

        [System.ComponentModel.Category("GraphHost")]
        public string Control1Name
        {
            get { return (string)GetValue(Control1NameProperty); }
            set { SetValue(Control1NameProperty, value); }
        }

        [System.ComponentModel.Category("GraphHost")]
        public GraphHostControl Control2
        {
            get { return (GraphHostControl)GetValue(Control2Property); }
            set { SetValue(Control2Property, value); }
        }

        [System.ComponentModel.Category("GraphHost")]
        public string Control2Name
        {
            get { return (string)GetValue(Control2NameProperty); }
            set { SetValue(Control2NameProperty, value); }
        }

        [System.ComponentModel.Category("GraphHost")]
        public Point EndPoint
        {
            get { return (Point)GetValue(EndPointProperty); }
            set { SetValue(EndPointProperty, value); }
        }

        [System.ComponentModel.Category("GraphHost")]
        public bool IsConnected
        {
            get { return (Boolean)GetValue(IsConnectedProperty); }
            set { SetValue(IsConnectedProperty, value); }
        }

        [System.ComponentModel.Category("GraphHost")]
        public bool IsDefault
        {
            get { return (Boolean)GetValue(IsDefaultProperty); }
            set { SetValue(IsDefaultProperty, value); }
        }

        [System.ComponentModel.Category("GraphHost")]
        public GraphHostPin Pin1
        {
            get { return (GraphHostPin)GetValue(Pin1Property); }
            set { SetValue(Pin1Property, value); }
        }

        [System.ComponentModel.Category("GraphHost")]
        public string Pin1Name
        {
            get { return (string)GetValue(Pin1NameProperty); }
            set { SetValue(Pin1NameProperty, value); }
        }

        public bool Pin1Negated
        {
            get { return (Boolean)GetValue(Pin1NegatedProperty); }
            set { SetValue(Pin1NegatedProperty, value); }
        }

        [System.ComponentModel.Category("GraphHost")]
        public GraphHostPin Pin2
        {
            get { return (GraphHostPin)GetValue(Pin2Property); }
            set { SetValue(Pin2Property, value); }
        }

        [System.ComponentModel.Category("GraphHost")]
        public string Pin2Name
        {
            get { return (string)GetValue(Pin2NameProperty); }
            set { SetValue(Pin2NameProperty, value); }
        }

        public bool Pin2Negated
        {
            get { return (Boolean)GetValue(Pin2NegatedProperty); }
            set { SetValue(Pin2NegatedProperty, value); }
        }

        [System.ComponentModel.Category("GraphHost")]
        public Point StartPoint
        {
            get { return (Point)GetValue(StartPointProperty); }
            set { SetValue(StartPointProperty, value); }
        }

        [System.ComponentModel.Category("GraphHost")]
        public PointCollection Waypoints
        {
            get { return (PointCollection)GetValue(WaypointsProperty); }
            set { SetValue(WaypointsProperty, value); }
        }

        /// <summary>
        /// Resolves both ends from the name properties and updates the endpoint coordinates. It
        /// does nothing unless the direct parent is a GraphHostCanvas, so names set before the
        /// connector is added to the canvas take effect only when this is called again afterwards.
        /// </summary>
        public void UpdateEndpointBindings()
        {
            var ownerCanvas = this.Parent as GraphHostCanvas;
            if (ownerCanvas == null)
                return;

            // FindName searches the canvas's name scope. An unknown name yields null, and the
            // as-cast also yields null when the element found is not a GraphHostControl.
            this.Control1 = ownerCanvas.FindName(this.Control1Name) as GraphHostControl;
            this.Control2 = ownerCanvas.FindName(this.Control2Name) as GraphHostControl;

            // Both pins are cleared first so a pin from an earlier resolution never survives once
            // its control or pin name stops resolving.
            this.Pin1 = null;
            this.Pin2 = null;

            if (this.Control1 != null)
            {
                this.Pin1 = this.Control1.GetPin(this.Pin1Name);
                // When no pin is found, StartPoint keeps its previous value rather than being
                // reset; setting it fires WaypointsChanged and so RefreshVisual.
                if (this.Pin1 != null)
                    this.StartPoint = ownerCanvas.FindPinVisualPosition(this.Pin1);
            }

            // The second end is resolved on its own, so one end can be bound while the other stays
            // null.
            if (this.Control2 != null)
            {
                this.Pin2 = this.Control2.GetPin(this.Pin2Name);
                if (this.Pin2 != null)
                    this.EndPoint = ownerCanvas.FindPinVisualPosition(this.Pin2);
            }
        }

        /// <summary>
        /// Empty hook called whenever the geometry or a negation flag changes; derived classes
        /// override it to redraw.
        /// </summary>
        protected virtual void RefreshVisual()
        {
        }

        /// <summary>
        /// Runs on every name change, including values applied from XAML, and always re-resolves
        /// both ends.
        /// </summary>
        private static void OnConnectionChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var c = sender as GraphHostConnector;
            c.UpdateEndpointBindings();
        }

        private static void WaypointsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var c = sender as GraphHostConnector;
            if (c != null)
                c.RefreshVisual();
        }
    }
}
