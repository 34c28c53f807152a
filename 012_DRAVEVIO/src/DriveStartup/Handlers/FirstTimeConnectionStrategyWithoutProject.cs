/*
 * Strategy that is active while no project is open and no drive has connected yet. It does nothing
 * on connection or project events and only decides which strategy should run next. A connection
 * leads to the second-time-without-project strategy, and opening a project leads to the
 * first-time-with-project strategy.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.Handlers
{
    /// <summary>
    /// All four event handlers are empty, so in this state the only effect of an event is the
    /// strategy switch computed by the update methods.
    /// </summary>
    public class FirstTimeConnectionStrategyWithoutProject : ConnectionAndProjectHandlingStrategyBase
    {
        public FirstTimeConnectionStrategyWithoutProject(IProjectManagementService projectManagementService)
            : base(projectManagementService)
        {
        }

        #region Implementation of IConnectionAndProjectHandlingStrategy

        /// <inheritdoc />
        public override void HandleDeviceConnected(DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events.ConnectionStatus connectionStatus)
        {
        }

        public override void HandleDeviceDisconnected(DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events.ConnectionStatus connectionStatus)
        {
        }

        public override void HandleProjectLoaded(DRAVEVIO.DriveStartup.WizardEngine.ProjectInfo project)
        {
        }

        public override void HandleProjectUnloaded(DRAVEVIO.DriveStartup.WizardEngine.ProjectInfo project)
        {
        }

        /// <summary>
        /// A connection moves to the second-time-without-project strategy. A disconnect keeps this
        /// one.
        /// </summary>
        public override ConnectionAndProjectHandlingStrategyEnum UpdateCurrentlyRunningStrategyAfterConnectionStatusChanged(DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events.ConnectionStatus connectionStatus, DRAVEVIO.DriveStartup.WizardEngine.ProjectInfo project)
        {
            return connectionStatus.IsConnected ? ConnectionAndProjectHandlingStrategyEnum.SecondTimeConnectionStrategyWithoutProject : ConnectionAndProjectHandlingStrategyEnum.FirstTimeConnectionStrategyWithoutProject;
        }

        public override ConnectionAndProjectHandlingStrategyEnum UpdateCurrentlyRunningStrategyAfterProjectStatusChanged(DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events.ConnectionStatus connectionStatus, DRAVEVIO.DriveStartup.WizardEngine.ProjectInfo project)
        {
            // Only the base IsProjectOpened check is used here; the project argument is not looked
            // at. An opened project moves to the first-time-with-project strategy.
            return IsProjectOpened() ? ConnectionAndProjectHandlingStrategyEnum.FirstTimeConnectionStrategyWithProject : ConnectionAndProjectHandlingStrategyEnum.FirstTimeConnectionStrategyWithoutProject;
        }
        #endregion
    }
}
