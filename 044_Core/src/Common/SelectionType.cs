/*
 * Selection modes with explicit values: List 0, Single 1, Multi 2.
 */
namespace Core.Common
{
  public enum SelectionType
  {
    List = 0,

    Single = 1,

    Multi = 2,
  }
}
