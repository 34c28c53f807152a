/*
 * Canvas that hosts graph controls, connectors and pins as direct children and keeps their
 * connection highlighting in step with the data. When the canvas loads, and on each data context
 * change, it asks every GraphHostControl to rebind and then recomputes which pins and connectors
 * are marked connected. The highlight pass clears every mark. It then starts from each selector,
 * torque and multi-function control and follows their selected input pins to connectors, and on
 * through each connector's Control1. ContainedControls and ContainedConnectors give snapshots of
 * Children read on the UI thread, and every pass works from those snapshots.
 */
using Core.Lib.Interface;
using Core.Lib.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Core.Lib.Constants;
using Core.Lib.BaseClass;
using Core.Utils;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// GraphHostCanvas extends the WPF Canvas control to provide Drive User s automatic
    /// parameter editing control support.
    /// </summary>
    public class GraphHostCanvas : Canvas
    {
        /// <summary>
        /// The handlers are attached here, so each instance refreshes itself when it loads and
        /// whenever its data context changes.
        /// </summary>
        public GraphHostCanvas() : base()
        {
            Loaded += GraphHostCanvas_Loaded;
            DataContextChanged += GraphHostCanvas_DataContextChanged;
        }

        void GraphHostCanvas_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Rebinding runs before the highlight pass, so the pass reads pin selections after the
            // controls have rebound.
            UpdateControlBindings();
            UpdateConnectionVisuals();
        }

        /// <summary>
        /// Queues the refresh on the UI thread from a background worker while a progress dialog is
        /// shown, and closes the dialog once the worker completes.
        /// </summary>
        private void GraphHostCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            // The worker does no work of its own: DoWork hands the refresh back to the UI thread
            // and completion only closes the dialog.
            BackgroundWorker bgworker = new BackgroundWorker();
            bgworker.WorkerSupportsCancellation = false;

            bgworker.DoWork += new DoWorkEventHandler((d,v)=>
            {
                ThreadUtil.ExecuteInUiThread(
                    delegate
                    {
                        UpdateControlBindings();
                        UpdateConnectionVisuals();
                    },
                    DispatcherPriority.Normal);
            });

            bgworker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((d, w) =>
            { 
                ThreadUtil.ExecuteInUiThread(
                    delegate
                    {
                        FactoryInstanceContainer.ProgressDialog.Close();
                    },
                    DispatcherPriority.Normal);
            });

            var loadingText = FactoryInstanceContainer.Localization.GetTranslation("GraphicalHost/Loading");
            // The dialog is opened before the worker starts, so it is already up when the
            // completion handler closes it.
            FactoryInstanceContainer.ProgressDialog.CreateAndShowDialog(loadingText, Visibility.Hidden, false);
            bgworker.RunWorkerAsync();
        }

        /// <summary>
        /// Recomputes highlight state from scratch. Every mark is cleared first, so a pin or
        /// connector stays highlighted only if this pass reaches it again.
        /// </summary>
        public void UpdateConnectionVisuals()
        {
            // clear up connector highlights
            foreach (var connector in ContainedConnectors)
            {
                // InvalidateProperty makes WPF re-evaluate Pin1 from its value sources before the
                // connector's endpoint bindings are refreshed.
                connector.InvalidateProperty(GraphHostConnector.Pin1Property);
                connector.IsConnected = false;
                connector.UpdateEndpointBindings();
            }

            // clear up pin highlights
            foreach (var control in ContainedControls)
            {
                foreach (GraphHostPin pin in control.InputPins)
                {
                    pin.IsConnected = false;
                }
                foreach (GraphHostPin pin in control.OutputPins)
                {
                    pin.IsConnected = false;
                }
            }

            // find selected controls
            var selectedControls = new List<GraphHostControl>();
            // Roots are gathered by type in three passes: selector, torque, then multi-function
            // controls. Any other control is reached only through a connector.
            foreach (var control in ContainedControls.OfType<SelectorControl>())
            {
                selectedControls.Add(control);
            }
            foreach (var control in ContainedControls.OfType<TorqueControl>())
            {
                selectedControls.Add(control);
            }
            foreach (var control in ContainedControls.OfType<MultiFunctionControl>())
            {
                selectedControls.Add(control);
            }

            //
            // Recursively find all selected connections, starting at our selected input controls.
            var selectedConnectors = new List<GraphHostConnector>();
            Action<GraphHostControl> recursiveHighlight = null;
            // One set is shared by all roots, so a control reached from one root is not walked
            // again from another, even when it is itself a root.
            var visitedControls = new HashSet<GraphHostControl>();
            recursiveHighlight = (root) =>
            {
                if (!visitedControls.Add(root))
                    return;
                foreach (var pin in root.SelectedInputPins)
                {
                    pin.IsConnected = true;
                    // Only the first connector in Children order that touches this pin is
                    // followed; other connectors on the same pin are not marked by this step.
                    var ext = FindConnectorFromPin(pin);
                    if (ext != null)
                    {
                        selectedConnectors.Add(ext);

                        // recurse through the associated control
                        var subcontrol = ext.Control1;
                        // The walk continues through Control1 only; Control2 just has its pin
                        // marked and is not walked further. Each control is walked at most once,
                        // so a cycle through Control1 ends.
                        if (subcontrol != null)
                        {
                            if (ext.Pin1 != null)
                                ext.Pin1.IsConnected = true;
                            recursiveHighlight(subcontrol);
                        }

                        if (ext.Control2 != null && ext.Pin2 != null)
                            ext.Pin2.IsConnected = true;
                    }
                }
            };

            foreach (var root in selectedControls)
            {
                recursiveHighlight(root);
            }

            // Connectors are marked after the walk. The list can hold a connector twice when two
            // visited pins share it, which only sets the flag again.
            foreach (var connector in selectedConnectors)
            {
                connector.IsConnected = true;
            }
        }

        /// <summary>
        /// Linear scan over a fresh connector snapshot; returns the first connector with either end
        /// on the pin, or null when none has.
        /// </summary>
        private GraphHostConnector FindConnectorFromPin(GraphHostPin pin)
        {
            foreach (var connector in ContainedConnectors)
            {
                if (connector.Pin1 == pin || connector.Pin2 == pin)
                {
                    return connector;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps the pin's attachment point from pin coordinates to canvas coordinates. For a pin
        /// whose top-left sits at canvas (100, 40) with attachment point (8, 5) and no transforms,
        /// the result is (108, 45).
        /// </summary>
        public Point FindPinVisualPosition(GraphHostPin pin)
        {
            return pin.TranslatePoint(pin.ConnectorAttachmentPoint, this);
        }

        /// <summary>
        /// Checks each control in Children order: its input pins, then its control pins, then its
        /// output pins, matching either PinName or the element Name. Pins placed directly on the
        /// canvas match on PinName only. The first match wins, and null is returned when nothing
        /// matches.
        /// </summary>
        public GraphHostPin FindPinByName(string pinName)
        {
            // search control pins first
            foreach (GraphHostControl control in this.Children.OfType<GraphHostControl>())
            {
                foreach (GraphHostPin inpin in control.InputPins)
                {
                    if (inpin.PinName == pinName || inpin.Name == pinName)
                        return inpin;
                }
                foreach (GraphHostPin modpin in control.ControlPins)
                {
                    if (modpin.PinName == pinName || modpin.Name == pinName)
                        return modpin;
                }
                foreach (GraphHostPin outpin in control.OutputPins)
                {
                    if (outpin.PinName == pinName || outpin.Name == pinName)
                        return outpin;
                }
            }

            // search free input pins
            foreach (GraphHostPin inpin in this.Children.OfType<GraphHostPin>())
            {
                if (inpin.PinName == pinName)
                    return inpin;
            }
            return null;
        }

        /// <summary>
        /// Builds a new snapshot on every access, so changes to the collection do not affect the
        /// canvas. Children are read on the UI thread. Any failure yields an empty or partial list.
        /// </summary>
        public ObservableCollection<GraphHostControl> ContainedControls
        {
            get
            {
                var ret = new ObservableCollection<GraphHostControl>();
                try
                {
                    ThreadUtil.ExecuteInUiThreadSynchronous(
                        delegate
                        {
                            // ToArray copies the filtered Children before the loop, so the
                            // snapshot is built from a fixed list.
                            foreach (var item in this.Children.OfType<GraphHostControl>().ToArray())
                            {
                                ret.Add(item);
                            }
                        },
                        DispatcherPriority.Normal);


                }
                catch (Exception ex)
                {
                    return ret;
                }
                return ret;
            }
        }

        /// <summary>
        /// Same snapshot pattern as ContainedControls, but for connector children; a failure yields
        /// whatever was collected before it.
        /// </summary>
        public ObservableCollection<GraphHostConnector> ContainedConnectors
        {
            get
            {
                var ret = new ObservableCollection<GraphHostConnector>();
                try
                {
                    ThreadUtil.ExecuteInUiThreadSynchronous(
                    delegate
                    {

                        foreach (var item in this.Children.OfType<GraphHostConnector>().ToArray())
                        {
                            ret.Add(item);
                        }
                    },
                    DispatcherPriority.Normal);



                }
                catch (Exception ex)
                {
                    return ret;
                }
                return ret;
            }
        }

        /// <summary>
        /// Any exception is swallowed here. A control that throws stops the rebinding of the
        /// controls after it and skips the highlight pass.
        /// </summary>
        public void UpdateControlBindings()
        {
            try
            {
                // refresh control bindings
                foreach (var control in this.ContainedControls)
                {
                    control.OnRebindRequest();
                }

                // refresh connection colors
                UpdateConnectionVisuals();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
