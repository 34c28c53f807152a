using Core.Lib.Interface;
using System;


internal class AmxNativeInfo : IAmxNativeInfo
{
    /// <summary>
    /// Builds a new managed string from the null-terminated sbyte pointer on every get; the
    /// pointed-to memory must stay valid.
    /// </summary>
    public unsafe string Name { get { return new string(name); } }
    public IntPtr Func { get { return func; } }

    private IntPtr func;
    private unsafe sbyte* name;

    public unsafe AmxNativeInfo(sbyte* n, IntPtr an)
    {
        name = n;
        func = an;
    }
}

public class DriveUserNatives
{
    /// <summary>
    /// Overwrites static fields, so the most recently constructed instance decides which interfaces
    /// all natives use.
    /// </summary>
    public DriveUserNatives(IMacroCoreInterface coreInterface, IMacroDriveUserInterface driveUserInterface)
    {
        MacroCoreFunctions.coreInterface = coreInterface;
        DriveUserMethods.driveUserInterface = driveUserInterface;
    }

    private static string[] funcPrototypes;
    public static string[] GetFunctionPrototypes()
    {
        // Returns the shared array itself, so callers can change the entries seen by later
        // callers.
        return funcPrototypes;
    }

    static unsafe DriveUserNatives()
    {
        // Size must match the number of entries filled below; entries are script declarations in
        // table order.
        funcPrototypes = new string[12];
        string target = "native Target(channel, node)";
        funcPrototypes[0] = target;
        // maxlength defaults to the script-side size of the passed string array.
        string targetName = "native TargetName(string[], maxlength=sizeof string)";
        funcPrototypes[1] = targetName;
        string parRead = "native Float:ParRead(group, index)";
        funcPrototypes[2] = parRead;
        string parReadFromDevice = "native Float:ParReadFromDevice(group, index)";
        funcPrototypes[3] = parReadFromDevice;
        string parReadInt = "native ParReadInt(group, index)";
        funcPrototypes[4] = parReadInt;
        string parReadIntFromDevice = "native ParReadIntFromDevice(group, index)";
        funcPrototypes[5] = parReadIntFromDevice;
        string parWrite = "native ParWrite(group, index, Float:value)";
        funcPrototypes[6] = parWrite;
        string parWriteInt = "native ParWriteInt(group, index, value)";
        funcPrototypes[7] = parWriteInt;
        string wait = "native Wait(val)";
        funcPrototypes[8] = wait;
        string gotoMacro = "native GotoMacro(const string[])";
        funcPrototypes[9] = gotoMacro;
        string endMacro = "native EndMacro()";
        funcPrototypes[10] = endMacro;
        string messagebox = "native MessageBox(const string[])";
        funcPrototypes[11] = messagebox;
    }
}
