/*
 * Exposes drive functions to a macro engine as native callbacks. The constructor stores the two
 * host interfaces in static fields that every callback reads, so an instance must exist before the
 * engine calls any native. The static constructor fills the prototype list, and GetNativeInfo then
 * pairs each callback, by array position, with the name parsed from the prototype at the same
 * index. Strings cross through the AMX helpers, and floats travel as raw cell bits.
 */
using Core.Lib.Interface;
using System;
using System.Runtime.InteropServices;


internal class AmxNativeInfo : IAmxNativeInfo
{
    /// <summary>
    /// Decodes the null-terminated bytes into a new string on every read; the class keeps the
    /// pointer as given, without copying or freeing it.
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
    public DriveUserNatives(IMacroCoreInterface coreInterface, IMacroDriveUserInterface driveUserInterface)
    {
        // A later instance overwrites these statics, so all callbacks use the most recently
        // supplied pair.
        MacroCoreFunctions.coreInterface = coreInterface;
        DriveUserMethods.driveUserInterface = driveUserInterface;
    }

    private static string[] funcPrototypes;

    /// <summary>A native as the engine calls it: args[0] is the byte count of the arguments that follow.</summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate int AmxNative(tagAMX* amx, int* args);

    private static IAmxNativeInfo[] nativeInfo;

    /// <summary>
    /// The natives of the drive functions, in prototype order, named as the prototypes name them.
    /// MessageBox is left out: the runner's own console shows it. Built once; the delegates and
    /// names stay alive for the engine.
    /// </summary>
    public static unsafe IAmxNativeInfo[] GetNativeInfo()
    {
        if (nativeInfo != null)
            return nativeInfo;
        // Entry order must match funcPrototypes indices 0 to 10, since the loop below takes each
        // name from the prototype at the same position.
        AmxNative[] natives =
        {
            (amx, a) => DriveUserMethods.driveUserInterface.Target(a[1], a[2]),
            TargetName,
            (amx, a) => FloatCell(DriveUserMethods.driveUserInterface.ParRead(a[1], a[2])),
            (amx, a) => FloatCell(DriveUserMethods.driveUserInterface.ParReadFromDevice(a[1], a[2])),
            (amx, a) => DriveUserMethods.driveUserInterface.ParReadInt(a[1], a[2]),
            (amx, a) => DriveUserMethods.driveUserInterface.ParReadIntFromDevice(a[1], a[2]),
            (amx, a) => DriveUserMethods.driveUserInterface.ParWrite(a[1], a[2], *(float*)&a[3]),
            (amx, a) => DriveUserMethods.driveUserInterface.ParWriteInt(a[1], a[2], a[3]),
            (amx, a) => { System.Threading.Thread.Sleep(a[1]); return 0; },
            (amx, a) => { MacroCoreFunctions.AbortExecution(GetString(amx, a[1])); return 0; },
            (amx, a) => { MacroCoreFunctions.AbortExecution(null); return 0; },
        };
        var info = new IAmxNativeInfo[natives.Length];
        for (int i = 0; i < natives.Length; i++)
        {
            // Takes the word right before the first parenthesis, e.g. "native Float:ParRead(group,
            // index)" gives ParRead, skipping the Float: tag.
            string name = System.Text.RegularExpressions.Regex.Match(funcPrototypes[i], @"(\w+)\(").Groups[1].Value;
            info[i] = new AmxNativeInfo((sbyte*)Marshal.StringToHGlobalAnsi(name), Marshal.GetFunctionPointerForDelegate(natives[i]));
        }
        // Holding the array stops the garbage collector from reclaiming delegates whose function
        // pointers the engine still holds.
        keepAlive = natives;
        return nativeInfo = info;
    }

    private static Delegate[] keepAlive;

    /// <summary>
    /// Reinterprets the float's bits as an int cell rather than converting the value, e.g. 1.0f
    /// becomes 0x3F800000; ParWrite reverses this by reading a[3] as a float.
    /// </summary>
    private static unsafe int FloatCell(float value) => *(int*)&value;

    /// <summary>TargetName(string[], maxlength): copies the target's name into the macro's array.</summary>
    private static unsafe int TargetName(tagAMX* amx, int* a)
    {
        int* dest;
        // Turns the macro-space address in a[1] into a physical pointer into the macro's memory.
        MacroCoreFunctions.AmxGetAddr(amx, a[1], &dest);
        IntPtr name = Marshal.StringToHGlobalAnsi(DriveUserMethods.driveUserInterface.TargetName());
        // Writes unpacked, non-wide characters, bounded by the maxlength argument in a[2].
        MacroCoreFunctions.AmxSetString(dest, (sbyte*)name, 0, 0, (uint)a[2]);
        Marshal.FreeHGlobal(name);
        return 0;
    }

    /// <summary>
    /// Reads the macro string at the given address: AmxStrLen supplies the length, and the buffer
    /// gets one extra byte for the terminator, e.g. length 5 uses 6 bytes.
    /// </summary>
    private static unsafe string GetString(tagAMX* amx, int address)
    {
        int* source;
        int length;
        MacroCoreFunctions.AmxGetAddr(amx, address, &source);
        MacroCoreFunctions.AmxStrLen(source, &length);
        sbyte* text = stackalloc sbyte[length + 1];
        MacroCoreFunctions.AmxGetString(text, source, 0, length + 1);
        return new string(text);
    }
    public static string[] GetFunctionPrototypes()
    {
        return funcPrototypes;
    }

    /// <summary>
    /// Runs before any static member is used, so GetNativeInfo finds the twelve prototypes already
    /// in place.
    /// </summary>
    static unsafe DriveUserNatives()
    {
        funcPrototypes = new string[12];
        string target = "native Target(channel, node)";
        funcPrototypes[0] = target;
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
