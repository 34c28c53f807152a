/*
 * Holds the logger, constraints, drive file system and localization shared by FSO file operations,
 * all set at construction. The progress updater is left null until Initialize supplies it, so
 * Initialize must run before UpdateProgress. Dispose releases the drive file system once.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Core.Interfaces;
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
  internal abstract class BaseFsoFileManager
  {
    /// <summary>
    /// Guards Dispose(bool) so the drive file system is released only once, however often Dispose
    /// is called.
    /// </summary>
    private bool _isDisposed;

    public BaseFsoFileManager(ICustomLogger logger, IFsoFirmwareUploaderConstraints constraints, IDriveFileSystem driveFileSystem, ILocalizationProvider localizationProvider)
    {
      Constraints = constraints;
      DriveFileSystem = driveFileSystem;
      Logger = logger;
      LocalizationProvider = localizationProvider;
    }

    #region Properties

    protected IFsoFirmwareUploaderConstraints Constraints { get; private set; }

    protected IDriveFileSystem DriveFileSystem { get; private set; }

    protected ILocalizationProvider LocalizationProvider { get; private set; }

    protected ICustomLogger Logger { get; private set; }

    protected IFsoFirmwareUploaderProgressUpdater ProgressUpdater { get; private set; }

    #endregion

    #region Methods

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Must be called before UpdateProgress or any member that reads ProgressUpdater, since the
    /// constructor leaves it null.
    /// </summary>
    public void Initialize(IFsoFirmwareUploaderProgressUpdater progressUpdater)
    {
      ProgressUpdater = progressUpdater;
    }

    protected virtual void Dispose(bool disposing)
    {
      if (_isDisposed)
      {
        return;
      }

      if (disposing)
      {
        if (DriveFileSystem != null)
        {
          DriveFileSystem.Dispose();
          DriveFileSystem = null;
        }
      }

      _isDisposed = true;
    }

    protected void UpdateProgress(string message, int totalProgress, int timeout, CancellationToken token)
    {
      ProgressUpdater.UpdateProgressMessage(message);
      // A zero timeout only posts the message and starts no waiting task.
      if (timeout == 0)
      {
        return;
      }

      // Wait runs on a thread pool task that is not awaited, so the caller goes on at once and
      // ends it through the token.
      Task.Run(() => ProgressUpdater.Wait(totalProgress, timeout, message, token));
    }

    #endregion
  }
}
