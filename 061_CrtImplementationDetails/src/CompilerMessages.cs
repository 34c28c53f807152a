/*
 * Converts null-terminated native strings to managed strings and forwards them to compilerOut,
 * which must be set before either call.
 */
using Core.Lib.Interface;

public class CompilerMessages
{
    private CompilerMessages()
    {
    }

    public static ICompilerOutput compilerOut = null;

    public static unsafe void Message(sbyte* str)
    {
        string message = new string(str);
        compilerOut.Message(message);
    }

    public static unsafe void Error(sbyte* str)
    {
        string message = new string(str);
        compilerOut.Error(message);
    }    
}
