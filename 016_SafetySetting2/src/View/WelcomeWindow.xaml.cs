/*
 * Welcome window that loads its XAML, passes the event aggregator to a localization resource if
 * one is defined, and lets the user drag the window with the left mouse button.
 */
#nullable disable
namespace SafetySetting2.View
{
  using Core.Lib.Localization;
  using Microsoft.Practices.Prism.PubSubEvents;
  using System.Windows;
  using System.Windows.Input;

  public partial class WelcomeWindow : Window
  {
    public WelcomeWindow(IEventAggregator eventAggregator)
    {
        this.InitializeComponent();
        // TryFindResource returns null for a missing key, and the as cast yields null for another
        // type, so localization is skipped rather than throwing.
        var localizationProvider = this.TryFindResource("LocalizationProvider") as LocalizationProvider;
        if (localizationProvider != null)
        {
            localizationProvider.Initialize(eventAggregator, this);
        }
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
        base.OnMouseDown(e);
        // DragMove throws unless the left button is pressed, so presses of other buttons return
        // early.
        if (e.ChangedButton != MouseButton.Left)
            return;
        this.DragMove();
    }
  }
}
