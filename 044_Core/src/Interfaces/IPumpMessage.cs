/*
 * Lets callers process pending UI messages during a long operation.
 */
namespace Core.Interfaces
{
  public interface IPumpMessage
  {
    void DoEvents();
  }
}
