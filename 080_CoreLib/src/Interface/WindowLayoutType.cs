/*
 * Window layout choice. TabbedWindows is 0 and therefore the default.
 */
namespace Core.Lib.Interface
{
  public enum WindowLayoutType
  {
    TabbedWindows,
    StandardMDI
  }
}
