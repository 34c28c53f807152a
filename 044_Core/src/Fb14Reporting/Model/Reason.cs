namespace Core.Fb14Reporting.Model
{
  /// <summary>
  ///   There was occured some problem during firmware updating process.
  ///   Program was not able to reconnect to drive (after update / restore).
  /// </summary>
  public enum Reason
  {
    /// <summary>
    /// Recovery failed: the program could not reconnect to the drive after update or restore.
    /// </summary>
    RecoveryFailed,

    /// <summary>
    ///   Backup failed. The program was not able to backup missing parameters in offline drive.
    /// </summary>
    BackupFailed,

    /// <summary>
    ///   Update failed. Found incompatible drive structure algorithm.
    ///   Very old firmwares does not have Product code parameter.
    /// </summary>
    UpdateFailed,

    RestoreFailed,

    ReconnectFailed,

    /// <summary>
    /// For failures that fit no other reason.
    /// </summary>
    Unknown
  }
}
