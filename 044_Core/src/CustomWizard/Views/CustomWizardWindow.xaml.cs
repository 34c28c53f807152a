namespace Core.CustomWizard.Views
{
  using ActiproSoftware.Windows.Controls.Wizard;
  using Microsoft.Practices.Prism.PubSubEvents;
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Input;

  /// <summary>
  /// Interaction logic for CustomWizardWindow.xaml
  /// </summary>
  public partial class CustomWizardWindow : Window
  {

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomWizardWindow" /> class.
    /// </summary>
    /// <param name="eventAggregator">The event aggregator the window will use to communicate its change of
    /// current wizard page to interested parties.</param>
    /// <param name="pages">The app wizard pages that show up in this wizard window.</param>
    /// <param name="height">The height of the display window.</param>
    /// <param name="width">The width of the display window.</param>
    public CustomWizardWindow(IEventAggregator eventAggregator,
        IEnumerable<WizardPage> pages, uint height, uint width)
    {
      // InitializeComponent must run first so the named wizard element exists before Initialize
      // fills it.
      InitializeComponent();

      // The localization provider is optional; when the resource is absent the window still
      // builds, just without localization wiring.
      if (this.TryFindResource("localProvider") is Core.Lib.Localization.LocalizationProvider localProvider)
      {
        localProvider.Initialize(eventAggregator, this);
      }

      Initialize(pages, height, width);
    }

    #endregion Constructors

    #region Events

    /// <summary>
    /// Raised when the wizard's help button is pressed.
    /// </summary>
    public event EventHandler HelpPressed;

    #endregion Events

    #region Properties
    /// <summary>
    /// Gets the value of the WizardResult (true if Finish was chosen, otherwise false).
    /// </summary>
    public bool WizardResult { get; private set; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Only a left-button press starts DragMove, so the whole window can be dragged by any area
    /// that does not handle the mouse itself.
    /// </summary>
    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
      base.OnMouseDown(e);
      if (e != null && e.ChangedButton == MouseButton.Left)
        DragMove();
    }

    /// <summary>
    /// Raises the help-pressed event with the data context of the currently selected wizard page.
    /// </summary>
    private void RaiseHelpPressedEvent()
    {
      // Raise the HelpPressed event if anyone is listening.
      HelpPressed?.Invoke(this, new DataEventArgs<object>(wizard?.SelectedPage?.DataContext));
    }

    /// <summary>
    /// A zero height or width means "size to content" in that dimension; both zero lets the window
    /// size itself entirely to the wizard.
    /// </summary>
    private void Initialize(IEnumerable<WizardPage> pages, uint height, uint width)
    {
      if (height != 0 && width != 0)
      {
        this.SizeToContent = SizeToContent.Manual;
        this.Height = height;
        this.Width = width;
      }
      else if (height != 0)
      {
        this.SizeToContent = SizeToContent.Width;
        this.Height = height;
      }
      else if (width != 0)
      {
        this.SizeToContent = SizeToContent.Height;
        this.Width = width;
      }
      else
      {
        this.SizeToContent = SizeToContent.WidthAndHeight;
      }
      // Items are cleared even when pages is null, so a null collection always yields an empty
      // wizard.
      wizard.Items.Clear();
      if (pages == null)
      {
        return;
      }

      foreach (WizardPage page in pages)
      {
        // Null entries are skipped, so page indices can be lower than their positions in the
        // supplied sequence.
        if (page != null)
        {
          wizard.Items.Add(page);
        }
      }

      // Selects the first page; with no pages added this sets index 0 on an empty wizard.
      wizard.SelectedIndex = 0;
    }

    #endregion Methods

    #region EventHandlers
    private void Wizard_Cancel(object sender, System.Windows.RoutedEventArgs e)
    {
      // Cancel leaves WizardResult false, which is also its value if the window closes without
      // Finish or Cancel.
      this.WizardResult = false;
    }

    private void Wizard_Finish(object sender, System.Windows.RoutedEventArgs e)
    {
      this.WizardResult = true;
    }

    private void Wizard_Help(object sender, System.Windows.RoutedEventArgs e)
    {
      this.RaiseHelpPressedEvent();
    }

    private void wizard_SelectedPageChanged(object sender, WizardSelectedPageChangeEventArgs e)
    {
    }
    #endregion EventHandlers
  }
}
