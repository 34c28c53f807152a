/*
 * A WPF user control that exposes a nullable double Value with Minimum and Maximum bounds, Unit,
 * Decimals and IsReadOnly as dependency properties for binding. The static constructor registers
 * every property. Changes to Minimum, Maximum or Decimals run callbacks that rewrite MinimumLabel
 * and MaximumLabel through FormatLabel, so the label text follows the bounds and the rounding. A
 * size handler lets the first grid column's minimum width grow to fit its field but never shrink.
 */
using System.Windows;
using System.Windows.Controls;

namespace SafetySetting2.View.Controls
{
  public partial class DoubleAndSliderControl : UserControl
  {
    public static readonly DependencyProperty DecimalsProperty;

    public static readonly DependencyProperty IsReadOnlyProperty;

    public static readonly DependencyProperty MaximumLabelProperty;

    public static readonly DependencyProperty MaximumProperty;

    public static readonly DependencyProperty MinimumLabelProperty;

    public static readonly DependencyProperty MinimumProperty;

    public static readonly DependencyProperty UnitProperty;

    public static readonly DependencyProperty ValueProperty;

    static DoubleAndSliderControl()
    {
      // Decimals defaults to 3, and its callback refreshes both labels because both are rounded
      // with it.
      DoubleAndSliderControl.DecimalsProperty = DependencyProperty.Register(nameof (Decimals), typeof (int), typeof (DoubleAndSliderControl), (PropertyMetadata) new UIPropertyMetadata((object) 3, new PropertyChangedCallback(DoubleAndSliderControl.OnDecimalsChanged)));
      DoubleAndSliderControl.IsReadOnlyProperty = DependencyProperty.Register(nameof (IsReadOnly), typeof (bool), typeof (DoubleAndSliderControl), (PropertyMetadata) new UIPropertyMetadata((object) false));
      // The label properties have no callbacks of their own, so a label set directly is
      // overwritten the next time its bound or Decimals changes.
      DoubleAndSliderControl.MaximumLabelProperty = DependencyProperty.Register(nameof (MaximumLabel), typeof (string), typeof (DoubleAndSliderControl), (PropertyMetadata) new UIPropertyMetadata((object) string.Empty));
      // The double.MaxValue default is a sentinel that FormatLabel turns into an empty string, so
      // an unset Maximum shows no label.
      DoubleAndSliderControl.MaximumProperty = DependencyProperty.Register(nameof (Maximum), typeof (double?), typeof (DoubleAndSliderControl), (PropertyMetadata) new UIPropertyMetadata((object) double.MaxValue, new PropertyChangedCallback(DoubleAndSliderControl.OnMaximumChanged)));
      DoubleAndSliderControl.MinimumLabelProperty = DependencyProperty.Register(nameof (MinimumLabel), typeof (string), typeof (DoubleAndSliderControl), (PropertyMetadata) new UIPropertyMetadata((object) string.Empty));
      // Likewise, double.MinValue marks an unset Minimum and yields an empty label.
      DoubleAndSliderControl.MinimumProperty = DependencyProperty.Register(nameof (Minimum), typeof (double?), typeof (DoubleAndSliderControl), (PropertyMetadata) new UIPropertyMetadata((object) double.MinValue, new PropertyChangedCallback(DoubleAndSliderControl.OnMinimumChanged)));
      DoubleAndSliderControl.UnitProperty = DependencyProperty.Register(nameof (Unit), typeof (string), typeof (DoubleAndSliderControl), (PropertyMetadata) new UIPropertyMetadata((object) string.Empty));
      // Value is registered with BindsTwoWayByDefault, so a binding on it writes back to its
      // source without setting Mode; the default is a boxed 0.0 rather than null.
      DoubleAndSliderControl.ValueProperty = DependencyProperty.Register(nameof (Value), typeof (double?), typeof (DoubleAndSliderControl), (PropertyMetadata) new FrameworkPropertyMetadata((object) 0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
    }

    public DoubleAndSliderControl()
    {
      this.InitializeComponent();
    }

    public int Decimals
    {
      get
      {
        return (int) this.GetValue(DoubleAndSliderControl.DecimalsProperty);
      }
      set
      {
        this.SetValue(DoubleAndSliderControl.DecimalsProperty, (object) value);
      }
    }

    public bool IsReadOnly
    {
      get
      {
        return (bool) this.GetValue(DoubleAndSliderControl.IsReadOnlyProperty);
      }
      set
      {
        this.SetValue(DoubleAndSliderControl.IsReadOnlyProperty, (object) value);
      }
    }

    public double? Maximum
    {
      get
      {
        return (double?) this.GetValue(DoubleAndSliderControl.MaximumProperty);
      }
      set
      {
        this.SetValue(DoubleAndSliderControl.MaximumProperty, (object) value);
      }
    }

    public string MaximumLabel
    {
      get
      {
        return (string) this.GetValue(DoubleAndSliderControl.MaximumLabelProperty);
      }
      set
      {
        this.SetValue(DoubleAndSliderControl.MaximumLabelProperty, (object) value);
      }
    }

    public double? Minimum
    {
      get
      {
        return (double?) this.GetValue(DoubleAndSliderControl.MinimumProperty);
      }
      set
      {
        this.SetValue(DoubleAndSliderControl.MinimumProperty, (object) value);
      }
    }

    public string MinimumLabel
    {
      get
      {
        return (string) this.GetValue(DoubleAndSliderControl.MinimumLabelProperty);
      }
      set
      {
        this.SetValue(DoubleAndSliderControl.MinimumLabelProperty, (object) value);
      }
    }

    public string Unit
    {
      get
      {
        return (string) this.GetValue(DoubleAndSliderControl.UnitProperty);
      }
      set
      {
        this.SetValue(DoubleAndSliderControl.UnitProperty, (object) value);
      }
    }

    public double? Value
    {
      get
      {
        return (double?) this.GetValue(DoubleAndSliderControl.ValueProperty);
      }
      set
      {
        this.SetValue(DoubleAndSliderControl.ValueProperty, (object) value);
      }
    }

    /// <summary>
    /// Changing Decimals refreshes both labels, because each is rounded with the new Decimals.
    /// </summary>
    private static void OnDecimalsChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      DoubleAndSliderControl doubleAndSliderControl = sender as DoubleAndSliderControl;
      if (doubleAndSliderControl == null)
        return;
      doubleAndSliderControl.MinimumLabel = DoubleAndSliderControl.FormatLabel(doubleAndSliderControl.Minimum, doubleAndSliderControl.Decimals);
      doubleAndSliderControl.MaximumLabel = DoubleAndSliderControl.FormatLabel(doubleAndSliderControl.Maximum, doubleAndSliderControl.Decimals);
    }

    /// <summary>
    /// Returns an empty string for null, infinity, NaN or either sentinel extreme, otherwise the
    /// value rounded to Decimals places and formatted with the current culture. Trailing zeros are
    /// not padded, so 2.5 with 3 decimals gives "2.5", and 12.34567 gives "12.346". Math.Round
    /// rounds midpoints to even, so 2.5 with 0 decimals gives "2". Decimals must lie between 0 and
    /// 15, or Math.Round throws.
    /// </summary>
    private static string FormatLabel(double? value, int decimals)
    {
      // object.Equals on the boxed doubles compares by exact value, so only the exact sentinels
      // are suppressed; a value next to them still gets a label.
      if (!value.HasValue || double.IsInfinity(value.Value) || (double.IsNaN(value.Value) || object.Equals((object) double.MinValue, (object) value.Value)) || object.Equals((object) double.MaxValue, (object) value.Value))
        return string.Empty;
      return string.Format("{0}", (object) System.Math.Round(value.Value, decimals));
    }

    /// <summary>
    /// Only the maximum label depends on Maximum, so only it is recomputed here.
    /// </summary>
    private static void OnMaximumChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      DoubleAndSliderControl doubleAndSliderControl = sender as DoubleAndSliderControl;
      if (doubleAndSliderControl == null)
        return;
      doubleAndSliderControl.MaximumLabel = DoubleAndSliderControl.FormatLabel(doubleAndSliderControl.Maximum, doubleAndSliderControl.Decimals);
    }

    /// <summary>
    /// Mirrors OnMaximumChanged for the lower bound.
    /// </summary>
    private static void OnMinimumChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      DoubleAndSliderControl doubleAndSliderControl = sender as DoubleAndSliderControl;
      if (doubleAndSliderControl == null)
        return;
      doubleAndSliderControl.MinimumLabel = DoubleAndSliderControl.FormatLabel(doubleAndSliderControl.Minimum, doubleAndSliderControl.Decimals);
    }

    /// <summary>
    /// Raises column 0's MinWidth to the input field's new width but never lowers it, so the column
    /// keeps the widest size seen. For example, with MinWidth 40, a new width of 55 sets it to 55,
    /// and a later width of 30 leaves it at 55.
    /// </summary>
    private void IntInputField_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      if (((ColumnDefinition) this.mainGrid.ColumnDefinitions[0]).MinWidth >= e.NewSize.Width)
        return;
      ((ColumnDefinition) this.mainGrid.ColumnDefinitions[0]).MinWidth = e.NewSize.Width;
    }
  }
}
