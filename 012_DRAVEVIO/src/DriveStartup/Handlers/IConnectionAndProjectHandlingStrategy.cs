using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Handlers
{
	public interface IConnectionAndProjectHandlingStrategy
	{
		/// <summary>
		/// Here the drive device was just connected.
		/// </summary>
		void HandleDeviceConnected(ConnectionStatus connectionStatus);

		/// <summary>
		/// Here the drive device was just disconnected.
		/// </summary>
		void HandleDeviceDisconnected(ConnectionStatus connectionStatus);
		/// <summary>
		/// Called when a project is loaded, alongside the device connection callbacks.
		/// </summary>
		void HandleProjectLoaded(ProjectInfo project);
		void HandleProjectUnloaded(ProjectInfo project);
		/// <summary>
		/// Both update methods take the current connection and project and return the strategy to
		/// run next.
		/// </summary>
		ConnectionAndProjectHandlingStrategyEnum UpdateCurrentlyRunningStrategyAfterConnectionStatusChanged(ConnectionStatus connectionStatus, ProjectInfo project);
		ConnectionAndProjectHandlingStrategyEnum UpdateCurrentlyRunningStrategyAfterProjectStatusChanged(ConnectionStatus connectionStatus, ProjectInfo project);
	}
}
