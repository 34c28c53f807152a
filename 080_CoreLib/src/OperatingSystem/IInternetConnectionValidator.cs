/*
 * Reports as a bool whether an internet connection is available.
 */
namespace Core.Lib.OperatingSystem
{
    public interface IInternetConnectionValidator
    {
        bool IsConnected();
    }
}
