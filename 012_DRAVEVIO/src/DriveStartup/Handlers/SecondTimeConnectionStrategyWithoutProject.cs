/*
 * Handles a repeat drive connection while no project is open. All four event handlers are
 * overridden with empty bodies, so connect, disconnect, load and unload events do nothing in this
 * state. Its only logic is the choice of the next strategy. A connection change stays in the
 * no-project family: it keeps this strategy while connected and moves to the first-time no-project
 * variant on disconnect. A project change consults only the service, moving to the project variant
 * once a project is present.
 */
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Handlers
{
  using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
  using DRAVEVIO.DriveStartup.WizardEngine;
  using DRAVEVIO.WizardEngine.Api.ProjectManagement;

  public class SecondTimeConnectionStrategyWithoutProject : ConnectionAndProjectHandlingStrategyBase
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SecondTimeConnectionStrategyWithoutProject(IProjectManagementService projectManagementService) : base(projectManagementService)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HandleDeviceConnected(ConnectionStatus connectionStatus)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HandleDeviceDisconnected(ConnectionStatus connectionStatus)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HandleProjectLoaded(ProjectInfo project)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HandleProjectUnloaded(ProjectInfo project)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override ConnectionAndProjectHandlingStrategyEnum UpdateCurrentlyRunningStrategyAfterConnectionStatusChanged(ConnectionStatus connectionStatus, ProjectInfo project)
    {
      // Neither the project argument nor the service is checked, so a project loaded meanwhile
      // does not change the outcome here.
      if (connectionStatus.IsConnected)
      {
        return ConnectionAndProjectHandlingStrategyEnum.SecondTimeConnectionStrategyWithoutProject;
      }
      else
      {
        return ConnectionAndProjectHandlingStrategyEnum.FirstTimeConnectionStrategyWithoutProject;
      }      
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override ConnectionAndProjectHandlingStrategyEnum UpdateCurrentlyRunningStrategyAfterProjectStatusChanged(ConnectionStatus connectionStatus, ProjectInfo project)
    {
      // Unlike the with-project strategy, this does not test the project argument. A null project
      // still yields SecondTimeConnectionStrategyWithProject when the service reports a project
      // present.
      if (IsProjectOpened())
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
