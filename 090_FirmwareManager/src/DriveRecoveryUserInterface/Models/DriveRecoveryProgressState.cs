namespace FirmwareManager.DriveRecoveryUserInterface.Models // Used in xaml
{
    public enum DriveRecoveryProgressState
    {
        /// <summary>
        /// Ordered from the panel screen, through the prerequisites, to the recovery itself.
        /// </summary>
        PanelScreenVisibleUserActionRequired,     // Definitely more user interaction needed
        Prerequisites,                            // Prerequisites loading, maybe additional screens to navigate to Drive Recovery panel screen
        DriveRecovery,
        RecoveryFailed
    }
}
