/*
 * Creates a support package, returning a bool, and raises WorkCompleted for listeners.
 */
using System;

namespace Core.Interfaces
{
  public interface ISupportPackageCreator : IDisposable
  {
    event EventHandler WorkCompleted;

    bool Create();
  }
}
