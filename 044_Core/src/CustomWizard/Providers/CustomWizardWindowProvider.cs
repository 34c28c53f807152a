using ActiproSoftware.Windows.Controls.Wizard;
using Core.CustomWizard.Interfaces;
using Core.CustomWizard.Models;
using Core.CustomWizard.ViewModels;
using Core.CustomWizard.Views;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.UserControls;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Core.CustomWizard.Providers
{
  /// <summary>
  /// Provides all functionality of the wizard window.
  /// </summary>
  internal class CustomWizardWindowProvider : BaseWindowProvider<CustomWizardWindow>, ICustomWizardWindowProvider
  {
    #region Private fields

    private WizardConfiguration currentConfiguration = WizardConfiguration.Empty;
    private string finishButtonText;
    private uint height;
    private bool helpButtonEnabled;
    private string helpButtonText;
    private bool helpButtonVisible;
    private List<WizardPage> pages = new List<WizardPage>();
    private IWizardComponentValueProvider valueProvider;
    private List<WizardPageViewModel> pageTemplates = new List<WizardPageViewModel>();
    private uint width;
    private IWizardConfigurationValidator wizardConfigurationValidator;
    private IWizardPageFactory wizardPageFactory;
    private IWizardPageViewModelUpdater wizardPageViewModelUpdater;

    #endregion

    #region Event

    /// <summary>
    /// Occurs when the help in the wizard was pressed.
    /// </summary>
    public event EventHandler HelpPressed;

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the context data of the wizard. If no specific data exist use <c>null</c>.
    /// </summary>
    public object ContextData { get; set; }

    /// <summary>
    /// Gets or sets the text for the finish button.
    /// </summary>
    public string FinishButtonText
    {
      get => finishButtonText;
      set
      {
        finishButtonText = value;
        OnPropertyChanged(nameof(FinishButtonText));
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the help button in the wizard is enabled.
    /// </summary>
    public bool HelpButtonEnabled
    {
      get => helpButtonEnabled;
      set
      {
        helpButtonEnabled = value;
        OnPropertyChanged(nameof(HelpButtonEnabled));
      }
    }

    /// <summary>
    /// Gets or sets the text for the help button.
    /// </summary>
    public string HelpButtonText
    {
      get => helpButtonText;
      set
      {
        helpButtonText = value;
        OnPropertyChanged(nameof(HelpButtonText));
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the help button in the wizard is visible.
    /// </summary>
    public bool HelpButtonVisible
    {
      get => helpButtonVisible;
      set
      {
        helpButtonVisible = value;
        OnPropertyChanged(nameof(HelpButtonVisible));
      }
    }

    /// <summary>
    /// Gets the <see cref="IWizardComponentValueProvider"/> that allows to provide the value providers.
    /// </summary>
    public IWizardComponentValueProvider ValueProvider => valueProvider;

    #endregion

    #region Public methods

    /// <summary>
    /// Gets the updated wizard configuration.
    /// </summary>
    /// <returns>
    /// Returns a <see cref="WizardConfiguration"/> that possibly reflects any user made modifications
    /// in the wizard based on the provided <see cref="WizardConfiguration"/> instance in the constructor.
    /// </returns>
    /// <remarks>
    /// The returned <see cref="WizardConfiguration"/> instance is allowed to be different from the
    /// provided instance in the constructor, so make sure to make use of the returned
    /// <see cref="WizardConfiguration"/>.
    /// </remarks>
    public WizardConfiguration GetUpdatedConfiguration()
    {
      var pages = currentConfiguration?.Pages;
      if (pages is null)
      {
        return currentConfiguration;
      }

      // Null page entries and pages whose factory call produced no view model are skipped, leaving
      // their component configurations unchanged.
      foreach (var pageConfiguration in currentConfiguration.Pages.OrderBy(x => x.Position))
      {
        if (pageConfiguration is null)
        {
          continue;
        }

        // Page view models are matched to configurations by Position, so if two pages share a
        // Position, the first view model is used for both.
        var pageTemplate = pageTemplates.FirstOrDefault(x => x.Position == pageConfiguration.Position);
        if (pageTemplate is null)
        {
          continue;
        }

        foreach (var componentConfiguration in pageConfiguration.Components)
        {
          // Writes the values the user entered back into the component configuration itself, so
          // the returned instance is the same configuration object that was passed in, now
          // modified.
          wizardPageViewModelUpdater.UpdateConfiguration(componentConfiguration, pageTemplate);
        }
      }

      return currentConfiguration;
    }

    /// <summary>
    /// Registers a data source provider that allows to provide the data sources for the wizard.
    /// </summary>
    /// <param name="provider">A provider that allows to provide the data sources.</param>
    public void Register(IWizardDataSourceProvider provider)
    {
      // Register forwards to the value provider, so it must not be called after Dispose, which
      // sets valueProvider to null.
      valueProvider.Register(provider);
    }

    /// <summary>
    /// Shows the dialog.
    /// </summary>
    /// <param name="configuration">The configuration to show.</param>
    public void ShowDialog(WizardConfiguration configuration)
    {
      if (!Initialize(configuration))
      {
        return;
      }

      base.ShowDialog();
    }

    /// <summary>
    /// Shows the window once.
    /// </summary>
    /// <param name="configuration">The configuration to show.</param>
    public void ShowOnce(WizardConfiguration configuration)
    {
      ShowOnce(configuration, null);
    }

    /// <summary>
    /// Shows the window once.
    /// </summary>
    /// <param name="configuration">The configuration to show.</param>
    /// <param name="owner">The owner of the forms.</param>
    public void ShowOnce(WizardConfiguration configuration, Window owner)
    {
      // While a show-once window is already visible, the configuration is not reinitialized, so
      // the open window keeps its pages and the passed configuration is ignored.
      if (!IsShownOnceVisible && !Initialize(configuration))
      {
        return;
      }

      ShowOnce(owner);
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// Creates the window.
    /// </summary>
    /// <returns>Returns a new instance of <see cref="CustomWizardWindow" />.</returns>
    protected override CustomWizardWindow CreateWindow()
    {
      var window = new CustomWizardWindow(eventAggregator, pages, height, width);
      window.HelpPressed += WindowHelpPressed;
      return window;
    }

    /// <summary>
    /// Allows custom dispose action.
    /// </summary>
    /// <param name="disposing">
    /// If <c>true</c> the methods was called by <see cref="IDisposable.Dispose" />;
    /// otherwise, by the finalizer.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        ContextData = null;
        HelpPressed = null;
        // Resets to Empty instead of null so later calls such as GetUpdatedConfiguration keep
        // working on a non-null configuration.
        currentConfiguration = WizardConfiguration.Empty;

        if (wizardPageViewModelUpdater != null)
        {
          wizardPageViewModelUpdater.Dispose();
        }

        wizardPageViewModelUpdater = null;

        if (valueProvider != null)
        {
          valueProvider.Dispose();
        }

        valueProvider = null;

        // The page factory is disposed only when it implements IDisposable, as its interface does
        // not require it.
        if (wizardPageFactory is IDisposable disposable)
        {
          disposable.Dispose();
        }

        wizardPageFactory = null;

        wizardConfigurationValidator = null;
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Handles the window closed action.
    /// </summary>
    /// <param name="sender">The object where the event handler is attached.</param>
    /// <param name="e">The event data.</param>
    protected override void OnWindowClosed(object sender, EventArgs e)
    {
      if (sender is CustomWizardWindow window)
      {
        // Detaches the handler attached in CreateWindow so a closed window no longer raises
        // HelpPressed on this provider.
        window.HelpPressed -= WindowHelpPressed;
        // Records the wizard result before the base close handling runs, so the result is already
        // set when callers continue after ShowDialog returns.
        DialogResult = window.WizardResult;
      }

      base.OnWindowClosed(sender, e);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Rebuilds pages and pageTemplates in ascending Position order. A page view model is kept only
    /// when the factory returns a page, so both lists always hold the same number of entries in the
    /// same order.
    /// </summary>
    private void CreateWizardPages()
    {
      pageTemplates.Clear();
      pages.Clear();

      var pageConfigurations = currentConfiguration?.Pages;
      if (pageConfigurations is null)
      {
        return;
      }

      foreach (var pageConfiguration in currentConfiguration.Pages.OrderBy(x => x.Position))
      {
        if (pageConfiguration == null)
        {
          continue;
        }

        var pageViewModel = new WizardPageViewModel(pageConfiguration.Position, pageConfiguration.IsEditable);
        foreach (var componentConfiguration in pageConfiguration.Components)
        {
          wizardPageViewModelUpdater.UpdateViewModel(pageViewModel, componentConfiguration);
        }

        // The factory result is cast to WizardPage; a null result skips the page and its view
        // model.
        var page = (WizardPage)wizardPageFactory.CreatePage(pageConfiguration, pageViewModel);
        if (page is null)
        {
          continue;
        }

        pages.Add(page);
        pageTemplates.Add(pageViewModel);
      }
    }

    /// <summary>
    /// Resets the configuration, height, width and page lists for a new show; returns false only
    /// when the configuration is WizardConfiguration.Empty, in which case nothing is rebuilt and
    /// the caller skips showing the window.
    /// </summary>
    private bool Initialize(WizardConfiguration configuration)
    {
      currentConfiguration = configuration;
      if (currentConfiguration == WizardConfiguration.Empty)
      {
        return false;
      }

      // An invalid configuration is repaired in place rather than rejected, so the wizard is still
      // shown; Height and Width are read afterwards so they come from the fixed configuration.
      if (!wizardConfigurationValidator.IsValid(currentConfiguration))
      {
        wizardConfigurationValidator.Fix(currentConfiguration);
      }

      height = currentConfiguration.Height;
      width = currentConfiguration.Width;

      // Pages must be built before the window is created, because CreateWindow passes the pages
      // list and the size fields to the window constructor.
      CreateWizardPages();

      return true;
    }

    private void WindowHelpPressed(object sender, EventArgs args)
    {
      var eventHandler = HelpPressed;
      if (eventHandler is null)
      {
        return;
      }

      // The window sends the current page as DataEventArgs<object>; any other argument type gives
      // listeners a null page view model.
      var pageViewModel = (args as DataEventArgs<object>)?.Value as WizardPageViewModel;
      // Listeners receive this provider as sender, not the window.
      eventHandler(this, new DataEventArgs<WizardPageViewModel>(pageViewModel));
    }

    #endregion
  }
}
