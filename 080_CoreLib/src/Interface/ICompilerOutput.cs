/*
 * Receives text messages: errors through Error and all others through Message.
 */
namespace Core.Lib.Interface
{
    public interface ICompilerOutput
    {
        void Error(string errorMessage);

        void Message(string message);
    }
}
