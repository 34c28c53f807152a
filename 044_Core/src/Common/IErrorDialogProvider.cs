/*
 * Contract for showing an error dialog, told whether the application will close.
 */
namespace Core.Common
{
  public interface IErrorDialogProvider
  {
    bool ShowDialog(bool willCloseApplication);
  }
}
