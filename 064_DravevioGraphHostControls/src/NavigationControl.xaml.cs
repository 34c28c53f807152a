/*
 * Shows a titled list of name/value pairs taken from the parameters that ParameterBindings names,
 * along with a command and a destination id. On rebind, each binding's group and index are looked
 * up in the data context. Each parameter found gets a NameValuePair whose Name and Value are bound
 * to it, and auto-update is switched on for every binding. Unloading switches it off again, using
 * the data context stored at the last rebind.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using Dravevio.GraphHost.Controls;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Dravevio.GraphHost.Controls
{
  /// <summary>
  /// Interaction logic for NavigationControl.xaml
  /// </summary>
  public partial class NavigationControl : GraphHostControl
  {
    #region Dependency Properties
    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(NavigationControl), new UIPropertyMetadata(null));
    public static readonly DependencyProperty NavigationDestinationIdProperty = DependencyProperty.Register("NavigationDestinationId", typeof(string), typeof(NavigationControl), new UIPropertyMetadata(string.Empty));
    public static readonly DependencyProperty ParameterBindingsProperty = DependencyProperty.Register("ParameterBindings", typeof(ObservableCollection<NavigationParameterBinding>), typeof(NavigationControl), new UIPropertyMetadata(new ObservableCollection<NavigationParameterBinding>(), new PropertyChangedCallback(NavigationBindingsChanged)));
    public static readonly DependencyProperty ParametersProperty = DependencyProperty.Register("Parameters", typeof(ObservableCollection<NameValuePair>), typeof(NavigationControl), new UIPropertyMetadata(new ObservableCollection<NameValuePair>()));
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(NavigationControl), new UIPropertyMetadata("[untitled]"));
    #endregion Dependency Properties

    #region Construction
    public NavigationControl()
    {
      InitializeComponent();
      // Assigning new collections gives each control its own lists instead of the default
      // instances that the registered metadata shares across every control. Setting
      // ParameterBindings here also fires NavigationBindingsChanged, which returns at once because
      // the new list is empty.
      Parameters = new ObservableCollection<NameValuePair>();
      ParameterBindings = new ObservableCollection<NavigationParameterBinding>();
      this.Unloaded += new RoutedEventHandler(NavigationControl_UnLoaded);   }
    #endregion Construction

    #region Properties
    public ICommand Command
    {
      get { return (ICommand)GetValue(CommandProperty); }
      set { SetValue(CommandProperty, value); }
    }
    public string NavigationDestinationId
    {
      get { return (string)GetValue(NavigationDestinationIdProperty); }
      set { SetValue(NavigationDestinationIdProperty, value); }
    }
    public ObservableCollection<NavigationParameterBinding> ParameterBindings
    {
      get { return (ObservableCollection<NavigationParameterBinding>)GetValue(ParameterBindingsProperty); }
      set { SetValue(ParameterBindingsProperty, value); }
    }
    public ObservableCollection<NameValuePair> Parameters
    {
      get { return (ObservableCollection<NameValuePair>)GetValue(ParametersProperty); }
      set { SetValue(ParametersProperty, value); }
    }
    public string Title
    {
      get { return (string)GetValue(TitleProperty); }
      set { SetValue(TitleProperty, value); }
    }
    #endregion Properties

    /// <summary>
    /// Event handlers.</summary>
    #region Event Handling
    private IGraphHostDataContext _dataContext;
    /// <summary>
    /// The empty-bindings check runs before _dataContext is written, so with no bindings the
    /// previously stored context is kept for Online.
    /// </summary>
    public override void OnRebindRequest()
    {
      // Rebind parameters.
      if (ParameterBindings.Count == 0) return;
      var dataContext = DataContext as IGraphHostDataContext;
      // The context is stored before the null check, so a null DataContext leaves _dataContext
      // null for later Online calls.
      _dataContext = dataContext;
      if (dataContext == null) return;

      // Build ParameterViewModel list from edited list of parameter indicies.
      var parameterViewModels = new System.Collections.Generic.List<ParameterViewModel>();
      foreach (NavigationParameterBinding parameterBinding in ParameterBindings)
      {
        var parameterViewModel = Utils.GetDravevioParameter(parameterBinding.ParameterGroup, parameterBinding.ParameterIndex, dataContext);
        if (parameterViewModel != null)
          parameterViewModels.Add(parameterViewModel);
      }
      // When no binding resolves, Parameters keeps its old entries and monitoring is not switched
      // on.
      if (parameterViewModels.Count == 0) return;

      // Displays the parameters specified
      Parameters.Clear();
      foreach (var parameterViewModel in parameterViewModels)
      {
        var pair = new NameValuePair();
        // Each binding has the parameter view model as its Source, so the pair follows later
        // changes to that parameter's Name and Value.
        BindingOperations.SetBinding(pair, NameValuePair.NameProperty, new Binding("Name") { Source = parameterViewModel });
        BindingOperations.SetBinding(pair, NameValuePair.ValueProperty, new Binding("Value") { Source = parameterViewModel });
        Parameters.Add(pair);
      }

      // Enable monitoring on the parameters
      Online(true);
    }
    /// <summary>
    /// This runs only when the ParameterBindings property gets a new collection. Adding or removing
    /// items in the existing collection does not change the property value, so it does not trigger
    /// a rebind.
    /// </summary>
    private static void NavigationBindingsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      // Get event args.
      var inputSelectionControl = sender as NavigationControl;

      // Validate.
      inputSelectionControl?.OnRebindRequest();
    }

    /// <summary>
    /// The cast assumes the handler is attached only to Button elements; any other non-null sender
    /// would throw.
    /// </summary>
    private void Button_Click(object sender, RoutedEventArgs e)
    {
      //We need to move focus somewhere else to preserve control state
      //Just move focus forward
      if (null != sender)
        ((Button)sender).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
    }
    private void NavigationControl_UnLoaded(object sender, RoutedEventArgs e)
    {
      // Disable monitoring on the parameters
      Online(false);
    }
    #endregion Event Handling

    #region Helpers
    /// <summary>
    /// Auto-update is set for every binding, including ones that failed to resolve during rebind.
    /// The context used is whatever _dataContext held at the last rebind that got past the empty
    /// check, which is null if no such rebind has happened.
    /// </summary>
    private void Online(bool autoUpdate)
    {
      foreach (var parameter in ParameterBindings)
      {
        Utils.SetDravevioParameterAutoUpdate(parameter.ParameterGroup, parameter.ParameterIndex, _dataContext, autoUpdate);
      }
    }    
    #endregion Helpers
  }
}
