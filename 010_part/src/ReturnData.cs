/*
 * MacroRun.Run builds this snapshot from Return after a macro ends; the properties expose its
 * public fields.
 */
using Core.Lib.Interface;

public class ReturnData : IMacroReturnData
{
    public string returnString;
    public ReturnCode code;

    #region IMacroReturnData Members

    public string ReturnString
    {
        get { return returnString; }
    }

    public ReturnCode Code
    {
        get { return code; }
    }
    #endregion
}
