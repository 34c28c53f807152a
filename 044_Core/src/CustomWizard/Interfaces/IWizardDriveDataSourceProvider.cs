namespace Core.CustomWizard.Interfaces
{
  /// <summary>
  ///   Some data sources are expected to provide information from specific drive.
  /// </summary>
  public interface IWizardDriveDataSourceProvider : IWizardDataSourceProvider
  {
    /// <summary>
    /// Check this before reading values, since SetDrive chooses the drive.
    /// </summary>
    bool Initialized { get; }

    /// <summary>
    /// Bluetooth drives are addressed differently from bus drives.
    /// </summary>
    void SetDrive(int channel, int node, bool isBluetoothDrive);
  }
}
