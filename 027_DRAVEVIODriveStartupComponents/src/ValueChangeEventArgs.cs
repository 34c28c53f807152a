using System;

namespace DRAVEVIO.DriveStartup.Components
{
  /// <summary>
  /// Base class the event arguments for the ValueChanged events.
  /// </summary>
  public class ValueChangeEventArgs : EventArgs
  {
    /// <summary>
    /// Creates the event arguments with the information whether the value of the component changed.
    /// </summary>
    /// <param name="changed">Whether the value of the component changed.</param>
    public ValueChangeEventArgs(bool changed)
    {
      // A false flag still marks an event; the flag alone tells whether the value actually
      // changed.
      Changed = changed;
    }

    /// <summary>
    /// Gets whether the value of the component changed.
    /// </summary>
    public virtual bool Changed { get; private set; }
  }
}
