/*
 * Routes macro output to the shared IMacroOutput that the AssistantMacroRun constructor or
 * MacroRun.Run sets; while it is null, output is dropped.
 */
using Core.Lib.Interface;

public class ConsoleOut
{
    public static IMacroOutput console = null;

    public static void PutChar(sbyte chr)
    {
        if (console != null)
            console.PutChar((char)chr);
    }

    public static void PutStr(string str)
    {
        if (console != null)
            console.PutStr(str);
    }

    public static void MessageBox(string str)
    {
        if (console != null)
            console.MsgBox(str);
    }
}
