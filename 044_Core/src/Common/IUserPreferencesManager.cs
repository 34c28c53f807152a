/*
 * Loads and saves a WPF window's size as a user preference.
 */
using System.Windows;

namespace Core.Common
{
  public interface IUserPreferencesManager
  {
    void LoadWindowSize(Window window);

    void SaveWindowSize(Window window);
  }
}
