/*
 * Reads one file's bytes from a drive channel and node. It returns an empty array for a blank
 * name, a null result or an exception, and leaves shared progress exactly progressIncrement steps
 * past where it began.
 */
using System;
using System.Threading;
using Core.Interfaces;
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
  internal class FsoFileReader : BaseFsoFileManager, IFsoFileReader, IDisposable
  {
    public FsoFileReader(ICustomLogger logger, IFsoFirmwareUploaderConstraints constraints, IDriveFileSystem driveFileSystem, ILocalizationProvider localizationProvider) : base(logger, constraints, driveFileSystem, localizationProvider)
    {
    }

    public byte[] Read(int channel, int node, string fileName, int progressIncrement, int averageReadingTimeInMs)
    {
      if (string.IsNullOrWhiteSpace(fileName))
      {
        Logger.Error(nameof(Read) + ": file name is empty");
        return Array.Empty<byte>();
      }

      // The start value is kept so that the finally block sets progress to a fixed end point,
      // whatever the waiting task changed.
      var progressIndex = ProgressUpdater.CurrentProgress;
      var readingCancelationToken = new CancellationTokenSource();
      // Integer division: 1000 ms over 4 steps gives 250 ms per step. A progressIncrement of zero
      // throws here, before the try block.
      var timeout = averageReadingTimeInMs / progressIncrement;
      try
      {
        ProgressUpdater.CurrentProgress++;
        Logger.Info(nameof(Read) + ": " + fileName);
        // With a single step, the increment just above already covers it, so no message or wait is
        // started.
        if (progressIncrement > 1)
        {
          var message = string.Format(LocalizationProvider.GetTranslation("COMMON_MESSAGE_ReadingRestOfFile"), fileName);
          UpdateProgress(message, progressIncrement, timeout, readingCancelationToken.Token);
        }

        return DriveFileSystem.ReadFileContent(channel, node, fileName, Constraints.DriveName, Constraints.FileType) ?? Array.Empty<byte>();
      }
      catch (Exception e)
      {
        Logger.Error(e.ToString());
        return Array.Empty<byte>();
      }
      finally
      {
        // Cancels the background wait, then sleeps one step plus 2 ms (252 ms in the example
        // above) before progress is overwritten.
        readingCancelationToken?.Cancel();
        Thread.Sleep(timeout + 2);
        ProgressUpdater.CurrentProgress = progressIndex + progressIncrement;
      }
    }
  }
}
