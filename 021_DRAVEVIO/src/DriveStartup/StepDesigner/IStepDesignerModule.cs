using DRAVEVIO.DriveStartup.Utils;
using System;

namespace DRAVEVIO.DriveStartup.StepDesigner
{
  /// <summary>Interface of step designer execution module</summary>
  /// <seealso cref="IDisposable" />
  public interface IStepDesignerModule : IDisposable
  {
    /// <summary>Indicates if module was disposed or not.</summary>
    /// <value><c>true</c> if this instance is disposed; otherwise, <c>false</c>.</value>
    bool IsDisposed { get; }
    /// <summary>Event triggered when StepDesigner gets closed.</summary>
    event EventHandler StepDesignerClosed;

    /// <summary>Logger manager.</summary>
    /// <value>The logger manager.</value>
    IDSLoggerManager LoggerManager { get; }

    /// <summary>Starts the Step Designer module.</summary>
    /// <param name="args">Arguments for initialization.</param>
    void Start(string[] args);
    /// <summary>Stops the Step Designer module.</summary>
    void Stop();
    /// <summary>Displays a warning indicating that the application must be restarted.</summary>
    /// <returns><c>true</c> if the user confirms restart, <c>false</c> otherwise</returns>
    bool DisplayReLaunchWarning();
  }
}
