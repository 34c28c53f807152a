/*
 * Base for nodes placed on a GraphHost canvas. It holds three per-instance pin collections (input,
 * output and control) and resolves a pin from them by type and index, or by a short text key.
 * Changes to the parameter group or id, and each Loaded event, call the virtual OnRebindRequest
 * hook. Changes to auto-size or default-line settings call the virtual UpdateInternalVisuals hook;
 * both hooks are empty here for derived controls to fill. Moving the control through Canvas.Left
 * or Canvas.Top asks a parent GraphHostCanvas to redraw its connection visuals, and
 * BitmaskPosition is clamped to a fixed inclusive range.
 */
using Core.Lib.BaseClass;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Dravevio.GraphHost.Controls
{
/// <summary>
/// Base class of all controls hosted on a GraphHost canvas.
/// </summary>
public class GraphHostControl : UserControl
{
    #region Members
    // some common defines
    private const int MAX_BITMASK_VALUE = 32;
    /// <summary>
    /// BitmaskPosition is coerced into MIN_BITMASK_VALUE..MAX_BITMASK_VALUE inclusive; the minimum
    /// equals the property's default of -1.
    /// </summary>
    private const int MIN_BITMASK_VALUE = -1;

    /// <summary>
    /// Enumeration of PinTypes. These are the separation borders of our
    /// pins as well as our collections in GraphHostControl's collections.
    /// </summary>
    public enum PinTypes
    {
        /// <summary>
        /// Each member selects one of the three pin collections in GetPin, and the string form of
        /// GetPin maps the letters i, o and c onto these members.
        /// </summary>
        InputPin = 0,
        OutputPin,
        ControlPin
    }

    /// <summary>
    /// Enumeration of Control-Pin directions.
    /// </summary>
    public enum ControlPinDirections
    {
        Top = 0,
        Bottom
    }

    #region Dependency Properties
    public static readonly DependencyProperty AutoSizeEnabledProperty = DependencyProperty.Register("AutoSizeEnabled", typeof(bool), typeof(GraphHostControl),
        new UIPropertyMetadata(false, AutoSizeEnabledChanged));
    /// <summary>
    /// A collection given as a metadata default is a single object shared by every instance that
    /// has not set its own value, so the constructor replaces these defaults before any pins are
    /// added.
    /// </summary>
    public static readonly DependencyProperty ControlPinsProperty = DependencyProperty.Register("ControlPins", typeof(ObservableCollection<GraphHostPin>), typeof(GraphHostControl),
        new UIPropertyMetadata(new ObservableCollection<GraphHostPin>()));
    /// <summary>
    /// DefaultInputIndex and IsInDefaultLine share DefaultLineChanged, so a change to either calls
    /// UpdateInternalVisuals.
    /// </summary>
    public static readonly DependencyProperty DefaultInputIndexProperty = DependencyProperty.Register("DefaultInputIndex", typeof(int), typeof(GraphHostControl),
        new UIPropertyMetadata(-1, DefaultLineChanged));
    /// <summary>
    /// AffectsParentMeasure makes every stored change re-run the parent panel's measure pass, and
    /// the coerce callback clamps the value before it is stored.
    /// </summary>
    public static readonly DependencyProperty BitmaskPositionProperty = DependencyProperty.Register("BitmaskPosition", typeof(int), typeof(GraphHostControl),
        new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.AffectsParentMeasure,
        null, CoerceBitmaskPosition));
    public static readonly DependencyProperty ControlErrorStateProperty = DependencyProperty.Register("ControlErrorState", typeof(bool), typeof(GraphHostControl),
        new UIPropertyMetadata(false));
    public static readonly DependencyProperty ControlPinEdgeProperty = DependencyProperty.Register("ControlPinEdge", typeof(ControlPinDirections), typeof(GraphHostControl),
        new UIPropertyMetadata(ControlPinDirections.Top));
    public static readonly DependencyProperty InputPinsProperty = DependencyProperty.Register("InputPins", typeof(ObservableCollection<GraphHostPin>), typeof(GraphHostControl),
        new UIPropertyMetadata(new ObservableCollection<GraphHostPin>()));
    public static readonly DependencyProperty IsInDefaultLineProperty = DependencyProperty.Register("IsInDefaultLine", typeof(bool), typeof(GraphHostControl),
        new UIPropertyMetadata(false, DefaultLineChanged));
    public static readonly DependencyProperty OutputPinsProperty = DependencyProperty.Register("OutputPins", typeof(ObservableCollection<GraphHostPin>), typeof(GraphHostControl),
        new UIPropertyMetadata(new ObservableCollection<GraphHostPin>()));
    /// <summary>
    /// ParameterGroup and ParameterId share ParameterOrIdChanged, so changing either one calls
    /// OnRebindRequest.
    /// </summary>
    public static readonly DependencyProperty ParameterGroupProperty = DependencyProperty.Register("ParameterGroup", typeof(int), typeof(GraphHostControl),
        new UIPropertyMetadata(0, ParameterOrIdChanged));
    public static readonly DependencyProperty ParameterIdProperty = DependencyProperty.Register("ParameterId", typeof(int), typeof(GraphHostControl),
        new UIPropertyMetadata(0, ParameterOrIdChanged));
    public static readonly DependencyProperty PrimaryParameterProperty = DependencyProperty.Register("PrimaryParameter", typeof(ParameterViewModel), typeof(GraphHostControl),
        new UIPropertyMetadata(null));
    #endregion
    #endregion

    #region Constructor
    static GraphHostControl()
    {
        // Overriding the attached Canvas.Left and Canvas.Top metadata for this type makes every
        // move of any GraphHostControl call PositionChanged, with no handler attached per
        // instance.
        Canvas.LeftProperty.OverrideMetadata(typeof(GraphHostControl), new FrameworkPropertyMetadata(new PropertyChangedCallback(PositionChanged)));
        Canvas.TopProperty.OverrideMetadata(typeof(GraphHostControl), new FrameworkPropertyMetadata(new PropertyChangedCallback(PositionChanged)));
    }

    public GraphHostControl()
    {
        // Gives this instance its own collections in place of the shared metadata defaults, so
        // pins added to one control never appear on another.
        InputPins = new ObservableCollection<GraphHostPin>();
        OutputPins = new ObservableCollection<GraphHostPin>();
        ControlPins = new ObservableCollection<GraphHostPin>();
        SelectedInputPins = new ObservableCollection<GraphHostPin>();

        Loaded += GraphHostControl_Loaded;
    }
    #endregion

    #region Properties
    [Category("GraphHost")]
    public bool AutoSizeEnabled
    {
        get { return (bool)GetValue(AutoSizeEnabledProperty); }
        set { SetValue(AutoSizeEnabledProperty, value); }
    }

    [Category("GraphHost")]
    public int BitmaskPosition
    {
        get { return (int)GetValue(BitmaskPositionProperty); }
        set { SetValue(BitmaskPositionProperty, value); }
    }

    [Category("GraphHost")]
    public bool ControlErrorState
    {
        get { return (bool)GetValue(ControlErrorStateProperty); }
        set { SetValue(ControlErrorStateProperty, value); }
    }

    [Category("GraphHost")]
    public ControlPinDirections ControlPinEdge
    {
        get { return (ControlPinDirections)GetValue(ControlPinEdgeProperty); }
        set { SetValue(ControlPinEdgeProperty, value); }
    }

    [Category("GraphHost")]
    public ObservableCollection<GraphHostPin> ControlPins
    {
        get { return (ObservableCollection<GraphHostPin>)GetValue(ControlPinsProperty); }
        set { SetValue(ControlPinsProperty, value); }
    }

    [Category("GraphHost")]
    public int DefaultInputIndex
    {
        get { return (int)GetValue(DefaultInputIndexProperty); }
        set { SetValue(DefaultInputIndexProperty, value); }
    }

    [Category("GraphHost")]
    public ObservableCollection<GraphHostPin> InputPins
    {
        get { return (ObservableCollection<GraphHostPin>)GetValue(InputPinsProperty); }
        set { SetValue(InputPinsProperty, value); }
    }

    [Category("GraphHost")]
    public bool IsInDefaultLine
    {
        get { return (bool)GetValue(IsInDefaultLineProperty); }
        set { SetValue(IsInDefaultLineProperty, value); }
    }

    [Category("GraphHost")]
    public ObservableCollection<GraphHostPin> OutputPins
    {
        get { return (ObservableCollection<GraphHostPin>)GetValue(OutputPinsProperty); }
        set { SetValue(OutputPinsProperty, value); }
    }

    [Category("GraphHost")]
    public int ParameterGroup
    {
        get { return (int)GetValue(ParameterGroupProperty); }
        set { SetValue(ParameterGroupProperty, value); }
    }

    [Category("GraphHost")]
    public int ParameterId
    {
        get { return (int)GetValue(ParameterIdProperty); }
        set { SetValue(ParameterIdProperty, value); }
    }

    [Category("GraphHost")]
    public ParameterViewModel PrimaryParameter
    {
        get { return (ParameterViewModel)GetValue(PrimaryParameterProperty); }
        set { SetValue(PrimaryParameterProperty, value); }
    }

    /// <summary>
    /// A plain property with no change notification: bindings see additions inside the collection
    /// but not a replacement of the whole collection.
    /// </summary>
    public ObservableCollection<GraphHostPin> SelectedInputPins { get; set; }
    #endregion

    #region Methods
    /// <summary>
    /// Retrieves the requested pin from GraphHostControl's internal collections.
    /// </summary>
    /// <param name="pinIdentifier">Unique identifier of the requested pin.</param>
    /// <returns>The requested pin or NULL if the pin could not be found.</returns>
    public virtual GraphHostPin GetPin(string pinIdentifier)
    {
        // A key is a type letter followed by a decimal index, so "o2" resolves to OutputPins[2]. A
        // null or empty key returns null without throwing.
        if (string.IsNullOrEmpty(pinIdentifier)) { return null; }

        // Errors reach the caller because the catch rethrows. "i" has an empty index and throws
        // FormatException, while "x3" and "I3" throw ArgumentException because the letter match is
        // case-sensitive. "i-1" parses and then returns null from the range check.
        try
        {
            // find pin type
            string pinTypeRepresentation = pinIdentifier.Substring(0, 1);
            // get pinIndex
            int index = int.Parse(pinIdentifier.Substring(1, pinIdentifier.Length - 1));

            // find pin type
            PinTypes pinType;
            switch (pinTypeRepresentation)
            {
                case "i": pinType = PinTypes.InputPin; break;
                case "o": pinType = PinTypes.OutputPin; break;
                case "c": pinType = PinTypes.ControlPin; break;
                default: throw new ArgumentException("Pin type must be i, o or c. Please see documentation of this method for details.");
            }

            // get pin // run default method
            return this.GetPin(pinType, index);
        }
        catch (Exception) { throw; }
    }

    /// <summary>
    /// Retrieves the requested pin from GraphHostControl's internal collections.
    /// </summary>
    /// <param name="pinType">Pin type of requested pin.</param>
    /// <param name="pinIndex">Pin index as it is in list / collection.</param>
    /// <returns>The requested pin or NULL if the pin could not be found.</returns>
    public virtual GraphHostPin GetPin(PinTypes pinType, int pinIndex)
    {
        try
        {
            // select collection
            ObservableCollection<GraphHostPin> pins = null;
            // A PinTypes value outside the three members leaves pins null, and so does a
            // collection property set to null; both cases return null.
            switch (pinType)
            {
                case PinTypes.InputPin: pins = this.InputPins; break;
                case PinTypes.OutputPin: pins = this.OutputPins; break;
                case PinTypes.ControlPin: pins = this.ControlPins; break;
            }

            // error handling
            if (pins == null) { return null; }
            // The upper bound is Count - 1. With three pins, indexes 0 to 2 return a pin and 3
            // returns null, and an empty collection returns null for every index.
            if (pinIndex < 0 || pinIndex > pins.Count - 1) { return null; } // index out of range

            // return pin
            return pins[pinIndex];
        }
        catch (Exception) { throw; }
    }

    /// <summary>
    /// Empty hooks for derived controls. OnRebindRequest runs on Loaded and on parameter group or
    /// id changes; UpdateInternalVisuals runs on auto-size and default-line changes.
    /// </summary>
    public virtual void OnRebindRequest() { }
    public virtual void UpdateInternalVisuals() { }
    #endregion

    #region Event Handlers
    private static void AutoSizeEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        (sender as GraphHostControl).UpdateInternalVisuals();
    }

    private static object CoerceBitmaskPosition(DependencyObject d, object value)
    {
        // Out-of-range values are clamped, not rejected: 40 is stored as 32 and -5 as -1, and
        // values in between are kept unchanged.
        if ((int)value < MIN_BITMASK_VALUE) { return MIN_BITMASK_VALUE; }
        if ((int)value > MAX_BITMASK_VALUE) { return MAX_BITMASK_VALUE; }
        return value;
    }

    private static void DefaultLineChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        (sender as GraphHostControl).UpdateInternalVisuals();
    }

    private static void ParameterOrIdChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        (sender as GraphHostControl).OnRebindRequest();
    }

    /// <summary>
    /// Runs once per Left or Top change, so moving in both directions redraws the connections
    /// twice.
    /// </summary>
    private static void PositionChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        GraphHostControl control = sender as GraphHostControl;
        if (control == null) { return; }

        // Only a direct parent that is a GraphHostCanvas is told; a control inside another panel,
        // or not yet in a tree, moves without redrawing connections.
        GraphHostCanvas canvas = control.Parent as GraphHostCanvas;
        if (canvas == null) { return; }

        canvas.UpdateConnectionVisuals();
    }

    /// <summary>
    /// Loaded can fire again when the control is re-added to a tree, and each time it requests a
    /// rebind.
    /// </summary>
    private void GraphHostControl_Loaded(object sender, RoutedEventArgs e)
    {
        OnRebindRequest();
    }
    #endregion
}
}
