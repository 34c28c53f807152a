/*
 * Handles a repeat drive connection while a project is open, mainly by choosing the next strategy.
 * A connection change keeps this strategy while the drive is connected and falls back to the
 * first-time project variant on disconnect. A project change keeps this strategy only when a
 * project object was supplied and the service also reports one present; otherwise it switches to
 * the no-project variant.
 */
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Handlers
{
  using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
  using DRAVEVIO.DriveStartup.WizardEngine;
  using DRAVEVIO.WizardEngine.Api.ProjectManagement;
  using Microsoft.Practices.Prism.PubSubEvents;

  public class SecondTimeConnectionStrategyWithProject : ConnectionAndProjectHandlingStrategyBase
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SecondTimeConnectionStrategyWithProject(IProjectManagementService projectManagementService, IEventAggregator eventAggregator) : base(projectManagementService)
    {
    }

    /// <summary>
    /// Overridden as empty, so a connect event triggers no work in this state.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HandleDeviceConnected(ConnectionStatus connectionStatus)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override ConnectionAndProjectHandlingStrategyEnum UpdateCurrentlyRunningStrategyAfterConnectionStatusChanged(ConnectionStatus connectionStatus, ProjectInfo project)
    {
      // The project argument is not consulted here. For example, a disconnect returns
      // FirstTimeConnectionStrategyWithProject, so the next connection takes the first-time path
      // but stays in the project variant.
      if (connectionStatus.IsConnected)
      {
        return ConnectionAndProjectHandlingStrategyEnum.SecondTimeConnectionStrategyWithProject;
      }
      else
      {
        return ConnectionAndProjectHandlingStrategyEnum.FirstTimeConnectionStrategyWithProject;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override ConnectionAndProjectHandlingStrategyEnum UpdateCurrentlyRunningStrategyAfterProjectStatusChanged(ConnectionStatus connectionStatus, ProjectInfo project)
    {
      // Both checks must pass. A non-null project while the service reports no project present, or
      // a null project with one present, gives SecondTimeConnectionStrategyWithoutProject.
      if (project != null && IsProjectOpened())
      {
        return ConnectionAndProjectHandlingStrategyEnum.SecondTimeConnectionStrategyWithProject;
      }
      else
      {
        return ConnectionAndProjectHandlingStrategyEnum.SecondTimeConnectionStrategyWithoutProject;
      }
    }
  }
}
