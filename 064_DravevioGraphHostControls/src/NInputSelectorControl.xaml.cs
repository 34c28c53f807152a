using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;

namespace Dravevio.GraphHost.Controls
{
  /// <summary>
  /// Interaction logic for NInputSelectorControl.xaml
  /// </summary>
  public partial class NInputSelectorControl : GraphHostControl
  {
    #region Dependency Properties
    public static readonly DependencyProperty ConnectorArcStartAngleProperty = DependencyProperty.Register("ConnectorArcStartAngle", typeof(double), typeof(NInputSelectorControl), new UIPropertyMetadata(25.0D, new PropertyChangedCallback(ConnectorArcStartAngleChanged)));
    public static readonly DependencyProperty InputPinCountProperty = DependencyProperty.Register("InputPinCount", typeof(int), typeof(NInputSelectorControl), new UIPropertyMetadata(2, new PropertyChangedCallback(InputPinCountChanged)));
    public static readonly DependencyProperty SelectedFunctionIndexProperty = DependencyProperty.Register("SelectedFunctionIndex", typeof(int), typeof(NInputSelectorControl), new UIPropertyMetadata(0, new PropertyChangedCallback(SelectedFunctionIndexChanged)));
    #endregion

    #region Construction
    static NInputSelectorControl()
    {
      // Ensure default pin on top.
      GraphHostControl.ControlPinEdgeProperty.OverrideMetadata(typeof(NInputSelectorControl), new UIPropertyMetadata(ControlPinDirections.Top, new PropertyChangedCallback(PinEdgeChanged)));
    }
    public NInputSelectorControl()
    {
      // Initialize visual elements.
      InitializeComponent();

      // Add static connections.
      this.ControlPins.Add(ctrlPin);
      this.OutputPins.Add(outPin);

      // Dynamically construct other connections and update layout.
      UpdateInternalConnections(true);
    }
    #endregion Construction

    #region Properties
    [System.ComponentModel.Category("GraphHost")]
    public double ConnectorArcStartAngle
    {
      get { return (double)GetValue(ConnectorArcStartAngleProperty); }
      set { SetValue(ConnectorArcStartAngleProperty, value); }
    }
    [System.ComponentModel.Category("GraphHost")]
    public int InputPinCount
    {
      get { return (int)GetValue(InputPinCountProperty); }
      set { SetValue(InputPinCountProperty, value); }
    }
    [System.ComponentModel.Category("GraphHost")]
    public int SelectedFunctionIndex
    {
      get { return (int)GetValue(SelectedFunctionIndexProperty); }
      set { SetValue(SelectedFunctionIndexProperty, value); }
    }
    #endregion

    #region Event Handlers
    public override void OnRebindRequest()
    {
      // Validate.
      if (this.DataContext == null) return;

      // Calculate the parameter binding path.
      string bindingPath = Utils.GetDravevioParameterPath(ParameterGroup, ParameterId, GetValue(FrameworkElement.DataContextProperty) as Core.Lib.Interface.IGraphHostDataContext);

      // Attempt to bind the PrimaryParameterProperty dependency property to the parameter returned from the path above.
      try
      {
        if (string.IsNullOrEmpty(bindingPath) == false)
        {
          // Bind the main parameter.
          BindingOperations.SetBinding(this, GraphHostControl.PrimaryParameterProperty, new Binding(bindingPath));

          // Bind the selected index of the input selector.
          Uint32ToInt32Converter int32Converter = new Uint32ToInt32Converter();
          // OneWay: the device's selection drives the drawn line and is never written back from
          // the control.
          BindingOperations.SetBinding(this, NInputSelectorControl.SelectedFunctionIndexProperty, new Binding("ValueAsObject") { Source = this.PrimaryParameter, Mode = BindingMode.OneWay, Converter = int32Converter });
        }
      }
      catch (Exception)
      {
        throw;
      }
    }
    public override void UpdateInternalVisuals()
    {
      UpdateInternalConnections(false);
    }
    #endregion

    #region Event Handlers
    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
      base.OnRenderSizeChanged(sizeInfo);
      UpdateInternalConnections(false);
    }
    private static void ConnectorArcStartAngleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      // Get event args.
      var function = sender as NInputSelectorControl;

      // Validate.
      if (function == null) return;
      function.UpdateInternalConnections(false);
    }
    private static void InputPinCountChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      // Get event args.
      var function = sender as NInputSelectorControl;

      // Validate.
      if (function == null) return;
      // Only a change in pin count rebuilds the pins; other property changes only reposition them.
      function.UpdateInternalConnections(true);
    }
    private static void PinEdgeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      // Get event args.
      var function = sender as NInputSelectorControl;

      // Validate.
      if (function == null) return;
      function.UpdateInternalConnections(false);
    }
    private static void SelectedFunctionIndexChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      // Get event args.
      var function = sender as NInputSelectorControl;

      // Validate.
      if (function == null) return;
      function.UpdateInternalConnections(false);
    }
    #endregion

    #region Methods
    /// <summary>
    /// Throws away every input pin and recreates InputPinCount new ones, so state set on the
    /// previous pins is lost.
    /// </summary>
    private void ConstructConnections()
    {
      // Remove current pins.
      internalGraphicsArea.Children.Clear();
      InputPins.Clear();

      // Construct N input pins, stacked along left side control
      for (int index = 0; index < InputPinCount; index++)
      {
        // Create connection pin.
        var inputPin = new CornerInputPin();

        // Collect pin for future reference.
        InputPins.Add(inputPin);

        // Add to graphics area.
        internalGraphicsArea.Children.Add(inputPin);
      }
    }
    private void UpdateInternalConnections(bool bRequiresReconstruction)
    {
      // Abort if no pins.
      if (bRequiresReconstruction) ConstructConnections();
      // Stops before the spacing division and the InputPins[0] selection below, both of which need
      // at least one pin.
      if (InputPinCount == 0) return;

      // Determine the position of the output pin within the graphics area.
      Point outPinGlobalPosition = outPin.TranslatePoint(outPin.InternalAttachmentPoint, internalGraphicsArea);

      // Arcs towards corners start 20px away and spread outward with the number of inputs, at most 60px.
      double connectorSpread = 20D + (InputPinCount / 12d) * 60;
      if (connectorSpread > 60) connectorSpread = 60;

      // Assuming input pins are distributed along left-hand edge.
      int numberOfInputPins = InputPinCount;
      // Pins span the height minus a 25px margin at top and bottom; Height must be set or this is
      // NaN.
      double totalPinSpan = this.Height - 50;
      //
      // Retrieve spacing between each input pin.
      //
      double pinSpace = numberOfInputPins > 1 ? totalPinSpan / (numberOfInputPins - 1F) : 0D;

      // Process pins along left-hand edge.
      for (int pinIndex = 0; pinIndex < numberOfInputPins; pinIndex++)
      {
        // Set pin connection point.
        // 
        int xPos = 0;
        int yPos = 25;
        Point position = new Point(xPos, yPos + pinSpace * pinIndex);
        InputPins[pinIndex].ConnectorAttachmentPoint = new Point(position.X, position.Y);

        // Input pins are stacked along left side.
        // Set pin internal attachment point.
        double delta = ((numberOfInputPins - pinIndex) - 0.5F) / (double)numberOfInputPins;
        double r = Utils.Deg2Rad(ConnectorArcStartAngle);
        // Maps the fraction into the arc between the start angle and 180 degrees minus it; with 25
        // degrees, 0.875 gives about 161.9 degrees.
        delta = delta * (Math.PI - r * 2) + r;
        // Set control pin internal attachment point.
        var dif = new Vector(-Math.Sin(delta) * (connectorSpread), Math.Cos(delta) * connectorSpread);
        InputPins[pinIndex].InternalAttachmentPoint = outPinGlobalPosition + dif;

        // Correct orientation.
        CornerInputPin cip = InputPins[pinIndex] as CornerInputPin;
        if (cip != null)
        {
          cip.CornerPositionPercentage = 0.75F;
        }
      }

      // An index at or past the pin count leaves the line's start point where it was, and negative
      // values are not caught here.
      if (SelectedFunctionIndex < InputPinCount)
      {
        functionSelectorLine.X1 = InputPins[SelectedFunctionIndex].InternalAttachmentPoint.X;
        functionSelectorLine.Y1 = InputPins[SelectedFunctionIndex].InternalAttachmentPoint.Y;
      }
      functionSelectorLine.X2 = outPinGlobalPosition.X;
      functionSelectorLine.Y2 = outPinGlobalPosition.Y;
      // Connect pin path color to output pin connection status.
      Binding binding = new Binding("IsConnected") { Source = outPin, Converter = new ControlPinColorConverter() };
      BindingOperations.SetBinding(functionSelectorLine, Line.StrokeProperty, binding);

      // Position control pin.
      ctrlPin.SetValue(Canvas.LeftProperty, (double)outPinGlobalPosition.X - (functionSelectorLine.X2 - functionSelectorLine.X1) / 2.0);
      if (ControlPinEdge == ControlPinDirections.Top)
      {
        // Have line reach top edge of control.
        // Have line flexible distance between 8 other pins vertically
        if (SelectedFunctionIndex <= 1)
        {
          // For the first two inputs the pin reaches halfway down the input span; for later ones
          // it stretches to the output pin with a small per-index extra.
          ctrlPin.Height = totalPinSpan / 2;
        }
        else if (outPinGlobalPosition.Y > 16)
        {
          ctrlPin.Height = outPinGlobalPosition.Y - 16 + (double)SelectedFunctionIndex * 0.2;
        }
        ctrlPin.SetValue(Canvas.TopProperty, 16.0);

        // Set control pin connector attachment point.
        ctrlPin.ConnectorAttachmentPoint = new Point(8, 0);
        // Set control pin internal attachment point.
        ctrlPin.InternalAttachmentPoint = new Point(8, ctrlPin.Height);
      }
      else if (SelectedFunctionIndex < 3)
      {
        if (outPinGlobalPosition.Y > 16)
        {
          // Grows the existing height on each layout pass, so repeated updates keep lengthening
          // the pin.
          ctrlPin.Height = ctrlPin.Height + SelectedFunctionIndex + 8;
          if (functionSelectorLine.Y1 == functionSelectorLine.Y2)
          {
            ctrlPin.SetValue(Canvas.TopProperty, outPinGlobalPosition.Y);
          }
          else
          {
            ctrlPin.SetValue(Canvas.TopProperty, outPinGlobalPosition.Y - 6);
          }
        }
      }
      else
      {
        // Have line reach bottom edge of control.
        ctrlPin.SetValue(Canvas.TopProperty, outPinGlobalPosition.Y + 8);

        // Set control pin connector attachment point.
        ctrlPin.ConnectorAttachmentPoint = new Point(8, ctrlPin.Height);
        // Set control pin internal attachment point.
        ctrlPin.InternalAttachmentPoint = new Point(8, 0);
      }

      // Adjust thickness of connecting line for default pin.
      functionSelectorLine.StrokeThickness = IsInDefaultLine ? 3d : 1d;

      // Assign input pins that may be the default.
      for (int index = 0; index < InputPins.Count; index++)
      {
        // A negative DefaultInputIndex marks every input as a default candidate.
        if (DefaultInputIndex < 0 || DefaultInputIndex == index)
          InputPins[index].IsDefaultPin = IsInDefaultLine;
        else
          InputPins[index].IsDefaultPin = false;
      }

      // Assign output pins that may be the default.
      for (int index = 0; index < OutputPins.Count; index++)
      {
        OutputPins[index].IsDefaultPin = IsInDefaultLine;
      }

      // Update layout.
      UpdateLayout();

      // Reselect.
      SelectedInputPins.Clear();
      // Always selects the first pin regardless of SelectedFunctionIndex.
      SelectedInputPins.Add(InputPins[0]);

      // Perform visual validation.
      if (this.Parent is GraphHostCanvas graphHostCanvas) graphHostCanvas.UpdateConnectionVisuals();
    }
    #endregion
  }
}
