/*
 * Gives a host a window's content control and its title.
 */
using System.Windows.Controls;

namespace Core.Events
{
  public interface IManagedWindow
  {
    Control WindowContent { get; }

    string WindowTitle { get; }
  }
}
