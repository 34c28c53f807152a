/*
 * Draws an arrow from two named XAML parts, a tip tri and a shaft rect. Their sizes are recomputed
 * from the control's Width and Height whenever those change or the LineWidth and TipLength
 * fractions change.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Dravevio.GraphHost.Controls
{
  /// <summary>
  /// Interaction logic for NavigationArrow.xaml
  /// </summary>
  public partial class NavigationArrow : UserControl
  {
    /// <summary>
    /// Shaft thickness as a fraction of Height; the default 0.5 makes the shaft half as tall as the
    /// control.
    /// </summary>
    public static readonly DependencyProperty LineWidthProperty = DependencyProperty.Register("LineWidth",
                                                                                              typeof (double),
                                                                                              typeof (NavigationArrow),
                                                                                              new UIPropertyMetadata(0.5, VisualParametersChanged));

    /// <summary>
    /// Fraction of Width given to the tip; the shaft gets the remainder.
    /// </summary>
    public static readonly DependencyProperty TipLengthProperty = DependencyProperty.Register("TipLength",
                                                                                               typeof (double),
                                                                                               typeof (NavigationArrow),
                                                                                               new UIPropertyMetadata(0.5, VisualParametersChanged));

    static NavigationArrow()
    {
      // Adds change callbacks to the inherited Width and Height so that the parts resize together
      // with the control.
      WidthProperty.OverrideMetadata(typeof (NavigationArrow),
                                     new FrameworkPropertyMetadata(WidthOrHeightChanged));
      HeightProperty.OverrideMetadata(typeof (NavigationArrow),
                                      new FrameworkPropertyMetadata(WidthOrHeightChanged));
    }

    public NavigationArrow()
    {
      // Required to initialize variables
      InitializeComponent();

      // Applies the sizes once the parts exist, including values that were set earlier.
      UpdateVisualRepresentation();
    }

    [Category("GraphHost")]
    public double LineWidth
    {
      get
      {
        return (double) GetValue(LineWidthProperty);
      }
      set
      {
        SetValue(LineWidthProperty, value);
      }
    }

    [Category("GraphHost")]
    public double TipLength
    {
      get
      {
        return (double) GetValue(TipLengthProperty);
      }
      set
      {
        SetValue(TipLengthProperty, value);
      }
    }

    private static void VisualParametersChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var navArrow = sender as NavigationArrow;

      if (navArrow == null)
      {
        return;
      }

      navArrow.UpdateVisualRepresentation();
    }

    private static void WidthOrHeightChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var navArrow = sender as NavigationArrow;

      if (navArrow != null)
      {
        navArrow.UpdateVisualRepresentation();
      }
    }

    private void UpdateVisualRepresentation()
    {
      // Callbacks can run while tri or rect is unassigned; the update is then skipped, and the
      // constructor's call applies it later.
      if (tri == null || rect == null)
      {
        return;
      }

      tri.Width = Width * TipLength;

      // The shaft gets 0.5 more than its share of the width. Example: Width 100, Height 20 and
      // both fractions at 0.5 give a 50-wide tip and a shaft 50.5 wide and 10 high.
      rect.Width = Width * (1 - TipLength) + 0.5;
      rect.Height = Height * LineWidth;
    }
  }
}
