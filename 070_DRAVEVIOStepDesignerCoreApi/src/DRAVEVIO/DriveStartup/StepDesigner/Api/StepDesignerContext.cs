/*
 * Holds the shared state of a step designer session: the logger manager, fixed at construction,
 * plus the active parameter source, its type, the group browser, the persister and the provider.
 * Only ParameterSource and ParameterSourceType raise PropertyChanged, so listeners are not told
 * when the browser, persister or provider is replaced.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using System;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.StepDesigner.Api
{
  public class StepDesignerContext : INotifyPropertyChanged
  {
    private string parameterSource;
    private IGroupBrowser parameterBrowser;
    private IParameterPersister parametersPersister;
    private IParametersProvider parametersProvider;
    private Type parameterSourceType;
    private IDSLoggerManager loggerManager;

    public StepDesignerContext(IDSLoggerManager loggerManager)
    {
      // The empty default handler lets the setters raise PropertyChanged without a null check,
      // even when no one has subscribed.
      this.PropertyChanged = (sender, e) => { };
      this.LoggerManager = loggerManager;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public IDSLoggerManager LoggerManager
    {
      get
      {
        return this.loggerManager;
      }
      private set
      {
        this.loggerManager = value;
      }
    }

    /// <summary>
    /// The grouping of the parameters to be browsed.
    /// </summary>
    public IGroupBrowser ParameterBrowser
    {
      get
      {
        return this.parameterBrowser;
      }
      // Plain assignment with no change event, unlike ParameterSource.
      set
      {
        this.parameterBrowser = value;
      }
    }

    /// <summary>
    /// Name of the active group.
    /// </summary>
    public string ParameterSource
    {
      get
      {
        return this.parameterSource;
      }
      set
      {
        // String equality compares content, so assigning the same text again, or null over null,
        // raises no event.
        if (this.parameterSource == value)
          return;
        this.parameterSource = value;
        this.PropertyChanged(this, new PropertyChangedEventArgs(nameof (ParameterSource)));
      }
    }

    public Type ParameterSourceType
    {
      get
      {
        return this.parameterSourceType;
      }
      set
      {
        // Reassigning the same Type returns early, so subscribers only hear of real changes.
        if (this.parameterSourceType == value)
          return;
        this.parameterSourceType = value;
        this.PropertyChanged(this, new PropertyChangedEventArgs(nameof (ParameterSourceType)));
      }
    }

    /// <summary>
    /// The storage of the parameters.
    /// </summary>
    public IParameterPersister ParametersPersister
    {
      get
      {
        return this.parametersPersister;
      }
      set
      {
        this.parametersPersister = value;
      }
    }

    /// <summary>The current and active parameter provider</summary>
    public IParametersProvider ParametersProvider
    {
      get
      {
        return this.parametersProvider;
      }
      set
      {
        this.parametersProvider = value;
      }
    }
  }
}
