/*
 * MacroRun.Run resets this result before each macro and copies it into ReturnData afterward.
 */
using Core.Lib.Interface;

internal class Return
{
    public static string returnString = null;
    public static ReturnCode returnCode = ReturnCode.NoErrors;

    private Return()
    {
    }
}
