/*
 * Declares a single finalization step that reports success as a bool.
 */
namespace Core.Services
{
    public interface IDriveFinalizer
    {
        bool Finalize();
    }
}
