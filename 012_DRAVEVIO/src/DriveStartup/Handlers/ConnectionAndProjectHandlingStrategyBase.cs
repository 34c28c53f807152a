/*
 * Serves as the common base for strategies that react to drive connection and project events, and
 * decides which strategy should run next. Subclasses share the project management service passed
 * to the constructor. The four event handlers do nothing by default, so a subclass overrides only
 * the ones it needs. The two abstract methods return the enum value of the strategy to switch to
 * after a connection or project status change. IsProjectOpened lets subclasses check the service's
 * current project state rather than relying only on the ProjectInfo passed in.
 */
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Handlers
{
  using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
  using DRAVEVIO.DriveStartup.WizardEngine;
  using DRAVEVIO.WizardEngine.Api.ProjectManagement;

  public abstract class ConnectionAndProjectHandlingStrategyBase : IConnectionAndProjectHandlingStrategy
  {
    /// <summary>
    /// Set once in the constructor and read by IsProjectOpened; if it is null, that call throws.
    /// </summary>
    protected IProjectManagementService m_projectManagementService;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ConnectionAndProjectHandlingStrategyBase(IProjectManagementService projectManagementService)
    {
      m_projectManagementService = projectManagementService;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void HandleDeviceConnected(ConnectionStatus connectionStatus)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void HandleDeviceDisconnected(ConnectionStatus connectionStatus)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void HandleProjectLoaded(ProjectInfo project)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void HandleProjectUnloaded(ProjectInfo project)
    {
    }

    /// <summary>
    /// Each implementation maps the new connection status and project to the strategy that should
    /// take over, which may be itself.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public abstract ConnectionAndProjectHandlingStrategyEnum UpdateCurrentlyRunningStrategyAfterConnectionStatusChanged(ConnectionStatus connectionStatus, ProjectInfo project);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public abstract ConnectionAndProjectHandlingStrategyEnum UpdateCurrentlyRunningStrategyAfterProjectStatusChanged(ConnectionStatus connectionStatus, ProjectInfo project);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected bool IsProjectOpened()
    {
      // Reflects the service's state at call time, independent of any ProjectInfo argument.
      return m_projectManagementService.IsProjectPresent;
    }
  }
}
