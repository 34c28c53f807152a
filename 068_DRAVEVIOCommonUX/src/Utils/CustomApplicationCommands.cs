/*
 * Exposes window command instances for XAML and code to bind to.
 */
using System.Windows.Input;

namespace DRAVEVIO.CommonUX.Utils
{
  public static class CustomApplicationCommands
  {
    #region Public properties

    /// <summary>
    /// Each command is created once by a static initializer, so every binding to a given property
    /// shares the same instance.
    /// </summary>
    public static ICommand ApplicationMinimizeCommand { get; } = new ApplicationMinimizeCommand();
    public static ICommand ApplicationMaximizeCommand { get; } = new ApplicationMaximizeCommand();
    public static ICommand ApplicationRestoreCommand { get; } = new ApplicationRestoreCommand();
    public static ICommand ApplicationCloseCommand { get; } = new ApplicationCloseCommand();

    #endregion
  }
}
