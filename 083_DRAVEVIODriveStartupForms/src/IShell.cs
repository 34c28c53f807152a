using System;

using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms {
  /// <summary>
  /// Interface for application shell 
  /// </summary>
  public interface IShell {
    /// <summary>
    /// Status text shown by the shell; both readable and writable by inspection screens.
    /// </summary>
    string Status {
      get;
      set;
    }

    /// <summary>
    /// Gets the main form
    /// </summary>
    ScalableForm MainForm {
      get;
    }

    /// <summary>
    /// Requests the shell to invoke an action in the context of the GUI thread
    /// </summary>
    /// <param name="action">Action to invoke</param>
    void InvokeOnGui(Action<Control> action);
  }
}
