/*
 * Exposes the height and width of the virtual screen as doubles.
 */
namespace Core.Common
{
  public interface IVirtualScreenProperties
  {
    double Height { get; }

    double Width { get; }
  }
}
