/*
 * Chooses a connection type with a parent window and exposes a drive user version.
 */
using Core.Lib.Utils;
using Core.UserControls.Dialogs;
using System.Windows;

namespace Core
{
  public interface IConnectionTypeSelector
  {
    DriveUserVersion Version { get; }

    ConnectionEnum SelectConnection(Window parent);
  }
}
