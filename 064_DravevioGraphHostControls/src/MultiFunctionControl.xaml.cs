/*
 * Draws a graph node that shows which of several functions its output is switched to, with two
 * inputs and a control pin. ConstructConnections creates a corner pin, two lines and a symbol box
 * for each ControlFunction. UpdateInternalConnections places those pieces on an arc around the
 * output pin's attachment point and aims the selector line at the entry picked by
 * SelectedFunctionIndex. OnRebindRequest fills the function list from the bound parameter's value
 * names and binds the index to the parameter's value. Resizing, property callbacks and list
 * changes all end in UpdateInternalConnections, which recreates the elements only when the list
 * itself changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Dravevio.GraphHost.Controls
{
  /// <summary>
  /// Interaction logic for MultiFunctionControl.xaml
  /// </summary>
  public partial class MultiFunctionControl : GraphHostControl
  {
    /// <summary>
    /// Angle in degrees, default 25, left free at the start of the half circle on which the
    /// function pins sit; a change only repositions, it does not rebuild.
    /// </summary>
    public static readonly DependencyProperty ConnectorArcStartAngleProperty = DependencyProperty.Register("ConnectorArcStartAngle",
                                                                                                                typeof (double),
                                                                                                                typeof (MultiFunctionControl),
                                                                                                                new UIPropertyMetadata(25.0, ConnectorArcStartAngleChanged));
    /// <summary>
    /// Replacing the list moves the CollectionChanged subscription to the new list and rebuilds
    /// every per-function element.
    /// </summary>
    public static readonly DependencyProperty ControlFunctionListProperty = DependencyProperty.Register("ControlFunctionList",
                                                                                                              typeof (ObservableCollection<ControlFunction>),
                                                                                                              typeof (MultiFunctionControl),
                                                                                                              new UIPropertyMetadata(new ObservableCollection<ControlFunction>(), ControlFunctionListChanged));
    /// <summary>
    /// 0 or less aims the selector at the internal pin, 1 to Count aims it at function index minus
    /// one, and a larger value leaves the selector's start point where it was.
    /// </summary>
    public static readonly DependencyProperty SelectedFunctionIndexProperty = DependencyProperty.Register("SelectedFunctionIndex",
                                                                                                               typeof (Int32),
                                                                                                               typeof (MultiFunctionControl),
                                                                                                               new UIPropertyMetadata(0, SelectedFunctionIndexChanged));

    static MultiFunctionControl()
    {
      // For this type the control pin defaults to the top edge, and any later edge change
      // repositions the pins.
      ControlPinEdgeProperty.OverrideMetadata(typeof (MultiFunctionControl),
                                              new UIPropertyMetadata(ControlPinDirections.Top,
                                                                     PinEdgeChanged));
    }

    public MultiFunctionControl()
    {
      // Required to initialize variables
      InitializeComponent();

      // Puts the XAML pins into the base class pin lists; UpdateInternalConnections indexes
      // InputPins[0] and InputPins[1], so inputA must stay first.
      InputPins.Add(inputA);
      InputPins.Add(inputB);
      ControlPins.Add(ctrlPin);
      OutputPins.Add(outPin);

      // Assigning a list fires ControlFunctionListChanged, which rebuilds but does not subscribe
      // yet because the control is not loaded; MultiFunctionControl_Loaded does the subscribing.
      ControlFunctionList = new ObservableCollection<ControlFunction>();
      Loaded += MultiFunctionControl_Loaded;
      UpdateInternalConnections(true);
    }

    [Category("GraphHost")]
    public double ConnectorArcStartAngle
    {
      get
      {
        return (double) GetValue(ConnectorArcStartAngleProperty);
      }
      set
      {
        SetValue(ConnectorArcStartAngleProperty, value);
      }
    }

    [Category("GraphHost")]
    public ObservableCollection<ControlFunction> ControlFunctionList
    {
      get
      {
        return (ObservableCollection<ControlFunction>) GetValue(ControlFunctionListProperty);
      }
      set
      {
        SetValue(ControlFunctionListProperty, value);
      }
    }

    [Category("GraphHost")]
    public Int32 SelectedFunctionIndex
    {
      get
      {
        return (Int32) GetValue(SelectedFunctionIndexProperty);
      }
      set
      {
        SetValue(SelectedFunctionIndexProperty, value);
      }
    }

    public override void OnRebindRequest()
    {
      if (DataContext == null)
      {
        return;
      }
      // Without a data context, or when the path comes back empty, nothing is rebound and the
      // current function list stays as it is.
      string primPath = Utils.GetDravevioParameterPath(ParameterGroup,
                                                  ParameterId,
                                                  GetValue(DataContextProperty) as IGraphHostDataContext);
      // NOTE: Multiple Bindings cannot be used for Properties that will be used within DataTriggers
      //       Shared bindings or DataTriggers will fail!

      try
      {
        if (String.IsNullOrEmpty(primPath) == false)
        {
          SetBinding(PrimaryParameterProperty, new Binding(primPath));
          Uint32ToInt32Converter converter = new Uint32ToInt32Converter();
          // The index follows the parameter value one way only; the converter turns the unsigned
          // parameter value into the Int32 this property holds.
          SetBinding(SelectedFunctionIndexProperty, new Binding(@"ValueAsObject")
                     {
                       Source = PrimaryParameter,
                       Mode = BindingMode.OneWay,
                       Converter = converter
                     });
          List<ValueListItem> valueList = PrimaryParameter.Parameter.ValueNames;
          // With zero or one value name the existing list is kept.
          if (valueList != null && valueList.Count > 1)
          {
            ControlFunctionList.Clear();
            // Entry 0 is skipped, so parameter value 0 selects the internal pin and value k
            // selects valueList[k]. Example: names a, b, c give functions b and c, and value 2
            // selects c, which is drawn at corner pin index 1.
            for (int i = 1; i < valueList.Count; ++i)
            {
              ControlFunctionList.Add(new ControlFunction
                                      {
                                        Function = valueList[i].Name
                                      });
            }
            // The Clear and Add calls already rebuild when the list is subscribed; this call
            // covers the case before Loaded, when it is not.
            UpdateInternalConnections(true);
          }
        }
      }
      catch (Exception)
      {
        throw;
      }

    }

    public override void UpdateInternalVisuals()
    {
      // Geometry-only refresh; the existing elements are kept.
      UpdateInternalConnections(false);
    }

    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
      base.OnRenderSizeChanged(sizeInfo);

      // All positions come from translated pin points, so they are recomputed after every size
      // change.
      UpdateInternalConnections(false);
    }

    private static void ConnectorArcStartAngleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      MultiFunctionControl obj = sender as MultiFunctionControl;
      if (obj != null)
      {
        obj.UpdateInternalConnections(false);
      }
    }

    private static void ControlFunctionListChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      MultiFunctionControl obj = sender as MultiFunctionControl;

      if (obj != null)
      {
        ObservableCollection<ControlFunction> oldList = e.OldValue as ObservableCollection<ControlFunction>;
        if (oldList != null)
        {
          // Detaches from the replaced list so its later edits no longer redraw this control.
          oldList.CollectionChanged -= obj.ControlFunctionList_CollectionChanged;
        }
        ObservableCollection<ControlFunction> newList = e.NewValue as ObservableCollection<ControlFunction>;
        // Before Loaded the subscription is left to MultiFunctionControl_Loaded, whose
        // remove-then-add prevents a second handler.
        if (newList != null && obj.IsLoaded)
        {
          newList.CollectionChanged += obj.ControlFunctionList_CollectionChanged;
        }
        obj.UpdateInternalConnections(true);
      }
    }

    private static void PinEdgeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      MultiFunctionControl obj = sender as MultiFunctionControl;
      if (obj != null)
      {
        obj.UpdateInternalConnections(false);
      }
    }

    private static void SelectedFunctionIndexChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      MultiFunctionControl obj = sender as MultiFunctionControl;

      if (obj != null)
      {
        obj.UpdateInternalConnections(false);
      }
    }

    private void ConstructConnections()
    {
      // Clearing both canvases first keeps the drawn elements one to one with the list.
      internalGraphicsArea.Children.Clear();
      functionBoxArea.Children.Clear();

      MultiFunctionSymbolConverter converter = new MultiFunctionSymbolConverter();

      // The order of additions is relied on later: function i owns the i-th CornerInputPin, the
      // Line children at 2i and 2i+1, and child i of functionBoxArea.
      foreach (ControlFunction controlFunction in ControlFunctionList)
      {
        CornerInputPin boschCircle = new CornerInputPin();
        internalGraphicsArea.Children.Add(boschCircle);

        Line line1 = new Line();
        line1.Stroke = Brushes.Black;
        line1.StrokeThickness = 1;
        internalGraphicsArea.Children.Add(line1);

        Line line2 = new Line();
        line2.Stroke = Brushes.Black;
        line2.StrokeThickness = 1;
        internalGraphicsArea.Children.Add(line2);

        Border border = new Border
                        {
                          Background = Brushes.White,
                          HorizontalAlignment = HorizontalAlignment.Stretch,
                          BorderBrush = Brushes.Black,
                          BorderThickness = new Thickness(1.0)
                        };
        Rectangle symRectangle = new Rectangle
                                 {
                                   Width = 80,
                                   Height = 20
                                 };
        // The fill comes from MultiFunctionSymbolConverter, which is given this control and the
        // function name, and it updates when Function changes.
        MultiBinding b = new MultiBinding();
        b.Bindings.Add(new Binding
                       {
                         Source = this
                       });
        b.Bindings.Add(new Binding("Function")
                       {
                         Source = controlFunction
                       });
        b.Converter = converter;
        BindingOperations.SetBinding(symRectangle, Shape.FillProperty, b);
        border.Child = symRectangle;

        functionBoxArea.Children.Add(border);
      }
    }

    private void ControlFunctionList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      try
      {
        // Any exception from the rebuild is dropped, so a list edit never throws back to the code
        // that made it.
        UpdateInternalConnections(true);
      }
      catch (Exception)
      {
      }
    }

    private void MultiFunctionControl_Loaded(object sender, RoutedEventArgs e)
    {
      // Subscribes to the list present at load time; a list assigned later is subscribed by
      // ControlFunctionListChanged.
      ControlFunctionList.CollectionChanged -= ControlFunctionList_CollectionChanged;
      ControlFunctionList.CollectionChanged += ControlFunctionList_CollectionChanged;
      UpdateInternalConnections(true);
    }

    private void UpdateInternalConnections(bool bRequiresReconstruction)
    {
      // True recreates the elements first. Either way every position is then recomputed, followed
      // by the default-pin flags, the selected inputs and the parent's connection visuals.
      if (bRequiresReconstruction)
      {
        ConstructConnections();
      }
      CornerInputPin[] boschCircles = internalGraphicsArea.Children.OfType<CornerInputPin>().ToArray();
      Line[] lines = internalGraphicsArea.Children.OfType<Line>().ToArray();

      // The count comes from the drawn pins, not from the list, so it reflects the last
      // construction.
      int controlFunctionCount = boschCircles.Count();
      int lineBase1 = 35;
      int lineBase2 = 48;
      // The output pin's attachment point in internalGraphicsArea coordinates is the hub that the
      // inputs, the arc and the selector are placed around.
      Point inputPoint = outPin.TranslatePoint(outPin.InternalAttachmentPoint, internalGraphicsArea);
      // The inputs sit a third of the hub height above and below it, less 8; with a hub Y of 60
      // their tops are 32 and 72.
      inputA.SetValue(Canvas.TopProperty, inputPoint.Y - inputPoint.Y / 3.0 - 8);
      inputB.SetValue(Canvas.TopProperty, inputPoint.Y + inputPoint.Y / 3.0 - 8);
      // The radius grows 5 per function from 20 and stops at 80: 3 functions give 35, and 12 or
      // more give 80.
      double arcRadius = 20 + controlFunctionCount / 12.0 * 60;
      if (arcRadius > 80)
      {
        arcRadius = 80;
      }
      for (int i = 0; i < controlFunctionCount; ++i)
      {
        int funcSpacing = 25;
        int baseFuncX = 35;
        int baseFuncY = 70;
        Point funcPoint = new Point(baseFuncX, baseFuncY + funcSpacing * i);

        boschCircles[i].ConnectorAttachmentPoint = new Point(funcPoint.X, funcPoint.Y);

        // The partition runs from (n-1)/n for the first pin down to 0 for the last and is mapped
        // onto start angle to 180 minus start angle. With 3 pins and 25 degrees this gives about
        // 111.7, 68.3 and 25 degrees.
        double arcPartition = (controlFunctionCount - 1 - i) / (double) controlFunctionCount;

        double angle = Utils.Deg2Rad(ConnectorArcStartAngle);

        arcPartition = arcPartition * (Math.PI - (angle * 2)) + angle;

        // The sine shifts the pin to the left of the hub and the cosine shifts it down, since Y
        // grows downward, so the last pin is lowest.
        Vector offset = new Vector(-1 * Math.Sin(arcPartition) * arcRadius, Math.Cos(arcPartition) * arcRadius);
        boschCircles[i].InternalAttachmentPoint = inputPoint + offset;
        boschCircles[i].CornerPositionPercentage = 0.75f;

        // The first line of function i lies 4 above its row at Y 70 + 25i, starting at x 35; the
        // second lies 4 below its row and runs from x 48 to 59.
        lines[(i * 2)].X1 = lineBase1;
        lines[(i * 2)].X2 = funcPoint.X;
        lines[(i * 2)].Y1 = funcPoint.Y - 4;
        lines[(i * 2)].Y2 = funcPoint.Y - 4;
        lines[(i * 2 + 1)].X1 = lineBase2;
        lines[(i * 2 + 1)].X2 = funcPoint.X + 24;
        lines[(i * 2 + 1)].Y1 = funcPoint.Y + 4;
        lines[(i * 2 + 1)].Y2 = funcPoint.Y + 4;
        // Each box sits at x 59, with its top 10 above the row, so the 20-high symbol is centred
        // on the row.
        functionBoxArea.Children[i].SetValue(Canvas.LeftProperty, baseFuncX + 24.0);
        functionBoxArea.Children[i].SetValue(Canvas.TopProperty, funcPoint.Y - 10.0);
      }

      // With no functions the rest is skipped; it needs at least one corner pin for Last() and the
      // line indices.
      if (lines.Count() == 0)
      {
        return;
      }

      Canvas innerCanvasArea = staticLinesArea;
      // A vertical trunk at x 35 runs from 48 down to the last function's row.
      internalLine1.X1 = lineBase1;
      internalLine1.X2 = lineBase1;
      internalLine1.Y1 = 48;
      internalLine1.Y2 = lines[lines.Count() - 2].Y1 + 4;
      // A second trunk at x 48 spans the lower lines and is stretched down to inputB's connector
      // when that is lower.
      internalLine2.X1 = lineBase2;
      internalLine2.X2 = lineBase2;
      internalLine2.Y1 = lines[1].Y1;
      internalLine2.Y2 = lines[lines.Count() - 1].Y1;
      Point udPoint = inputB.TranslatePoint(inputB.ConnectorAttachmentPoint, internalGraphicsArea);
      if (internalLine2.Y2 < udPoint.Y)
      {
        internalLine2.Y2 = udPoint.Y;
      }

      internalLine2.Stroke = Brushes.Black;
      internalLine3.X1 = 16;
      internalLine3.X2 = lineBase1;
      internalLine3.Y1 = inputA.TranslatePoint(inputA.InternalAttachmentPoint, innerCanvasArea).Y;
      internalLine3.Y2 = internalLine3.Y1;
      internalLine4.X1 = 16;
      internalLine4.X2 = lineBase2;
      internalLine4.Y1 = inputB.TranslatePoint(inputB.InternalAttachmentPoint, innerCanvasArea).Y;
      internalLine4.Y2 = internalLine4.Y1;
      internalLine4.Stroke = Brushes.Black;
      internalLine5.X1 = lineBase1;
      internalLine5.X2 = lineBase1;
      internalLine5.Y1 = 48;
      Point udAttachment = inputA.TranslatePoint(inputA.ConnectorAttachmentPoint, internalGraphicsArea);
      internalLine5.Y2 = udAttachment.Y;

      internalPin1.ConnectorAttachmentPoint = new Point(internalLine1.X1, internalLine1.Y1);
      // The internal pin mirrors the last function pin's vertical offset about the hub. Example:
      // hub Y 60 and last pin Y 95 put it at Y 25.
      double deltaY = boschCircles.Last().InternalAttachmentPoint.Y - inputPoint.Y;
      internalPin1.InternalAttachmentPoint = new Point(boschCircles.Last().InternalAttachmentPoint.X, inputPoint.Y - deltaY);
      internalPin1.CornerPositionPercentage = 0.7f;

      if (SelectedFunctionIndex <= 0)
      {
        functionSelectorLine.X1 = internalPin1.InternalAttachmentPoint.X;
        functionSelectorLine.Y1 = internalPin1.InternalAttachmentPoint.Y;
      }
      else if (SelectedFunctionIndex <= ControlFunctionList.Count)
      {
        functionSelectorLine.X1 = boschCircles[SelectedFunctionIndex - 1].InternalAttachmentPoint.X;
        functionSelectorLine.Y1 = boschCircles[SelectedFunctionIndex - 1].InternalAttachmentPoint.Y;
      }
      functionSelectorLine.X2 = inputPoint.X;
      functionSelectorLine.Y2 = inputPoint.Y;
      // The selector's colour follows outPin.IsConnected through ControlPinColorConverter; the
      // binding is set again on every call.
      Binding outputConnectedBinding = new Binding(@"IsConnected")
                                       {
                                         Source = outPin,
                                         Converter = new ControlPinColorConverter()
                                       };
      BindingOperations.SetBinding(functionSelectorLine, Shape.StrokeProperty, outputConnectedBinding);

      if (functionSelectorLine.Y2 >= functionSelectorLine.Y1)
      {
        // The control pin is centred horizontally between the selector's ends. Example: hub X 100
        // and start X 60 give Left 80, and its height shrinks by 7 per index step.
        ctrlPin.SetValue(Canvas.LeftProperty, inputPoint.X - (functionSelectorLine.X2 - functionSelectorLine.X1) / 2.0);
        ctrlPin.Height = inputPoint.Y - (functionSelectorLine.Y2 - functionSelectorLine.Y1) / 2.0 - (SelectedFunctionIndex * 7);
      }
      else
      {
        ctrlPin.SetValue(Canvas.LeftProperty, inputPoint.X - (functionSelectorLine.X2 - functionSelectorLine.X1) / 2.0 - 2.0);
        ctrlPin.Height = inputPoint.Y - SelectedFunctionIndex * 1.5;
      }
      // On the top edge the pin hangs from y 16 with its connector at the top; on the other edge
      // the connector is at the bottom and the internal end is at the top.
      if (ControlPinEdge == ControlPinDirections.Top)
      {
        ctrlPin.SetValue(Canvas.TopProperty, 16.0);
        ctrlPin.ConnectorAttachmentPoint = new Point(8, 0);
        ctrlPin.InternalAttachmentPoint = new Point(8, ctrlPin.Height);
      }
      else
      {
        if (functionSelectorLine.Y2 <= functionSelectorLine.Y1)
        {
          ctrlPin.SetValue(Canvas.TopProperty, inputPoint.Y + SelectedFunctionIndex * 2.0);
        }
        else
        {
          ctrlPin.SetValue(Canvas.TopProperty, inputPoint.Y - SelectedFunctionIndex * 2.0);
        }
        ctrlPin.ConnectorAttachmentPoint = new Point(8, ctrlPin.Height);
        ctrlPin.InternalAttachmentPoint = new Point(8, 0);
      }

      // A thick stroke on the selector and the internal lines marks that the node is on the
      // default line.
      functionSelectorLine.StrokeThickness = IsInDefaultLine ? 3 : 1;
      for (int inputIdx = 0; inputIdx < InputPins.Count; ++inputIdx)
      {
        // A negative DefaultInputIndex marks every input; otherwise only the matching input gets
        // the flag.
        if (DefaultInputIndex < 0 || DefaultInputIndex == inputIdx)
        {
          InputPins[inputIdx].IsDefaultPin = IsInDefaultLine;
        }
        else
        {
          InputPins[inputIdx].IsDefaultPin = false;
        }
      }
      for (int outputIdx = 0; outputIdx < OutputPins.Count; ++outputIdx)
      {
        OutputPins[outputIdx].IsDefaultPin = IsInDefaultLine;
      }
      // The internal pin is marked unless input 1 is the default input.
      internalPin1.IsDefaultPin = IsInDefaultLine && DefaultInputIndex != 1;
      internalLine3.StrokeThickness = IsInDefaultLine ? 3 : 1;
      internalLine4.StrokeThickness = IsInDefaultLine ? 3 : 1;
      internalLine5.StrokeThickness = IsInDefaultLine ? 3 : 1;

      // Forces the pending layout so that the parent sees the new positions when it redraws its
      // connections.
      UpdateLayout();

      SelectedInputPins.Clear();

      // Input A is always selected; input B joins it once a function, index above 0, is chosen.
      SelectedInputPins.Add(InputPins[0]);
      if (SelectedFunctionIndex > 0)
      {
        SelectedInputPins.Add(InputPins[1]);
      }

      // Connections are redrawn only when the direct parent is a GraphHostCanvas.
      GraphHostCanvas graphHostCanvas = Parent as GraphHostCanvas;
      if (graphHostCanvas != null)
      {
        graphHostCanvas.UpdateConnectionVisuals();
      }
    }
  }
}
